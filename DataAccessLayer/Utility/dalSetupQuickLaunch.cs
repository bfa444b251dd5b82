/*
 * Saves the logged-in user's quick-launch keys in one transaction: the keys are checked first,
 * then every slot of the user is cleared and each listed option is written back with its key. An
 * option that cannot be written rolls back the clearing too, so the user keeps the old list.
 */
using System.Collections.Generic;
using System.Linq;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Utility
{
    public class dalSetupQuickLaunch : dalBase
    {
        public dalSetupQuickLaunch(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Replaces the logged-in user's quick-launch list: each option's CQUICKLAUNCHID ("1".."8")
        /// is its slot. An option without a rights row of the user gets one copied from the
        /// profile's, so its rights stay as they were.
        /// </summary>
        public string UpdateQuickLaunchOption(List<modMenu> vMenus)
        {
            vMenus = vMenus ?? new List<modMenu>();
            // A key must be exactly one character from '1' to '8'. A null key fails here, before
            // the grouping below, so the duplicate check only sees valid keys.
            modMenu vBadSlot = vMenus.FirstOrDefault(m => m.CQUICKLAUNCHID == null || m.CQUICKLAUNCHID.Length != 1 || m.CQUICKLAUNCHID[0] < '1' || m.CQUICKLAUNCHID[0] > '8');
            if (vBadSlot != null)
                return string.Format("01Quick launch key '{0}' is not one of 1 to 8.", vBadSlot.CQUICKLAUNCHID);
            // For example, two options given key "3" stop the save and report key 3, before
            // anything is written.
            string vTwice = vMenus.GroupBy(m => m.CQUICKLAUNCHID).Where(g => g.Count() > 1).Select(g => g.Key).FirstOrDefault();
            if (vTwice != null)
                return string.Format("01Quick launch key {0} is given twice.", vTwice);
            string vUser = CurModUser.LoginName ?? string.Empty;
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    // The third argument TRUE makes the setting local to this transaction, so it
                    // ends with the commit or rollback.
                    ExecuteNonQuery(connection, transaction, "SELECT set_config('cyledor.username', @p0, TRUE)", vUser);
                    // Clearing first is what removes keys dropped from the list. An empty list
                    // leaves the user with no quick launch at all.
                    using (NpgsqlCommand command = Command(connection, transaction, "UPDATE UserMenuRights SET CQUICKLAUNCH = NULL WHERE COPERATOR = @p0", new object[] { vUser }))
                        command.ExecuteNonQuery();
                    foreach (modMenu vMenu in vMenus)
                    {
                        string vControl = vMenu.MenuName ?? vMenu.CControlName ?? string.Empty;
                        // When the user already has a rights row, only CQUICKLAUNCH changes.
                        // Otherwise the row is copied from the profile's, and with no profile row
                        // AUTHORIZED and CISDISABLEMASK become 'N' and CRESTRICT 'Y'. A control
                        // missing from MenuMaster selects nothing, so zero rows are affected.
                        using (NpgsqlCommand command = Command(connection, transaction, @"INSERT INTO UserMenuRights (COPERATOR, CCONTROLNAME, AUTHORIZED, CRIGHTS,
                                CISIMPORT, CISADD, CISEXPORT, CISEDIT, CISDELETE, CISVERIFY, CISUNVERIFY, CISOTHER, CISDISABLEMASK, CQUICKLAUNCH, CRESTRICT)
                            SELECT @p0, M.CCONTROLNAME, COALESCE(P.AUTHORIZED, 'N'), P.CRIGHTS, P.CISIMPORT, P.CISADD, P.CISEXPORT, P.CISEDIT, P.CISDELETE,
                                P.CISVERIFY, P.CISUNVERIFY, P.CISOTHER, COALESCE(P.CISDISABLEMASK, 'N'), @p2, COALESCE(P.CRESTRICT, 'Y')
                            FROM MenuMaster M LEFT JOIN UserMenuRights P ON P.CCONTROLNAME = M.CCONTROLNAME
                                AND P.COPERATOR = (SELECT PROFILE FROM UserMaster WHERE USERNAME = @p0)
                            WHERE M.CCONTROLNAME = @p1
                            ON CONFLICT (COPERATOR, CCONTROLNAME) DO UPDATE SET CQUICKLAUNCH = EXCLUDED.CQUICKLAUNCH",
                            new object[] { vUser, vControl, vMenu.CQUICKLAUNCHID }))
                            if (command.ExecuteNonQuery() == 0)
                                throw new KeyNotFoundException(vControl);
                    }
                    return "99Quick launch saved successfully.";
                });
            }
            catch (KeyNotFoundException ex)
            {
                // The exception message is the control name, so the status names the missing
                // option.
                return string.Format("02Menu option {0} not found.", ex.Message);
            }
        }
    }
}
