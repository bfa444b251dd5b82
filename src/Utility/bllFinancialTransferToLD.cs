/*
 * Reads journal-voucher series numbers and LD firm numbers through the data-access layer, looks up
 * single account records on the local and LD sides, and passes a transfer record to the
 * data-access layer for saving. getJVDetails builds one container from two tables of a single
 * DataSet plus a separate firm list. It turns each stored last series number into the next one to
 * use, then serializes the container. The two lookup methods keep only the first matching row.
 * Every method creates a fresh data-access object with the user held in _CurrUser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace BusinessLogicLayer.Utility
{
    public class bllFinancialTransferToLD
    {
        /// <summary>
        /// User context passed to every data-access object created here. The constructor sets it
        /// through CurrUser, and getJVDetails reads its IsBranchLogin, so a null user would throw
        /// NullReferenceException there.
        /// </summary>
        Model.User.modUsers _CurrUser = null;
        public bllFinancialTransferToLD(Model.User.modUsers oUser)
        {
            CurrUser = oUser;
        }

        public Model.User.modUsers CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }
        
        public Model.Settings.modZipClass getJVDetails(string LDConnectionString)
        {
            Model.ListContainer objList = new Model.ListContainer();
            // Table 0 is read as the local series (CSERIESCODE, NLASTSERIESNO) and table 1 as the
            // LD series (FIRMNUMBER, SERIESCODE, LASTSERIESNO), both from this one call with the
            // LD connection string.
            DataSet ds = new DataAccessLayer.Utility.dalFinancialTransferToLD(_CurrUser).getJVDetails(LDConnectionString);
            // Both lists start empty rather than null, so the branch log below can read their
            // Count whichever branch ran.
            List<Model.Utility.modFinancialTransferToLD> lstSeries = new List<Model.Utility.modFinancialTransferToLD>();
            List<Model.Utility.modFinancialTransferToLD> lstLDSeries = new List<Model.Utility.modFinancialTransferToLD>();

            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {

                // Each row carries the next number to use, not the stored one: a stored
                // NLASTSERIESNO of 41 becomes 42.
                lstSeries = (from dr in ds.Tables[0].Rows.Cast<DataRow>()
                             select new Model.Utility.modFinancialTransferToLD
                             {
                                 CSERIESCODE = dr.GetString("CSERIESCODE"),
                                 NLASTSERIESNO = dr.GetInt32("NLASTSERIESNO")+1
                             }
                            ).ToList();
                // The local series list is added first, ahead of the LD series list and the firm
                // list, and only when its table has rows.
                objList.Add(lstSeries);
            }
            else
                Model.ExceptionFormating.SendException("NSDL JV Series Details Does Not Exist.");
            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
            {

                // Same +1 rule on the LD side: a LASTSERIESNO of 7 becomes LDLASTSERIESNO 8, and
                // each row keeps its firm number.
                lstLDSeries = (from dr in ds.Tables[1].Rows.Cast<DataRow>()
                               select new Model.Utility.modFinancialTransferToLD
                               {
                                   LDFIRMNUMBER = dr.GetString("FIRMNUMBER"),
                                   LDSERIESCODE = dr.GetString("SERIESCODE"),
                                   LDLASTSERIESNO = dr.GetInt32("LASTSERIESNO") + 1
                               }
                           ).ToList();
                objList.Add(lstLDSeries);
            }
            else
                Model.ExceptionFormating.SendException("LD JV Series Details Does Not Exist.");

            List<Model.Helper.FillAllComboBox> lstFirmNo = null;
            // Firm numbers come from a separate static-data call, not from the DataSet, using the
            // same LD connection string.
            DataTable dt = new DataAccessLayer.dalStaticData(_CurrUser).getLDFirmList(LDConnectionString);
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("LD Firm Number not found.");
            // Each firm number serves as both the value and the display text of a combo-box item.
            lstFirmNo = (from dr in dt.Rows.Cast<DataRow>()
                         select new Model.Helper.FillAllComboBox
                         {
                             StringValueMember = dr.GetString("FIRMNUMBER"),
                             DISPLAYMEMBER = dr.GetString("FIRMNUMBER")
                         }
                                  ).ToList();
            // Added with AddCollection, unlike the two series lists, which use Add.
            objList.AddCollection(lstFirmNo);

            // Only branch logins write a hit log. For each of the three lists it records the
            // method name, the list's full type name and its count, each followed by a newline
            // except the final count.
            if (_CurrUser.IsBranchLogin)
            {
                string strLog;
                strLog = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstSeries.GetType().FullName, lstSeries.Count);
                strLog += string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstLDSeries.GetType().FullName, lstLDSeries.Count);
                strLog += string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstFirmNo.GetType().FullName, lstFirmNo.Count);
                bllHelper.WriteBranchHitLog(_CurrUser.LoginName, strLog);

            }
            // The container is serialized with Serialization.Server.Serialize, which yields the
            // modZipClass returned to the caller.
            return Serialization.Server.Serialize(objList);
        }
        public Model.Utility.modFinancialTransferToLD getAccountCode(string vAccountCode)
        {
            DataTable dt = new DataAccessLayer.Utility.dalFinancialTransferToLD(_CurrUser).getAccountCode(vAccountCode);
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Account Details Not Found.");

            List<Model.Utility.modFinancialTransferToLD> lstAccountCode = (from dr in dt.Rows.Cast<DataRow>()
                                                                           select new Model.Utility.modFinancialTransferToLD
                                                                           {
                                                                               CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                                                               CACCOUNTNAME = dr.GetString("CACCOUNTNAME")
                                                                           }
            ).ToList();
     
            // If several rows match, only the first is returned; an empty list would make
            // ElementAtOrDefault yield null.
            return lstAccountCode.ElementAtOrDefault(0);
        }
        public Model.Utility.modFinancialTransferToLD getLDAccountCodeDetails(string vLDCODE,string vLDFirmNumber)
        {
            // Both the LD code and the LD firm number are handed to the data layer for the lookup.
            DataTable dt = new DataAccessLayer.Utility.dalFinancialTransferToLD(_CurrUser).getLDAccountCode(vLDCODE,vLDFirmNumber);
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("LD Account details not found.");

            List<Model.Utility.modFinancialTransferToLD> lstAccountCode = (from dr in dt.Rows.Cast<DataRow>()
                                                                           select new Model.Utility.modFinancialTransferToLD
                                                                           {
                                                                               // OOWNCODE is mapped to the LD account code and
                                                                               // FIBSACCT to the LD account name, alongside the
                                                                               // row's firm number.
                                                                               LDCACCOUNTCODE = dr.GetString("OOWNCODE"),
                                                                               LDCACCOUNTNAME = dr.GetString("FIBSACCT"),
                                                                               LDFIRMNUMBER = dr.GetString("FIRMNUMBER")
                                                                           }
            ).ToList();

            // As in getAccountCode, only the first mapped row is returned, or null for an empty
            // list.
            return lstAccountCode.ElementAtOrDefault(0);
        }
        public string saveFinancialDetails(Model.Utility.modFinancialTransferToLD vmodParam)
        {
            string fileName = string.Empty;
            // The string the data layer returns is passed back unchanged as the file name; no
            // check is made on it here.
            fileName = new DataAccessLayer.Utility.dalFinancialTransferToLD(_CurrUser).SaveFinancialTransfer(vmodParam);
            return fileName;
        }
    }
}
