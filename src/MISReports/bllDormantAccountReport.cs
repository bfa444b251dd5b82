/*
 * Produces the dormant-account report in two forms: packed by Server.Serialize for the client, or
 * as a plain list. Both public methods run the same data-layer query and send a non-empty table to
 * FillDormantAccount. That method maps the rows and writes the branch hit log, so both entry
 * points log in the same way. With no rows, the result is null: serialized null from the first
 * method, a null list from the second.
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
   public class bllDormantAccountReport
    {

        #region Properties

        public modUsers _CurrentUser { get; set; }

        #endregion Properties

        #region Constructors

        public bllDormantAccountReport(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Get records of dormant account report.
        /// </summary>
        /// <param name="vDormantAccountParam"></param>
        /// <returns></returns>
        public modZipClass getDormantAccountReport(DormantAccountParamReport vDormantAccountParam)
        {
            List<modDormantAccountReport> mDormantAccountReport = null;
            DataTable dtDormantAccountReport = new DataTable();
            dalDormantAccountReport dDormantAccount = new dalDormantAccountReport(_CurrentUser);
            dtDormantAccountReport = dDormantAccount.getDormantAccountReport(vDormantAccountParam);

            // With no rows the fill step is skipped, so no branch log entry is written and null is
            // serialized.
            if (dtDormantAccountReport.Rows.Count > 0)
            {
                mDormantAccountReport = FillDormantAccount(dtDormantAccountReport);
            }

            return (Server.Serialize(mDormantAccountReport));
        }

        /// <summary>
        /// Read data from datatable and fill modDormantAccountReport object.
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
        private List<modDormantAccountReport> FillDormantAccount(DataTable vDataTable)
        {
            List<modDormantAccountReport> lstDorAccReports = null;

            // Returns null for an empty table, which matches what the callers return when they
            // skip the call.
            if (vDataTable.Rows.Count == 0)
                return null;

            // CDORMANT is turned into display text: "Y" becomes "Yes", and any other value,
            // including null or lowercase "y", becomes "No". The dates and day counts are copied
            // as read, with NDAYS and NDORMANTDAYS as Int32.
            lstDorAccReports = vDataTable.Rows.Cast<DataRow>().Select(dr => new modDormantAccountReport()
            {
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                DTRANBEFORE = dr.GetDateTime("DTRANBEFORE"),
                DCURRENTPERIOD = dr.GetDateTime("DCURRENTPERIOD"),
                NDAYS = dr.GetInt32("NDAYS"),
                NDORMANTDAYS = dr.GetInt32("NDORMANTDAYS"),
                CDORMANT = dr.GetString("CDORMANT") == "Y" ? "Yes" : "No"
            }).ToList();

            // The logged method name is FillDormantAccount, whichever public method made the call.
            if (_CurrentUser.IsBranchLogin)
            {
                string PostData = string.Format("{1}{0}{2}{0}{3}",
                                                              Environment.NewLine,
                                                              System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                              lstDorAccReports.GetType().FullName,
                                                              lstDorAccReports.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, PostData);
            }
            return lstDorAccReports;
        }

        /// <summary>
        /// Get records of dormant account report as a list.
        /// </summary>
        /// <param name="vDormantAccountParam"></param>
        /// <returns></returns>
        public List<modDormantAccountReport> getDormantAccount4Report(DormantAccountParamReport vDormantAccountParam)
        {
            // Same query and mapping as getDormantAccountReport, but the list is returned without
            // serialization for callers that need the objects directly. It is null when no rows
            // came back.
            List<modDormantAccountReport> mDormantAccountReport = null;
            DataTable dtDormantAccountReport = new DataTable();
            dalDormantAccountReport dDormantAccount = new dalDormantAccountReport(_CurrentUser);
            dtDormantAccountReport = dDormantAccount.getDormantAccountReport(vDormantAccountParam);
            if (dtDormantAccountReport.Rows.Count > 0)
            {
                mDormantAccountReport = FillDormantAccount(dtDormantAccountReport);
            }

            return (mDormantAccountReport);
        } 

        #endregion Methods

    }
}
