/*
 * Holds only the current user for SMS work; the class has a constructor and a property but no
 * operations of its own.
 */
using Model;
using Model.Utility;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Serialization;
using Model.Settings;
namespace BusinessLogicLayer.Utility
{
    public class bllSendSMS
    {

         #region Public Memebers

        public Model.User.modUsers curModUser { get; set; }

        #endregion

        #region Constructor

        public bllSendSMS(Model.User.modUsers oUser)
        {
            curModUser = oUser;
        }
        #endregion Constructor
 
    }
}
