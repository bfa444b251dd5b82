/*
 * Reads SMS provider settings into a serialized list and passes add, edit and delete requests
 * straight to the data layer. The settings are the link, the login captions and values, the phone
 * and text captions, the flash-SMS fields and the sender. Unlike the other readers here, it maps
 * rows without a count check, so no rows gives an empty list. A branch login therefore gets a hit
 * log even when that list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Model.User;
using Serialization;
using DataAccessLayer.Masters.GeneralMaster;
using Model.Masters.GeneralMaster;

namespace BusinessLogicLayer.Masters.GeneralMaster
{
    public class bllSMSProvider
    {
        #region Constructor

        /// <summary>
        /// Kept behind the private CurrUser property, set once in the constructor and read by both
        /// methods.
        /// </summary>
        private Model.User.modUsers _vCurrentUser;
        /// <summary>
        /// For current user session
        /// </summary>
        private Model.User.modUsers CurrUser
        {
            get { return _vCurrentUser; }
            set { _vCurrentUser = value; }
        }
        public bllSMSProvider(Model.User.modUsers oUser)
        {
            CurrUser = oUser;
        }
        #endregion Constructor

        #region Get SMSProviderDetails

        public Model.Settings.modZipClass getSMSProviderData()
        {
            // A fresh data-layer object is used per call. The table has to be non-null, because
            // Rows is read with no check.
            DataTable dt = new dalSMSProvider(CurrUser).getSMSProviderData();


            // NSMSPROVIDER is the only integer column. Every other field, including the stored
            // user ID and password values, is read as a string.
            List<modSMSProvider> ListVal = (from dr in dt.Rows.Cast<DataRow>()
                                            select new Model.Masters.GeneralMaster.modSMSProvider()
                                                {
                                                    NSMSPROVIDER = dr.GetInt32("NSMSPROVIDER"),
                                                    CSMSPROVIDERLINK = dr.GetString("CSMSPROVIDERLINK"),
                                                    CSMSUSERIDCAPTION = dr.GetString("CSMSUSERIDCAPTION"),
                                                    CSMSUSERID =dr.GetString("CSMSUSERID"),
                                                    CSMSUSERPWDCAPTION =dr.GetString("CSMSUSERPWDCAPTION"),
                                                    CSMSUSERPWD = dr.GetString("CSMSUSERPWD"),
                                                    CPHONENOCAPTION = dr.GetString("CPHONENOCAPTION"),
                                                    CTEXTCAPTION =dr.GetString("CTEXTCAPTION"),
                                                    CFLASHSMSCAPTION=dr.GetString("CFLASHSMSCAPTION"),
                                                    CFLASHSMS= dr.GetString("CFLASHSMS"),
                                                    CMESSAGESENDER=dr.GetString("CMESSAGESENDER")
                                                }).ToList();



            // SaveBranchLog
            if (CurrUser.IsBranchLogin == true)
            {
                // The count can be 0 here. The log text is the method name, the list type name and
                // the count on separate lines.
                string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, ListVal.GetType().FullName, ListVal.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vDescription);
            }



            return Serialization.Server.Serialize(ListVal);
        }
        #endregion Get SMSProviderDetails

        #region Save/Intilaize/Close
        public string saveEditDelete(Model.Masters.GeneralMaster.modSMSProvider modParam)
        {
            // Returns the data-layer string as it is, with no HasError check and no removal of
            // leading characters, unlike the other save methods.
            return new dalSMSProvider(CurrUser).AddEditDeleteDetails(modParam);
        }
        #endregion Save/Intilaize/Close
    }
}
