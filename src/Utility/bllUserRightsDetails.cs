/*
 * Supplies the user list and one user's menu rights through dalUserRightsDetails. getUserList maps
 * each operator to a combo-box entry whose value and display text are both the operator name.
 * getUserRightsDetails maps the rights rows for the operator named in the parameter. Both report a
 * null or empty table with "Record Not Found". For branch logins, both log the method name, the
 * list type and the row count.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Linq;
using Model;
using Model.Utility;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Model.Settings;
using Serialization;
using Model.Helper;

namespace BusinessLogicLayer.Utility
{
    public class bllUserRightsDetails
    {
        public Model.User.modUsers CurrUser { get; set; }

        #region Constructor

        public bllUserRightsDetails(Model.User.modUsers user)
        {
            CurrUser = user;
        }
        #endregion Constructor
        #region Public Methods

        /// <summary>
        /// The parameter is never passed on, so the list depends only on the data-layer query for
        /// the current user.
        /// </summary>
        public modZipClass getUserList(UserRightsDetailsParam vUserRightsDetailsParam)
        {
            dalUserRightsDetails dal = new dalUserRightsDetails(CurrUser);
            DataTable dt = dal.getUserList();
            List<FillAllComboBox> lstFillAllCombo = null;
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendException("Record Not Found");
            lstFillAllCombo = (from dr in dt.Rows.Cast<DataRow>()
                               select new FillAllComboBox()
                               {
                                   // The value and the display text are the same string, so
                                   // selecting an entry yields the operator name itself.
                                   StringValueMember = dr.GetString("COPERATOR"),
                                   DISPLAYMEMBER = dr.GetString("COPERATOR")
                               }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                // The log text has three lines: the method name, the full type name of the list,
                // and the number of operators.
                string loginHit = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstFillAllCombo.GetType().FullName, lstFillAllCombo.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, loginHit);
            }
            return Server.Serialize(lstFillAllCombo);
        }
        public modZipClass getUserRightsDetails(UserRightsDetailsParam vUserRightsDetailsParam)
        {
            dalUserRightsDetails dal = new dalUserRightsDetails(CurrUser);
            // Only COPERATOR from the parameter is used to pick the rights rows.
            DataTable dt = dal.getUserRightsDetails(vUserRightsDetailsParam.COPERATOR);
            List<modUserRightsDetails> lstFillAllCombo = null;
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendException("Record Not Found");
            lstFillAllCombo = (from dr in dt.Rows.Cast<DataRow>()
                               select new modUserRightsDetails()
                               {
                                   // Each row carries a main menu, four submenu levels and the
                                   // rights string for that menu path.
                                   CMAINMENU = dr.GetString("CMAINMENU"),
                                   COPERATOR = dr.GetString("COPERATOR"),
                                   CRIGHTS = dr.GetString("CRIGHTS"),
                                   CSUBMENU1 = dr.GetString("CSUBMENU1"),
                                   CSUBMENU2 = dr.GetString("CSUBMENU2"),
                                   CSUBMENU3 = dr.GetString("CSUBMENU3"),
                                   CSUBMENU4 = dr.GetString("CSUBMENU4")
                               }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                // The log records this method's name, the list type and the number of rights rows
                // returned for the operator.
                string loginHit = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstFillAllCombo.GetType().FullName, lstFillAllCombo.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, loginHit);
            }
            return Server.Serialize(lstFillAllCombo);
        }
        #endregion
    }
}
