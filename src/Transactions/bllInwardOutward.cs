/*
 * Business logic for inward and outward document records. Each method builds a dalInwardOutward
 * from CurrUser, calls the data-layer method of the same name, and then works with the result. The
 * two read methods map the returned DataTable rows into model lists. For branch logins they log a
 * hit, and they return the list serialized into a modZipClass. The save method passes the data
 * layer's result string back to the caller. CurrUser has to be set first, because it feeds the
 * data layer, the date defaults and the branch logging.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using DataAccessLayer.Transactions;
using DataAccessLayer;
using Model.User;
using Model.Settings;
using Model.Helper;
using Model.Transactions;

namespace BusinessLogicLayer.Transactions
{
    public class bllInwardOutward : bllBase
    {
        #region Public Properties

        private modUsers currUser;
        public modUsers CurrUser { get { return this.currUser; } set { this.currUser = value; } }

        #endregion

        /// <summary>
        /// Stores the user that every later call relies on for data access, date defaults and
        /// branch logging.
        /// </summary>
        public bllInwardOutward(modUsers oUser)
        {
            this.CurrUser = oUser;
        }

        public modZipClass getDocumentCode()
        {
            dalInwardOutward objInwardOutward = new dalInwardOutward(this.CurrUser);
            DataTable dt = objInwardOutward.getDocumentCode();
            // A null table and a table with no rows are reported through SendMessage with the same
            // text.
            if (dt == null) ExceptionFormating.SendMessage("No Document Code Found");
            else if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("No Document Code Found");
            // Each row becomes one combo-box entry: the description is shown and the numeric code
            // is the value.
            var document = (from dr in dt.Rows.Cast<DataRow>()
                            select new FillAllComboBox
                             {
                                 DISPLAYMEMBER = dr.GetString("cdocumentdesc"),
                                 VALUEMEMBER = dr.GetInt32("ndocumentcode")
                             }).ToList();
            if (this.CurrUser.IsBranchLogin)
            {
                // Index 0 is the newline, so the log entry puts the method name, the list's full
                // type name and the row count on separate lines, for example three rows give a
                // last line of "3".
                string theMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, document.GetType().FullName, document.Count);
                bllHelper.WriteBranchHitLog(this.CurrUser.LoginName, theMsg);
            }
            return Serialization.Server.Serialize(document);
        }

        public modZipClass getInwardDoucumentDetails(modInwardOutward vmodInwardOutward,bool IsAll)
        {
            dalInwardOutward objInwardOutward = new dalInwardOutward(this.CurrUser);
            // IsAll is passed through unchanged, so the data layer alone decides which rows it
            // selects.
            DataTable dt = objInwardOutward.getInwardDoucumentDetails(vmodInwardOutward, IsAll);
            if (dt == null) ExceptionFormating.SendMessage("No Record Found");
            else if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("No Record Found");
            var reData = (from dr in dt.Rows.Cast<DataRow>()
                          select new modInwardOutward
                          {
                              // Every column is checked before it is read, so a result set without
                              // some column still maps. Missing text becomes empty, missing
                              // numbers become 0 and missing dates become the user's LoginTime.
                              CCLIENTBOID = dt.Columns.Contains("CCLIENTBOID") == true ? dr.GetString("CCLIENTBOID") : string.Empty,
                              NDOCUMENTCODE = dt.Columns.Contains("NDOCUMENTCODE") == true ? dr.GetInt32("NDOCUMENTCODE") : 0,
                              CDOCUMENTDESC = dt.Columns.Contains("CDOCUMENTDESC") == true ? dr.GetString("CDOCUMENTDESC") : string.Empty,
                              CCLIENTNAME = dt.Columns.Contains("Cclientname") == true ? dr.GetString("Cclientname") : string.Empty,
                              DDOCUMENTDATE = dt.Columns.Contains("DDOCUMENTDATE") == true ? dr.GetDateTime("DDOCUMENTDATE") : this.CurrUser.LoginTime,
                              DRECGIVDATE = dt.Columns.Contains("DRECGIVDATE") == true ? dr.GetDateTime("DRECGIVDATE") : this.CurrUser.LoginTime,
                              NDISPATCHCODE = dt.Columns.Contains("NDISPATCHCODE") == true ? dr.GetInt32("NDISPATCHCODE") : 0,
                              CREFERENCE = dt.Columns.Contains("CREFERENCE") == true ? dr.GetString("CREFERENCE") : string.Empty,
                              CINOUTFLAG = dt.Columns.Contains("CINOUTFLAG") == true ? dr.GetString("CINOUTFLAG") : string.Empty,
                              CRECGIVBY = dt.Columns.Contains("CRECGIVBY") == true ? dr.GetString("CRECGIVBY") : string.Empty,
                              NTRANSACTION = dt.Columns.Contains("NTRANSACTION") == true ? dr.GetInt32("NTRANSACTION") : 0
                          }).ToList();
            if (this.CurrUser.IsBranchLogin)
            {
                string theMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, reData.GetType().FullName, reData.Count);
                bllHelper.WriteBranchHitLog(this.CurrUser.LoginName, theMsg);
            }
            return Serialization.Server.Serialize(reData);
        }

        public string SaveInwardOutward(modInwardOutward vmodInwardOutward)
        {
            dalInwardOutward objInOut = new dalInwardOutward(this.CurrUser);
            string strSave = objInOut.SaveInwardOutward(vmodInwardOutward);
            // An error result goes to SendException, judged by the HasError extension.
            if (strSave.HasError()) ExceptionFormating.SendException(strSave);
            // The first two characters are removed before returning, so "AB17" would come back as
            // "17".
            return strSave.Substring(2);
        }
    }
}
