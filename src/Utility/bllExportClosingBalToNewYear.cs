/*
 * Prepares and saves the carrying forward of closing balances into a new financial year through
 * dalExportClosingBalToNewYear. getbllExportClosingDetails splits each account's balance into a
 * debit or credit column, getAllAccountDetails sends the account list together with the matching
 * financial years, and saveClosingBal passes the save straight through. Branch logins get a trace
 * entry in the branch hit log after each load.
 */
using DataAccessLayer.Utility;
using Model;
using Model.Settings;
using Model.User;
using Model.Utility;
using Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Data;


namespace BusinessLogicLayer.Utility
{
    public class bllExportClosingBalToNewYear
    {
        public modUsers currUser { get; set; }

        public bllExportClosingBalToNewYear(modUsers user)
        {
            currUser = user;
        }
        public modZipClass getbllExportClosingDetails()
        {
            dalExportClosingBalToNewYear dalexport = new dalExportClosingBalToNewYear(currUser);
            DataTable dt = dalexport.getExportClosingBalDetails();

            // A typed null, so that both branches of the Credit conditional have the type double?.
            double? x = null;

            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Record Not Found");
            var model = dt.Rows.Cast<DataRow>().Select(dr => new modExportClosingBalToNewYear
            {
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                Debit = (Convert.ToDouble(dr.GetNullableDouble("NBALANCE", 2)) > 0) ? dr.GetNullableDouble("NBALANCE", 2) : null,
                Credit = (Convert.ToDouble(dr.GetNullableDouble("NBALANCE", 2)) < 0) ? Convert.ToDouble(Math.Abs(dr.GetDouble("NBALANCE"))) : x
                

            }).ToList();

            if (currUser.IsBranchLogin)
            {
                string vcTraceInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, model.GetType().FullName, model.Count);
                bllHelper.WriteBranchHitLog(currUser.LoginName, vcTraceInfo);
            }
            return Server.Serialize(model);
        }

        public modZipClass getAllAccountDetails(string newFinYear)
        {
            dalExportClosingBalToNewYear dalexport = new dalExportClosingBalToNewYear(currUser);
            DataTable dt = dalexport.getAllAccountCode();
            ListContainer lstContainer = new ListContainer();
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Record Not Found");
            var model = dt.Rows.Cast<DataRow>().Select(dr => new modExportClientDetails
            {
                CAccountCode = dr.GetString("CACCOUNTCODE"),
                CAccountName =  dr.GetString("CACCOUNTNAME")
                

            }).ToList();
            // The account list goes in first and the year list second; the year list may be null
            // when no year matches.
            lstContainer.Add(model);
            lstContainer.Add(getfinancialYear(newFinYear));

            if (currUser.IsBranchLogin)
            {
                string vcTraceInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, model.GetType().FullName, model.Count);
                bllHelper.WriteBranchHitLog(currUser.LoginName, vcTraceInfo);
            }
            return Server.Serialize(lstContainer);
        }

        /// <summary>
        /// Returns null rather than an empty list when no financial year row comes back; otherwise
        /// it returns each CFINANCIALYEAR value as text, in row order.
        /// </summary>
        public List<string> getfinancialYear(string year)
            {
            dalExportClosingBalToNewYear dalexport = new dalExportClosingBalToNewYear(currUser);
            DataTable dt = dalexport.getFinancialYear(year);

            List<string> model = new List<string>();
            if (dt == null || dt.Rows.Count == 0)
                model = null;
            else
            {
                foreach (DataRow dr in dt.Rows)
                    model.Add(Convert.ToString(dr["CFINANCIALYEAR"]));
               
            }
            return model;
           
        }

        /// <summary>
        /// Returns the data layer's code unchanged, with no error check and without the
        /// two-character trim that bllCreateUser applies to its save results.
        /// </summary>
        public string saveClosingBal(modExportClientDetails vmodExportClient)
        {
            string vcGuidCode = string.Empty;
            DataAccessLayer.Utility.dalExportClosingBalToNewYear dalsave = new dalExportClosingBalToNewYear(currUser);
            vcGuidCode = dalsave.SaveClosingBal(vmodExportClient);

            return vcGuidCode;
        }
    }
}
