/*
 * Loads profit and loss rows for a date range from dalProfitLoss and maps each to a modProfitLoss
 * pairing an expense account with an income account. The list is returned serialized and zipped
 * through bllBase.ZipWithSerialization. For a branch login, the fill step also writes a log entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Reflection;
using Model.User;
using Model.Settings;
using Model.MainReports;
using DataAccessLayer.MainReports;

namespace BusinessLogicLayer.MainReports
{
    public sealed class bllProfitLoss
    {
        public modUsers CurModUser { get; set; }

        public bllProfitLoss(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass getProfitLoss(DateTime vStartDate, DateTime vEndDate)
        {
            List<modProfitLoss> List = new List<modProfitLoss>();
            string sQuery = string.Empty;
            // sQuery is passed by ref, but its value is not read afterwards here.
            DataTable dataTable = new dalProfitLoss(CurModUser).getProfitLoss(vStartDate, vEndDate, ref sQuery);
            if (dataTable.Rows.Count > 0)
            {
                List = FillProfitLoss(dataTable);
            }
            else Model.ExceptionFormating.SendMessage("Profit And Loss Details Does Not Exist.");
            return bllBase.ZipWithSerialization(List);
        }

        private List<modProfitLoss> FillProfitLoss(DataTable vDataTable)
        {
            List<modProfitLoss> List = null;
            if (vDataTable.Rows.Count == 0) return null;
            List = vDataTable.Rows.Cast<DataRow>().Select(dr => new modProfitLoss
            {
                cExpencesCode = dr.GetString("EXPACCOUNTCODE"),
                cExpencesName = dr.GetString("EXPACCOUNTNAME"),
                nExpencesAmt = dr.GetDouble("EXPENSES"),
                cIncomeCode = dr.GetString("INCACCOUNTCODE"),
                cIncomeName = dr.GetString("INCACCOUNTNAME"),
                nIncomeAmt = dr.GetDouble("INCOME"),
            }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // Three values joined by Environment.NewLine: the current method name, the list's
                // full type name, and the row count.
                var lstStr = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, List.GetType().FullName, List.Count); ;
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, lstStr);
            }
            return List;
        }
    }
}
