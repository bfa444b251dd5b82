using Model;
using Model.Utility;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Callero.Utility.CommonMemberMethods;
using Callero.Utility.Common;
using Serialization;
using Model.Settings;
using BusinessLogic;
using Callero.Utility;
namespace BusinessLogicLayer.Utility
{
    /// <summary>
    /// Holds only the current user; it has no methods of its own.
    /// </summary>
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
