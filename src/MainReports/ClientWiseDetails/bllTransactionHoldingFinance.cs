/*
 * Builds a combined per-client report of holdings, transactions, NSDL transactions and ledger
 * entries, and separately a list of DP statuses. getTransactionHoldingFinanceRecordsXtraReport
 * loads one DataSet through the data layer. fillClientDetails then turns each clientdetails row
 * into a record and, using that row's BOID, pulls matching rows from the clientholding,
 * clienttransaction and clientledger tables through the fill helpers. Records are narrowed by
 * which sections hold data and by the requested status list, then packed with report notes and the
 * login name into a parameter dictionary. The index counters are instance fields, so numbering
 * continues across calls on a reused instance.
 */
using System;
using System.Data;
using DataAccessLayer.MainReports.ClientWiseDetails;
using Enumeration;
using Model;
using Model.MainReports;
using Model.MainReports.XtraReports;
using Model.Settings;
using Model.User;
using Serialization;
using System.Linq;
using System.ServiceModel;
using System.Collections.Generic;
using System.Reflection;

namespace BusinessLogicLayer.MainReports.ClientWiseDetails
{
    public class bllTransactionHoldingFinance
    {
        /// <summary>
        /// These three counters are read and advanced only by ApplyIndex; they start at null, 0 and
        /// 1 and nothing here resets them.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        private int _CurrentIndex = 1;

        public modUsers CurModUser { get; set; }
        public bllTransactionHoldingFinance(modUsers oUser)
        {
            CurModUser = oUser;
        }

        #region Fill Entity

        /// <summary>
        /// Maps each row to a status code and description. A null table gives null and a table with
        /// no rows gives an empty list. For branch logins, the method name, the result's type name
        /// and the row count are written to the branch hit log on separate lines.
        /// </summary>
        private List<modDPStatus> FillDPStatus(DataTable dt)
        {
            List<modDPStatus> results = null;
            if (dt == null) return null;

            results = (from dr in dt.Rows.Cast<DataRow>()
                       select new modDPStatus
                       {
                           CDPSTATUS = dr.GetString("CDPSTATUS"),
                           CDPSTAUTSDESC = dr.GetString("CDPSTATUSDESCRIPTION")
                       }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                var msg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, results.GetType().FullName, results.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg);
            }

            return results;
        }

        #endregion

        #region get Methods

        /// <summary>
        /// FillDPStatus is called only when the query returned rows, so an empty result serializes
        /// a null list rather than an empty one. The DataTable created two lines down is replaced
        /// by the data layer's result before it is used.
        /// </summary>
        public modZipClass getDPStatus()
        {
            List<modDPStatus> vsource = null;
            var mResult = new DataTable();
            var _DalTransaction = new dalTransactionHoldingFinance(CurModUser);
            mResult = _DalTransaction.getDPStatus();
            if (mResult.Rows.Count > 0)
                vsource = FillDPStatus(mResult);
            return Server.Serialize(vsource);
        }

        #region AddtionalLogic

        /// <summary>
        /// Consecutive rows with the same BOID get the same index, and a new BOID gets the next
        /// number. Both counters advance together, so after each new BOID _OldIndex equals
        /// _CurrentIndex minus one. Trace on a new instance: BOIDs A, A, B, A give 1, 1, 2, 3,
        /// because only a change from the immediately previous BOID is detected.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;

