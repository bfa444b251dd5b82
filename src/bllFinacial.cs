/*
 * Turns financial data-layer results into lists of report models, and most public methods return
 * them serialized and zipped by bllBase. Ledger rows get a per-account group index from ApplyIndex
 * and a running balance from getNetBalance. Both keep their counters in instance fields, so they
 * rely on rows arriving grouped by account code, and the counters carry over between calls on the
 * same instance. Non-digital reports get email and PAN values masked, and both ledger builders
 * mask mobile numbers. Branch logins write a hit log holding the method name, list type and row
 * count.
 */
using System;
using System.Collections.Generic;
using DataAccessLayer;
using Model;
using System.Data;
using Model.MainReports;
using System.Linq;
using Model.Settings;
using Model.User;
using System.Reflection;
using System.ServiceModel;
using System.Text;

namespace BusinessLogicLayer
{
    /// <summary>
    /// Per-row counters live in fields, so each ledger build reads and updates state left behind by
    /// earlier builds on the same instance.
    /// </summary>
    public sealed class bllFinacial
    {
        #region MyRegion Private Declarations

        /// <summary>
        /// _OldBOID and _OldIndex hold the last account code ApplyIndex saw and the index it gave
        /// that code. A following row with the same code gets that index back.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;

        #endregion MyRegion Private Declarations

        #region Public properties

        public modUsers CurModUser { get; set; }

        #endregion Public properties

        #region Constructors

