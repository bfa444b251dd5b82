/*
 * Produces the balance sheet report for a date range as a zipped, serialized list. getBalanceSheet
 * fetches a DataTable from a dalBalanceSheet built with CurModUser. When the table has rows,
 * FillBalanceSheet maps each one to a liability/asset pair holding current and previous-year
 * amounts. The previous-year column names are derived from the user's FinancialYear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace BusinessLogicLayer.MainReports
{

    public sealed class bllBalanceSheet
    {
        private Model.User.modUsers _CurModUser;

        public Model.User.modUsers CurModUser
        {
            get
            {
                return _CurModUser;
            }
            set
            {
                _CurModUser = value;
            }
        }

        public bllBalanceSheet(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        public Model.Settings.modZipClass getBalanceSheet(DateTime vStartDate, DateTime vEndDate)
        {

            List<Model.MainReports.modBalanceSheet> lstBalanceSheet = new List<Model.MainReports.modBalanceSheet>();
            string returnMessage = string.Empty;
            DataAccessLayer.MainReports.dalBalanceSheet objDALFA = new DataAccessLayer.MainReports.dalBalanceSheet(this.CurModUser);
            DataTable dtBalanceSheet = objDALFA.getBalanceSheet(vStartDate, vEndDate, ref returnMessage);
            // With no rows, the message is raised through ExceptionFormating.SendMessage; if that
            // call returns, the empty list is still zipped and returned.
            if (dtBalanceSheet.Rows.Count > 0)
            {
                lstBalanceSheet = FillBalanceSheet(dtBalanceSheet);
            }
            else
                Model.ExceptionFormating.SendMessage("Balance Sheet Details Does Not Exist.");
            return bllBase.ZipWithSerialization(lstBalanceSheet);
        }

        private List<Model.MainReports.modBalanceSheet> FillBalanceSheet(DataTable vDataTable)
        {
            string vPRVYR;
            string mLibality;
            string mAssets;
            // FinancialYear is read as two four-digit numbers at positions 0–3 and 5–8, and each
            // is reduced by one. For a value N-M the columns become PRVL(N-1)-(M-1) and
            // PRVA(N-1)-(M-1). A value shorter than nine characters, or one with non-digits in
            // those positions, throws. Convert.ToString also drops any leading zeros from the
            // reduced numbers.
            vPRVYR = (Convert.ToString((Convert.ToInt32(this.CurModUser.FinancialYear.Substring(0, 4))) - 1)) + "-" + (Convert.ToString((Convert.ToInt32(this.CurModUser.FinancialYear.Substring(5, 4))) - 1));
            mLibality = "PRVL" + vPRVYR;
            mAssets = "PRVA" + vPRVYR;
            List<Model.MainReports.modBalanceSheet> lstBalanceSheet = null;

            // A guard for direct callers; getBalanceSheet calls this only when rows are present.
            if (vDataTable.Rows.Count == 0)
                return null;

            lstBalanceSheet = (from dr in vDataTable.Rows.Cast<System.Data.DataRow>()
                               select new Model.MainReports.modBalanceSheet
                               {
                                   // Previous-year amounts come from the derived column names, so
                                   // the query must return columns that match the user's financial
                                   // year.
                                   nLibilityPrvsAmt = dr.GetDouble(mLibality),
                                   cLibilityCode = dr.GetString("LIABILITIESCODE"),
                                   cLibilityName = dr.GetString("LIABILITIESNAME"),
                                   nLibilityAmt = dr.GetDouble("LIABILITIESAMT"),
                                   nAssetPrvsAmt = dr.GetDouble(mAssets),
                                   cAssetCode = dr.GetString("ASSETSCODE"),
                                   cAssetName = dr.GetString("ASSETSNAME"),
                                   nAssetAmt = dr.GetDouble("ASSETSAMT")
                               }).ToList();
            // The branch hit log records this method's name, the list type and the number of rows
            // mapped.
            if (CurModUser.IsBranchLogin)
            {
                string vLog = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, lstBalanceSheet.GetType().FullName, lstBalanceSheet.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vLog);
            }
            return lstBalanceSheet;
        }
    }
}
