/*
 * Retrieves dormant account rows for a DormantAccountParam through dalDormantAccount.
 * getDormantAccount maps the rows into modDormantAccount objects through getDormantAccountSC,
 * wraps them in a ListContainer and zips the container, sending a message when no rows exist.
 * getDormantAccount4Report runs the same query but returns the raw table renamed "tblReport", with
 * no mapping, row check or logging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer.MISReports.ClientStatus;
using Serialization;
using Model.MISReports.ClientStatus;
using Model.User;

namespace BusinessLogicLayer.MISReports.ClientStatus
{
    /// <summary>
    /// Summary description for bllDormantAccount
    /// </summary>
    public sealed class bllDormantAccount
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
        public bllDormantAccount(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #endregion

        #region *Methods
        public Model.Settings.modZipClass getDormantAccount(DormantAccountParam vDormantAccount)
        {
            ListContainer oListContainer = new ListContainer();
            System.Data.DataTable dt = new dalDormantAccount(CurModUser).getDormantAccount(vDormantAccount);
            // When there are no rows, the message is sent and an empty container is still zipped.
            if (dt.Rows.Count > 0)
            {
                oListContainer.AddCollection(new object[] { getDormantAccountSC(dt) });
            }
            else
                ExceptionFormating.SendMessage("Dormant Account Details Does Not Exist.");
            return bllBase.ZipWithSerialization(oListContainer);
        }

        public System.Data.DataTable getDormantAccount4Report(DormantAccountParam vDormantAccount)
        {
            System.Data.DataTable dt = new dalDormantAccount(CurModUser).getDormantAccount(vDormantAccount);
            // The table gets its name whether or not it has rows; an empty table is returned as it
            // is.
            dt.TableName = "tblReport";
            return dt;
        }

        /// <summary>
        /// Columns guarded by Contains default to "" or 0 when missing. OPENDATE is read without a
        /// guard, so every table passed here must contain it.
        /// </summary>
        private List<modDormantAccount> getDormantAccountSC(System.Data.DataTable dt)
        {
            List<modDormantAccount> oGetDormantAccount = null;

            oGetDormantAccount = new List<modDormantAccount>();
            oGetDormantAccount = (from DataRow dr in dt.Rows
                                  select new modDormantAccount
                                  {
                                      cBoid = dt.Columns.Contains("CCLIENTBOID") ? dr.GetString("CCLIENTBOID") : "",
                                      cClientName = dt.Columns.Contains("CCLIENTNAME") ? dr.GetString("CCLIENTNAME") : "",
                                      dAccountOpenDate = dr.GetDateTime("OPENDATE"),
                                      cStatus = dt.Columns.Contains("CDPSTATUSDESCRIPTION") ? dr.GetString("CDPSTATUSDESCRIPTION") : "",
                                      cBranchName = dt.Columns.Contains("BRANCHNAME") ? dr.GetString("BRANCHNAME") : "",
                                      cFamilyName = dt.Columns.Contains("FAMILYNAME") ? dr.GetString("FAMILYNAME") : "",
                                      nHoldingValue = dt.Columns.Contains("NVALUE") ? dr.GetDouble("NVALUE") : 0

                                  }).ToList();

            // The entry has three lines: method name, list type name and row count, stored under
            // the login name.
            if (CurModUser.IsBranchLogin)
            {
                string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, oGetDormantAccount.GetType().FullName, oGetDormantAccount.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }

            return oGetDormantAccount;
        }
        #endregion
    }
}
