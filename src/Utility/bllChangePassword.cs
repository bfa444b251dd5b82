/*
 * Passes a new password for the current user straight to dalChangePassword, with no checks or
 * logging at this layer.
 */
using DataAccessLayer.Utility;
using Model.User;

namespace BusinessLogicLayer.Utility
{
    public class bllChangePassword
    {
        public modUsers CurModUser { get; set; }

        public bllChangePassword(modUsers user)
        {
            CurModUser = user;
        }


        public void ChangePassword(string password)
        {
            dalChangePassword objChangePassword = new dalChangePassword(CurModUser);
            objChangePassword.ChangePassword(password);
        }

    }
}
