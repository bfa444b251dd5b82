/*
 * Serves client account verification for CurModUser. getLDFirmList reads firm numbers through the
 * given connection string and returns them unzipped as combo-box items.
 * getClientAccountVerification reads verification rows, maps them through
 * FillClientAccountVerification and returns them zipped. setClientAccountVerification passes the
 * parameter to the data layer and returns its status string as is. Each call builds a fresh
 * data-access object with the current user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BusinessLogicLayer;
using DataAccessLayer.Utility.Addon;
using DataAccessLayer;
using Model.Helper;
using Model.Utility.Addon;
using Serialization;

namespace BusinessLogicLayer.Utility.Addon
{
    public sealed class bllClientAccountVerification
    {
        /// <summary>
        /// User passed to each data-access object and checked for branch logging.
        /// </summary>
        Model.User.modUsers _curModUser;

        public Model.User.modUsers CurModUser
        {
            get { return _curModUser; }
            set { _curModUser = value; }
        }

        public bllClientAccountVerification(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public Model.Settings.modZipClass getLDFirmList(string vLdConnectionString)
        {
            List<Model.Helper.FillAllComboBox> oList = null;
            DataTable odt = new dalStaticData(CurModUser).getLDFirmList(vLdConnectionString);
            if (odt != null && odt.Rows.Count > 0)
                oList = (from dr in odt.Rows.Cast<DataRow>()
                         select new Model.Helper.FillAllComboBox
                         {
                             // FIRMNUMBER fills both the value and the displayed text, so the
                             // combo shows exactly the stored firm number.
                             StringValueMember = dr.GetString("FIRMNUMBER"),
                             DISPLAYMEMBER = dr.GetString("FIRMNUMBER")
                         }).ToList();
            else
                Model.ExceptionFormating.SendException("LD Firm Details Does Not Exist.");

            // SerializationWithoutZip is used here, whereas the verification list below goes
            // through ZipWithSerialization.
            return bllBase.SerializationWithoutZip(oList);
        }

        public Model.Settings.modZipClass getClientAccountVerification(Model.Utility.Addon.ClientAccountVerificationParam vClientAccountVerificationParam)
        {
            List<Model.Utility.Addon.modClientAccountVerification> oList = null;
            DataTable odt = new dalClientAccountVerification(CurModUser).getClientAccountVerification(vClientAccountVerificationParam);
            // Rows are mapped only when the table exists and has rows; otherwise oList stays null
            // and the "does not exist" message is sent.
            if (odt != null && odt.Rows.Count > 0)
                oList = FillClientAccountVerification(odt);
            else
                Model.ExceptionFormating.SendException("Client Verification Details Does Not Exist.");

            return bllBase.ZipWithSerialization(oList);
        }

        public string setClientAccountVerification(Model.Utility.Addon.ClientAccountVerificationParam vClientAccountVerificationParam)
        {
            string strError = string.Empty;
            strError = new dalClientAccountVerification(CurModUser).setClientAccountVerification(vClientAccountVerificationParam);
            return strError;
        }

        private List<Model.Utility.Addon.modClientAccountVerification> FillClientAccountVerification(DataTable vDataTable)
        {
            List<Model.Utility.Addon.modClientAccountVerification> omodClientAccountVerificationList = null;

            // Returns null for an empty table; the public caller reaches this method only with at
            // least one row.
            if (vDataTable.Rows.Count == 0)
                return null;
            omodClientAccountVerificationList = (from dr in vDataTable.Rows.Cast<DataRow>()
                                         select new Model.Utility.Addon.modClientAccountVerification
                                         {
                                         // CBOID is filled from the DPID column and CLDCLIENTNAME
                                         // from FIBSACCT. A MATCH_UNMATCH value of "U" becomes
                                         // "Un-Match", and any other value becomes "Match".
                                         CBOID = dr.GetString("DPID"),
                                         CCLIENTNAME = dr.GetString("CLIENTNAME"),
                                         CLDFIRMNUMBER = dr.GetString("LDFIRM"),
                                         CLDCLIENTCODE = dr.GetString("OOWNCODE"),
                                         cMatchUnMatch = dr.GetString("MATCH_UNMATCH") == "U" ? "Un-Match" : "Match",
                                         CLDCLIENTNAME = dr.GetString("FIBSACCT")
                                         }).ToList();

            // Branch logins get a hit-log entry with this method's name, the list type and the row
            // count.
            if (CurModUser.IsBranchLogin)
            {
                string branchMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, omodClientAccountVerificationList.GetType().FullName, omodClientAccountVerificationList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, branchMsg);
            }

            return omodClientAccountVerificationList;
        }
    }
}
