/*
 * Builds the data for a client close instruction screen and saves edits to it. getAllBOIDDetail
 * reads the client record and, when CACTION is "U", the client's existing on-market, off-market
 * and inter-depository instructions. It then adds the holdings and zips everything into one
 * serialized package. The three instruction readers store the issue and execution dates of their
 * first row in instance fields, which getAllBOIDDetail copies onto the client record afterwards.
 * So the last reader that found rows decides the dates. Each read builds its own data access
 * object with CurModUser, and for branch logins writes a hit log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;
using Model;
using Model.Settings;
using DataAccessLayer.Transactions;
using Model.Transactions;

namespace BusinessLogicLayer.Transactions
{
    public sealed class bllClientCloseInstruction
    {
        #region Public Property
        /// <summary>
        /// The user passed to every data access and bllInstruction object this class creates; its
        /// IsBranchLogin and LoginName control the hit logging.
        /// </summary>
        public Model.User.modUsers CurModUser { get; set; }
        #endregion

        #region Private Property
        /// <summary>
        /// Issue and execution dates shared between the instruction readers and getAllBOIDDetail.
        /// They are not cleared at the start of a request, so an instance reused with CACTION other
        /// than "U" sends back dates from its previous request, or DateTime.MinValue on a fresh
        /// instance.
        /// </summary>
        private DateTime issuedate;
        private DateTime executiondate;
        public string _boid = string.Empty;
        /// <summary>
        /// Set from the first inter-depository row, and reset to 0 when that query returns no rows.
        /// </summary>
        private int instructionmode = 0;
        #endregion

        #region Constructor
        public bllClientCloseInstruction(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }
        #endregion

        #region Public Method
        //calls all 4 below methods
        public modZipClass getAllBOIDDetail(modClientCloseInstruction vClientCloseInstruction)
        {
            // The package is a ListContainer whose order is fixed: client record, then on-market,
            // off-market and inter-depository lists only when CACTION is "U", then holdings. The
            // holdings position therefore moves from index 1 to index 4 with CACTION, and the
            // reader must unpack it to match.
            bllInstruction objBllInstruction = new bllInstruction(CurModUser);
            ListContainer l = new ListContainer();
            Model.Transactions.modClientCloseInstruction oClientCloseInstruction = this.getBOIDDetail(vClientCloseInstruction);
            // A null result is still added at index 0 after SendException is called, and the null
            // guard further down skips the date copy for it.
            if (oClientCloseInstruction == null) ExceptionFormating.SendException("BO ID does not Exist in the Master.");
            l.Add(oClientCloseInstruction);
            if (vClientCloseInstruction.CACTION == "U")
            {
                // Order matters: each reader that finds rows overwrites the shared dates.
                // Inter-depository runs last, so its dates win over off-market, which win over
                // on-market.
                l.Add(this.getOnMarket(vClientCloseInstruction));
                l.Add(this.getOffMarket(vClientCloseInstruction));
                l.Add(this.getInterDepository(vClientCloseInstruction));
            }
            l.Add(objBllInstruction.getHoldingDetail(vClientCloseInstruction.CCLIENTBOID));
            if (oClientCloseInstruction != null)
            {
                // Setting the dates after Add still reaches the output, because the list holds a
                // reference to the same object and serialization happens only at the return.
                oClientCloseInstruction.EXECUTIONDATE = this.executiondate;
                oClientCloseInstruction.ISSUEDATE = this.issuedate;
            }
            return bllBase.ZipWithSerialization(l);
        }
        // details of the client
        public modClientCloseInstruction getBOIDDetail(modClientCloseInstruction vClientCloseInstruction)
        {
            // Maps each row of the client query to a model, using bllInstruction to turn the raw
            // status, dormancy, balances and combined instruction count/quantity value into
            // display fields. Returns the first mapped row, or null when the query returns none.
            bllInstruction objBllInstruction = new bllInstruction(CurModUser);
            List<modClientCloseInstruction> lstClientCloseInstruction = new List<modClientCloseInstruction>();
            // cstatuscode and result are assigned inside the projection, so after ToList they hold
            // the values of the last row, while the name check below reads row 0.
            int cstatuscode = 0;
            string result = string.Empty;
            dalClientCloseInstruction objdalClientCloseInstruction = new dalClientCloseInstruction(CurModUser);
            DataTable dtbl = objdalClientCloseInstruction.getBOIDDetail(vClientCloseInstruction);
            string strHitDetails = string.Empty;
            if (dtbl.Rows.Count > 0)
            {
                // clientCode is called twice per row on the same status value: element 0 becomes
                // the numeric status code and element 1 the status text. finalInstandTotalqty
                // likewise splits "noofinstandtotqty" into instruction count and total quantity.
                // Convert.ToInt32 throws FormatException if either numeric element is not an
                // integer string.
                lstClientCloseInstruction = (from dr in dtbl.Rows.Cast<DataRow>()
                          select new modClientCloseInstruction()
                          {
                              CCLIENTBOID = BLLExtension.GetString(dr, "Cclientboid"),
                              CCLIENTNAME = BLLExtension.GetString(dr, "Cclientname"),
                              CSTATUSCODE = BLLExtension.GetString(dr, "CStatusCode"),
                              NLDFINANCE = BLLExtension.GetDouble(dr, "nldfinance"),
                              NDPFINANCE = BLLExtension.GetDouble(dr, "ndpfinance"),
                              CDORMANT = BLLExtension.GetString(dr, "CDormant"),
                              LASTTRAN = BLLExtension.GetNullableDateTime(dr, "CLastTran"),
                              LASTBILL = BLLExtension.GetNullableDateTime(dr, "CLastBill"),
                              CLIENTSTATUSCODE = cstatuscode = Convert.ToInt32(objBllInstruction.clientCode(BLLExtension.GetString(dr, "CStatus"))[0]),
                              CLIENTSTATUS = objBllInstruction.clientCode(BLLExtension.GetString(dr, "CStatus"))[1],
                              RESULTMESSAGE = result = objBllInstruction.activeCheck(BLLExtension.GetString(dr, "CStatus"), BLLExtension.GetString(dr, "CDormant")),
                              FINANCIALBALANCELD = objBllInstruction.checkFinancialBalance(BLLExtension.GetDouble(dr,"nldfinance")),
                              FINANCIALBALANCEDP = objBllInstruction.checkFinancialBalance(BLLExtension.GetDouble(dr, "ndpfinance")),
                              NOOFINSTRUCTION = Convert.ToInt32(objBllInstruction.finalInstandTotalqty(Convert.ToString(dr["noofinstandtotqty"]))[0]),
                              TOTALQUANTITY = Convert.ToInt32(objBllInstruction.finalInstandTotalqty(Convert.ToString(dr["noofinstandtotqty"]))[1]),
                          }
                              ).ToList<modClientCloseInstruction>();
                if (CurModUser.IsBranchLogin == true)
                {
                    // The log entry has three lines: the method name, the list's full type name,
                    // and the row count, e.g. "getBOIDDetail", the List type name, "1".
                    strHitDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                        lstClientCloseInstruction.GetType().FullName, lstClientCloseInstruction.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strHitDetails);
                }
                // An empty client name or the value "E" triggers the POA message. Convert.ToString
                // turns a DBNull name into an empty string, so a missing name takes this branch
                // too.
                if (Convert.ToString(dtbl.Rows[0]["Cclientname"])==string.Empty||Convert.ToString(dtbl.Rows[0]["Cclientname"])=="E")
                {
                    ExceptionFormating.SendMessage("This client is given to POA");
                }
                // Any status code other than 1 sends the text that activeCheck built from the
                // status and dormancy flag.
                if (cstatuscode != 1)
                {
                   ExceptionFormating.SendMessage(result);
                }
            }
            if (lstClientCloseInstruction.Count > 0)
                return lstClientCloseInstruction.ElementAt(0);
            else
                return null;
        }
        // on market instruction of a client
        public List<modClientCloseOnMarket> getOnMarket(modClientCloseInstruction vClientCloseInstruction)
        {
            // Returns an empty list, not null, when there are no on-market rows; in that case the
            // shared dates are left unchanged.
            List<modClientCloseOnMarket> lstClientCloseInstruction = new List<modClientCloseOnMarket>();
            dalClientCloseInstruction objdalClientCloseInstruction = new dalClientCloseInstruction(CurModUser);
            DataTable dtbl = objdalClientCloseInstruction.getOnMarket(vClientCloseInstruction);
            if (dtbl.Rows.Count > 0)
            {
                lstClientCloseInstruction = (from dr in dtbl.Rows.Cast<DataRow>()
                          select new modClientCloseOnMarket()
                          {
                              NSERIALNO = BLLExtension.GetInt32(dr, "Nserialno"),
                              CCLIENTBOID = BLLExtension.GetString(dr, "Cclientboid"),
                              CMARKETCODE = BLLExtension.GetString(dr, "Cmarketcode"),
                              CMARKETTYPEDESC = BLLExtension.GetString(dr, "Cmarkettypedesc"),
                              CSETTLEMENTNO = BLLExtension.GetString(dr, "Csettlementno"),
                              DDATEOFISSUE = BLLExtension.GetDateTime(dr, "Ddateofissue"),
                              DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "Dexecutiondate"),
                              CISINCODE = BLLExtension.GetString(dr, "Cisincode"),
                              CCOMPANYNAME = BLLExtension.GetString(dr, "Ccompanyname"),
                              NQUANTITY = BLLExtension.GetString(dr, "Nquantity"),
                              NTRANSACTION = BLLExtension.GetDouble(dr, "Ntransaction"),
                              COTHERDPID = BLLExtension.GetString(dr, "Cotherdpid"),
                              CBPNAME = BLLExtension.GetString(dr, "Cbpname"),
                              CCCID = BLLExtension.GetString(dr, "Cccid"),
                              CMarketType = BLLExtension.GetString(dr, "market"),
                              NINSTRUCTIONMODE=BLLExtension.GetDouble(dr,"NINSTRUCTIONMODE"),
                              ENTRYDATE= BLLExtension.GetDateTime(dr, "EntryDate")
                          }).ToList<modClientCloseOnMarket>();
                // Only row 0 supplies the shared dates. Convert.ToDateTime throws
                // InvalidCastException if that cell is DBNull, even though the per-row mapping
                // above read the same columns without error.
                this.executiondate = Convert.ToDateTime(dtbl.Rows[0]["Dexecutiondate"]);
                this.issuedate = Convert.ToDateTime(dtbl.Rows[0]["Ddateofissue"]);
                if (CurModUser.IsBranchLogin == true)
                {
                    string strHitDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                        lstClientCloseInstruction.GetType().FullName, lstClientCloseInstruction.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strHitDetails);
                }
            }
            return lstClientCloseInstruction;
        }
            // off market instruction of a client.
        public List<modClientCloseOffMarket> getOffMarket(modClientCloseInstruction vClientCloseInstruction)
        {
            // Same pattern as getOnMarket for off-market rows: an empty list when none are found,
            // and otherwise row 0's dates overwrite the shared fields.
            List<modClientCloseOffMarket> lstClientCloseInstruction = new List<modClientCloseOffMarket>();
            dalClientCloseInstruction objdalClientCloseInstruction = new dalClientCloseInstruction(CurModUser);
            DataTable dtbl = objdalClientCloseInstruction.getOffMarket(vClientCloseInstruction);
            if (dtbl.Rows.Count > 0)
            {
                lstClientCloseInstruction = (from dr in dtbl.Rows.Cast<DataRow>()
                          select new modClientCloseOffMarket()
                          {
                            NSERIALNO = BLLExtension.GetInt32(dr, "Nserialno"),
                            CCLIENTBOID = BLLExtension.GetString(dr, "Cclientboid"),
                            DDATEOFISSUE = BLLExtension.GetDateTime(dr, "Ddateofissue"),
                            DEXECUTIONDATE = BLLExtension.GetDateTime(dr, "Dexecutiondate"),
                            CISINCODE = BLLExtension.GetString(dr, "Cisincode"),
                            CCOMPANYNAME = BLLExtension.GetString(dr, "Ccompanyname"),
                            NQUANTITY = BLLExtension.GetString(dr, "Nquantity"),
                            NTRANSACTION = BLLExtension.GetDouble(dr, "Ntransaction"),
                            COTHERDPID = BLLExtension.GetString(dr, "Cotherdpid"),
                            CBPNAME = BLLExtension.GetString(dr, "Cbpname"),
                            COTHERCLIENTBOID = BLLExtension.GetString(dr, "Cotherclientboid"),
                            ENTRYDATE = BLLExtension.GetDateTime(dr, "EntryDate")
                          }).ToList<modClientCloseOffMarket>();
                // Execution date is assigned before issue date here, but the order has no effect
                // because the two fields are independent.
                this.executiondate = Convert.ToDateTime(dtbl.Rows[0]["Dexecutiondate"]);
                this.issuedate = Convert.ToDateTime(dtbl.Rows[0]["Ddateofissue"]);
              

                if (CurModUser.IsBranchLogin == true)
                {
                    string strHitDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                        lstClientCloseInstruction.GetType().FullName, lstClientCloseInstruction.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strHitDetails);
                }
            }
            return lstClientCloseInstruction;
        }
        // Interdepository Instruction of the client
        private List<modClientCloseInterDepository> getInterDepository(modClientCloseInstruction vClientCloseInstruction)
        {
            // Reads the inter-depository rows, stores row 0's dates and instruction mode, and
            // refuses editing through SendMessage when row 0 is not in status "A". Unlike the
            // other readers it is private and is called only from getAllBOIDDetail.
            List<modClientCloseInterDepository> lstClientCloseInstruction = new List<modClientCloseInterDepository>();
            string strHitDetails = string.Empty;
            dalClientCloseInstruction objdalClientCloseInstruction = new dalClientCloseInstruction(CurModUser);
            DataTable dtbl = objdalClientCloseInstruction.getInterDepository(vClientCloseInstruction);
            if (dtbl.Rows.Count > 0)
            {
                lstClientCloseInstruction = (from dr in dtbl.Rows.Cast<DataRow>()
                          select new modClientCloseInterDepository()
                          {
                              CMARKETCODE = BLLExtension.GetString(dr, "Cmarketcode"),
                              SETTELMENTNO = BLLExtension.GetString(dr, "Csettlementno"),
                              CISINCODE = BLLExtension.GetString(dr, "Cisincode"),
                              CCOMPANYNAME = BLLExtension.GetString(dr, "Ccompanyname"),
                              QUANTITY = BLLExtension.GetString(dr, "Nquantity"),
                              CINSTRUCTIONREFERENCENO = BLLExtension.GetString(dr, "Cinstructionreferenceno"),
                              CMARKETTYPEDESC = BLLExtension.GetString(dr, "Cmarkettypedesc"),
                              NTRANSACTION = BLLExtension.GetInt32(dr, "Ntransaction"),
                              CLIENTID = BLLExtension.GetString(dr, "Ctargetclientid"),
                              NINSTRUCTIONMODE = BLLExtension.GetDouble(dr, "Ninstructionmode"), 
                              CINSTMODEDESCRIPTION = BLLExtension.GetString(dr, "Cinstmodedescription"),
                              CSTATUSFLAG = BLLExtension.GetString(dr, "Cstatusflag"),
                              ENTRYDATE = BLLExtension.GetDateTime(dr, "EntryDate"),
                              COTHERSETTLEMENT=BLLExtension.GetString(dr,"Cothersettlement"),
                              CCCID = BLLExtension.GetString(dr, "cccid"),
                              MARKETTYPE = BLLExtension.GetString(dr, "market"),
                          }).ToList<modClientCloseInterDepository>();
                if (CurModUser.IsBranchLogin == true)
                {
                    strHitDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                        lstClientCloseInstruction.GetType().FullName, lstClientCloseInstruction.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strHitDetails);
                }
                // These assignments come after the branch log, so the log is written even when the
                // status check below sends the cannot-edit message.
                this.issuedate = Convert.ToDateTime(dtbl.Rows[0]["Ddateofissue"]);
                this.executiondate = Convert.ToDateTime(dtbl.Rows[0]["Dexecutiondate"]);
                // Convert.ToInt32 on the stored value rounds a fractional mode to the nearest
                // integer, with ties going to the even number.
                this.instructionmode = Convert.ToInt32(dtbl.Rows[0]["Ninstructionmode"]);
                // Only row 0's flag is checked; later rows with another flag do not trigger the
                // message.
                if(Convert.ToString(dtbl.Rows[0]["Cstatusflag"])!="A")
                {
                     ExceptionFormating.SendMessage("Slip No is Already Exported/Verified.Cannot Edit");
                }
            }
            else
            {
                // Resetting to 0 keeps a mode from an earlier call on this instance from carrying
                // over; the dates get no such reset.
                this.instructionmode = 0;
            }
            return lstClientCloseInstruction;
        }
        // this will insert and update the data to the database
        public string saveClientCloseInstruction(modClientCloseInstruction vClientCloseInstruction)
        {
            dalClientCloseInstruction objdalClientCloseInstruction = new dalClientCloseInstruction(CurModUser);
            // The data layer returns one status string for both insert and update; HasError
            // decides whether it is passed to SendException.
            string strResult = objdalClientCloseInstruction.SaveClientCloseInstruction(vClientCloseInstruction);
            if (ExceptionFormating.HasError(strResult)) ExceptionFormating.SendException(strResult);
            // Drops the first two characters of the returned text, e.g. a 12 character result
            // yields its last 10. A result shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            return strResult.Substring(2);
        }
        #endregion
    }
}
