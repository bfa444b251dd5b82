/*
 * Serves the multi-cast menu screen by passing each call straight to a dalCreateUser built for the
 * same user, so its behaviour and results come from that class.
 */
using System.Data;
using Model.User;
using Model.Utility;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The multi-cast menu screen: the users and menu rights of dalCreateUser, without roles.
    /// </summary>
    public class dalMultiCastMenu : dalBase
    {
        /// <summary>
        /// Created once per instance, this object is shared by every delegating method.
        /// </summary>
        private readonly dalCreateUser oCreateUser;

        public dalMultiCastMenu(modUsers oUser) : base(oUser)
        {
            oCreateUser = new dalCreateUser(oUser);
        }

        public DataTable getUserDetails(string vUserName)
        {
            return oCreateUser.getUserDetails(vUserName);
        }

        public DataTable getAllMenu(string vUserName, bool IsForProfile)
        {
            return oCreateUser.getAllMenu(vUserName, IsForProfile);
        }

        public DataTable getProfile()
        {
            return oCreateUser.getProfile();
        }

        public DataTable getAllUser()
        {
            return oCreateUser.getAllUser();
        }

        public string InsertUpdateUserDetails(modMultiCastMenu vUser)
        {
            // Only the listed model fields are passed, and SaveUser's last argument is null.
            return oCreateUser.SaveUser(vUser.UserName, vUser.Password, vUser.ConfirmPassword, vUser.Profile, vUser.AccountStatus, vUser.IsPasswordExpired, null);
        }

        public string InsertUpdateMenuDetails(modMenu vMenu)
        {
            return oCreateUser.InsertUpdateMenu(vMenu);
        }
    }
}
