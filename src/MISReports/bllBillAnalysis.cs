/*
 * Produces a bill analysis summary and a per-bill drill-down for it. Each public method creates a
 * dalBillAnalysis with the user set in the constructor and fetches a DataTable. Only when rows
 * exist does it hand the table to a private Fill method, which maps rows to model objects and
 * writes a branch-hit log for branch logins. The drill-down takes one summary row together with
 * the original criteria, so callers first get the summary and then pass a chosen row back. Both
 * methods return Server.Serialize of the list, which is null when the query found nothing.
 */
using Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model;
using Model.User;
using Model.Settings;
using DataAccessLayer;
using DataAccessLayer.MISReports;
using System.Text;
using System.Reflection;
using Model.MISReports;

namespace BusinessLogicLayer.MISReports
{
    public class bllBillAnalysis
    {
        #region Variable Declaration process
        modUsers _modUsers;

        public modUsers _CurrentUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }
        #endregion
         public bllBillAnalysis(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        /// <summary>
        /// Returns the serialized summary; a table with zero rows skips mapping and logging
        /// entirely.
        /// </summary>
        public modZipClass getBillAnalysis(modBillAnalysisCriteria _modBillAnalysisCriteria)
        {
            List<modBillAnalysis> _modBillAnalysis = null;
            DataTable dt = new DataTable();
            dalBillAnalysis cldalBillAnalysis = new dalBillAnalysis(_CurrentUser);
            dt = cldalBillAnalysis.getBillAnalysis(_modBillAnalysisCriteria);
            if (dt.Rows.Count > 0)
            {
                _modBillAnalysis = FillBillAnalysis(dt);
            }
            return Server.Serialize(_modBillAnalysis);
        }
        /// <summary>
        /// Callers only reach this with at least one row, so the zero-row guard matters only for a
        /// new caller.
        /// </summary>
        private List<modBillAnalysis> FillBillAnalysis(DataTable vDataTable)
        {
            List<modBillAnalysis> vmodBillAnalysis = null;

            if (vDataTable.Rows.Count == 0)
                return null;

            // Several columns differ from the property names they fill, so a renamed column must
            // be changed in this mapping.
            vmodBillAnalysis = (from DataRow dr in vDataTable.Rows
                                select new modBillAnalysis
                                {
                                    // NORDER reads the column spelled "NOREDER". The exceeding
                                    // bound is read as a nullable number with an extra argument 2,
                                    // while the not-exceeding bound stays a string.
                                    NORDER = BLLExtension.GetInt32(dr, "NOREDER"),
                                    NEXCEEDING = BLLExtension.GetNullableDouble(dr, "EXCEEDING", 2),
                                    NOTEXCEEDING = BLLExtension.GetString(dr, "NOTEXCEEDING"),
                                    NNOOFBILLS = BLLExtension.GetInt32(dr, "NOOFBILLS"),
                                    NBILLAMOUNT = BLLExtension.GetDouble(dr, "BILLAMOUNT"),
                                    NBILLINGPERCENTAGE = BLLExtension.GetDouble(dr, "BILLINGPERCENTAGE"),
                                    NBILLAMTPERCENTAGE = BLLExtension.GetDouble(dr, "BILLAMTPERCENTAGE")
                                }).ToList();


            if (_CurrentUser.IsBranchLogin)
            {
                // Because this runs inside the private helper, the logged method name is
                // FillBillAnalysis, not getBillAnalysis.
                string strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodBillAnalysis.GetType().FullName, vmodBillAnalysis.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, strMsg);
            }

            return vmodBillAnalysis;
        }

        /// <summary>
        /// Passes the selected summary row and the same criteria to the data layer to list the
        /// individual bills behind that row.
        /// </summary>
        public modZipClass getBillAnalysisZoom(modBillAnalysis _modBillAnalysis, modBillAnalysisCriteria _modBillAnalysisCriteria)
        {
            List<modBillAnlysisZoom> _modBillZoomAnalysis = null;
            DataTable dt = new DataTable();
            dalBillAnalysis cldalBillAnalysis = new dalBillAnalysis(_CurrentUser);
            dt = cldalBillAnalysis.getBillAnalysisZoom(_modBillAnalysis, _modBillAnalysisCriteria);
            if (dt.Rows.Count > 0)
            {
                _modBillZoomAnalysis = FillBillAnalysisZoom(dt);
            }
            return Server.Serialize(_modBillZoomAnalysis);
        }
        private List<modBillAnlysisZoom> FillBillAnalysisZoom(DataTable vDataTable)
        {
            List<modBillAnlysisZoom> vmodBillZoomAnalysis = null;

            if (vDataTable.Rows.Count == 0)
                return null;

            vmodBillZoomAnalysis = (from DataRow dr in vDataTable.Rows
                                    select new modBillAnlysisZoom
                                    {
                                        // CCLIENTNAME comes from CLIENTNAME, NBILLNO from
                                        // NBILLNUMBER and NAMOUNT from NBILLAMOUNT; only the
                                        // client id and bill date keep their column names.
                                        CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                                        CCLIENTNAME = BLLExtension.GetString(dr, "CLIENTNAME"),
                                        NBILLNO = BLLExtension.GetInt32(dr, "NBILLNUMBER"),
                                        DBILLDATE = BLLExtension.GetDateTime(dr, "DBILLDATE"),
                                        NAMOUNT = BLLExtension.GetDouble(dr, "NBILLAMOUNT")
                                    }).ToList();


            if (_CurrentUser.IsBranchLogin)
            {
                // Logs FillBillAnalysisZoom, the list type full name and the row count on three
                // lines.
                string strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodBillZoomAnalysis.GetType().FullName, vmodBillZoomAnalysis.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, strMsg);
            }

            return vmodBillZoomAnalysis;
        }
    }
}
