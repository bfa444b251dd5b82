/*
 * Reads and writes slip instructions of three kinds, chosen by slip book tag: "S" uses the pay-in
 * loaders, "T" the pay-out loaders and "SS" the inter-settlement loaders. getSerialNoDetail is the
 * main read path. It rejects a serial that already has an instruction on Add, or one that is
 * stopped. On Modify it loads the existing instruction rows, then loads the slip master record,
 * the client's CCID and holdings, and packs everything into one zipped container. Instance fields
 * carry state between these steps, so the order of calls matters. The three save methods hand a
 * model to the data layer, store the scanned slip image on success and drop a two-character prefix
 * from the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Model.Transactions;
using Model.Settings;
using DataAccessLayer.Transactions;
using Model;

namespace BusinessLogicLayer.Transactions
{
    /// <summary>
    /// Each instance is tied to one user and keeps state between calls; every load overwrites the
    /// fields below, so a second lookup on the same instance replaces the values left by the first.
    /// </summary>
    public class bllPayInInstruction
    {
        /// <summary>
        /// Helper used to split the instruction-count/total-quantity string and the client status,
        /// and to fetch holdings for a BOID.
        /// </summary>
        bllInterDepositoryInstructions bllInterDepositoryInstructions = null;
        /// <summary>
        /// Reason, ReasonCode and NConsiderationAmt are set from the first pay-out instruction row
        /// by getInstructionDetailPayOut and copied into the record that getSerialDetail returns;
        /// until a pay-out load runs they keep their defaults of null and zero.
        /// </summary>
        string Reason;
        int ReasonCode;
        /// <summary>
        /// Held as an int, so a fractional consideration read from the row is rounded on
        /// conversion.
        /// </summary>
        int NConsiderationAmt;
        public Model.User.modUsers CurModUser { get; set; }
        /// <summary>
        /// Set by getSerialNoDetail and passed to the data layer's serial-detail query in
        /// getSerialDetail, so getSerialNoDetail must assign it before that call.
        /// </summary>
        internal string LDCONNECTION = String.Empty;
        /// <summary>
        /// Client BOID of the last slip read by getSerialDetail; getSerialNoDetail reads it
        /// afterwards for the CCID and holdings lookups.
        /// </summary>
        string _BOID = String.Empty;
        public bllPayInInstruction(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
            bllInterDepositoryInstructions = new bllInterDepositoryInstructions(CurModUser);
        }
        /// <summary>
        /// Both out values start empty so they hold a defined value on the early-return paths;
        /// vCorrespondingBpId is filled only for "T" slips.
        /// </summary>
        public Model.Settings.modZipClass getSerialNoDetail(long? SLIPNO, string SlipbookTag, Model.Settings.Action vAction, string vLDCONNECTION, string vPerfix, out string vCorrespondingBpId, out string vStatus)
        {
            List<Model.Transactions.modPayInInstruction> lst = new List<Model.Transactions.modPayInInstruction>();
            vStatus = string.Empty;
            vCorrespondingBpId = string.Empty;

            DataTable dt;
            dalPayInInstruction oPayinInst = new dalPayInInstruction(CurModUser);
            // The first cell of the first row is read as a count, so this query must return at
            // least one row.
            dt = oPayinInst.getSerialNoList(SLIPNO, SlipbookTag, vPerfix);
            ListContainer objListContainer = new ListContainer { AllowIndexing = true };
            LDCONNECTION = vLDCONNECTION;
            // Only Add is blocked by a nonzero count; Modify and any other action continue past
            // it, and this branch returns null after the message.
            if (Convert.ToInt32(dt.Rows[0][0]) > 0 && vAction == Model.Settings.Action.Add)
            {
                ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
                return null;
            }
            else
            {
                string ISSTOP = getSerialIsStop(SLIPNO, SlipbookTag, CurModUser, vPerfix);
                if (ISSTOP == string.Empty)
                {
                    // Only Modify loads the existing instruction rows, with the tag selecting the
                    // loader; a tag other than the three adds nothing here. Each loader sends an
                    // exception if any row's status flag is not "A".
                    if (vAction == Model.Settings.Action.Modify)
                    {

                        if (SlipbookTag == "S")
                            objListContainer.Add(getInstructionDetail(SLIPNO, vPerfix, CurModUser));
                        else if (SlipbookTag == "T")
                        {
                            List<modPayOutInstDetail> objPayOutInstDetail = getInstructionDetailPayOut(SLIPNO, vPerfix);
                            objListContainer.Add(objPayOutInstDetail);
                        }
                        else if (SlipbookTag == "SS")
                        {
                            objListContainer.Add(this.getInterSettelmentDetail(SLIPNO, vPerfix));
                        }
                    }
                    modPayInInstruction modPayinInst = getSerialDetail(SLIPNO, SlipbookTag, vPerfix, out vStatus);
                    objListContainer.Add(modPayinInst);
                    if (modPayinInst != null && SlipbookTag == "T")
                    {
                        // For pay-out slips the counterpart BP ID is looked up from the client
                        // BOID; for the other tags the out value stays empty.
                        vCorrespondingBpId = oPayinInst.getCorrespondanceBpID(modPayinInst.CCLIENTBOID, SlipbookTag);
                    }
                    // Only this entry has a key. For a Modify of a "T" slip the container holds
                    // the pay-out rows, the master record, CCID and holdings, in that order. On
                    // Add the instruction rows are absent, so every later entry moves one place
                    // earlier.
                    objListContainer.Add("CCID", new dalPayInInstruction(CurModUser).GetCCID(_BOID));
                    objListContainer.Add(this.bllInterDepositoryInstructions.getHoldingDetail(_BOID));
                }
                else
                {
                    ExceptionFormating.SendMessage("Serial No is Stopped Due to" + ISSTOP);
                    return null;
                }

                // The whole container goes through bllBase.ZipWithSerialization to form the single
                // return value.
                return bllBase.ZipWithSerialization(objListContainer);
            }
        }

        /// <summary>
        /// Static, and builds its own data-layer object from the given user, so it can be called
        /// without an instance.
        /// </summary>
        public static string getSerialIsStop(long? SLIPNO, string SlipbookTag, Model.User.modUsers vModUser, string vPerfix)
        {
            DataTable dt = new DataTable();
            dalPayInInstruction objPayinInst = new dalPayInInstruction(vModUser);
            return objPayinInst.getSerialIsStop(SLIPNO, SlipbookTag, vPerfix);
        }

        /// <summary>
        /// Maps every master row but returns only the first. A null or empty table is reported
        /// through SendException. vStatus gets the first row's cstatus trimmed and upper-cased, for
        /// example " ab " becomes "AB".
        /// </summary>
        public modPayInInstruction getSerialDetail(long? SLIPNO, string SlipbookTag, string vPerfix, out string vStatus)
        {
            dalPayInInstruction dalPayinInst;
            DataTable dt;
            dt = new DataTable();
            dalPayinInst = new dalPayInInstruction(CurModUser);
            dt = dalPayinInst.getSerialDetail(SLIPNO, SlipbookTag, LDCONNECTION, vPerfix);
            if (dt == null)
                ExceptionFormating.SendException("Slip No does not Exist in the Master");
            else if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("Slip No does not Exist in the Master");

            // Reads Rows[0], so the checks above must have stopped a missing or empty table.
            vStatus = Convert.ToString(dt.Rows[0]["cstatus"]).Trim().ToUpper();

            // For inter-settlement slips the row's status code must be "6"; any other code sends
            // "Not a Clearing Member Client".
            if (SlipbookTag == "SS")
            {
                if (dt.Rows[0]["CSTATUSCODE"].ToString() != "6")
                {
                    ExceptionFormating.SendMessage("Not a Clearing Member Client");
                }
            }
            // CNOOFINST_TOTQTY is split twice by the helper: element 0 becomes the instruction
            // count and element 1 the total quantity. ENTRYDATE is null when DISSUEDATE reads
            // "99/99/9999". A blank ClientStatus gives empty text and code 0; otherwise element 1
            // of the helper's result becomes the text and element 0, converted to int, the code.
            // activeCheck runs even for a blank status.
            List<modPayInInstruction> lst = dt.Rows.Cast<DataRow>().Select(dr => new modPayInInstruction
            {
                CSERIALNOPFX = vPerfix,
                NSLIPNO = SLIPNO,
                NOOFINSTRUCTION = Convert.ToInt32(bllInterDepositoryInstructions.finalInstandTotalqty(Convert.ToString(dr["CNOOFINST_TOTQTY"]))[0]),
                TOTALQUANTITY = Convert.ToDouble(bllInterDepositoryInstructions.finalInstandTotalqty(Convert.ToString(dr["CNOOFINST_TOTQTY"]))[1]),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CSTATUSCODE = dr.GetString("CSTATUSCODE"),
                CNOOFINST_TOTQTY = dr.GetString("CNOOFINST_TOTQTY"),
                DPFINANCE = dr.GetDouble("DPFINANCE"),
                ENTRYDATE = dr.GetString("DISSUEDATE") == "99/99/9999" ? null : dr.GetNullableDateTime("DISSUEDATE"),
                CDormant = dr.GetString("Dormant"),
                ClientStatus = string.IsNullOrWhiteSpace(dr.GetString("ClientStatus")) ? string.Empty : bllInterDepositoryInstructions.clientCode(dr.GetString("ClientStatus"))[1],
                CRESULTMESSAGE = activeCheck(dr.GetString("ClientStatus"), dr.GetString("Dormant")),
                CLIENTSTATUSCODE = string.IsNullOrWhiteSpace(dr.GetString("ClientStatus")) ? 0 : Convert.ToInt32(bllInterDepositoryInstructions.clientCode(dr.GetString("ClientStatus"))[0]),
                CLasttran = dr.GetString("Lasttran"),
                CLastbill = dr.GetString("Lastbill")
            }).ToList();
            // Besides setting _BOID, this copies in the reason fields from the last pay-out load;
            // for "S" and "SS" slips they hold whatever an earlier load on this instance left, or
            // the defaults.
            _BOID = lst.ElementAt(0).CCLIENTBOID;
            lst.ElementAt(0).CTRANSFERREASON = Reason;
            lst.ElementAt(0).NTRANSFERREASONCODE = ReasonCode;
            lst.ElementAt(0).CONSIDARATIONAMOUNT = NConsiderationAmt;
            // Branch logins write a log entry made of the method name, the list's full type name
            // and the row count, each on its own line, for example "getSerialDetail", the generic
            // List type name, then "1".
            if (CurModUser.IsBranchLogin)
            {
                string strBranchLoginText = string.Format(@"{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchLoginText);
            }
            return lst.ElementAt(0);
        }

        /// <summary>
        /// Splits on '-' with no limit: "05-X" gives ["05","X"], "05" alone gives ["05"], and
        /// "A-B-C" gives three parts.
        /// </summary>
        public string[] clientCode(string str)
        {
            string[] strlist = null;
            char[] seperator = { '-' };
            strlist = str.Split(seperator);
            return strlist;
        }

        /// <summary>
        /// Builds the account notice from a status string and a dormant flag; the result is empty
        /// when neither applies.
        /// </summary>
        public string activeCheck(string str, string dormant)
        {
            string[] clientStatus = null;
            string message = string.Empty;

            string resultmessage = string.Empty;
            clientStatus = clientCode(str);
            // The first test is implied by the second, so only code "05" takes this branch; it
            // sends the closed-account message and leaves resultmessage empty.
            if (clientStatus[0] != "01" && clientStatus[0] == "05")
            {
                ExceptionFormating.SendMessage("This Account is Closed.");
            }
            else
            {
                // Only "Y" and "E" produce text; any other flag leaves message empty.
                if (dormant == "Y") message = "This is Dormant Account.";
                if (dormant == "E") message = "This is the first Transaction for this Account.";
                // The status text is prefixed only when the code is not "01" and the split gave
                // exactly two parts. For example "03-X" with flag "Y" yields "This Account Status
                // is X\n This is Dormant Account.", while "01-X" with flag "E" yields only the
                // first-transaction text.
                if (clientStatus[0] != "01" && clientStatus.Count() == 2) resultmessage = "This Account Status is " + clientStatus[1] + "\n " + message; else resultmessage = message;
            }
            return resultmessage;
        }
        /// <summary>
        /// Fetches pay-in instruction rows for a slip and prefix, and reports an empty table
        /// through SendException. The two methods below follow the same shape and differ only in
        /// the data-layer query.
        /// </summary>
        public static DataTable getPayInInstructionData(long? SLIPNO, string vPerfix, Model.User.modUsers vModUser)
        {
            DataTable dt = new DataTable();
            dalPayInInstruction objPayinInst = new dalPayInInstruction(vModUser);
            dt = objPayinInst.getInstructionDetail(SLIPNO, vPerfix);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("No Instruction Found for the Slip no.");
            return dt;
        }

        /// <summary>
        /// The pay-out rows also carry the buyer, payment and transfer-reason columns that
        /// getInstructionDetailPayOut reads.
        /// </summary>
        public static DataTable getPayOutInstructionData(long? SLIPNO, string vPerfix, Model.User.modUsers vModUser)
        {
            DataTable dt = new DataTable();
            dalPayInInstruction objPayinInst = new dalPayInInstruction(vModUser);
            dt = objPayinInst.getInstructionDetailPayout(SLIPNO, vPerfix);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("No Instruction Found for the Slip no.");
            return dt;
        }

        /// <summary>
        /// Shares its name with the private instance overload below, which passes CurModUser as the
        /// user.
        /// </summary>
        public static DataTable getInterSettelmentDetail(long? SLIPNO, string vPerfix, Model.User.modUsers vModUser)
        {
            DataTable dt = new DataTable();
            dalPayInInstruction objPayinInst = new dalPayInInstruction(vModUser);
            dt = objPayinInst.getInterSettelmentDetail(SLIPNO, vPerfix);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("No Instruction Found for the Slip no.");
            return dt;
        }

        /// <summary>
        /// The query runs as vModUser, while the branch log inside FillPayInInstructionDetail uses
        /// CurModUser. A single row whose CSTATUSFLAG is not "A" blocks the whole slip from
        /// editing.
        /// </summary>
        public List<modPayInInstDetail> getInstructionDetail(long? SLIPNO, string vPerfix, Model.User.modUsers vModUser)
        {
            List<modPayInInstDetail> lstPayinInstDetail = null;
            DataTable dt = getPayInInstructionData(SLIPNO, vPerfix, vModUser);
            lstPayinInstDetail = FillPayInInstructionDetail(dt);
            if (lstPayinInstDetail.Any(x => x.CSTATUSFLAG != "A"))
                ExceptionFormating.SendException("Slip No is Already Exported or Verified.Cannot Edit");
            return lstPayinInstDetail;
        }

        public List<modPayInInstDetail> FillPayInInstructionDetail(DataTable vDataTable)
        {
            List<modPayInInstDetail> lstPayinInstDetail = null;
            // CMARKETTYPE packs the trimmed description, market code and CCID, so "N ", "01" and
            // "C1" give "N#01-C1"; Market later takes this form apart.
            lstPayinInstDetail = (from DataRow dr in vDataTable.Rows
                                  select new modPayInInstDetail()
                                  {
                                      NSERIALNO = dr.GetInt64("NSERIALNO"),
                                      CMARKETTYPE = dr.GetString("CMARKETTYPEDESC").Trim() + "#" + dr.GetString("CMARKETCODE") + "-" + dr.GetString("CCCID"),
                                      CMARKETCODE = dr.GetString("CMARKETCODE"),
                                      CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC"),
                                      CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                                      DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                                      DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                      CISINCODE = dr.GetString("CISINCODE"),
                                      CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                      NQUANTITY = dr.GetDouble("NQUANTITY"),
                                      CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                                      NTRANSACTION = dr.GetInt64("NTRANSACTION"),
                                      NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                                      CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION"),
                                      NFILETYPE = dr.GetInt32("NFILETYPE"),
                                      CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                                      CMAKER = dr.GetString("CMAKER"),
                                      DINSTDATETIME = dr.GetDateTime("DINSTDATETIME"),
                                      CCCID = dr.GetString("CCCID"),
                                  }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                string strBranchLoginText = string.Format(@"{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstPayinInstDetail.GetType().FullName, lstPayinInstDetail.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchLoginText);
            }
            return lstPayinInstDetail;
        }

        /// <summary>
        /// Loads the pay-out rows for the slip. Besides mapping them, it records the transfer
        /// reason and consideration on the instance and applies the same "A"-status edit guard.
        /// </summary>
        public List<modPayOutInstDetail> getInstructionDetailPayOut(long? SLIPNO, string vPerfix)
        {
            DataTable dt = new DataTable();
            List<modPayOutInstDetail> lstPayOutInstDetail = null;
            dt = getPayOutInstructionData(SLIPNO, vPerfix, CurModUser);
            lstPayOutInstDetail = (from DataRow dr in dt.Rows
                                   select new modPayOutInstDetail()
                                   {
                                       NSERIALNO = dr.GetInt64("NSERIALNO"),
                                       CMARKETTYPE = dr.GetString("CMARKETTYPEDESC").Trim() + "#" + dr.GetString("CMARKETCODE") + "-" + dr.GetString("CCCID"),
                                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                       CMARKETCODE = dr.GetString("CMARKETCODE"),
                                       CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                                       DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                                       DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                       CISINCODE = dr.GetString("CISINCODE"),
                                       CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                       NQUANTITY = dr.GetDouble("NQUANTITY"),
                                       CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                                       CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC"),
                                       NTRANSACTION = dr.GetInt64("NTRANSACTION"),
                                       COTHERCLIENTBOID = dr.GetString("COTHERCLIENTBOID"),
                                       NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                                       CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION"),
                                       COTHERDPID = dr.GetString("COTHERDPID"),
                                       CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                                       CCCID = dr.GetString("CCCID"),
                                       CONSIDARATIONAMOUNT = dr.GetDouble("nconsideration"),
                                       CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                                       CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                                       CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                                       DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("DPAYMENTINSTRUMENTDATE"),
                                       NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                                       CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO"),
                                       cnt = dr.GetInt32("Ntransferreasoncode")
                                   }).ToList();
            // Reason, code and consideration come from the first row only, even when the slip has
            // several instructions.
            Reason = dt.Rows[0]["Ctransferreason"].ToString();
            ReasonCode = Convert.ToInt32(dt.Rows[0]["Ntransferreasoncode"]);
            // If the column is numeric, Convert.ToInt32 rounds to the nearest integer with ties to
            // even, so 10.5 becomes 10 and 11.5 becomes 12, while the list above keeps the double
            // value.
            NConsiderationAmt = Convert.ToInt32(dt.Rows[0]["nconsideration"]);

            if (lstPayOutInstDetail.Any(x => x.CSTATUSFLAG != "A"))
                ExceptionFormating.SendException("Slip No is Already Exported or Verified.Cannot Edit");
            if (CurModUser.IsBranchLogin)
            {
                string strBranchLoginText = string.Format(@"{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstPayOutInstDetail.GetType().FullName, lstPayOutInstDetail.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchLoginText);
            }
            return lstPayOutInstDetail;
        }


        /// <summary>
        /// Returns an empty model for null or empty input and otherwise the first mapped row.
        /// Unlike the pay-out list, DPAYMENTINSTRUMENTDATE is read here as a non-nullable date.
        /// </summary>
        private modBuyersDetails FillBuyer(DataRow[] datarows)
        {
            modBuyersDetails ModBuyerDeatils = new modBuyersDetails();
            if (datarows != null && datarows.Length > 0)
            {
                // CopyToDataTable needs at least one row, which the length check above ensures.
                DataTable dt = datarows.CopyToDataTable();
                ModBuyerDeatils = (from DataRow dr in dt.Rows
                                   select new modBuyersDetails()
                                   {
                                       CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                                       CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                                       CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                                       DPAYMENTINSTRUMENTDATE = dr.GetDateTime("DPAYMENTINSTRUMENTDATE"),
                                       NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                                       CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO"),
                                   }).AsParallel().First();
            }
            return ModBuyerDeatils;


        }

        /// <summary>
        /// The from and to fields pack a market code with a CCID, so "01" and "C1" give "01#C1";
        /// unlike pay-in and pay-out there is no description part, so Market does not apply to
        /// these.
        /// </summary>
        private List<modInterSettelmentDetail> getInterSettelmentDetail(long? SLIPNO, string vPerfix)
        {
            DataTable dt = new DataTable();
            List<modInterSettelmentDetail> lstInterSettelmentDetail = null;
            dt = getInterSettelmentDetail(SLIPNO, vPerfix, CurModUser);
            lstInterSettelmentDetail = (from DataRow dr in dt.Rows
                                        select new modInterSettelmentDetail()
                                        {
                                            CFROMMARKETTYPE = dr.GetString("CFROMMARKETCODE") + "#" + dr.GetString("CCCID"),
                                            CTOMARKETTYPE = dr.GetString("CTOMARKETCODE") + "#" + dr.GetString("COTHERCCID"),
                                            NSERIALNO = dr.GetInt64("NSERIALNO"),
                                            CPOOLACCOUNTNO = dr.GetString("CPOOLACCOUNTNO"),
                                            CFROMMARKETCODE = dr.GetString("CFROMMARKETCODE"),
                                            CFROMSETTLEMENTNO = dr.GetString("CFROMSETTLEMENTNO"),
                                            CTOMARKETCODE = dr.GetString("CTOMARKETCODE"),
                                            CTOSETTLEMENTNO = dr.GetString("CTOSETTLEMENTNO"),
                                            DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                                            DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                            CISINCODE = dr.GetString("CISINCODE"),
                                            CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                            NQUANTITY = dr.GetDouble("NQUANTITY"),
                                            CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                                            CFROMMARKET = dr.GetString("CFROMMARKET"),
                                            CTOMARKET = dr.GetString("CTOMARKET"),
                                            NTRANSACTION = dr.GetInt64("NTRANSACTION"),
                                            NINSTRUCTIONMODE = dr.GetInt32("NINSTRUCTIONMODE"),
                                            CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION"),
                                            CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                                            CCCID = dr.GetString("CCCID"),
                                            COTHERCCID = dr.GetString("COTHERCCID")
                                        }).ToList();
            // The same edit guard as the other loaders: one row not in status "A" blocks the slip.
            if (lstInterSettelmentDetail.Any(x => x.CSTATUSFLAG != "A"))
                ExceptionFormating.SendException("Slip No is Already Exported or Verified.Cannot Edit");
            if (CurModUser.IsBranchLogin)
            {
                string strBranchLoginText = string.Format(@"{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstInterSettelmentDetail.GetType().FullName, lstInterSettelmentDetail.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchLoginText);
            }
            return lstInterSettelmentDetail;
        }



        /// <summary>
        /// On success the scanned image is stored under tag "S" with the model's instruction type.
        /// The returned text drops the first two characters, so the data-layer result must be at
        /// least two characters long or Substring throws.
        /// </summary>
        public string SavePayinInst(modPayInInstruction vmodPayInInstruction, Model.Settings.Action Action)
        {
            dalPayInInstruction objPayinInst = new dalPayInInstruction(CurModUser);
            string result = objPayinInst.SavePayinInst(vmodPayInInstruction, Action);

            if (ExceptionFormating.HasError(result))
                ExceptionFormating.SendException(result);
            else
                objPayinInst.InsertUpdateScannedImage(CurModUser.FirmNumber, vmodPayInInstruction.NSLIPNO,
                    "S", Convert.ToString(vmodPayInInstruction.INSTRUCTIONTYPE), vmodPayInInstruction.ScannedImage,
                    vmodPayInInstruction.CSERIALNOPFX);
            return result.Substring(2);
        }

        /// <summary>
        /// Same flow as SavePayinInst, but the image is stored under tag "T" with the fixed type
        /// "904".
        /// </summary>
        public string SavePayOutInst(modPayInInstruction vmodPayInInstruction, Model.Settings.Action Action)
        {
            dalPayInInstruction objPayinInst = new dalPayInInstruction(CurModUser);
            string result = objPayinInst.SavePayOutInst(vmodPayInInstruction, Action);

            if (ExceptionFormating.HasError(result))
                ExceptionFormating.SendException(result);
            else
                objPayinInst.InsertUpdateScannedImage(CurModUser.FirmNumber, vmodPayInInstruction.NSLIPNO,
                    "T", "904", vmodPayInInstruction.ScannedImage,
                    vmodPayInInstruction.CSERIALNOPFX);
            return result.Substring(2);
        }
        /// <summary>
        /// Same flow again, with tag "SS" and the fixed type "907".
        /// </summary>
        public string SaveInterSettelment(Model.Transactions.modPayInInstruction vmodPayInInstruction, Model.Settings.Action Action)
        {
            dalPayInInstruction objPayinInst = new dalPayInInstruction(CurModUser);
            string result = objPayinInst.SaveInterSettelment(vmodPayInInstruction, Action);

            if (ExceptionFormating.HasError(result))
                ExceptionFormating.SendException(result);
            else
                objPayinInst.InsertUpdateScannedImage(CurModUser.FirmNumber, vmodPayInInstruction.NSLIPNO,
                    "SS", "907", vmodPayInInstruction.ScannedImage,
                    vmodPayInInstruction.CSERIALNOPFX);
            return result.Substring(2);
        }

        /// <summary>
        /// Reverses the CMARKETTYPE packing: "N#01-C1" splits on '#' and '-' into ["N","01","C1"]
        /// and returns "01#C1". The indexes hold only when the description contains neither
        /// separator; fewer than three parts throws IndexOutOfRangeException.
        /// </summary>
        public string Market(string str)
        {
            string strValue = "";
            string[] strlist = null;
            char[] seperator = { '#', '-' };
            strlist = str.Split(seperator);
            return strValue = strlist[1] + "#" + strlist[2];
        }



    }
}
