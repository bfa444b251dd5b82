/*
 * Loads, checks and saves client instructions keyed by a serial number prefix and slip number,
 * turning DataTables from dalClientInstruction into model objects. getAllSerialDetail drives the
 * main read path: it rejects an existing serial for action "I", checks stop remarks, then gathers
 * the client record, on-market and off-market rows and holdings into a ListContainer that is
 * zipped for the caller. getOnMarket and getOffMarket write the instruction mode, dates, transfer
 * reason and consideration from their first row into private fields, which getAllSerialDetail then
 * copies onto the client record, so those calls must come first. The other methods return payment
 * modes, market types or a settlement number, or save an instruction followed by its scanned
 * image, and most lookups write a hit-log line for branch logins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model.User;
using Model.Transactions;
using Model.Settings;
using Model;
using DataAccessLayer.Transactions;
using System.Reflection;
using System.ServiceModel;


namespace BusinessLogicLayer.Transactions
{
    public class bllClientInstruction
    {

        /// <summary>
        /// User context handed to every DAL object this class creates; its IsBranchLogin, LoginName
        /// and FirmNumber drive hit logging and the scanned-image save.
        /// </summary>
        public Model.User.modUsers CurModUser { get; set; }
        /// <summary>
        /// These fields are written only by getOnMarket and getOffMarket, from their first row, and
        /// read by getAllSerialDetail. They are never reset, so on a reused instance they keep the
        /// values from the last call that found rows.
        /// </summary>
        private int considarationAmt = 0;
        int _instructionid = 0;
        private DateTime issuedate;
        private DateTime executiondate;
        private int TransferreasonCode;
        private string Transferreason;

        public bllClientInstruction(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        public modZipClass getAllSerialDetail(modClientInstruction vmodClientInstruction,out string vStatus)
        {
           
            string boid = string.Empty;

            List<Model.Transactions.modClientInstruction> LstmodClientInstruction = new List<modClientInstruction>();
            ListContainer oListContainer = new ListContainer();
            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);

            // The first cell of the DAL result is compared with zero, so getSerialNo must return
            // at least one row. The duplicate check applies only when CACTION is "I".
            if(Convert.ToInt32(oDalClientInstruction.getSerialNo(vmodClientInstruction).Rows[0][0]) > 0 && vmodClientInstruction.CACTION=="I")
            {
                ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
            }


            vStatus = string.Empty;

            // An empty string from getSerialIsStop means no stop remark was found; any text sends
            // the call to the else branch, which quotes that text.
            if (this.getSerialIsStop(vmodClientInstruction)==string.Empty)
            {
                modClientInstruction oModClientInstruction = getSerialNoDetail(vmodClientInstruction, out boid, out vStatus);
                // On-market is loaded before off-market, so when both have rows the off-market
                // first row overwrites the shared fields read below.
                List<modOnMarket> oListmodOnMarket = getOnMarket(vmodClientInstruction);
                List<modOffMarket> oListmodOffMarket = getOffMarket(vmodClientInstruction);

                
                oModClientInstruction.CTRANSFERREASON = this.Transferreason;
                oModClientInstruction.NTRANSFERREASONCODE = this.TransferreasonCode;


                // The container order is client record, off-market list, on-market list, then
                // holdings; the reader on the other side depends on this position order.
                oListContainer.Add(oModClientInstruction);
                oListContainer.Add(oListmodOffMarket);
                oListContainer.Add(oListmodOnMarket);
                // For action "U", an empty result from both market queries means there is nothing
                // to edit, so a message is reported instead of returning an empty edit.
                if (oListmodOffMarket.Count == 0 && oListmodOnMarket.Count == 0 && vmodClientInstruction.CACTION == "U")
                    ExceptionFormating.SendMessage("Slip no. is not exists or Already Exported/Verified.Cannot Edit");

                if (oModClientInstruction != null)
                {
                    oModClientInstruction.INSTRUCTIONMODEID = this._instructionid;
                    // Execution and issue dates are taken from the market rows only when one was
                    // found; otherwise the record keeps the issue date set in getSerialNoDetail,
                    // which falls back to DateTime.Now.
                    if (oListmodOffMarket.Count > 0 || oListmodOnMarket.Count > 0)
                    {
                        oModClientInstruction.EXECUTIONDATE = this.executiondate;
                        oModClientInstruction.ISSUEDATE = this.issuedate;
                    }
                    oModClientInstruction.CONSIDARATIONAMOUNT = considarationAmt;
                }

                


                // boid is the client BO id set by getSerialNoDetail, or an empty string when no
                // row matched.
                oListContainer.Add(getHoldingDetail(boid));
            }
            else
            {
                // getSerialIsStop is queried a second time here to build the message text.
                ExceptionFormating.SendMessage("Serial No is Stopped Due to" + getSerialIsStop(vmodClientInstruction));
            }

            // The whole container is serialized and compressed in one step by
            // bllBase.ZipWithSerialization.
            return bllBase.ZipWithSerialization(oListContainer);
            
        }

        /// <summary>
        /// Returns the stop remark from the first column of the first row, or an empty string when
        /// the table is null, has no rows, or holds DBNull there.
        /// </summary>
        public string getSerialIsStop(modClientInstruction vmodClientInstruction)
        {
            
            List<modClientInstruction> LstmodClientInstruction = new List<modClientInstruction>();

            DataTable oDtgetSerialIsStop;
            string CSTOPREMARKS=string.Empty;

            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);
            oDtgetSerialIsStop = oDalClientInstruction.getSerialIsStop(vmodClientInstruction);

            if (oDtgetSerialIsStop != null)
            {
                if (oDtgetSerialIsStop.Rows.Count > 0)
                {
                    CSTOPREMARKS = oDtgetSerialIsStop.Rows[0][0] != DBNull.Value ? Convert.ToString(oDtgetSerialIsStop.Rows[0][0]) : string.Empty;
                }
            }
            return CSTOPREMARKS;
        }
        /// <summary>
        /// Maps every row of the serial search, but only the first mapped record is returned and
        /// its CCLIENTBOID goes out through boid. Returns null when no row was found.
        /// </summary>
        public modClientInstruction getSerialNoDetail(modClientInstruction vmodClientInstruction, out string boid,out string vStatus)
        {
            DataTable oDtserialNoSearch;
            boid = string.Empty;
            vStatus = string.Empty;
            List<modClientInstruction> LstmodClientInstruction = new List<modClientInstruction>();

            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);
            oDtserialNoSearch = oDalClientInstruction.getSerialnoDetail(vmodClientInstruction);
            string status = string.Empty;
            if (oDtserialNoSearch.Rows.Count > 0)
            {
                // ClientStatus is split on '-' into code and description: for "01-Active"
                // CLIENTSTATUS is "Active" and CLIENTSTATUSCODE is 1. Noofinst_Totqty is split on
                // '~', so "3~150" gives 3 instructions and a total quantity of 150. A value
                // without the separator makes index 1 throw IndexOutOfRangeException.
                LstmodClientInstruction = (from DataRow dr in oDtserialNoSearch.Rows
                                           select new modClientInstruction()
                                           {
                                               CSERIALNOPFX = vmodClientInstruction.CSERIALNOPFX,  
                                               CCLIENTBOID = dr.GetString("Cclientboid"),
                                               CCLIENTNAME = dr.GetString("Cclientname"),
                                               STATUSCODE = dr.GetString("Statuscode"),
                                              
                                               LDFINANCE = dr.GetDouble("Ldbalance"),
                                               DPFINANCE = dr.GetDouble("dpfinance"),
                                               LASTTRAN = dr.GetNullableDateTime("Lasttran"),
                                               LASTBILL = dr.GetNullableDateTime("Lastbill"),
                                               CLIENTSTATUS = status = clientCode(dr.GetString("ClientStatus"))[1],
                                               CLIENTSTATUSCODE = Convert.ToInt32(clientCode(dr.GetString("ClientStatus"))[0]),
                                               RESULTMESSAGE = activeCheck(dr.GetString("ClientStatus"), dr.GetString("Dormant")),
                                               SLIPNO = vmodClientInstruction.SLIPNO,
                                               FINANCIALBALANCELD = checkFinancialBalance(dr.GetDouble("Ldbalance")),
                                               FINANCIALBALANCEDP = checkFinancialBalance(dr.GetDouble("dpfinance")),
                                               NOOFINSTRUCTION = Convert.ToInt32(finalInstandTotalqty(Convert.ToString(dr["Noofinst_Totqty"]))[0]),
                                               TOTALQUANTITY = Convert.ToDouble(finalInstandTotalqty(Convert.ToString(dr["Noofinst_Totqty"]))[1]),
                                               DORMANT = dr.GetString("Dormant"),
                                               ISSUEDATE = dr.GetDateTime("Issuedate") == default(DateTime) ? DateTime.Now : dr.GetDateTime("Issuedate"),
                                               CISFREEZE = new bllClientCombinedInstructions(this.CurModUser).CheckFreeze(dr.GetString("Cclientboid"))
                                           }).ToList<modClientInstruction>();
                // vStatus comes from the first row only, trimmed and upper-cased so callers can
                // compare it without regard to case or padding.
                vStatus=Convert.ToString( oDtserialNoSearch.Rows[0]["cstatus"]).Trim().ToUpper();
                // An empty client name or a name of "E" is treated as the POA case.
                if(Convert.ToString( oDtserialNoSearch.Rows[0]["Cclientname"])==string.Empty  || Convert.ToString(oDtserialNoSearch.Rows[0]["Cclientname"])=="E")
                    ExceptionFormating.SendMessage("This client is given to POA");

                if (this.CurModUser.IsBranchLogin)
                {
                    // The log text is the method name, the list type name and the row count, each
                    // on its own line.
                    String wemessage = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, LstmodClientInstruction.GetType().FullName, LstmodClientInstruction.Count);
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, wemessage);
                }
            }
            else
            {
                ExceptionFormating.SendMessage("Slip no. not found in Master");
            }
           
            if (LstmodClientInstruction.Count > 0)
            {
                
                boid = LstmodClientInstruction.ElementAt(0).CCLIENTBOID;
                return LstmodClientInstruction.ElementAt(0);
            }
            else
            {
                return null;
            }
         }
        /// <summary>
        /// Splits on '-' and returns every part. activeCheck and getSerialNoDetail read index 0 as
        /// the status code and index 1 as its description.
        /// </summary>
        public string[] clientCode(string str)
        {
            string[] strarray = null;
            char[] chararray = { '-' };
            strarray = str.Split(chararray);
            return strarray;
        }

        /// <summary>
        /// Builds the status and dormancy message shown with the client record. Example:
        /// "03-Suspended" with dormant "Y" gives "This Account Status is Suspended", a newline,
        /// then " This is Dormant Account.". With "01" only the dormancy text is returned, which is
        /// empty when dormant is neither "Y" nor "E".
        /// </summary>
        public string activeCheck(string str, string dormant)
        {
            string[] strarray = null;

            string dormantstr = string.Empty;
            string result = string.Empty;

            strarray = clientCode(str);

            // The first test adds nothing once the code equals "05", so only code "05" reaches the
            // closed-account message. In that case result stays empty.
            if (strarray[0] != "01" && strarray[0] == "05")
            {
                ExceptionFormating.SendMessage("This Account is Closed.");
            }
            else
            {
                if (dormant == "Y")
                    dormantstr = "This is Dormant Account.";

                if (dormant == "E")
                    dormantstr = "This is the first Transaction for this Account.";

                if (strarray[0] != "01")
                    result = "This Account Status is " + strarray[1] + "\n " + dormantstr;
                else
                    result = dormantstr;

            }
            return result;
        }

        /// <summary>
        /// Maps a balance sign to a label: 250.5 gives "Dr", 0 gives "", -10 gives "Cr". NaN fails
        /// both comparisons and also gives "Cr".
        /// </summary>
        public string checkFinancialBalance(double amt)
        {
            string strFinancialBalance = string.Empty;

            if (amt > 0)
                strFinancialBalance = "Dr";
            else if (amt == 0)
                strFinancialBalance = "";
            else
                strFinancialBalance = "Cr";
            return strFinancialBalance;
        }

        public string[] finalInstandTotalqty(string str)
        {
            string[] strarray = null;
            char[] chararray = { '~' };
            strarray = str.Split(chararray);
            return strarray;
        }

        /// <summary>
        /// Returns an empty list, not null, when the client has no holdings, so the container
        /// always receives a list.
        /// </summary>
        public List<modHoldingDetail> getHoldingDetail(string boid)
        {
            List<modHoldingDetail> LstmodHoldingDetail = new List<modHoldingDetail>();
            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);
            DataTable oDt = oDalClientInstruction.getHoldingDetail(boid);
           
            // Branch hit logging happens only when rows were found.
            if (oDt.Rows.Count > 0)
            {
                LstmodHoldingDetail = (from DataRow dr in oDt.Rows
                                       select new modHoldingDetail()
                                        {
                                            ISINCODE = dr.GetString("isincode"),
                                            SRCIPNAME = dr.GetString("srcipname"),
                                            HOLDING = dr.GetDouble("holding"),
                                            CLOSINGRATE = dr.GetDouble("closingrate"),
                                            VALUE = dr.GetDouble("value"),
                                            HOLDINGDATE = dr.GetNullableDateTime("Dholdingdate")
                                        }).ToList<modHoldingDetail>();

                if (this.CurModUser.IsBranchLogin)
                {
                    String wemessage = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, LstmodHoldingDetail.GetType().FullName, LstmodHoldingDetail.Count);
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, wemessage);
                }
            }

            return LstmodHoldingDetail;
        }

        /// <summary>
        /// Besides mapping every on-market row, it stores first-row values in the shared fields
        /// that getAllSerialDetail reads afterwards.
        /// </summary>
        public List<modOnMarket> getOnMarket(modClientInstruction vmodClientInstruction)
        {
            List<modOnMarket> LstmodOnMarket = new List<modOnMarket>();

            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);
            DataTable oDt = oDalClientInstruction.getOnMarket(vmodClientInstruction);

            if (oDt.Rows.Count > 0)
            {
                LstmodOnMarket = (from DataRow dr in oDt.Rows
                                  select new modOnMarket()
                                  {
                                      NSERIALNO = dr.GetInt32("Nserialno"),
                                      CCLIENTBOID = dr.GetString("Cclientboid"),
                                      CMARKETCODE = dr.GetString("Cmarketcode"),
                                      CMARKETTYPEDESC = dr.GetString("Cmarkettypedesc"),
                                      CSETTLEMENTNO = dr.GetString("Csettlementno"),
                                      DDATEOFISSUE = dr.GetDateTime("Ddateofissue"),
                                      DEXECUTIONDATE = dr.GetDateTime("Dexecutiondate"),
                                      CISINCODE = dr.GetString("Cisincode"),
                                      CCOMPANYNAME = dr.GetString("Ccompanyname"),
                                      NQUANTITY = dr.GetString("Nquantity"),
                                      NTRANSACTION = dr.GetDouble("Ntransaction"),
                                      COTHERDPID = dr.GetString("Cotherdpid"),
                                      CBPNAME = dr.GetString("Cbpname"),                                      
                                      CCCID = dr.GetString("Cccid"),
                                      CMarketType = dr.GetString("market"),
                                      NINSTRUCTIONMODE = dr.GetDouble("NINSTRUCTIONMODE"),
                                      ENTRYDATE=new DateTime?( dr.GetDateTime("EntryDate"))

                                  }).ToList<modOnMarket>();
              
                // Convert.ToInt32 and Convert.ToDateTime throw on DBNull, so these columns must be
                // filled in the first row whenever any row is returned.
                this._instructionid=Convert.ToInt32(oDt.Rows[0]["NINSTRUCTIONMODE"]);
                this.executiondate = Convert.ToDateTime(oDt.Rows[0]["Dexecutiondate"]);
                this.issuedate = Convert.ToDateTime(oDt.Rows[0]["Ddateofissue"]);
               this.TransferreasonCode= Convert.ToInt32(oDt.Rows[0]["Ntransferreasoncode"]);
               this.Transferreason = Convert.ToString(oDt.Rows[0]["Ctransferreason"]);
               // The consideration is narrowed to int here, although getOffMarket reads the same
               // column per row as Int64.
               this.considarationAmt = Convert.ToInt32(oDt.Rows[0]["nconsideration"]);


                if (this.CurModUser.IsBranchLogin)
                {
                    String wemessage = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, LstmodOnMarket.GetType().FullName, LstmodOnMarket.Count);
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, wemessage);
                }
            }

            return LstmodOnMarket;
        }

        /// <summary>
        /// Mirrors getOnMarket for off-market rows and writes the same shared fields. Because it
        /// runs second in getAllSerialDetail, its first row wins when both return data. Each row's
        /// transfer reason code is also copied into cnt.
        /// </summary>
        public List<modOffMarket> getOffMarket(modClientInstruction vmodClientInstruction)
        {
            List<modOffMarket> LstmodOffMarket = new List<modOffMarket>();

            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);
            DataTable oDt = oDalClientInstruction.getOffMarket(vmodClientInstruction);

            if (oDt.Rows.Count > 0)
            {
                LstmodOffMarket = (from DataRow dr in oDt.Rows
                                   select new modOffMarket()
                                   {
                                       NSERIALNO = dr.GetInt32("Nserialno"),
                                       CCLIENTBOID = dr.GetString("Cclientboid"),
                                       DDATEOFISSUE = dr.GetDateTime("Ddateofissue"),
                                       DEXECUTIONDATE = dr.GetDateTime("Dexecutiondate"),
                                       CISINCODE = dr.GetString("Cisincode"),
                                       CCOMPANYNAME = dr.GetString("Ccompanyname"),
                                       NQUANTITY = dr.GetString("Nquantity"),
                                       NTRANSACTION = dr.GetDouble("Ntransaction"),
                                       COTHERDPID = dr.GetString("Cotherdpid"),
                                       CBPNAME = dr.GetString("Cbpname"),
                                       COTHERCLIENTBOID = dr.GetString("Cotherclientboid"),
                                       ENTRYDATE = new DateTime?(dr.GetDateTime("EntryDate")),
                                       OFFCONSIDARATIONAMOUNT = dr.GetInt64("nconsideration"),
                                       CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                                       CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                                       CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                                       DPAYMENTINSTRUMENTDATE =dr.GetNullableDateTime("DPAYMENTINSTRUMENTDATE"),
                                       NMODEOFPAYMENT = new int?(dr.GetInt32("NMODEOFPAYMENT")),
                                       CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO"),
                                       cnt=dr.GetInt32("Ntransferreasoncode")


                                   }).ToList<modOffMarket>();
                this._instructionid=Convert.ToInt32(oDt.Rows[0]["NINSTRUCTIONMODE"]);
                this.executiondate = Convert.ToDateTime(oDt.Rows[0]["Dexecutiondate"]);
                this.issuedate = Convert.ToDateTime(oDt.Rows[0]["Ddateofissue"]);
                this.considarationAmt=Convert.ToInt32(oDt.Rows[0]["nconsideration"]);
                this.TransferreasonCode= Convert.ToInt32(oDt.Rows[0]["Ntransferreasoncode"]);
               this.Transferreason = Convert.ToString(oDt.Rows[0]["Ctransferreason"]);
                if (this.CurModUser.IsBranchLogin)
                {
                    String wemessage = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, LstmodOffMarket.GetType().FullName, LstmodOffMarket.Count);
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, wemessage);
                }
            }
            return LstmodOffMarket;
        }
        
        /// <summary>
        /// Builds buyer and payment details from the given rows. With null or an empty array it
        /// returns a new, empty modBuyersDetails instead of null.
        /// </summary>
        private modBuyersDetails FillBuyer(DataRow[] datarows)
        {
            modBuyersDetails oModBuyersDetails = new modBuyersDetails();

            if (datarows != null && datarows.Length > 0)
            {
                // CopyToDataTable needs at least one row, which the check above guarantees.
                DataTable F33 = datarows.CopyToDataTable();
                oModBuyersDetails = (from DataRow dr in F33.Rows
                                   select new modBuyersDetails()
                                   {
                                       CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                                       CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                                       CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                                       DPAYMENTINSTRUMENTDATE = dr.GetDateTime("DPAYMENTINSTRUMENTDATE"),
                                       NMODEOFPAYMENT = new int?(dr.GetInt32("NMODEOFPAYMENT")),
                                       CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO")
                                   }).AsParallel<modBuyersDetails>().First<modBuyersDetails>();
              
            }
            return oModBuyersDetails;
        }

        /// <summary>
        /// Saves the instruction and, only when the returned status has no error, stores its
        /// scanned image under the firm number, slip number and serial prefix.
        /// </summary>
        public string saveClientInstruction(modClientInstruction modClientInstruction)
        {
            DataAccessLayer.Transactions.dalClientInstruction oDaldalClientInstruction = new dalClientInstruction(this.CurModUser);
            DataAccessLayer.Transactions.dalPayInInstruction oDalPayInInstruction = new dalPayInInstruction(this.CurModUser);
            string vStatus = oDaldalClientInstruction.saveClientInstruction(modClientInstruction);
            if (ExceptionFormating.HasError(vStatus))
                ExceptionFormating.SendException(vStatus);
            else
                oDalPayInInstruction.InsertUpdateScannedImage(this.CurModUser.FirmNumber, modClientInstruction.SLIPNO, "L", Convert.ToString(904), modClientInstruction.ScannedImage, modClientInstruction.CSERIALNOPFX);
 

            // The first two characters of the status are dropped before returning; a status
            // shorter than two characters makes Substring throw ArgumentOutOfRangeException.
            return vStatus.Substring(2);
        }

        /// <summary>
        /// Unlike getAllSerialDetail, the result is serialized without zipping; with no rows an
        /// empty list is still serialized.
        /// </summary>
        public modZipClass getModeOfPayment()
        {
            DataTable oDt;
            List<modPaymentMode> LstmodPaymentMode = new List<modPaymentMode>();
            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);
            oDt = oDalClientInstruction.getModeOfPayment();
            if (oDt.Rows.Count > 0)
            {
                LstmodPaymentMode = (from DataRow dr in oDt.Rows
                                     select new modPaymentMode()
                                     {
                                         NMODECODE = dr.GetInt32("NMODECODE"),
                                         CMODEDESCRIPTION = dr.GetString("CMODEDESCRIPTION")
                                     }).ToList<modPaymentMode>();

                if (this.CurModUser.IsBranchLogin)
                {
                    String wemessage = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, LstmodPaymentMode.GetType().FullName, LstmodPaymentMode.Count); bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, wemessage);
                }
            }
            return Serialization.Server.Serialize(LstmodPaymentMode);
        }

        /// <summary>
        /// Loads market types for selection. CCIDMARKETCODE joins market code and cccid with '#',
        /// so "M1" and "C2" give "M1#C2".
        /// </summary>
        public modZipClass getMarketType(modUsers oUser)
        {
            DataTable oDt;
            List<modInterDepositoryInstructionsMarketType> LstmodInterDepositoryInstructionsMarketType = new List<modInterDepositoryInstructionsMarketType>();
            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);
            oDt = oDalClientInstruction.getMarketType();
            if (oDt.Rows.Count > 0)
            {
                LstmodInterDepositoryInstructionsMarketType = (from DataRow dr in oDt.Rows
                                     select new modInterDepositoryInstructionsMarketType()
                                     {
                                         Cccid = dr.GetString("Cccid"),
                                         Cmarketcode = dr.GetString("Cmarketcode"),
                                         Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                                         CMarketType = dr.GetString("finalMarketCode"),
                                        CCCIDMARKETCODE= string.Format("{0}#{1}", dr.GetString("Cmarketcode"), dr.GetString("Cccid"))
                                     }).ToList<modInterDepositoryInstructionsMarketType>();

                if (this.CurModUser.IsBranchLogin)
                {
                    String wemessage = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, LstmodInterDepositoryInstructionsMarketType.GetType().FullName, LstmodInterDepositoryInstructionsMarketType.Count); bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, wemessage);
                }
            }
            return Serialization.Server.Serialize(LstmodInterDepositoryInstructionsMarketType);
        }

        /// <summary>
        /// Returns the first cell of the first row from the settlement lookup; vSettlement is
        /// passed straight through from the DAL call. When no row matches, a message is reported
        /// and, if that call returns, an empty string comes back.
        /// </summary>
        public string getSettlement(string MarketCode,string cccid,DateTime executionDate,out string vSettlement)
        {
            DataTable oDt;
            string settlementno=string.Empty;
            DataAccessLayer.Transactions.dalClientInstruction oDalClientInstruction = new dalClientInstruction(this.CurModUser);
            oDt = oDalClientInstruction.getsettlement(MarketCode,cccid,executionDate,out vSettlement);
            if (oDt.Rows.Count > 0)
            {
                settlementno = Convert.ToString(oDt.Rows[0][0]);
            }
            else
            {
                ExceptionFormating.SendMessage("No Settlement no. Found");
            }
            return settlementno;
        }
       

    }
}
