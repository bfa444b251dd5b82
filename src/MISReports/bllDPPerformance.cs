/*
 * Serves the DP performance report and its chart drill-down. Both public methods query the data
 * layer with the same criteria object and hand a non-empty table to a private fill method. That
 * fill method maps the rows and writes the branch hit log, then the public method serializes the
 * result. When the table has no rows, the list stays null, Server.Serialize receives null, and no
 * log entry is written, because logging only happens inside the fill methods.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using DataAccessLayer.MISReports;
using Model.User;
using Model.Settings;
using System.Runtime.Serialization.Formatters.Binary;
using Serialization;
using Model;
using Model.MISReports;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllDPPerformance
    {
        #region Properties

        public modUsers _CurrentUser { get; set; }

        #endregion Properties

        #region Constructors

        public bllDPPerformance(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Get dp performance report.
        /// </summary>
        /// <param name="_modDPPerformanceCriteria"></param>
        /// <returns></returns>
        public modZipClass getDPPerReport(modDPPerformanceCriteria _modDPPerformanceCriteria)
        {
            // Stays null unless the query returns rows. Unlike the income report, no empty list is
            // sent here.
            List<modDPPerformance> mDPPerformance = null;
            DataTable dtDPPerformance = new DataTable();
            dalDPPerformance dDP = new dalDPPerformance(_CurrentUser);
            dtDPPerformance = dDP.getDPPerformance(_modDPPerformanceCriteria);

            if (dtDPPerformance.Rows.Count > 0)
            {
                // The branch hit log entry for this call is written inside FillDPPer, so it
                // records the name FillDPPer, not getDPPerReport.
                mDPPerformance = FillDPPer(dtDPPerformance);
            }

            return Server.Serialize(mDPPerformance);
        }

        /// <summary>
        /// Get records while zooming chart of dp performance report.
        /// </summary>
        /// <param name="_modDPPerformanceCriteria"></param>
        /// <returns></returns>
        public modZipClass getDPPerformanceZoom(modDPPerformanceCriteria _modDPPerformanceCriteria)
        {
            // Zoom data for the chart follows the same pattern as the summary: null when there are
            // no rows, otherwise the list built by FillDpPerformanceZoom.
            List<modDpPerformanceZoom> mDpPerfZoom = null;
            DataTable dtDpPerfZoom = null;
            dalDPPerformance dis = new dalDPPerformance(_CurrentUser);
            dtDpPerfZoom = dis.getDPPerformanceZoom(_modDPPerformanceCriteria);

            if (dtDpPerfZoom.Rows.Count > 0)
            {
                mDpPerfZoom = FillDpPerformanceZoom(dtDpPerfZoom);
            }

            return Server.Serialize(mDpPerfZoom);
        }

        /// <summary>
        /// Read data from datatable and fill modDPPerformance object.
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
        private List<modDPPerformance> FillDPPer(DataTable vDataTable)
        {
            List<modDPPerformance> lstDPPerfReports = null;

            // Returns null for an empty table, which gives the same result the callers get when
            // they skip the call.
            if (vDataTable.Rows.Count == 0)
                return null;

            // The source columns have no N/C prefix (INSTTYPE, NOOFACCOUNTS, TOTALTRANSACTION,
            // TOTALSLIPS), while the model properties do. The three counts are read as Int32.
            lstDPPerfReports = vDataTable.Rows.Cast<DataRow>().Select(dr => new modDPPerformance()
            {
                CINSTTYPE = dr.GetString("INSTTYPE"),
                NNOOFACCOUNTS = dr.GetInt32("NOOFACCOUNTS"),
                NTOTALTRANSACTION = dr.GetInt32("TOTALTRANSACTION"),
                NTOTALSLIPS = dr.GetInt32("TOTALSLIPS")
            }).ToList();

            // Logs only for branch logins. Because this runs inside the fill method, the logged
            // name is FillDPPer.
            if (_CurrentUser.IsBranchLogin)
            {
                string PostData = string.Format("{1}{0}{2}{0}{3}",
                                                              Environment.NewLine,
                                                              System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                              lstDPPerfReports.GetType().FullName,
                                                              lstDPPerfReports.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, PostData);
            }
            return lstDPPerfReports;
        }

        /// <summary>
        /// Read data from datatable and fill modDpPerformanceZoom object.
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
        private List<modDpPerformanceZoom> FillDpPerformanceZoom(DataTable vDataTable)
        {
            List<modDpPerformanceZoom> lstDpPerfReports = null;
            // DateTime.MinValue is the fallback for any date column that the zoom query did not
            // return.
            DateTime mCurrentDate = DateTime.MinValue;

            if (vDataTable.Rows.Count == 0)
                return null;

            // Each field is read only if its column exists in this result, so different zoom
            // queries can fill the same model. A missing text column gives an empty string, a
            // missing date gives DateTime.MinValue, and a missing NQUANTITY gives 0. For example,
            // a result with only CCLIENTBOID and NQUANTITY leaves every date at MinValue. The
            // CSERIALNO text goes into NSERIALNO, and CISINNAME goes into CSCRIPNAME.
            lstDpPerfReports = vDataTable.Rows.Cast<DataRow>().Select(dr => new modDpPerformanceZoom()
            {
                NSERIALNO = (vDataTable.Columns.Contains("CSERIALNO") ? dr.GetString("CSERIALNO") : string.Empty),
                DTRANDATE = vDataTable.Columns.Contains("DTRANSACTIONDATE") ? dr.GetDateTime("DTRANSACTIONDATE") : mCurrentDate,
                CBOID = vDataTable.Columns.Contains("CCLIENTBOID") ? dr.GetString("CCLIENTBOID") : string.Empty,
                CCLIENTNAME = vDataTable.Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") : string.Empty,
                CISINCODE = vDataTable.Columns.Contains("CISINCODE") ? dr.GetString("CISINCODE") : string.Empty,
                CSCRIPNAME = vDataTable.Columns.Contains("CISINNAME") ? dr.GetString("CISINNAME") : string.Empty,
                CDESCRIPTION = vDataTable.Columns.Contains("CNSDLDESCRIPTION") ? dr.GetString("CNSDLDESCRIPTION") : string.Empty,
                NQUANTITY = vDataTable.Columns.Contains("NQUANTITY") ? dr.GetDouble("NQUANTITY") : 0,
                CBRANCHNAME = vDataTable.Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : string.Empty,
                CFAMILYNAME = vDataTable.Columns.Contains("CFAMILYNAME") ? dr.GetString("CFAMILYNAME") : string.Empty,
                DOPENINGDATE = vDataTable.Columns.Contains("DACCOUNTOPENINGDATE") ? dr.GetDateTime("DACCOUNTOPENINGDATE") : mCurrentDate,
                DCLOSINGDATE = vDataTable.Columns.Contains("DACCOUNTCLOSUREDATE") ? dr.GetDateTime("DACCOUNTCLOSUREDATE") : mCurrentDate
            }).ToList();

            // The log entry names FillDpPerformanceZoom and gives the number of zoomed rows.
            if (_CurrentUser.IsBranchLogin)
            {
                string PostData = string.Format("{1}{0}{2}{0}{3}",
                                                              Environment.NewLine,
                                                              System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                              lstDpPerfReports.GetType().FullName,
                                                              lstDpPerfReports.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, PostData);
            }
            return lstDpPerfReports;
        } 

        #endregion Methods
    }
}
