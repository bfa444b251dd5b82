/*
 * Reads and saves client Spice POA verification rows for the user held in CurModUser. The read
 * path gets a DataTable from the data-access class and maps each row to a
 * modClientSpicePOAVerification. It then returns the list zipped by bllBase.ZipWithSerialization.
 * The save path passes a list straight to the data-access class. Each call builds a new
 * data-access object from CurModUser, so the user must be set before either method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;
using DataAccessLayer.Utility;
using Model.User;
using Model.Utility;
using Model.Settings;



namespace BusinessLogicLayer.Utility
{
    public class bllClientSpicePOAVerification
    {
        Model.User.modUsers _CurModUser;

        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllClientSpicePOAVerification(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Only a non-null table with at least one row is mapped; otherwise SendException gets a
        /// not-found message, and if that call returns, the list stays null and null is zipped.
        /// </summary>
        public Model.Settings.modZipClass getClientSpicePOAVerification(ClientSpicePOAVerificationParam vClientSpicePOAVerificationParam)
        {
            List<Model.Utility.modClientSpicePOAVerification> lstClientSpicePOAVerification = null;

            DataTable dt = new DataAccessLayer.Utility.dalClientSpicePOAVerification(CurModUser).getClientSpicePOAVerification(vClientSpicePOAVerificationParam);
            if (dt != null && dt.Rows.Count > 0)
                lstClientSpicePOAVerification = FillClientAccountVerification(dt);
            else
                Model.ExceptionFormating.SendException("Client Spice POA Verification Details Does Not Exist.");

            return bllBase.ZipWithSerialization(lstClientSpicePOAVerification);
        }

        /// <summary>
        /// Returns the data-access status string unchanged, with no HasError check here, so callers
        /// read success or failure from the string itself.
        /// </summary>
        public string setClientSpicePOAVerification(List<modClientSpicePOAVerification> lstClientSpicePOAVerification)
        {
            string strRetStat = string.Empty;

            strRetStat = new DataAccessLayer.Utility.dalClientSpicePOAVerification(CurModUser)
                        .setClientAccountVerification(lstClientSpicePOAVerification);


            return strRetStat; 

        }

        private List<modClientSpicePOAVerification> FillClientAccountVerification(DataTable dt)
        {
            List<modClientSpicePOAVerification> lstClientSpicePOAVerification = null;
            if (dt.Rows.Count == 0)
                return null;
            lstClientSpicePOAVerification = (from dr in dt.Rows.Cast<DataRow>()
                                             select new modClientSpicePOAVerification()
                 {
                     // Columns do not follow property names: CBOID reads DPID and CLDCLIENTNAME
                     // reads FIBSACCT, so a column rename must change these strings.
                     CBOID = dr.GetString("DPID"),
                     CCLIENTNAME = dr.GetString("CLIENTNAME"),
                     CLDFIRMNUMBER = dr.GetString("LDFIRM"),
                     CLDCLIENTCODE = dr.GetString("OOWNCODE"),
                     CLDCLIENTNAME = dr.GetString("FIBSACCT"),
                     NDPSPICEPOA = dr.GetInt32("Dpspicepoa"),
                     NLDSPICEPOA = dr.GetInt32("Ldspicepoa"),
                     CMATCHUnMATCH = (dr.GetString("MATCH_UNMATCH") == "U" ? "Un-Match" : "Match"),
                 }).ToList<modClientSpicePOAVerification>();

            if (CurModUser.IsBranchLogin)
            {
                // Three lines: method name, the list's full type name and its count, so a 5-row
                // result logs FillClientAccountVerification, the List type name and 5.
                string logHistory = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstClientSpicePOAVerification.GetType().FullName, lstClientSpicePOAVerification.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHistory);
            }
            return lstClientSpicePOAVerification;
        }
    }
}
