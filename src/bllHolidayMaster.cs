/*
 * Reads holidays for a financial year and saves holiday entries through `dalHolidayMaster`. The
 * read maps every row into `modHolidayMaster` and logs a trace to the branch hit log for branch
 * logins. The save converts the holiday date to a fixed text form before passing it to the data
 * layer.
 */
using System;
using DataAccessLayer;
using Model;
using Model.Masters;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Model.User;

namespace BusinessLogicLayer
{
    public sealed class bllHolidayMaster
    {        
        public modUsers CurModUser { get; set; }

        public bllHolidayMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public List<modHolidayMaster> GetHolidayMaster(string FinancialYear)
        {
            List<modHolidayMaster> arrHolMaster = null;
            DataTable dt = new DataTable();
            dalHolidayMaster oHolidayMaster = new dalHolidayMaster(CurModUser);
            dt = oHolidayMaster.HolidayMaster(FinancialYear);
            // A missing or empty table reports "No records found." through `SendMessage` before
            // the rows are mapped.
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendMessage("No records found.");
            arrHolMaster = new List<modHolidayMaster>();
            arrHolMaster = dt.Rows.Cast<DataRow>().Select
                            (dr => new modHolidayMaster
                            {
                                CFINANCIALYEAR = dr.GetString("CFINANCIALYEAR"),
                                CHOLIDAYDESCRIPTION = dr.GetString("CHOLIDAYDESCRIPTION"),
                                COPERATOR = dr.GetString("COPERATOR"),
                                DHOLIDAYDATE = dr.GetDateTime("DHOLIDAYDATE")
                            }
                            ).ToList();
            if (CurModUser.IsBranchLogin)
            {
                string traceLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, arrHolMaster.GetType().FullName, arrHolMaster.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, traceLog);
            }
            return arrHolMaster;
        }

        public string ConfigurationHolidayMaster(string EntryCode, string FinancialYear, DateTime HolidayDate, string HolidayDescription)
        {
            dalHolidayMaster oHolidayMaster = new dalHolidayMaster(CurModUser);
            // The date goes down as day/month/year text with the invariant culture. Day 5 of month
            // 3 becomes "05/03/" followed by the four-digit year, whatever the server culture is.
            string message = oHolidayMaster.ConfigHolidayMaster(EntryCode, FinancialYear, HolidayDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture), HolidayDescription);
            if (ExceptionFormating.HasError(message)) ExceptionFormating.SendException(message);
            return message;
        }

    }
}
