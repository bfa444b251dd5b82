/*
 * Turns user-rights audit data from dalUserRightChanges into serialized lists: getAllUsers gives a
 * user picker list, and getUserRightsChangesDetails gives audit trail rows. Both methods follow
 * the same path. They query the data layer as curModUser and report "Record Not Found" through
 * ExceptionFormating when the table is null or empty. They then map the rows to model objects,
 * write a branch hit log entry when the user logged in from a branch, and serialize the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DataAccessLayer.Utility.Audit_Trails;
using Model.Utility.AuditTrail;
using Model;
using Model.Helper;
using Model.User;
using Model.Settings;

namespace BusinessLogicLayer.Utility.Audit_Trails
{
    public class bllUserRightChanges
    {
        /// <summary>
        /// Identifies the calling user; every data-layer query and branch log entry in this class
        /// runs on this user's behalf.
        /// </summary>
        public modUsers curModUser
        {
            get;
            set;
        }

        public bllUserRightChanges(modUsers oUser)
        {
            this.curModUser = oUser;
        }

        public modZipClass getAllUsers()
        {
            var input = new dalUserRightChanges(curModUser).getAllUser();

            if ((input == null || input.Rows.Count == 0))
                ExceptionFormating.SendException("Record Not Found");

            var vlstAllComboBox = new List<FillAllComboBox>();

            // Each row becomes one combo item, with USERNAME as the shown text and USER_ID as the
            // value.
            vlstAllComboBox = input.Rows.Cast<DataRow>().Select(dr => new FillAllComboBox { DISPLAYMEMBER = dr.GetString("USERNAME"), VALUEMEMBER = dr.GetInt32("USER_ID") }).ToList();

            if (curModUser.IsBranchLogin)
            {
                // The log text puts the method name, the list's full type name and the row count
                // on three lines, e.g. "getAllUsers", the List`1 type name, then "12".
                var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vlstAllComboBox.GetType().FullName, vlstAllComboBox.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, g);
            }

            return Serialization.Server.Serialize(vlstAllComboBox);
        }

        public modZipClass getUserRightsChangesDetails(modUserRightChanges vmodUserRightChanges, bool EntireUser)
        {
            // EntireUser and the filter model are handed unchanged to the data layer, which
            // decides the rows returned.
            var input = new dalUserRightChanges(curModUser).getUserRightsChangesDetails(vmodUserRightChanges, EntireUser);

            if ((input == null || input.Rows.Count == 0))
                ExceptionFormating.SendException("Record Not Found");

            var vlstFillUserRightsChangesDetails = new List<FillUserRightsChangesDetails>();
            // The last three keys are the literal NVL(...) expression texts, so they must match
            // the column names the query returns exactly; aliasing those columns in the query
            // would make these lookups fail.
            vlstFillUserRightsChangesDetails = input.Rows.Cast<DataRow>().Select(dr => new FillUserRightsChangesDetails
            {
                Timestamp = dr.GetString("TIMESTAMP"),
                Username = dr.GetString("USERNAME"),
                Os_username = dr.GetString("OS_USERNAME"),
                Userhost = dr.GetString("USERHOST"),
                Terminal = dr.GetString("TERMINAL"),
                Objectname = dr.GetString("OBJECTNAME"),
                Action_objectname = dr.GetString("ACTION_NAME"),
                Dba_audit_trail_sys_privilegs = dr.GetString("NVL(DBA_AUDIT_TRAIL.SYS_PRIVILEGE,'')"),
                Dba_audit_trail_grantee = dr.GetString("NVL(DBA_AUDIT_TRAIL.GRANTEE,'')"),
                Dba_audit_trail_priv_used = dr.GetString("NVL(DBA_AUDIT_TRAIL.PRIV_USED,'')"),
            }).ToList();


            if (curModUser.IsBranchLogin)
            {
                var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vlstFillUserRightsChangesDetails.GetType().FullName, vlstFillUserRightsChangesDetails.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, g);
            }

            return Serialization.Server.Serialize(vlstFillUserRightsChangesDetails);
        }
    }
}
