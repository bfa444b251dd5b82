/*
 * Reads SMS message templates into a serialized list and can forward one template to the data
 * layer for saving. Each template holds an output type with its description, message text and
 * legend. The list comes back in ascending output-type order. Rows are mapped and a branch hit log
 * is written for branch logins before the list is sorted, and the logged count is the same either
 * way. No rows means serialized null.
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
    public class bllSMSMsgDetails
    {
        #region Constructor

        private Model.User.modUsers m_CurrentUser;

        public Model.User.modUsers _CurrentUser
        {
            get { return m_CurrentUser; }
            set { m_CurrentUser = value; }
        }

        public bllSMSMsgDetails(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        #endregion Constructor
        #region GET_SMSMsgDetails

        public Model.Settings.modZipClass GetSMSMsgDetails()
        {
            List<modSMSMsgDetails> vSMSMsgDetails = null;            
            DataTable _dt = new DataTable();
            dalSMSMsgDetails objSMSMsgDetails = new dalSMSMsgDetails(_CurrentUser);

            _dt = objSMSMsgDetails.GetSMSMsgDetails();

            if (_dt.Rows.Count > 0)
            {
                // NSMSOUTPUTTYPE is read as an integer, so the sort below is numeric: types 10, 2
                // and 1 come out as 1, 2, 10.
                vSMSMsgDetails = (from dr in _dt.Rows.Cast<DataRow>()
                                  select new Model.Masters.GeneralMaster.modSMSMsgDetails()
                                  {
                                      NSMSOUTPUTTYPE = dr.GetInt32("NSMSOUTPUTTYPE"),
                                      CSMSOUTPUTDESC = dr.GetString("CSMSOUTPUTDESC"),
                                      CSMSMESSAGE = dr.GetString("CSMSMESSAGE"),
                                      CSMSLEGEND = dr.GetString("CSMSLEGEND"),


                                  }).ToList();

                // SaveBranchLog
                if (_CurrentUser.IsBranchLogin == true)
                {
                    string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vSMSMsgDetails.GetType().FullName, vSMSMsgDetails.Count);
                    bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, vDescription);
                }
            }
            // The null check is needed because the list is only built when rows exist. OrderBy is
            // stable, so rows with the same output type keep their query order.
            if (vSMSMsgDetails != null)
                vSMSMsgDetails = vSMSMsgDetails.OrderBy(p => p.NSMSOUTPUTTYPE).ToList();
            return Serialization.Server.Serialize(vSMSMsgDetails);
        }
        #endregion GET_SMSMsgDetails

        #region Save/Intilaize/Close

        public string ConfigurationSMSMsg(Model.Masters.GeneralMaster.modSMSMsgDetails objSMSMsgDetails)
        {
            dalSMSMsgDetails objConfigSMSMsg = new dalSMSMsgDetails(_CurrentUser);
            string _vSaveInformation = objConfigSMSMsg.ConfigSMSMsgdetails(objSMSMsgDetails);
            if (Model.ExceptionFormating.HasError(_vSaveInformation)) Model.ExceptionFormating.SendException(_vSaveInformation);
            // The caller gets the message without its first two characters, after HasError has
            // checked the full string.
            return _vSaveInformation.Substring(2);
        }
        #endregion 
    }
}
