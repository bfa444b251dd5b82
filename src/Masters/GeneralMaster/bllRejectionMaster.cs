/*
 * Reads rejection codes with their reasons into a serialized list and passes one rejection record
 * to the data layer for saving. The read maps each row to a code and reason pair, writes a branch
 * hit log for branch logins, and returns serialized null when no rows come back. The save returns
 * the data-layer message without its two-character prefix once HasError has checked it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.Data;
using BusinessLogicLayer.Masters;
using Model;
using Model.Masters;
using Model.Settings;
using Model.User;
using Model.Transactions;
using Serialization;
using BusinessLogicLayer.Masters.GeneralMaster;
using DataAccessLayer.Masters;
using DataAccessLayer.Masters.GeneralMaster;
using Model.Masters.GeneralMaster;

namespace BusinessLogicLayer.Masters.GeneralMaster
{
    public class bllRejectionMaster
    {
        #region Constructor

        /// <summary>
        /// Set by the constructor and used for the data-layer object and the branch log in both
        /// methods.
        /// </summary>
        private Model.User.modUsers m_CurrentUser;

        public Model.User.modUsers _CurrentUser
        {
            get { return m_CurrentUser; }
            set { m_CurrentUser = value; }
        }

        public bllRejectionMaster(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        #endregion Constructor


        #region GetRejectionDetails
        public Model.Settings.modZipClass GetRejectionMaster()
        {
            List<Model.Masters.GeneralMaster.modRejectionDetails> _RejectMasterList = null;
            
            DataTable _dt = new DataTable();
            dalRejectionMaster objRejectMaster = new dalRejectionMaster(_CurrentUser);

            _dt = objRejectMaster.GetRejectionMaster();

            if (_dt.Rows.Count > 0)
            {
                // Only the code and reason are taken from each row, and row order is kept as
                // returned.
                _RejectMasterList = (from dr in _dt.Rows.Cast<DataRow>()
                                     select new Model.Masters.GeneralMaster.modRejectionDetails()
                                     {
                                         CREJECTIONCODE = dr.GetString("CREJECTIONCODE"),
                                         CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),

                                     }).ToList();

                // SaveBranchLog
                if (_CurrentUser.IsBranchLogin == true)
                {
                    // The log text is the method name, the full list type name and the count, one
                    // per line. It is skipped when there are no rows.
                    string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _RejectMasterList.GetType().FullName, _RejectMasterList.Count);
                    bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vDescription);
                }
            }
            return Serialization.Server.Serialize(_RejectMasterList);
        }
        #endregion GetRejectionDetails

        #region ConfigRejectionMaster
        public string ConfigurationRejectionMaster(Model.Masters.GeneralMaster.modRejectionDetails objRejectMaster)
        {
            dalRejectionMaster objConfigRejectMaster = new dalRejectionMaster(_CurrentUser);
            string _vSaveInformation = objConfigRejectMaster.ConfigRejectionMaster(objRejectMaster);
            if (Model.ExceptionFormating.HasError(_vSaveInformation)) Model.ExceptionFormating.SendException(_vSaveInformation);
            // HasError sees the full message first. Substring throws if the message has fewer than
            // two characters.
            return _vSaveInformation.Substring(2);
        }
        #endregion ConfigRejectionMaster
    }
}
