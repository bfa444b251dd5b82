/*
 * Reads and saves narration master entries through dalNarrationMaster, passing the user given to
 * the constructor to every data-access object. GetNarrationMaster maps each row's code and
 * description into modNarrationMaster objects and serializes them. ConfigurationNarrationMaster
 * passes one entry to the data layer and returns its result string unchanged.
 */
using DataAccessLayer.Masters.GeneralMaster;
using Model.Masters.GeneralMaster;
using Model.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Model.Settings;
using Model.User;
using System.Reflection;
using System;
namespace BusinessLogicLayer.Masters.GeneralMaster
{
    public class bllNarrationMaster
    {
        modUsers _modUsers { get; set; }
        public modUsers _CurrentUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }
        public bllNarrationMaster(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        public modZipClass GetNarrationMaster()
        {

            List<modNarrationMaster> lstNarrationMaster = null;
            DataTable dtNarrationMaster = new DataTable();

            dalNarrationMaster dalCourrierMaster = new dalNarrationMaster(_CurrentUser);
            dtNarrationMaster = dalCourrierMaster.NarrationMaster();
            // When the table has no rows the list stays null, so null is what gets serialized and
            // no branch hit log is written.
            if (dtNarrationMaster.Rows.Count > 0)
            {
                lstNarrationMaster = (from dr in dtNarrationMaster.Rows.Cast<DataRow>()
                                      select new modNarrationMaster
                                      {
                                          // Columns CNACODE and CNADESC feed the differently named
                                          // CNARRATIONCODE and CNARRATIONDESC properties.
                                          CNARRATIONCODE = dr.GetString("CNACODE"),
                                          CNARRATIONDESC = dr.GetString("CNADESC")
                                      }).ToList();
                if (_CurrentUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstNarrationMaster.GetType().FullName, lstNarrationMaster.Count); bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, logData); }
            }

            return Serialization.Server.Serialize(lstNarrationMaster);
        }

        public string ConfigurationNarrationMaster(modNarrationMaster mmodNarrationMaster)
        {
            dalNarrationMaster _dalNarrationMaster = new dalNarrationMaster(_CurrentUser);
            // The string returned by ConfigNarrationMaster is passed back as is, with no checks
            // made in this layer.
            string result = _dalNarrationMaster.ConfigNarrationMaster(mmodNarrationMaster);
            return result;
        }
    }
}
