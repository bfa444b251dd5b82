/*
 * Builds client open/close data, choosing between two queries according to
 * ClientOpenCloseParam.IsZoomed. getClientOpenClose maps either result through
 * getClientOpenCloseSC into modClientOpenClose objects, wraps them in a ListContainer and zips
 * them. getClientOpenClose4Report returns the raw table, named "tblReportZoom" or "tblReport" by
 * the same flag. One mapper serves both query shapes because it reads each column only if the
 * table has it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer.MISReports;
using Serialization;
using Model.MISReports;
using Model.User;

namespace BusinessLogicLayer.MISReports
{
    /// <summary>
    /// Summary description for bllClientOpenClose
    /// </summary>
    public sealed class bllClientOpenClose
    {
        #region Copy this region to all BLL
        /// <summary>
        /// The user passed to each data-access object and checked for branch logging.
        /// </summary>
        private modUsers curModUser;
        #region *Properties

        public modUsers CurModUser
        {
            get { return curModUser; }
            set { curModUser = value; }
        }
        #endregion
        #region Constructor
        public bllClientOpenClose(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #endregion

        #region *Methods
        public Model.Settings.modZipClass getClientOpenClose(ClientOpenCloseParam vClientOpenClose)
        {
            ListContainer oListContainer = new ListContainer();
            System.Data.DataTable dt = null;
            // IsZoomed selects the zoom query; otherwise the standard query runs with the same
            // parameter object.
            if (vClientOpenClose.IsZoomed)
                dt = new dalClientOpenClose(CurModUser).getClientOpenCloseZoom(vClientOpenClose);
            else
                dt = new dalClientOpenClose(CurModUser).getClientOpenClose(vClientOpenClose);

            // An empty result from either query sends the same message and zips an empty
            // container.
            if (dt.Rows.Count > 0)
            {
                oListContainer.AddCollection(new object[] { getClientOpenCloseSC(dt) });
            }
            else
                ExceptionFormating.SendMessage("Client Open Close Details Does Not Exist.");
            return bllBase.ZipWithSerialization(oListContainer);
        }

        public System.Data.DataTable getClientOpenClose4Report(ClientOpenCloseParam vClientOpenClose)
        {
            System.Data.DataTable dt = null;
            // The table name tells the two result shapes apart for the report consumer. No row
            // check is made on this path.
            if (vClientOpenClose.IsZoomed)
            {
                dt = new dalClientOpenClose(CurModUser).getClientOpenCloseZoom(vClientOpenClose);
                dt.TableName = "tblReportZoom";
            }
            else
            {
                dt = new dalClientOpenClose(CurModUser).getClientOpenClose(vClientOpenClose);
                dt.TableName = "tblReport";
            }
            return dt;
        }

        /// <summary>
        /// A missing count column gives 0, a missing date column null, and a missing text column
        /// "". For example, a table with BEGINNING, OPENED, CLOSED and TOTAL but no date columns
        /// gives counts with null dOpenDate and dCloseDate. A table with daccountopeningdate but no
        /// BEGINNING gives nBegining 0.
        /// </summary>
        private List<modClientOpenClose> getClientOpenCloseSC(System.Data.DataTable dt)
        {
            List<modClientOpenClose> dsmodClientOpenClose = null;
            dsmodClientOpenClose = new List<modClientOpenClose>();
            dsmodClientOpenClose = (from DataRow dr in dt.Rows
                                    select new modClientOpenClose
                                    {
                                        cBoid = dt.Columns.Contains("cclientboid") ? dr.GetString("cclientboid") : "",
                                        cClientName = dt.Columns.Contains("cclientname") ? dr.GetString("cclientname") : "",
                                        cBranchCode = dt.Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : "",
                                        cBranchName = dt.Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : "",
                                        nBegining = dt.Columns.Contains("BEGINNING") ? dr.GetNullableDouble("BEGINNING", 2) : 0,
                                        nOpen = dt.Columns.Contains("OPENED") ? dr.GetNullableDouble("OPENED", 2) : 0,
                                        nClose = dt.Columns.Contains("CLOSED") ? dr.GetNullableDouble("CLOSED", 2) : 0,
                                        nAsOn = dt.Columns.Contains("TOTAL") ? dr.GetNullableDouble("TOTAL", 2) : 0,
                                        dOpenDate = dt.Columns.Contains("daccountopeningdate") ? dr.GetNullableDateTime("daccountopeningdate") : null,
                                        dCloseDate = dt.Columns.Contains("daccountclosuredate") ? dr.GetNullableDateTime("daccountclosuredate") : null,
                                        cFeesCode = dt.Columns.Contains("cfeesmaincode") ? dr.GetString("cfeesmaincode") : ""
                                    }).ToList();

            // Written only for branch logins: method name, list type name and row count, under the
            // login name.
            if (CurModUser.IsBranchLogin)
            {
                string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, dsmodClientOpenClose.GetType().FullName, dsmodClientOpenClose.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }

            return dsmodClientOpenClose;
        }
        #endregion
    }
}
