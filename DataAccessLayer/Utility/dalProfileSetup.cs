/*
 * Loads and saves the logged-in user's preferences in UserSettings for the current firm. The user
 * id is matched case-insensitively, and a save is an update that falls back to an insert.
 */
using System.Data;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The preferences (UserSettings) of the logged-in user in the user's company.
    /// </summary>
    public class dalProfileSetup : dalBase
    {
        public dalProfileSetup(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// One row: the saved preferences, or blanks for a user who has saved none.
        /// </summary>
        public DataTable getProfileDetail()
        {
            // The one-row derived table, left-joined to UserSettings, yields exactly one row even
            // without saved settings; its setting columns are then null. NFIRMNUMBER and CUSERID
            // come from the parameters, not the table.
            return GetDataTable("UserSettings", @"SELECT @p0 AS NFIRMNUMBER, @p1 AS CUSERID, S.NMASTERSORTING, S.NREPORTSORTING, S.CDOWNLOADDIRECTORY,
                S.NSMSPROVIDER, S.CSMSUSER, S.CSMSPASSWORD, S.CSMSFROM, S.CSHOWINSTDET, S.CAUTOSAVE, S.CEXPORTDIRECTORY
                FROM (SELECT 1) D LEFT JOIN UserSettings S ON S.NFIRMNUMBER = @p0 AND UPPER(S.CUSERID) = UPPER(@p1)",
                CurModUser.FirmNumber, CurModUser.LoginName ?? string.Empty);
        }

        /// <summary>
        /// Saved for the logged-in user and company, whatever NFIRMNUMBER and CUSERID say.
        /// </summary>
        public string SaveProfileDetail(modProfileSetup vProfile)
        {
            // The UPDATE and the INSERT share this array, so its order must match @p0 to @p11 in
            // both statements.
            object[] values = { CurModUser.FirmNumber, CurModUser.LoginName ?? string.Empty, vProfile.NMASTERSORTING, vProfile.NREPORTSORTING,
                vProfile.CDOWNLOADDIRECTORY, vProfile.NSMSPROVIDER, vProfile.CSMSUSER, vProfile.CSMSPASSWORD, vProfile.CSMSFROM,
                vProfile.CSHOWINSTDET, vProfile.CAUTOSAVE, vProfile.CEXPORTDIRECTORY };
            try
            {
                // An UPDATE affecting no rows means the user has no settings yet, so the INSERT
                // creates them.
                if (ExecuteNonQuery(@"UPDATE UserSettings SET NMASTERSORTING = @p2, NREPORTSORTING = @p3, CDOWNLOADDIRECTORY = @p4, NSMSPROVIDER = @p5,
                    CSMSUSER = @p6, CSMSPASSWORD = @p7, CSMSFROM = @p8, CSHOWINSTDET = @p9, CAUTOSAVE = @p10, CEXPORTDIRECTORY = @p11
                    WHERE NFIRMNUMBER = @p0 AND UPPER(CUSERID) = UPPER(@p1)", values) == 0)
                    ExecuteNonQuery(@"INSERT INTO UserSettings (NFIRMNUMBER, CUSERID, NMASTERSORTING, NREPORTSORTING, CDOWNLOADDIRECTORY, NSMSPROVIDER,
                        CSMSUSER, CSMSPASSWORD, CSMSFROM, CSHOWINSTDET, CAUTOSAVE, CEXPORTDIRECTORY)
                        VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)", values);
                // "99" is returned after either the update or the insert.
                return "99Profile saved successfully.";
            }
            catch (PostgresException ex) when (ex.SqlState.StartsWith("22") || ex.SqlState.StartsWith("23"))
            {
                return string.Format("03Profile not saved: {0}", ex.MessageText);
            }
        }
    }
}
