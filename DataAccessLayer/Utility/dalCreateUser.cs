using System.Data;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// Login users (UserMaster; PASSWORD holds md5(password || USERNAME)), their role grants and
    /// their menu rights.
    /// </summary>
    public class dalCreateUser : dalBase
    {
        public dalCreateUser(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The rights row R of menu option M for @p0: its own row, else (unless @p1) its profile's.
        /// </summary>
        internal const string RightsOf = @"LEFT JOIN LATERAL (SELECT * FROM UserMenuRights U WHERE U.CCONTROLNAME = M.CCONTROLNAME
            AND U.COPERATOR IN (@p0, (SELECT PROFILE FROM UserMaster WHERE USERNAME = @p0 AND NOT @p1)) ORDER BY U.COPERATOR = @p0 DESC LIMIT 1) R ON TRUE";

        /// <summary>
        /// The user whose rights InsertUpdateMenu saves: the one saved last through this object.
        /// </summary>
        private string vSavedUser;

        public DataTable getUserDetails(string vUserName)
        {
            return GetDataTable("UserMaster", "SELECT USERNAME, PASSWORD, PROFILE, ACCOUNT_STATUS FROM UserMaster WHERE USERNAME = @p0", vUserName);
        }

        public DataTable getAssignRole(string vUserName)
        {
            return GetDataTable("UserRole", "SELECT GRANTEE, ROLENAME, ADMINOPTION, DEFAULTROLE FROM UserRole WHERE GRANTEE = @p0 ORDER BY ROLENAME", vUserName);
        }

        /// <summary>
        /// Every menu option with the rights of the user (or of the profile so named). AUTHORIZED
        /// carries CRESTRICT: the caller reads any value but "Y" and NULL as authorised.
        /// </summary>
        public DataTable getAllMenu(string vUserName, bool IsForProfile)
        {
            return GetDataTable("MenuMaster", @"SELECT M.CCAPTIONPROMPT, M.CCONTROLNAME, M.NINDEXNUMBER, R.CRESTRICT AS AUTHORIZED, R.CISIMPORT, R.CISADD,
                R.CISEXPORT, R.CISEDIT, R.CISDELETE, R.CISVERIFY, R.CISUNVERIFY, R.CISOTHER, R.CISDISABLEMASK
                FROM MenuMaster M " + RightsOf + " ORDER BY M.NINDEXNUMBER, M.CCONTROLNAME", vUserName ?? string.Empty, IsForProfile);
        }

        /// <summary>
        /// One row per menu option with roles: ROLENAME the option, ROLEALL/ROLEADD/ROLEEDIT/ROLEDELETE
        /// the roles named after it with the suffix ALL/ADD/EDIT/DEL; other roles stand alone.
        /// </summary>
        public DataTable getAllRoles()
        {
            return GetDataTable("RoleMaster", @"SELECT CBASE AS ROLENAME, MAX(CASE CSUFFIX WHEN 'ALL' THEN ROLENAME END) AS ROLEALL,
                MAX(CASE CSUFFIX WHEN 'ADD' THEN ROLENAME END) AS ROLEADD, MAX(CASE CSUFFIX WHEN 'EDIT' THEN ROLENAME END) AS ROLEEDIT,
                MAX(CASE CSUFFIX WHEN 'DEL' THEN ROLENAME END) AS ROLEDELETE
                FROM (SELECT ROLENAME, SUBSTRING(ROLENAME FROM '.(ALL|ADD|EDIT|DEL)$') AS CSUFFIX,
                    REGEXP_REPLACE(ROLENAME, '(.)(ALL|ADD|EDIT|DEL)$', '\1') AS CBASE FROM RoleMaster) R
                GROUP BY CBASE ORDER BY CBASE");
        }

        public DataTable getProfile()
        {
            return GetDataTable("ProfileMaster", "SELECT NAME FROM ProfileMaster ORDER BY NAME");
        }

        public DataTable getAllUser()
        {
            return GetDataTable("UserMaster", "SELECT USERNAME FROM UserMaster ORDER BY USERNAME");
        }

        public string InsertUpdateUser(modCreateUser vUser)
        {
            return SaveUser(vUser.UserName, vUser.Password, vUser.ConfirmPassword, vUser.Profile, vUser.AccountStatus, vUser.IsPasswordExpired, vUser.AdminRole);
        }

        /// <summary>
        /// Adds or alters the user: the password is hashed when new or changed (the stored hash
        /// given back is kept), vLocked/vExpired "Y" give the account status; vAdminRole grants
        /// or revokes CYLEDOR_ADMIN, null leaves the grants alone.
        /// </summary>
        internal string SaveUser(string vUserName, string vPassword, string vConfirmPassword, string vProfile, string vLocked, string vExpired, bool? vAdminRole)
        {
            vUserName = (vUserName ?? string.Empty).Trim();
            vPassword = vPassword ?? string.Empty;
            if (vUserName.Length == 0)
                return "01User name is required.";
            if (vPassword != (vConfirmPassword ?? string.Empty))
                return "01Password and confirm password do not match.";
            string vStatus = vLocked == "Y" ? (vExpired == "Y" ? "EXPIRED & LOCKED" : "LOCKED") : (vExpired == "Y" ? "EXPIRED" : "OPEN");
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    bool IsNew = GetDataTable(connection, transaction, "UserMaster", "SELECT USERNAME FROM UserMaster WHERE USERNAME = @p0 FOR UPDATE", vUserName).Rows.Count == 0;
                    if (IsNew && vPassword.Length == 0)
                        return "01Password is required.";
                    string sql = IsNew
                        ? "INSERT INTO UserMaster (USERNAME, PASSWORD, PROFILE, ACCOUNT_STATUS) VALUES (@p0, md5(@p1 || @p0), COALESCE(NULLIF(@p2, ''), 'DEFAULT'), @p3)"
                        : @"UPDATE UserMaster SET PASSWORD = CASE WHEN @p1 IN ('', PASSWORD) THEN PASSWORD ELSE md5(@p1 || USERNAME) END,
                            PROFILE = COALESCE(NULLIF(@p2, ''), 'DEFAULT'), ACCOUNT_STATUS = @p3 WHERE USERNAME = @p0";
                    using (NpgsqlCommand command = Command(connection, transaction, sql, new object[] { vUserName, vPassword, vProfile ?? string.Empty, vStatus }))
                        command.ExecuteNonQuery();
                    ExecuteNonQuery(connection, transaction, "SELECT set_config('cyledor.username', @p0, TRUE)", CurModUser.LoginName);
                    if (vAdminRole.HasValue)
                        using (NpgsqlCommand command = Command(connection, transaction, vAdminRole.Value
                            ? "INSERT INTO UserRole (GRANTEE, ROLENAME) VALUES (@p0, 'CYLEDOR_ADMIN') ON CONFLICT DO NOTHING"
                            : "DELETE FROM UserRole WHERE GRANTEE = @p0 AND ROLENAME = 'CYLEDOR_ADMIN'", new object[] { vUserName }))
                            command.ExecuteNonQuery();
                    vSavedUser = vUserName;
                    return "99User saved successfully.";
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23503")
            {
                return string.Format("03Profile {0} not found.", vProfile);
            }
        }

        /// <summary>
        /// Saves the rights on one menu option of the user saved last through this object, else of
        /// the logged-in user. A new rights row starts from the profile's; a CIS* feature flag is
        /// written only where the option has it (VF*).
        /// </summary>
        public string InsertUpdateMenu(modMenu vMenu)
        {
            if (vMenu == null)
                return "99Menu rights unchanged.";
            string vControl = vMenu.MenuName ?? vMenu.CControlName;
            string vOperator = vSavedUser ?? CurModUser.LoginName;
            int vRows = ExecuteNonQuery(@"SELECT set_config('cyledor.username', @p11, TRUE);
                INSERT INTO UserMenuRights (COPERATOR, CCONTROLNAME, AUTHORIZED, CRESTRICT, CISIMPORT, CISADD, CISEXPORT, CISEDIT,
                    CISDELETE, CISVERIFY, CISUNVERIFY, CISOTHER, CISDISABLEMASK, CRIGHTS)
                SELECT @p0, M.CCONTROLNAME, CASE WHEN @p2 THEN 'Y' ELSE 'N' END, CASE WHEN @p2 THEN 'N' ELSE 'Y' END, COALESCE(@p3, P.CISIMPORT),
                    COALESCE(@p4, P.CISADD), COALESCE(@p5, P.CISEXPORT), COALESCE(@p6, P.CISEDIT), COALESCE(@p7, P.CISDELETE), COALESCE(@p8, P.CISVERIFY),
                    COALESCE(@p9, P.CISUNVERIFY), COALESCE(@p10, P.CISOTHER), COALESCE(P.CISDISABLEMASK, 'N'), P.CRIGHTS
                FROM MenuMaster M LEFT JOIN UserMenuRights P ON P.CCONTROLNAME = M.CCONTROLNAME
                    AND P.COPERATOR = (SELECT PROFILE FROM UserMaster WHERE USERNAME = @p0)
                WHERE M.CCONTROLNAME = @p1
                ON CONFLICT (COPERATOR, CCONTROLNAME) DO UPDATE SET AUTHORIZED = EXCLUDED.AUTHORIZED, CRESTRICT = EXCLUDED.CRESTRICT,
                    CISIMPORT = COALESCE(@p3, UserMenuRights.CISIMPORT), CISADD = COALESCE(@p4, UserMenuRights.CISADD),
                    CISEXPORT = COALESCE(@p5, UserMenuRights.CISEXPORT), CISEDIT = COALESCE(@p6, UserMenuRights.CISEDIT),
                    CISDELETE = COALESCE(@p7, UserMenuRights.CISDELETE), CISVERIFY = COALESCE(@p8, UserMenuRights.CISVERIFY),
                    CISUNVERIFY = COALESCE(@p9, UserMenuRights.CISUNVERIFY), CISOTHER = COALESCE(@p10, UserMenuRights.CISOTHER)",
                vOperator, vControl ?? string.Empty, vMenu.IsAuthorized, Flag(vMenu.VFImport, vMenu.Import), Flag(vMenu.VFAdd, vMenu.Add),
                Flag(vMenu.VFExport, vMenu.Export), Flag(vMenu.VFEdit, vMenu.Edit), Flag(vMenu.VFDelete, vMenu.Delete), Flag(vMenu.VFVerify, vMenu.Verify),
                Flag(vMenu.VFUnVerify, vMenu.UnVerify), Flag(vMenu.VFOthers, vMenu.Others), CurModUser.LoginName);
            if (vRows == 0)
                return string.Format("02Menu option {0} not found.", vControl);
            return "99Menu rights saved successfully.";
        }

        private static string Flag(bool IsPresent, bool IsAllowed)
        {
            return IsPresent ? (IsAllowed ? "Y" : "N") : null;
        }
    }
}
