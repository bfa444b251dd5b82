/*
 * Builds the daily hit report for the current user: it loads filter values for a date, loads the
 * detail lists for a parameter set, and records single hits, all through dalDailyHitReport. Each
 * list mapper turns a DataTable into report rows and, for branch logins, writes a trace with the
 * method name, list type and row count to the branch hit log. The lists are serialized in a fixed
 * order into one ListContainer, so the receiver depends on that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using Model.Utility;
using Model.User;
using DataAccessLayer.Utility;
using System.Data;
using Model;
using Model.Helper;
using Model.Settings;
using Serialization;
namespace BusinessLogicLayer.Utility
{
    public class bllDailyHitReports
    {
        /// <summary>
        /// Handed to each dalDailyHitReport, and checked by every mapper to decide whether to write
        /// the branch trace.
        /// </summary>
        public modUsers CurrUser { get; set; }

        public bllDailyHitReports(modUsers user)
        {
            CurrUser = user;
        }

        #region get company info

        /// <summary>
        /// Adds two collections in order, first the menu names and then the operators seen on
        /// TransDate, both mapped by getDateOperator.
        /// </summary>
        public modZipClass getData(DateTime TransDate)
        {
            ListContainer lstContainer = new ListContainer();

            dalDailyHitReport dalDailyReport = new dalDailyHitReport(CurrUser);

            lstContainer.AddCollection(
                getDateOperator(dalDailyReport.getMenu(TransDate), "CMENUNAME"));

            lstContainer.AddCollection(
                  getDateOperator(dalDailyReport.getOperator(TransDate), "COPERATOR"));

            return Server.Serialize(lstContainer);
        }

        /// <summary>
        /// TotalCount is cleared first and then filled by getcount before the lists are loaded. The
        /// four collections go in this order: daily hits, options accessed, operator hits, then
        /// totals per hour; reordering them changes what the receiver reads at each position.
        /// </summary>
        public modZipClass gethitDetails(modDailyHitReportParam vmodParam, out string TotalCount)
        {
            TotalCount = String.Empty;
            ListContainer lstContainer = new ListContainer();

            dalDailyHitReport dalDailyReport = new dalDailyHitReport(CurrUser);
            dalDailyReport.getcount(vmodParam, out TotalCount);

            lstContainer.AddCollection(
                getDailyHitslist(dalDailyReport.getDailyhits(vmodParam)));

            lstContainer.AddCollection(
                  getOptionsAccessedlist(dalDailyReport.getOptionAccessed(vmodParam)));

            lstContainer.AddCollection(
                  getOperatorHitslist(dalDailyReport.getOpratorHits(vmodParam)));

            lstContainer.AddCollection(
                  getTotalHitslist(dalDailyReport.getTotalHits(vmodParam)));

             return Server.Serialize(lstContainer);
        }

        /// <summary>
        /// Maps each row to an option name and its access count, read as a double.
        /// </summary>
        public List<modDailyHitReport> getOptionsAccessedlist(DataTable dt)
        {
            var modList = dt.Rows.Cast<DataRow>().Select(dr => new modDailyHitReport()
            {

                COPTION = dr.GetString("COPTION"),
                TIMES =dr.GetDouble("TIMES"),

            }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                // The format puts the method name, the list's full type name and the row count on
                // three separate lines; for three rows the last line reads 3.
                string vcTraceInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modList.GetType().FullName, modList.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vcTraceInfo);
            }
            return modList;
        }

        public List<modDailyHitReport> getDailyHitslist(DataTable dt)
        {
            // A missing or empty table is reported with "No Records found." through SendMessage
            // before the mapping starts.
            if (dt==null || dt.Rows.Count==0)
                ExceptionFormating.SendMessage("No Records found.");
            var chekcingCard = dt.Rows.Cast<DataRow>().Select(dr => new modDailyHitReport()
            {
                
                CMENUNAME = dr.GetString("CMENUNAME"),
                CFIREDFROM = dr.GetString("CFIREDFROM"),
                COPERATOR = dr.GetString("COPERATOR"),
                CTIMEACCESSED= dr.GetString("CTIMEACCESSED"),
                CACCESSEDFROM= dr.GetString("CACCESSEDFROM"),
                CLOGINCOMPUTER= dr.GetString("CLOGINCOMPUTER")
                 
             }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                string vcTraceInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, chekcingCard.GetType().FullName, chekcingCard.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vcTraceInfo);
            }
            return chekcingCard;
		}
		
        /// <summary>
        /// Each row pairs an operator name with its hit count, read as a double.
        /// </summary>
        public List<modDailyHitReport> getOperatorHitslist(DataTable dt)
        {
            var modList = dt.Rows.Cast<DataRow>().Select(dr => new modDailyHitReport()
            {
                
                OPERATOR  = dr.GetString("OPERATOR"),
                HITS = dr.GetDouble("HITS"),

            }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                string vcTraceInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modList.GetType().FullName, modList.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vcTraceInfo);
            }
            return modList;
        }

        /// <summary>
        /// Each row holds an hour label from CHOURS and the total count for that hour.
        /// </summary>
        public List<modDailyHitReport> getTotalHitslist(DataTable dt)
        {
            var modList = dt.Rows.Cast<DataRow>().Select(dr => new modDailyHitReport()
            {

                CHOURS = dr.GetString("CHOURS"),
                TOTALCOUNT = dr.GetDouble("TOTALCOUNT"),

            }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                string vcTraceInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modList.GetType().FullName, modList.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vcTraceInfo);
            }
            return modList;
        }

        /// <summary>
        /// The same column fills both the display text and the value, so a menu or operator name is
        /// shown and selected as itself; name must be a column present in dt.
        /// </summary>
        public List<FillAllComboBox> getDateOperator(DataTable dt, string name)
        {
            var modList = dt.Rows.Cast<DataRow>().Select(dr => new FillAllComboBox()
            {
                DISPLAYMEMBER = dr.GetString(name),
                StringValueMember = dr.GetString(name),

            }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                string vcTraceInfo = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modList.GetType().FullName, modList.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vcTraceInfo);
            }
            return modList;
        }
        #endregion 

        #region

        /// <summary>
        /// Passes the level, menu and login names straight to the data layer, with no checks and no
        /// result returned.
        /// </summary>
        public void InsertDailyHits(string vcLevelName, string vcMenuName, string vcLoginName)
        {
             dalDailyHitReport dalDaily = new dalDailyHitReport(CurrUser);
              dalDaily.InsertDailyHits(vcLevelName ,vcMenuName ,vcLoginName);
        }
        #endregion
    }
}
