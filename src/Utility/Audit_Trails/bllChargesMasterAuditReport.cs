/*
 * Audit-trail queries on the charges (fees) master, each built on a new
 * dalChargesMasterAuditReport with the user from the constructor. getFessMainDetails lists the
 * main fee codes with their descriptions. getFessRefreshDetails lists fee-code changes for the
 * given modChargesMasterAuditReport filter and date range. getFeesRowDetails returns old and new
 * field values for the fee named by main code, fee code and modification date. Each method maps
 * its table into a list, writes a branch hit log for branch logins and returns the list through
 * Serialization.Server.Serialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Serialization;
using Model.User;
using DataAccessLayer;
using DataAccessLayer.Utility.Audit_Trails;
using Model.Utility.AuditTrail;
using Model.Helper;
using Model.Settings;
    using System.Reflection;
   
namespace BusinessLogicLayer.Utility.Audit_Trails
{
    public class bllChargesMasterAuditReport
    {
        Model.User.modUsers _modUser;

        public Model.User.modUsers curModUser
        {
            get { return _modUser; }
            set { _modUser = value; }
        }

        public bllChargesMasterAuditReport(Model.User.modUsers oUser)
        {
            curModUser = oUser;
        }

        public modZipClass getFessMainDetails()
        {
            dalChargesMasterAuditReport dObj = new dalChargesMasterAuditReport(curModUser);
            DataTable dt = dObj.getFessMainDetails();
            // A null or empty table is reported through SendException before mapping.
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Fess Main Code Details Not Found");

            List<modChargesMasterAuditReport> lstFessmain = new List<modChargesMasterAuditReport>();
            // Only the main code and its description are set on each item.
            lstFessmain = dt.Rows.Cast<DataRow>().Select(dr => new modChargesMasterAuditReport
            {
                CFEESMAINCODE = dr.GetString("Cfeesmaincode"),
                CFEESMAINDESCRIPTION = dr.GetString("cfeesmaindescription"),
            }).ToList();

            if (curModUser.IsBranchLogin)
            {
                //Branch hit logging, only for branch logins
                string strMsg;
                strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstFessmain.GetType().FullName, lstFessmain.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, strMsg);
            };

            return Serialization.Server.Serialize(lstFessmain);
        }


        /// <summary>
        /// fromDate and toDate go straight to the DAL; no range check is made here.
        /// </summary>
        public modZipClass getFessRefreshDetails(Model.Utility.AuditTrail.modChargesMasterAuditReport vChargesMaster, DateTime fromDate, DateTime toDate)
        {


            dalChargesMasterAuditReport dObj = new dalChargesMasterAuditReport(curModUser);
            DataTable dt = dObj.getFessRefreshDetails(vChargesMaster, fromDate, toDate);
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Fess Code Details Not Found");

            List<modChargesMasterAuditReport> lstFess = new List<modChargesMasterAuditReport>();
            // DMODIFIEDDATE is carried as a string. COPERATOR prefers the new operator, then the
            // old one, then null: new "" with old "ABC" gives "ABC", and both empty gives null.
            lstFess=dt.Rows.Cast<DataRow>().Select(dr => new modChargesMasterAuditReport
            {
                NFEESCODE = dr.GetInt32("Nfeescode"),
                CNEWFEESDESCRIPTION = dr.GetString("cnewfeesdescription"),
                DMODIFIEDDATE = dr.GetString("Dmodifieddate"),
                COPERATOR = !string.IsNullOrEmpty(dr.GetString("Coperatornew")) ? dr.GetString("Coperatornew") : !string.IsNullOrEmpty(dr.GetString("Coperatorold")) ? dr.GetString("Coperatorold") : null,

            }).ToList();

            if (curModUser.IsBranchLogin)
            {
                //Branch hit logging, only for branch logins
                string strMsg;
                // Three-line message: method name, list type name and row count.
                strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstFess.GetType().FullName, lstFess.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, strMsg);
            };

            return Serialization.Server.Serialize(lstFess);
       

        }

        public modZipClass getFeesRowDetails(string feesMainCode, int FeesCode, string ModDate)
        {
            dalChargesMasterAuditReport dObj = new dalChargesMasterAuditReport(curModUser);
            // The three keys are passed through unchanged; ModDate is not parsed here.
            DataTable dt = dObj.getFeesRowDetails(feesMainCode, FeesCode, ModDate);
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Client Details Not Found");

            List<modOldNewSummaryReport> lstold = new List<modOldNewSummaryReport>();

            // CombinedValue joins the new and old values with '$', new first: new "12.5" and old
            // "10" give "12.5$10".
            lstold = dt.Rows.Cast<DataRow>().Select(dr => new modOldNewSummaryReport
            {

                Description = dr.GetString("Description"),
                NewValue = dr.GetString("NewValue"),
                OldValue = dr.GetString("OldValue"),
                CombinedValue = dr.GetString("NewValue") + '$' + dr.GetString("OldValue"),
            }).ToList();

            if (curModUser.IsBranchLogin)
            {
                //Branch hit logging, only for branch logins
                string strMsg;
                // Same three-line branch log format as the other methods in this class.
                strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstold.GetType().FullName, lstold.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, strMsg);
            };

            return Serialization.Server.Serialize(lstold);
        }
       

       
    }
}
