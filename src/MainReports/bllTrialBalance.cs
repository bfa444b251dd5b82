/*
 * Serves the trial balance screen, the trial balance report and the zoom from a balance into one
 * client's ledger. Balances come from dalTrialBalance as one DataTable: the screen path maps it to
 * sorted modTrialBalance rows and zips them, while the report path hands the table on unmapped.
 * The zoom looks up matching clients, then builds a fresh FinanceReportParam pinned to the first
 * client found. It asks dalFinancial and bllFinacial for that client's ledger, so its container
 * holds the client list followed by the ledger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DataAccessLayer.MainReports;
using DataAccessLayer;
using Model.MainReports;
using Model.Settings;
using Serialization;
using Model.User;
using System.Reflection;
using Model;

namespace BusinessLogicLayer.MainReports
{
    public sealed class bllTrialBalance
    {
        public Model.User.modUsers CurModUser { get; set; }

        public bllTrialBalance(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// vCalledFrom goes both to the data layer and into the not-found text; for example,
        /// "Trial" yields "Trial Balance Details Does Not Exist." vSortingOrder affects only the
        /// mapping step, not the query.
        /// </summary>
        public modZipClass getTrialBalance(DateTime vStartDate, DateTime vEndDate, string vBranchCode, bool vIsSummaryType, ReportSortOrder vSortingOrder, string vCalledFrom)
        {

            List<modTrialBalance> _TrialBalance = new List<modTrialBalance>();
            ListContainer _Container = new ListContainer();
            DataTable dt = new dalTrialBalance(CurModUser).getTrialBalance(vStartDate, vEndDate, vBranchCode, vIsSummaryType, vCalledFrom);

            if (dt != null && dt.Rows.Count > 0)
                _Container.AddCollection(getTrialBalanceSC(dt, vSortingOrder));
            else
                ExceptionFormating.SendMessage(vCalledFrom + " Balance Details Does Not Exist.");

            return bllBase.ZipWithSerialization(_Container);
        }

        /// <summary>
        /// Returns the data-layer table without mapping, sorting or an empty check, only renamed to
        /// tblTrialBalance.
        /// </summary>
        public DataTable getTrialBalance4Report(DateTime vStartDate, DateTime vEndDate, string vBranchCode, bool vIsSummaryType, string vCalledFrom)
        {
            List<modTrialBalance> _TrialBalance = new List<modTrialBalance>();
            ListContainer _Container = new ListContainer();
            DataTable _DataTable = new dalTrialBalance(CurModUser).getTrialBalance(vStartDate, vEndDate, vBranchCode, vIsSummaryType, vCalledFrom);
            _DataTable.TableName = "tblTrialBalance";
            return _DataTable;
        }

        /// <summary>
        /// The container gets the matched clients first, then the client ledger rows, but only if
        /// the ledger query returns a DataSet.
        /// </summary>
        public modZipClass getTrialBalanceZoom(FinanceReportParam vFinanceReportParam)
        {
            ListContainer _Container = new ListContainer();
            DataTable dt = new dalTrialBalance(CurModUser).getTrialBalanceZoomClients(vFinanceReportParam);
            List<modReportClients> _ClientRecords = null;
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Invalid Client Code.");
            else
            {
                _ClientRecords = new List<modReportClients>();
                // Clients are sorted by code for display, but the ledger below is built from
                // dt.Rows[0], the data layer's first row, which need not be the first client in
                // this sorted list.
                _ClientRecords = (from DataRow dr in dt.Rows
                                  select new modReportClients
                                  {
                                      CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                      CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                      CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                      CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                      CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                      CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                  }).ToList().OrderBy(o => o.CCLIENTBOID).ToList();

                _Container.AddCollection(_ClientRecords);

                if (CurModUser.IsBranchLogin)
                {
                    string strBranchTrailText = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _ClientRecords.GetType().FullName, _ClientRecords.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchTrailText);
                }

            }
            // A new parameter object is built so the ledger covers exactly one client. The client,
            // screen, from and to codes are all that row's client code, and the family range is
            // that row's family code; only the dates and financial year come from the caller.
            FinanceReportParam objFRptParam = new FinanceReportParam();
            objFRptParam.ClientID = Convert.ToString(dt.Rows[0]["CCLIENTBOID"]);
            objFRptParam.ScreenClientCode = Convert.ToString(dt.Rows[0]["CCLIENTBOID"]);
            objFRptParam.FromClientCode = Convert.ToString(dt.Rows[0]["CCLIENTBOID"]);
            objFRptParam.ToClientCode = Convert.ToString(dt.Rows[0]["CCLIENTBOID"]);
            objFRptParam.BranchCode = Convert.ToString(dt.Rows[0]["CBRANCHCODE"]);
            objFRptParam.FromFamilyCode = Convert.ToString(dt.Rows[0]["CFAMILYCODE"]);
            objFRptParam.ToFamilyCode = Convert.ToString(dt.Rows[0]["CFAMILYCODE"]);

            // Screen mode, client-code sort and printing of system accounts are fixed for the
            // zoom, whatever the caller's settings.
            objFRptParam.IsScreen = true;
            objFRptParam.FromDate = vFinanceReportParam.FromDate;
            objFRptParam.ToDate = vFinanceReportParam.ToDate;
            objFRptParam.SortOrder = (int)FinanceReportSortOrder.ClientCode;
            objFRptParam.FinancialYear = vFinanceReportParam.FinancialYear;
            objFRptParam.PrintSysAccount = true;

            dalFinancial objLedgerDSDal = new dalFinancial(CurModUser);
            DataSet objLedgerDS = objLedgerDSDal.getFinancialRecord(objFRptParam);
            if (objLedgerDS != null)
            {
                bllFinacial objFinan = new bllFinacial(CurModUser);
                // Only the table named clientledger is read from the returned set.
                _Container.AddCollection(objFinan.FillFinancialClientLadger(objLedgerDS.Tables["clientledger"], objFRptParam));
            }

            return bllBase.ZipWithSerialization(_Container);
        }

        /// <summary>
        /// The code and name columns are optional and default to an empty string, while the six
        /// opening, current and closing debit and credit columns must exist. The sort key is chosen
        /// per row: ReportSortOrder.Code sorts by account code, and any other value sorts by
        /// account name.
        /// </summary>
        private List<modTrialBalance> getTrialBalanceSC(DataTable dt, ReportSortOrder vSortingOrder)
        {
            List<modTrialBalance> _TrialBalance = null;

            _TrialBalance = new List<modTrialBalance>();
            _TrialBalance = (from DataRow dr in dt.Rows
                             select new modTrialBalance
                             {
                                 CACCOUNTCODE = dt.Columns.Contains("CACCOUNTCODE") ? dr.GetString("CACCOUNTCODE") : "",
                                 CACCOUNTNAME = dt.Columns.Contains("CACCOUNTNAME") ? dr.GetString("CACCOUNTNAME") : "",
                                 NOPDEBIT = dr.GetDouble("OPENINGDEBIT"),
                                 NOPCREDIT = dr.GetDouble("OPENINGCREDIT"),
                                 NCURDRAMT = dr.GetDouble("CURRENTDEBIT"),
                                 NCURCRAMT = dr.GetDouble("CURRENTCREDIT"),
                                 NCLDEBIT = dr.GetDouble("CLOSINGDEBIT"),
                                 NCLCREDIT = dr.GetDouble("CLOSINGCREDIT")
                             })
                          .ToList().OrderBy(o => vSortingOrder == ReportSortOrder.Code ? o.CACCOUNTCODE : o.CACCOUNTNAME).ToList();

            // Uses the same branch trail format as the other fills: method name, list type name
            // and count on separate lines.
            if (CurModUser.IsBranchLogin)
            {
                string strBranchTrailText = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, _TrialBalance.GetType().FullName, _TrialBalance.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchTrailText);
            }

            return _TrialBalance;
        }
    }
}
