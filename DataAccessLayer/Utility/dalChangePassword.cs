using Model.User;

namespace DataAccessLayer.Utility
{
    public class dalChangePassword : dalBase
    {
        public dalChangePassword(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Sets the logged-in user's password (stored as md5(password || USERNAME)); a new
        /// password ends an expiry, not a lock.
        /// </summary>
        public string ChangePassword(string vPassword)
        {
            if (string.IsNullOrEmpty(vPassword))
                return "01Password is required.";
            int vRows = ExecuteNonQuery(@"UPDATE UserMaster SET PASSWORD = md5(@p1 || USERNAME),
                ACCOUNT_STATUS = CASE ACCOUNT_STATUS WHEN 'EXPIRED' THEN 'OPEN' WHEN 'EXPIRED & LOCKED' THEN 'LOCKED' ELSE ACCOUNT_STATUS END
                WHERE USERNAME = @p0", CurModUser.LoginName ?? string.Empty, vPassword);
            return vRows == 0 ? "02User not found." : "99Password changed successfully.";
        }
    }
}
