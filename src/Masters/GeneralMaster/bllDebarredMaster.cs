/*
 * Reads debarred-account records through dalDebarredMaster and writes them back, either one record
 * or an imported batch. GetdebarredMaster maps each returned DataRow to a modDebarredMaster and
 * serializes the list. The list stays null when the table has no rows, and branch logins also get
 * a hit-log entry. ConfigurationDebaredMaster sends the record or list to the data layer and
 * passes an error status to ExceptionFormating.SendException. It returns the status without its
 * first two characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Settings;
using Model.User;
using DataAccessLayer.Masters.GeneralMaster;
using Model.Masters.GeneralMaster;
using System.Data;
using System.Reflection;

namespace BusinessLogicLayer.Masters.GeneralMaster
{
    public class bllDebarredMaster
    {
        /// <summary>
        /// Every data-layer object this class creates gets this user, and its IsBranchLogin and
        /// LoginName decide whether and under what name the hit log is written.
        /// </summary>
        public modUsers _CurrentUser { get; set; }


        public bllDebarredMaster(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        public modZipClass GetdebarredMaster()
        {
            List<modDebarredMaster> _debPerList = null;

            DataTable dt = new DataTable();
            dalDebarredMaster _DebPerDal = new dalDebarredMaster(_CurrentUser);
            dt = _DebPerDal.GetDebarredMaster();
            // With zero rows the list is never built, so null is what gets serialized and no
            // hit-log entry is written.
            if (dt.Rows.Count > 0)
            {
                _debPerList = (from DataRow dr in dt.Rows
                               select new modDebarredMaster()
                               {
                                   // NPINCODE is the only column read through a nullable helper;
                                   // every other column uses the plain typed getters.
                                   NCODE = dr.GetInt32("NCODE"),
                                   CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),                                  
                                   CADDRESS1 = dr.GetString("CADDRESS1"),
                                   CADDRESS2 = dr.GetString("CADDRESS2"),
                                   CADDRESS3 = dr.GetString("CADDRESS3"),                                  
                                   CCITY = dr.GetString("CCITY"),
                                   NPINCODE = dr.GetNullableInt32("NPINCODE"),
                                   CPANNUMBER = dr.GetString("CPANNUMBER"),
                                   CTELEPHONE1 = dr.GetString("CTELEPHONE1"),
                                   CTELEPHONE2 = dr.GetString("CTELEPHONE2"),
                                   DSTARTDATE = dr.GetDateTime("DSTARTDATE"),  
                                   DENDDATE = dr.GetDateTime("DENDDATE"),
                                   CREMARK = dr.GetString("CREMARK"),
                                   
                               }).ToList<modDebarredMaster>();
                if (_CurrentUser.IsBranchLogin)
                {
                    // The format joins method name, list type full name and row count with
                    // newlines; three rows give GetdebarredMaster, the List type name and 3 on
                    // separate lines.
                    string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _debPerList.GetType().FullName, _debPerList.Count());
                    bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, strMessage);
                }
            }
            return Serialization.Server.Serialize(_debPerList);
        }
        public string ConfigurationDebaredMaster(modDebarredMaster objdebarredMaster, List<modDebarredMaster> list = null)
        {
            dalDebarredMaster objdebarredMasterDL = new dalDebarredMaster(_CurrentUser);
            string strStatus = string.Empty;
            // A non-null list, even an empty one, takes the CSV import path, and objdebarredMaster
            // is then not used.
            if (list != null)
                strStatus = objdebarredMasterDL.ImportCsvFile(list);
            else
                strStatus = objdebarredMasterDL.ConfigDebarredMaster(objdebarredMaster);
            if (ExceptionFormating.HasError(strStatus))
                ExceptionFormating.SendException(strStatus);
            // Substring(2) drops the first two characters of the status and needs at least two of
            // them, or it raises ArgumentOutOfRangeException.
            return strStatus.Substring(2);
        }
    }
}
