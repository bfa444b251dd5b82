/*
 * Fetches a BSDA report table through dalBSDAReport for the user given at construction, maps each
 * row to a modBSDAReport, logs the result size for branch logins, and returns the list packed by
 * Server.Serialize. When the table has no rows the list stays null, so null rather than an empty
 * list is what gets serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DataAccessLayer.MISReports;
using Model.MISReports;
using Model.User;
using Serialization;
using Model.Settings;
using System.Reflection;


namespace BusinessLogicLayer.MISReports
{
    /// <summary>
    /// Holds the current user so each report call can pass it to the data layer and decide whether
    /// to write a branch-hit log.
    /// </summary>
    public class bllBSDAReport
    {
        #region Private Declaration
        modUsers _CurModUser;
        #endregion
        #region Propertes
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }
        #endregion
        #region Constructor
        public bllBSDAReport(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #region Function
        public modZipClass GetBSDAReportDetails(BSDAReportParam vBSDAReportParam)
        {
            List<modBSDAReport> vmodBSDAReport = null;
            DataTable dt = new DataTable();
            dalBSDAReport objdalBSDAReport = new dalBSDAReport(CurModUser);
            dt = objdalBSDAReport.BSDAReportCode(vBSDAReportParam);
            if (dt.Rows.Count > 0)
            {
                vmodBSDAReport = new List<modBSDAReport>();
                // The query's column names are lower case except the two security valuations and
                // the flag, which must match as written.
                vmodBSDAReport = (from DataRow dr in dt.Rows
                                  select new modBSDAReport
                                  {
                                      // CBSDAFLAG becomes "Yes" only for an exact "Y"; "y", "N" or
                                      // an empty value all yield "No".
                                      CCLIENTBOID = dr.GetString( "cclientboid"),
                                       CCLIENTNAME =dr.GetString("cclientname"),
                                       NVALUE=dr.GetDecimal("nvaluation"),
                                       CBRANCHCODE=dr.GetString("cbranchcode"),
                                       CGROUPCODE=dr.GetString("cgroupcode"),
                                       CFAMILYCODE=dr.GetString("cfamilycode"),
                                       NNONDEBTSECURITIESVALUATION=dr.GetDecimal("NNONDEBTSECURITIESVALUATION"),
                                       NDEBTSECURITIESVALUATION=dr.GetDecimal("NDEBTSECURITIESVALUATION"),
                                       CBSDAFLAG=dr.GetString("CBSDAFLAG")=="Y"?"Yes":"No"


                                  }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    // The log text is three lines: method name, list type full name, row count,
                    // e.g. "GetBSDAReportDetails", the List`1 type name, then "12".
                    string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodBSDAReport.GetType().FullName, vmodBSDAReport.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
                }
            }
            return Server.Serialize(vmodBSDAReport);
        }
        #endregion
    }
}
