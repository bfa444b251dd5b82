/*
 * Loads and saves profile settings through dalProfileSetup for the user passed to the constructor.
 * getProfileSetup maps the detail table into modProfileSetup objects, writes a branch-hit log for
 * branch logins, and serializes only the first object. SaveProfileSetup forwards a filled model
 * and returns the data layer's message with its first two characters removed, once HasError
 * reports no error.
 */
namespace BusinessLogicLayer.Utility
{
    using DataAccessLayer.Utility;
    using Model;
    using Model.Settings;
    using Model.User;
    using Model.Utility;
    using Serialization;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;

    public class bllProfileSetup
    {
        #region Properties
        /// <summary>
        /// Backing field for CurModUser. Each method builds its dalProfileSetup from it and checks
        /// its IsBranchLogin.
        /// </summary>
        private modUsers _CurrUser;

        public modUsers CurModUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }
        #endregion

        #region Constructor
        public bllProfileSetup(modUsers oUser)
        {
            this.CurModUser = oUser;
        }
        #endregion


        #region Method
        public modZipClass getProfileSetup()
        {
            // Stays null until the mapping below completes. An exception raised inside the try
            // block, including one from the branch log, is passed as text to
            // ExceptionFormating.SendMessage.
            List<modProfileSetup> lst = null;
            dalProfileSetup odalProfile = new dalProfileSetup(CurModUser);
            DataTable dt = odalProfile.getProfileDetail();
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Details Not Found.");
            try
            {
                // Integer settings are read with GetInt32. Text settings, including the SMS
                // credentials and the download and export directories, are read with GetString.
                lst = dt.Rows.Cast<DataRow>().Select(dr => new modProfileSetup()
                {
                    NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                    CUSERID = dr.GetString("CUSERID"),
                    NMASTERSORTING = dr.GetInt32("NMASTERSORTING"),
                    NREPORTSORTING = dr.GetInt32("NREPORTSORTING"),
                    CDOWNLOADDIRECTORY = dr.GetString("CDOWNLOADDIRECTORY"),
                    NSMSPROVIDER = dr.GetInt32("NSMSPROVIDER"),
                    CSMSUSER = dr.GetString("CSMSUSER"),
                    CSMSPASSWORD = dr.GetString("CSMSPASSWORD"),
                    CSMSFROM = dr.GetString("CSMSFROM"),
                    CSHOWINSTDET = dr.GetString("CSHOWINSTDET"),
                    CAUTOSAVE = dr.GetString("CAUTOSAVE"),
                    CEXPORTDIRECTORY = dr.GetString("CEXPORTDIRECTORY")
                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    // Same three-line log format as elsewhere: method name, list type name, then
                    // the row count.
                    string stackLogin = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count);
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, stackLogin);
                }
            }
            catch (Exception e)
            {
                ExceptionFormating.SendMessage(e.ToString());
            }


            // Only the first mapped row is serialized, so a table with several rows still yields a
            // single profile.
            modZipClass oModZip = Server.Serialize(lst.ElementAt(0));
            return oModZip;

        }

        public string SaveProfileSetup(modProfileSetup vmodProfileSetup)
        {
            dalProfileSetup odalProfile = new dalProfileSetup(CurModUser);
            string Msg = odalProfile.SaveProfileDetail(vmodProfileSetup);
            if (ExceptionFormating.HasError(Msg))
                ExceptionFormating.SendException(Msg);
            // The first two characters of the success message are dropped. A message shorter than
            // two characters would make Substring throw ArgumentOutOfRangeException.
            return Msg.Substring(2);
        }

        #endregion
    }
}
