/*
 * Lists and saves group master records through dalGroupMaster. GetGroupMaster turns each row of
 * the returned table into a modGroupMaster with code, name and remarks, and serializes the list.
 * The list is null for an empty table, and a hit-log line is written for branch logins.
 * ConfigurationGroupMaster hands one record to the data layer, routes an error status to
 * ExceptionFormating.SendException and returns the status minus its first two characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Settings;
using System.Data;
using Model.User;
using DataAccessLayer.Masters.GeneralMaster;
using Model.Masters.GeneralMaster;
using System.Reflection;

namespace BusinessLogicLayer.Masters.GeneralMaster
{
    public class bllGroupMaster
    {
        /// <summary>
        /// Passed to each dalGroupMaster created here and read for the branch-login hit log.
        /// </summary>
        public modUsers _CurrentUser { get; set; }


        public bllGroupMaster(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        public modZipClass GetGroupMaster()
        {
            List<modGroupMaster> _grpPerList = null;

            DataTable dt = new DataTable();
            dalGroupMaster _grpPerDal = new dalGroupMaster(_CurrentUser);
            dt = _grpPerDal.GroupMaster();
            // An empty table leaves _grpPerList null, so the serialized result carries null rather
            // than an empty list.
            if (dt.Rows.Count > 0)
            {
                _grpPerList = (from DataRow dr in dt.Rows
                               select new modGroupMaster()
                               {
                                   CGROUPCODE = dr.GetString("CGROUPCODE"),
                                   CGROUPNAME = dr.GetString("CGROUPNAME"),
                                   CREMARKS = dr.GetString("CREMARKS"),

                               }).ToList<modGroupMaster>();
                if (_CurrentUser.IsBranchLogin)
                {
                    // Same three-line log text as the other masters: method name, list type full
                    // name and count, separated by Environment.NewLine.
                    string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _grpPerList.GetType().FullName, _grpPerList.Count());
                    bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, strMessage);
                }
            }
            return Serialization.Server.Serialize(_grpPerList);
        }
        public string ConfigurationGroupMaster(modGroupMaster objGroupMaster)
        {
            dalGroupMaster objGroupMasterDL = new dalGroupMaster(_CurrentUser);
            string strStatus = string.Empty;
            strStatus = objGroupMasterDL.ConfigGroupMaster(objGroupMaster);
            if (ExceptionFormating.HasError(strStatus))
                ExceptionFormating.SendException(strStatus);
            // The leading two characters of the data-layer status are stripped before returning; a
            // status shorter than two characters makes Substring throw.
            return strStatus.Substring(2);
        }
    }
}
