/*
 * Lists the users and, for one user, the menu options open to them with their allowed features
 * joined into one text.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer.Utility
{
    public class dalUserRightsDetails : dalBase
    {
        public dalUserRightsDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Gives the same user list as getAllUsers, under COPERATOR.
        /// </summary>
        public DataTable getUserList()
        {
            return GetDataTable("UserMaster", "SELECT USERNAME AS COPERATOR FROM UserMaster ORDER BY USERNAME");
        }

        /// <summary>
        /// The menu options the user may open (by the user's rights, else the profile's), with the
        /// features allowed on each in CRIGHTS.
        /// </summary>
        public DataTable getUserRightsDetails(string vOperator)
        {
            // CONCAT_WS skips the NULLs that flags other than 'Y' give, so CISADD and CISEDIT set
            // give "Add, Edit" and no flag gives empty text. Only rows with CRESTRICT 'N' show,
            // and an unknown user gives no rows.
            return GetDataTable("UserMenuRights", @"SELECT @p0 AS COPERATOR, M.CMAINMENU, M.CSUBMENU1, M.CSUBMENU2, M.CSUBMENU3, M.CSUBMENU4,
                CONCAT_WS(', ', CASE R.CISIMPORT WHEN 'Y' THEN 'Import' END, CASE R.CISADD WHEN 'Y' THEN 'Add' END, CASE R.CISEXPORT WHEN 'Y' THEN 'Export' END,
                    CASE R.CISEDIT WHEN 'Y' THEN 'Edit' END, CASE R.CISDELETE WHEN 'Y' THEN 'Delete' END, CASE R.CISVERIFY WHEN 'Y' THEN 'Verify' END,
                    CASE R.CISUNVERIFY WHEN 'Y' THEN 'Unverify' END, CASE R.CISOTHER WHEN 'Y' THEN 'Others' END) AS CRIGHTS
                FROM MenuMaster M " + dalCreateUser.RightsOf + @" WHERE R.CRESTRICT = 'N' AND EXISTS (SELECT 1 FROM UserMaster WHERE USERNAME = @p0)
                ORDER BY M.NINDEXNUMBER, M.CCONTROLNAME", vOperator ?? string.Empty, false);
        }
    }
}
