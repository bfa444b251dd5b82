using System;
using System.Data;
using Model.User;
using Model.Utility.AuditTrail;

namespace DataAccessLayer.Utility.Audit_Trails
{
    public class dalUserRightChanges : dalBase
    {
        public dalUserRightChanges(modUsers oUser) : base(oUser) { }

        public DataTable getAllUser()
        {
            return GetDataTable("UserMaster", "SELECT USERNAME, USER_ID FROM UserMaster ORDER BY USERNAME");
        }

        /// <summary>
        /// The changes of the rights of the user (EntireUser: of every user) in the period (a date
        /// not given: open), oldest first, under the column names of the old audit trail.
        /// </summary>
        public DataTable getUserRightsChangesDetails(modUserRightChanges vmodUserRightChanges, bool EntireUser)
        {
            return GetDataTable("DBAuditTrail", @"SELECT TO_CHAR(TTIMESTAMP, 'DD/MM/YYYY HH24:MI:SS') AS ""TIMESTAMP"", USERNAME, OS_USERNAME, USERHOST, TERMINAL,
                    OBJECTNAME, ACTION_NAME, COALESCE(SYS_PRIVILEGE, '') AS ""NVL(DBA_AUDIT_TRAIL.SYS_PRIVILEGE,'')"",
                    COALESCE(GRANTEE, '') AS ""NVL(DBA_AUDIT_TRAIL.GRANTEE,'')"", COALESCE(PRIV_USED, '') AS ""NVL(DBA_AUDIT_TRAIL.PRIV_USED,'')""
                FROM DBAuditTrail
                WHERE (@p0 OR GRANTEE = @p1) AND (CAST(@p2 AS DATE) IS NULL OR TTIMESTAMP >= @p2) AND (CAST(@p3 AS DATE) IS NULL OR TTIMESTAMP < CAST(@p3 AS DATE) + 1)
                ORDER BY NAUDITID", EntireUser, (vmodUserRightChanges.USERNAME ?? string.Empty).Trim(),
                Transactions.dalPayInInstruction.Date(vmodUserRightChanges.DFROMDATE), Transactions.dalPayInInstruction.Date(vmodUserRightChanges.DTODATE));
        }
    }
}