            return _CurrentIndex++;
        }

        #endregion

        /// <summary>
        /// Wraps the parameter dictionary in an indexing-enabled ListContainer and serializes it
        /// for the client.
        /// </summary>
        public modZipClass getTransactionHoldingFinanceRecords(modTransactionHoldingFinanceParam modParam)
        {
            var _ModContainer = new ListContainer() { AllowIndexing = true };
            _ModContainer.Add(getTransactionHoldingFinanceRecordsXtraReport(modParam));
            return Server.Serialize(_ModContainer);
        }

        public Dictionary<string, object> getTransactionHoldingFinanceRecordsXtraReport(modTransactionHoldingFinanceParam modParam)
        {
            var Paramlist = new Dictionary<string, object>();
            var _DalTransaction = new dalTransactionHoldingFinance(CurModUser);
            // The DataSet is expected to hold a clientdetails table. The clientholding,
            // clienttransaction and clientledger tables are looked up by name; a missing table
            // comes back null from the indexer, and the fill helpers then return null for that
            // section.
            var ds = _DalTransaction.getClientwiseHTFDetails(modParam);

            if (ds == null)
                ExceptionFormating.SendException("Error", "Record not found");

            if (ds.Tables["clientdetails"] == null || ds.Tables["clientdetails"].Rows.Count == 0)
                ExceptionFormating.SendException("Record not Found for given Client");
            var MainList = fillClientDetails(ds, modParam);
            var lqPassDetails = MainList.Where(x => string.IsNullOrEmpty(x.CDPSTATUS)).ToList();


            // A client is kept only when at least one section list is non-null. Each fill helper
            // returns null when its section flag is off, its table is missing or empty, or the
            // client has no rows, so clients with nothing in any requested section drop out here.
            if (MainList == null)
                ExceptionFormating.SendException("Records not found.");
            else
                MainList = MainList.Where(x => (x.NSDLTransactionList != null
                    || x.TransactionList != null
                    || x.HoldingList != null
                    || x.FinancialList != null)).ToList();

            if (MainList.Count == 0 || MainList == null)
                ExceptionFormating.SendException("Records not found for selected criteria.");

            // Status filtering applies only when at least one StatusList entry has Metadata that
            // converts to true. In that case every client whose CDPSTATUS equals the code of a
            // false entry is removed. Example: with entries A=true, B=false and C=false, clients
            // with status A and clients whose status is not listed stay, while B and C clients are
            // dropped. With no true entry, nothing is removed.
            if (modParam.StatusList.Any(x => Convert.ToBoolean(x.Metadata)))
            {
                var lqPass = new List<modTransactionHoldingFinance>();

                var lqFail = modParam.StatusList.Where(y => !Convert.ToBoolean(y.Metadata)).ToList();
                lqFail.ForEach(s => MainList.RemoveAll(x => x.CDPSTATUS == s.CDPSTATUS));
            }

            if (MainList.Count == 0 || MainList == null)
                ExceptionFormating.SendException("Records not found for selected criteria.");

            // MainList is stored as it stands after both filters, still in the INDEX order set by
            // fillClientDetails.
            Paramlist.Add("CombinedTransationsHoldingFinance", MainList);

            //Notes
            Paramlist.Add("HoldingNotes", new bllHolding(CurModUser).getReportsNotes((int)eXtraReport.Holding, (int)eXtraReportSub.DPGetDPSatus, true));
            // TransactionNotes uses the Transaction report with the TransactionHoldingFinance
            // sub-report, while HoldingNotes on the line above uses the Holding report with the
            // DPGetDPSatus sub-report.
            Paramlist.Add("TransactionNotes", new bllHolding(CurModUser).getReportsNotes((int)eXtraReport.Transaction, (int)eXtraReportSub.TransactionHoldingFinance, true));
            Paramlist.Add("UserName", CurModUser.LoginName);

            return Paramlist;
        }

        #region Main and Client Details

        /// <summary>
        /// Builds one record per clientdetails row and uses that row's BOID to pull the client's
        /// holdings, transactions, NSDL transactions and ledger entries. Each section flag from the
        /// parameters is passed through, so a disabled section stays null. Any exception during
        /// mapping is rethrown as a FaultException carrying only the message. The result is ordered
        /// by INDEX; OrderBy is stable, so rows sharing an index keep their table order.
        /// </summary>
        private List<modTransactionHoldingFinance> fillClientDetails(DataSet ds, modTransactionHoldingFinanceParam modReportParam)
        {
            var clientDetailsList = new List<modTransactionHoldingFinance>();
            try
            {
                ds.Tables["clientdetails"].AsEnumerable().ToList()
                    .ForEach(p => clientDetailsList.Add(new modTransactionHoldingFinance
                    {
                        INDEX = ApplyIndex(p.GetString("CCLIENTBOID")),
                        CCLIENTBOID = p.GetString("CCLIENTBOID"),
                        NFIRMNUMBER = p.GetInt32("NFIRMNUMBER"),
                        CDPSTATUS = p.GetString("CCLIENTSTATUS"),
                        CCLIENTADDRESS1 = p.GetString("CCLIENTADDRESS1"),
                        CCLIENTADDRESS2 = p.GetString("CCLIENTADDRESS2"),
                        CCLIENTADDRESS3 = p.GetString("CCLIENTADDRESS3"),
                        CCLIENTADDRESS4 = p.GetString("CCLIENTADDRESS4"),
                        CCLIENTPINCODE = p.GetString("CCLIENTPINCODE"),
                        CCLIENTTELEPHONENO = p.GetString("CCLIENTTELEPHONENO"),
                        CCLIENTNAME = p.GetString("CCLIENTNAME"),
                        CBRANCHNAME = p.GetString("CBRANCHNAME"),
                        CFAMILYNAME = p.GetString("CFAMILYNAME"),
                        CFAMILYCODE = p.GetString("CFAMILYCODE"),
                        CCUSTOMERSTATUS = p.GetString("CCUSTOMERSTATUS"),
                        CUSTOMERSUBSTATUS = p.GetString("CUSTOMERSUBSTATUS"),
                        CDPSTATUSDESCRIPTION = p.GetString("CDPSTATUSDESCRIPTION"),
                        CSECONDHOLDERNAME = p.GetString("CSECONDHOLDERNAME"),
                        CTHIRDHOLDERNAME = p.GetString("CTHIRDHOLDERNAME"),

                        CCUSTOMERCATEGORY = p.GetString("CCUSTOMERCATEGORY"),
                        CEMAILADDRESS = p.GetString("CEMAILADDRESS"),
                        CLDCLIENTCODE = p.GetString("CLDCLIENTCODE"),
                        DDATEOFBIRTH = p.GetNullableDateTime("DDATEOFBIRTH"),
                        CITPANNUMBER = p.GetString("CITPANNUMBER"),
                        CCLIENTMOBILENO = p.GetString("CCLIENTMOBILENO"),

                        HoldingList = fillHolding(ds.Tables["clientholding"], p.GetString("CCLIENTBOID"), modReportParam.BISHOLDING),

                        TransactionList = fillTransaction(ds.Tables["clienttransaction"], p.GetString("CCLIENTBOID"), modReportParam.BISTRANSACTION, false),
                        NSDLTransactionList = fillTransaction(ds.Tables["clienttransaction"], p.GetString("CCLIENTBOID"), false, modReportParam.BISNSDL),

                        FinancialList = fillFinancial(ds.Tables["clientledger"], p.GetString("CCLIENTBOID"), modReportParam.BISFINANCE)
                    }));
            }
            catch (Exception ex) { throw new FaultException(ex.Message); }

            return clientDetailsList.OrderBy(p => p.INDEX).ToList();
        }

        #region ListofBos

        /// <summary>
        /// Returns the ledger rows whose CACCOUNTCODE equals the BOID. It returns null when finance
        /// is off, the table is null or empty, or no row matches. The Any check guards
        /// CopyToDataTable, which throws on an empty sequence. CACCOUNTCODE fills CCLIENTBOID, and
        /// the BCODE and BCHEQUENO columns fill CBCODE and CBANKCHEQUENO.
        /// </summary>
        private List<modClientFinancial> fillFinancial(DataTable dataTable, string BOID, bool IsFinancial)
        {
            if (!IsFinancial) return null;

            if (dataTable != null)
            {
                if (dataTable.Rows.Count == 0) return null;
                if (dataTable.AsEnumerable().Any(p => p.Field<String>("CACCOUNTCODE") == BOID))
                {
                    List<modClientFinancial> Reportfinancial = null;

                    var SelectedBOID = dataTable.AsEnumerable().Where(p => p.Field<String>("CACCOUNTCODE") == BOID).CopyToDataTable();

                    Reportfinancial = (from dr in SelectedBOID.Rows.Cast<DataRow>()
                                       select new modClientFinancial
                                       {
                                           CCLIENTBOID = dr.GetString("CACCOUNTCODE"),
                                           CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),

                                           LDATE = dr.GetNullableDateTime("LDATE"),
                                           LVOUCHERNUMBER = dr.GetString("LVOUCHERNUMBER"),
                                           LNARRATION = dr.GetString("LNARRATION"),
                                           DEBIT = dr.GetNullableDouble("DEBIT",2),
                                           CREDIT = dr.GetNullableDouble("CREDIT", 2),
                                           NBALANCE = dr.GetString("NBALANCE"),
                                           CBCODE = dr.GetString("BCODE"),
                                           CBANKCHEQUENO = dr.GetString("BCHEQUENO"),
                                           NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                           NENTRYCODE = dr.GetInt32("NENTRYCODE"),
                                       }).ToList();
                    return Reportfinancial;

                }
            }
            return null;
        }

        /// <summary>
        /// Matches rows on CCLIENTBOID, following the same pattern as fillFinancial. It returns
        /// null rather than an empty list when the client has no holdings, and that null is what
        /// lets the caller drop clients without data.
        /// </summary>
        public List<modClientHolding> fillHolding(DataTable vDataTable, string BOID, bool Isholding)
        {
            if (!Isholding) return null;
            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;

                if (vDataTable.AsEnumerable().Any(p => p.Field<String>("CCLIENTBOID") == BOID))
                {
                    List<modClientHolding> ReportHolding = null;
                    var SelectedBOID = vDataTable.AsEnumerable().Where(p => p.Field<String>("CCLIENTBOID") == BOID).CopyToDataTable();

                    ReportHolding = (from dr in SelectedBOID.Rows.Cast<DataRow>()
                                     select new modClientHolding
                                     {
                                         NBENACCOUNTTYPE = dr.GetInt32("NBENACCOUNTTYPE"),
                                         CISINCODE = dr.GetString("CISINCODE"),
                                         ISIN = dr.GetString("ISIN"),
                                         HOLDINGDES = dr.GetString("HOLDINGDES"),
                                         QTY = dr.GetNullableDouble("QTY", 2),
                                         RATE = dr.GetNullableDouble("RATE", 2),
                                         VALUE = dr.GetNullableDouble("VALUE", 2),
                                         CCLIENTBOID = dr.GetString("CCLIENTBOID")
                                     }).ToList();
                    return ReportHolding;
                }

            }

            return null;
        }

        /// <summary>
        /// Serves both transaction lists. The caller passes IsTransaction for one list and ISNSDL
        /// for the other, and either flag alone enables the method. The method does not separate
        /// rows by type: it returns every matching clienttransaction row. So when both flags are
        /// set, the two lists receive the same rows. Results are sorted by company name, then by
        /// transaction date.
        /// </summary>
        private List<modClientTransaction> fillTransaction(DataTable vDataTable, string BOID, bool IsTransaction, bool ISNSDL)
        {
            if (!IsTransaction && !ISNSDL) return null;

            if (vDataTable != null)
            {
                if (vDataTable.Rows.Count == 0) return null;

                if (vDataTable.AsEnumerable().Any(p => p.Field<String>("CCLIENTBOID") == BOID))
                {
                    List<modClientTransaction> ReportTransaction = null;
                    var SelectedBOID = vDataTable.AsEnumerable().Where(p => p.Field<String>("CCLIENTBOID") == BOID).CopyToDataTable();

                    ReportTransaction = (from dr in SelectedBOID.Rows.Cast<DataRow>()
                                         select new modClientTransaction
                                         {
                                             NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                                             CISINCODE = dr.GetString("CISINCODE"),
                                             CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                             DTRANSACTIONDATE = dr.GetNullableDateTime("DTRANSACTIONDATE"),
                                             NNSDLDPMTRANSACTIONNO = dr.GetNullableDouble("NNSDLDPMTRANSACTIONNO", 2),
                                             CNSDLDESCRIPTION = dr.GetString("CNSDLDESCRIPTION"),
                                             CRNQUANTITY = dr.GetNullableDouble("CRNQUANTITY", 2),
                                             DRNQUANTITY = dr.GetNullableDouble("DRNQUANTITY", 2),
                                             NQUANTITY = dr.GetNullableDouble("NQUANTITY", 2),
                                             CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                             CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                                             NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                             ORD = dr.GetInt32("ORD")
                                         }).ToList();
                    return ReportTransaction.OrderBy(p => p.CCOMPANYNAME).ThenBy(p => p.DTRANSACTIONDATE).ToList();
                }

            }

            return null;
        }

        #endregion

        #endregion

        #endregion
    }
}
