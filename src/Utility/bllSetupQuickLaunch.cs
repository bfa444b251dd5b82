/*
 * Saves a user's chosen quick-launch menu entries by handing the list to a dalSetupQuickLaunch
 * built for the current user.
 */
using System.Collections.Generic;
using Model;
using Model.Utility;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Model.Settings;
using Serialization;
namespace BusinessLogicLayer.Utility
{
    public class bllSetupQuickLaunch
    {
        public Model.User.modUsers CurModUser { get; set; }

        #region Constructor
        public bllSetupQuickLaunch(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #region Member Method
        public string UpdateQuickLaunchOption(List<Model.User.modMenu> mQuickLaunchlist)
        {
            dalSetupQuickLaunch dalObj = new dalSetupQuickLaunch(CurModUser);
            // The data layer's result is returned as it is, with no HasError check and no
            // two-character trimming.
            string vResult = dalObj.UpdateQuickLaunchOption(mQuickLaunchlist);           
            return vResult;

        }
       
        #endregion
    }
}
