/*
 * Fetches fee-code assignments per client through dalFeesDetails and maps each row to a
 * modFeesCodeReport, and the list is serialized and zipped for the caller. Columns are read by
 * lower-case names, and the date columns dfromdate and dtodate fill DCHARGESTARTDATE and
 * DCHARGESEND.
 */
using System;

using System.Collections.Generic;

using System.Data;

using System.Linq;


using Model;

using Model.MainReports.Masters;

using Model.Settings;

using Model.User;


using DataAccessLayer;

using DataAccessLayer.MainReports.Masters;


namespace BusinessLogicLayer.MainReports.Masters
{
    /// <summary>
    /// bllFeesDetails is used to get FeesDetails Reports  
    /// </summary>
    public class bllFeesDetails
    {
        /// <summary>
        /// Gets and sets the user
        /// </summary>
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// Initialize members of the class
        /// </summary>
        /// <param name="oUser">user</param>
        public bllFeesDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Gets the details for the Fees code
        /// </summary>
        /// <param name="vmodFeesCodeReport">passing details</param>
        /// <returns>returns List of FeesCode</returns>
        public modZipClass getFeesDetails(modFeesCodeReportParam vmodFeesCodeReport)
        {          
            List<modFeesCodeReport> _FeesCodeReport = new List<modFeesCodeReport>();
            DataTable dtTbl = new dalFeesDetails(CurModUser).getFeesDetails(vmodFeesCodeReport);

            // A null or empty table is reported through ExceptionFormating.SendMessage; an empty
            // table then maps to an empty list.
            if (dtTbl == null || dtTbl.Rows.Count == 0)
                ExceptionFormating.SendMessage("Fees Code Details not found.");

            // Each row becomes one report entry; both dates are read as non-nullable DateTime, so
            // those columns are expected to hold values.
            _FeesCodeReport = dtTbl.Rows.Cast<DataRow>().Select(dr => new modFeesCodeReport()
            {
                CCLIENTBOID = dr.GetString("cclientboid"),
                CCLIENTNAME = dr.GetString("cclientname"),                
                CBRANCHCODE = dr.GetString("cbranchcode"),
                CFAMILYCODE = dr.GetString("cfamilycode"),
                CFEESMAINCODE = dr.GetString("cfeesmaincode"),
                DCHARGESTARTDATE = dr.GetDateTime("dfromdate"),
                DCHARGESEND = dr.GetDateTime("dtodate"),
                CLDCLIENTCODE = dr.GetString("cldclientcode")
            }
            ).ToList();

            // For branch logins, the method name, list type name and row count go to the branch
            // hit log before the list is zipped.
            if (CurModUser.IsBranchLogin)
            {
                string Data = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _FeesCodeReport.GetType().FullName, _FeesCodeReport.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, Data);
            }
            return bllBase.ZipWithSerialization(_FeesCodeReport);
        }
    }
}