        /// <summary>
        /// result is the running balance and OldName is the account code it belongs to.
        /// getNetBalance sets result back to zero whenever the code changes.
        /// </summary>
        private double result = 0;
        private string OldName = string.Empty;
        public bllFinacial(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Each dtrandate row becomes one modFromToDate. The list is built and logged only when the
        /// table is non-null and has rows.
        /// </summary>
        public modZipClass GetFinancialDate(modUsers oUser)
        {
            List<modFromToDate> FinTranks = null;
            dalFinancial oclsFinanceDAL = new dalFinancial(this.CurModUser);
            DataTable dt = oclsFinanceDAL.GetFinancialDate();
            if (dt == null)
                ExceptionFormating.SendMessage("Record Not Found");
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                FinTranks = new List<modFromToDate>();
                FinTranks = (from DataRow dr in dt.Rows
                             select new modFromToDate()
                             {
                                 Date = dr.GetDateTime("dtrandate")
                             }).ToList();

                if (this.CurModUser.IsBranchLogin)
                {
                    var logData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, FinTranks.GetType().FullName, FinTranks.Count);
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, logData);
                }
            }
            return (modZipClass)bllBase.ZipWithSerialization(FinTranks);
        }

        /// <summary>
        /// For Ladger and LadgerWithAddress, the client details list from
        /// bllTransaction.FillClientDetails goes into the container first and the ledger second.
        /// For other report types the ledger is the only entry, so its position in the container
        /// depends on the report type. A null data set yields an empty container, which is still
        /// zipped.
        /// </summary>
        public modZipClass getFinancialRecord(FinanceReportParam financeReportParam)
        {
            dalFinancial oclsFinanceDAL = new dalFinancial(this.CurModUser);
            ListContainer oListContainer = new ListContainer();
            DataSet dsFinance = oclsFinanceDAL.getFinancialRecord(financeReportParam);
            if (dsFinance != null)
            {

                if (financeReportParam.ReportType == ReportType.Ladger || financeReportParam.ReportType == ReportType.LadgerWithAddress)
                {
                    bllTransaction oTransaction = new bllTransaction(CurModUser);
                    oListContainer.Add(oTransaction.FillClientDetails(dsFinance.Tables["clientdetails"]));
                }
                // The ledger is read from the table named clientledger. The clientdetails table is
                // read only for the two ledger report types.
                oListContainer.Add(FillFinancialClientLadger(dsFinance.Tables["clientledger"], financeReportParam));
            }
            return (modZipClass)bllBase.ZipWithSerialization(oListContainer);
        }

        /// <summary>
        /// Returns null when the table has no rows, after SendMessage reports it. Otherwise the
        /// rows go through FillClientDetailsScreen and are zipped.
        /// </summary>
        public modZipClass getFinancialClientDetails(FinanceReportParam financeReportParam)
        {
            dalFinancial oclsFinanceDAL = new dalFinancial(this.CurModUser);
            DataTable dtFinancialClientDetails = oclsFinanceDAL.getFinancialClientDetails(financeReportParam);
            if (dtFinancialClientDetails.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not Found");
            else
            {
                return (modZipClass)bllBase.ZipWithSerialization(FillClientDetailsScreen(dtFinancialClientDetails));
            }
            return null;
        }

        /// <summary>
        /// Runs the same query as getFinancialRecord, but the container only ever receives the
        /// ledger list, whatever the report type.
        /// </summary>
        public modZipClass getLadger(FinanceReportParam financeReportParam)
        {
            dalFinancial oclsFinanceDAL = new dalFinancial(this.CurModUser);
            ListContainer oListContainer = new ListContainer();
            DataSet dsFinance = oclsFinanceDAL.getFinancialRecord(financeReportParam);
            if (dsFinance != null)
            {
                oListContainer.Add(FillFinancialClientLadger(dsFinance.Tables["clientledger"], financeReportParam));
            }
            return (modZipClass)bllBase.ZipWithSerialization(oListContainer);
        }

        /// <summary>
        /// Maps account rows to modReportClients, copying account code and name into the client
        /// BOID and name fields, then sorts by branch name. OrderBy is stable, so rows within one
        /// branch keep their table order.
        /// </summary>
        public List<modReportClients> FillClientDetailsScreen(DataTable vDataTable)
        {
            List<modReportClients> lstListFinancialClientDetails = null;

            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");

            lstListFinancialClientDetails = (from DataRow dr in vDataTable.Rows
                                             select new modReportClients()
                                             {
                                                 CCLIENTBOID = dr.GetString("CACCOUNTCODE"),
                                                 CCLIENTNAME = dr.GetString("CACCOUNTNAME"),
                                                 CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                                 CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                                 CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                                 CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                                 CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE")
                                             }).OrderBy(p => p.CBRANCHNAME).ToList();

            if (this.CurModUser.IsBranchLogin)
            {
                var logData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstListFinancialClientDetails.GetType().FullName, lstListFinancialClientDetails.Count);
                bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, logData);
            }

            return lstListFinancialClientDetails;
        }

        /// <summary>
        /// _CurrentIndex is the next index ApplyIndex hands out for a new account code. It starts
        /// at 1 and only ever increases, so later calls on the same instance continue the
        /// numbering.
        /// </summary>
        private int _CurrentIndex = 1;

        /// <summary>
        /// Here we filled up the Financial information for the given Client
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns>List<modFinancialLadger></returns>
        public List<modFinancialLadger> FillFinancialClientLadger(DataTable vDataTable, FinanceReportParam financeReportParam)
        {
            var ladger = new List<modFinancialLadger>();
            if (vDataTable == null)
                ExceptionFormating.SendMessage("Record Not Found.");
            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found.");

            // Seeding OldName with the first row's code keeps getNetBalance from treating that row
            // as an account change. The first account's balance therefore starts from the current
            // value of result, which is 0 on a new instance.
            OldName = vDataTable.Rows[0]["CACCOUNTCODE"].ToString();
            // Rows keep the data layer's order, each account's lines together and by date, since
            // INDEX and NBALANCE both restart on each change of account code. The balance and
            // index are computed in this order, because ToList runs the select row by row.
            ladger = (from DataRow dr in vDataTable.Rows
                      select new modFinancialLadger()
                      {
                          // Initializers run in order, so ApplyIndex sees each row before
                          // getNetBalance does, and both compare the row's account code with the
                          // previous one. Only LadgerWithAddress wraps narrations at 31 characters
                          // through FormateScript. Optional columns fall back to an empty string
                          // when the table lacks them, or to null for date of birth. A blank
                          // CCLIENTNAME falls back to the account name. Email and PAN stay
                          // unmasked only for ReportType.Digital, while mobile numbers are masked
                          // in every case.
                          INDEX = ApplyIndex(dr.GetString("CACCOUNTCODE")),
                          CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                          CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                          LDATE = dr.GetDateTime("LDATE"),
                          LVOUCHERNUMBER = dr.GetString("LVOUCHERNUMBER"),

                          LNARRATION = (financeReportParam.ReportType == ReportType.LadgerWithAddress)
                          ? FormateScript(dr.GetString("LNARRATION"), 31) : dr.GetString("LNARRATION"),

                          DEBIT = dr.GetNullableDouble("DEBIT", 2),
                          CREDIT = dr.GetNullableDouble("CREDIT", 2),
                          NBALANCE = getNetBalance(dr.GetDouble("DEBIT"), //Here we calculating the Balance of Transactions
                                                   dr.GetDouble("CREDIT"),
                                                   dr.GetString("CACCOUNTCODE"))
                                                    ,
                          BCODE = dr.GetString("BCODE"),
                          BCHEQUENO = dr.GetString("BCHEQUENO"),
                          NENTRYCODE = dr.GetInt32("NENTRYCODE"),
                          CCLIENTADDRESS1 = vDataTable.Columns.Contains("CCLIENTADDRESS1") ? dr.GetString("CCLIENTADDRESS1") : string.Empty,
                          CCLIENTADDRESS2 = vDataTable.Columns.Contains("CCLIENTADDRESS2") ? dr.GetString("CCLIENTADDRESS2") : string.Empty,
                          CCLIENTADDRESS3 = vDataTable.Columns.Contains("CCLIENTADDRESS3") ? dr.GetString("CCLIENTADDRESS3") : string.Empty,
                          CCLIENTADDRESS4 = vDataTable.Columns.Contains("CCLIENTADDRESS4") ? dr.GetString("CCLIENTADDRESS4") : string.Empty,
                          CCLIENTPINCODE = vDataTable.Columns.Contains("CCLIENTPINCODE") ? dr.GetString("CCLIENTPINCODE") : string.Empty,
                          CCLIENTTELEPHONENO = vDataTable.Columns.Contains("CCLIENTTELEPHONENO") ? dr.GetString("CCLIENTTELEPHONENO") : string.Empty,
                          CCLIENTNAME = vDataTable.Columns.Contains("CCLIENTNAME") ? string.IsNullOrWhiteSpace(dr.GetString("CCLIENTNAME")) ? dr.GetString("CACCOUNTNAME") : dr.GetString("CCLIENTNAME") : string.Empty,
                          CBRANCHNAME = vDataTable.Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : string.Empty,
                          CFAMILYNAME = vDataTable.Columns.Contains("CFAMILYNAME") ? dr.GetString("CFAMILYNAME") : string.Empty,
                          CBRANCHCODE = vDataTable.Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : string.Empty,
                          CFAMILYCODE = vDataTable.Columns.Contains("CFAMILYCODE") ? dr.GetString("CFAMILYCODE") : string.Empty,
                          CCUSTOMERSTATUS = vDataTable.Columns.Contains("CCUSTOMERSTATUS") ? dr.GetString("CCUSTOMERSTATUS") : string.Empty,
                          CUSTOMERSUBSTATUS = vDataTable.Columns.Contains("CUSTOMERSUBSTATUS") ? dr.GetString("CUSTOMERSUBSTATUS") : string.Empty,
                          CDPSTATUSDESCRIPTION = vDataTable.Columns.Contains("CDPSTATUSDESCRIPTION") ? dr.GetString("CDPSTATUSDESCRIPTION") : string.Empty,
                          CSECONDHOLDERNAME = vDataTable.Columns.Contains("CSECONDHOLDERNAME") ? dr.GetString("CSECONDHOLDERNAME") : string.Empty,
                          CTHIRDHOLDERNAME = vDataTable.Columns.Contains("CTHIRDHOLDERNAME") ? dr.GetString("CTHIRDHOLDERNAME") : string.Empty,
                          CCUSTOMERCATEGORY = vDataTable.Columns.Contains("CCUSTOMERCATEGORY") ? dr.GetString("CCUSTOMERCATEGORY") : string.Empty,
                          CEMAILADDRESS = vDataTable.Columns.Contains("CEMAILADDRESS") ? financeReportParam.ReportType ==
                              ReportType.Digital ? dr.GetString("CEMAILADDRESS") : bllHelper.MaskEmailId(dr.GetString("CEMAILADDRESS"), 1, 1) : string.Empty,
                          CLDCLIENTCODE = vDataTable.Columns.Contains("CLDCLIENTCODE") ? dr.GetString("CLDCLIENTCODE") : string.Empty,
                          DDATEOFBIRTH = vDataTable.Columns.Contains("DDATEOFBIRTH") ? dr.GetNullableDateTime("DDATEOFBIRTH") : null,
                          CITPANNUMBER = vDataTable.Columns.Contains("CITPANNUMBER") ? financeReportParam.ReportType == ReportType.Digital ? dr.GetString("CITPANNUMBER") : bllHelper.MaskPANNumber(dr.GetString("CITPANNUMBER"), 2, 3) : string.Empty,
                          CCLIENTMOBILENO = vDataTable.Columns.Contains("CCLIENTMOBILENO") ? bllHelper.MaskMobileNumber(dr.GetString("CCLIENTMOBILENO"), 1, 2) : string.Empty,
                      }).ToList();

            if (this.CurModUser.IsBranchLogin)
            {
                var logData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, ladger.GetType().FullName, ladger.Count);
                bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, logData);
            }

            return ladger;
        }

        /// <summary>
        /// Adds the debit to the current account's running balance, or subtracts the credit when
        /// the debit is zero, so a row carrying both counts only the debit. Example: account A rows
        /// (100, 0) and (0, 30) give 100 then 70, and account B row (0, 50) restarts at zero and
        /// gives -50. The sum is kept unrounded, and only the returned value is rounded to two
        /// places.
        /// </summary>
        private double getNetBalance(double debit, double credit, string NewName)
        {
            if (NewName != OldName)
            {
                result = 0;
                OldName = NewName;
            }
            if (debit == 0)
            {
                result -= credit;
            }
            else
                result += debit;
            return Math.Round(result, 2);
        }

        /// <summary>
        /// Here we filled up the Financial information for the given Client
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns>FillFinancialScreenClient</returns>
        private List<modFinancialClient> FillFinancialScreenClient(DataTable vDataTable)
        {
            List<modFinancialClient> lstListFinancialClientDetails = null;

            // An empty table gives null with no message, unlike FillClientDetailsScreen, and rows
            // keep their table order without sorting.
            if (vDataTable.Rows.Count == 0)
                return null;

            lstListFinancialClientDetails = (from DataRow dr in vDataTable.Rows
                                             select new modFinancialClient()
                                             {
                                                 CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                                 CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                                                 CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                                 CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                                 CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                                 CBRANCHNAME = dr.GetString("CBRANCHNAME")
                                             }).ToList();

            return lstListFinancialClientDetails;
        }

        /// <summary>
        /// Wraps text by starting a new line before the word that pushes the count past chunkSize,
        /// counting each word with its trailing space; after a break the count restarts at zero.
        /// Example with chunkSize 10 and "aaaa bbbb cccc": counts 5 and 10 stay on the first line
        /// and 15 breaks, giving "aaaa bbbb ", a newline, then "cccc ". Splitting on single spaces
        /// turns repeated spaces into empty words that each count as 1. Every word keeps a trailing
        /// space, and notes must not be null.
        /// </summary>
        public static string FormateScript(string notes, int chunkSize)
        {
            StringBuilder result = new StringBuilder();
            int i = 0;
            string[] words = notes.Split(' ');

            foreach (string word in words)
            {
                i += word.Length + 1;
                if (i > chunkSize)
                {
                    result.AppendLine();
                    result.Append(word + " ");
                    i = 0;
                }
                else
                {
                    result.Append(word + " ");
                }
            }
            return Convert.ToString(result);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Gives consecutive rows with the same code the same index and each new code the next one.
        /// _OldIndex and _CurrentIndex rise together, so the index returned for a repeated code
        /// matches the one its first row got. Codes A, A, B, A on a new instance give 1, 1, 2, 3,
        /// because a code that reappears after another is treated as new.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == this._OldBOID)
                return this._OldIndex;
            else
            {
                this._OldBOID = currentBOID;
                this._OldIndex++;
                return this._CurrentIndex++;
            }
        }

        #endregion Private Methods

        #region Financial Reports

        /// <summary>
        /// Here we filled up the Financial information for the given Client
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns>List<modFinancialLadger></returns>
        public List<modFinancialLadger> FillmodFinancialXReport(DataTable vDataTable, bool isdigital)
        {
            List<modFinancialLadger> ladger = null;
            // A null or empty table returns null with no message. Unlike
            // FillFinancialClientLadger, the balance is read from NBALANCE instead of being
            // accumulated, every column is read without checking it exists, and isdigital alone
            // decides whether email and PAN are masked.
            if (vDataTable == null || vDataTable.Rows.Count == 0)
                return null;
            try
            {
                // Sorting by account code before ApplyIndex runs makes each code one run, so each
                // account gets a single index. orderby is stable, so rows within an account keep
                // their table order.
                ladger = (from DataRow dr in vDataTable.Rows
                          orderby dr.Field<string>("CACCOUNTCODE")
                          select new modFinancialLadger()
                          {
                              INDEX = ApplyIndex(dr.GetString("CACCOUNTCODE")),
                              CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                              CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                              LDATE = dr.GetNullableDateTime("LDATE"),
                              LVOUCHERNUMBER = dr.GetString("LVOUCHERNUMBER"),
                              LNARRATION = dr.GetString("LNARRATION"),
                              DEBIT = dr.GetNullableDouble("DEBIT", 2),
                              CREDIT = dr.GetNullableDouble("CREDIT", 2),
                              NBALANCE = dr.GetDouble("NBALANCE"),
                              BCODE = dr.GetString("BCODE"),
                              BCHEQUENO = dr.GetString("BCHEQUENO"),
                              NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                              NENTRYCODE = dr.GetInt32("NENTRYCODE"),
                              CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                              CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                              CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                              CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                              CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                              CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                              CCLIENTNAME = string.IsNullOrWhiteSpace(dr.GetString("CCLIENTNAME")) ? dr.GetString("CACCOUNTNAME") : dr.GetString("CCLIENTNAME"),
                              CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                              CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                              CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                              CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                              CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                              CUSTOMERSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
                              CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                              CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                              CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                              CCUSTOMERCATEGORY = dr.GetString("CCUSTOMERCATEGORY"),
                              CEMAILADDRESS = isdigital ? dr.GetString("CEMAILADDRESS") : bllHelper.MaskEmailId(dr.GetString("CEMAILADDRESS"), 1, 1),
                              CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                              DDATEOFBIRTH = dr.GetNullableDateTime("DDATEOFBIRTH"),
                              CITPANNUMBER = isdigital ? dr.GetString("CITPANNUMBER") : bllHelper.MaskPANNumber(dr.GetString("CITPANNUMBER"), 2, 3),
                              CCLIENTMOBILENO = bllHelper.MaskMobileNumber(dr.GetString("CCLIENTMOBILENO"), 1, 2)
                          }).ToList();
            }
            catch (Exception exception)
            {
                // Any failure while mapping is rethrown as a WCF FaultException carrying only the
                // message text, so the caller gets neither the original exception type nor its
                // stack.
                throw new System.ServiceModel.FaultException(exception.Message);
            }

            return ladger;
        }

        #endregion Financial Reports
    }
}
