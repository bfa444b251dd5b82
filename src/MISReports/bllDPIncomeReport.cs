/*
 * Produces the DP income report. It runs the income query for the stored user and turns each row
 * into a modDPIncomeReport holding a charges header and four decimal totals. It logs the call for
 * branch logins and returns the list packed by Server.Serialize. The constructor's user is the
 * only state, and it is both passed to the data layer and used for the branch check.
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
    public class bllDPIncomeReport
    {
        #region Properties

        public modUsers _CurrentUser { get; set; }

        #endregion Properties

        #region Constructors

        public bllDPIncomeReport(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        #endregion Constructors
      
        #region Methods

        /// <summary>
        /// Get dp income report
        /// </summary>
        /// <param name="_modDPIncomeReportCriteria"></param>
        /// <returns></returns>
        public modZipClass getDPIncomeReport(modDPIncomeReportCriteria _modDPIncomeReportCriteria)
        {
            List<modDPIncomeReport> mDPIncomeReport = new List<modDPIncomeReport>();
            DataTable dtDPIncomeReport = new DataTable();
            dalDPIncomeReport dDP = new dalDPIncomeReport(_CurrentUser);
            dtDPIncomeReport = dDP.getDPIncomeReport(_modDPIncomeReportCriteria);

            // Rows are mapped only when the table has some. Otherwise the list made at the top
            // stays empty, so the caller gets a serialized empty list, not null.
            if (dtDPIncomeReport.Rows.Count > 0)
            {
                mDPIncomeReport = dtDPIncomeReport.Rows.Cast<DataRow>().Select(dr => new modDPIncomeReport()
                {
                    CCHARGESHEADER = dr.GetString("CCHARGESHEADER"),
                    NNOOFACCOUNTS = dr.GetDecimal("NNOOFACCOUNTS"),
                    NBILLEDAMOUNT = dr.GetDecimal("NBILLEDAMOUNT"),
                    NNOOFSLIPSREQUESTS = dr.GetDecimal("NNOOFSLIPSREQUESTS"),
                    NTRANSACTIONVALUE = dr.GetDecimal("NTRANSACTIONVALUE")
                }).ToList();
            }

            // The branch hit log runs even when no rows came back, and in that case it records a
            // count of 0. The text is the method name, the list's full type name and the count,
            // each on its own line.
            if (_CurrentUser.IsBranchLogin)
            {
                string PostData = string.Format("{1}{0}{2}{0}{3}",
                                                              Environment.NewLine,
                                                              System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                              mDPIncomeReport.GetType().FullName,
                                                              mDPIncomeReport.Count);

                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, PostData);
            }

            // The serialized list is returned whether or not it has entries.
            return (Server.Serialize(mDPIncomeReport));
        }     

        #endregion Methods

    }
}
