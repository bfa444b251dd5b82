/*
 * Builds the exceptional report for one user. A data-access call fills a DataTable from the
 * criteria, and FillExceptional turns each row into a modExceptionalReport. The list is then
 * serialized into a modZipClass for the caller. The EXTRADETAILS column may be typed as a date or
 * as a number, so its type is read once per table and getExtraDetails applies that choice to every
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.MISReports;
using System.Data;
using Model.User;
using System.Reflection;
using Model.Settings;

namespace BusinessLogicLayer.MISReports
{
    public class bllExceptionalReport
    {
        /// <summary>
        /// Set once by the constructor. Both the data-access object and the branch-login check read
        /// this user.
        /// </summary>
        private modUsers _CurrentUser_;
        public modUsers _CurrentUser
        {
            get { return _CurrentUser_; }
            set { _CurrentUser_ = value; }
        }
        public bllExceptionalReport(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        /// <summary>
        /// With zero rows the list stays null and the no-records message is sent, so null is what
        /// reaches Serialize on that path.
        /// </summary>
        public modZipClass getExceptionalReport(modExceptionalCriteria _modExceptionalCriteria) {
            List<modExceptionalReport> _modExceptionalReport = null;
            DataTable dT = new DataTable();
            DataAccessLayer.MISReports.dalExceptionalReport _dalExceptionalReport = new DataAccessLayer.MISReports.dalExceptionalReport(_CurrentUser);
            dT = _dalExceptionalReport.getExceptionalReport(_modExceptionalCriteria);
            if (dT.Rows.Count > 0)
                _modExceptionalReport = FillExceptional(dT);
            else
                Model.ExceptionFormating.SendMessage("No records found.");
            return Serialization.Server.Serialize(_modExceptionalReport);
        }
        private List<modExceptionalReport> FillExceptional(DataTable vDataTable)
        {
            List<modExceptionalReport> _ExceptionalReport = null;
            if (vDataTable.Rows.Count == 0)
                return null;
            // Requires an EXTRADETAILS column: the indexer yields null for a missing name, and
            // reading DataType on it then throws. Reading the type once, before the query runs,
            // gives every row the same branch in getExtraDetails.
            Type mType = vDataTable.Columns["EXTRADETAILS"].DataType;
            _ExceptionalReport = (from DataRow dr in vDataTable.Rows
                                  select

                                      new modExceptionalReport
                                      {
                                          CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                          CCLIENTNAME = dr.GetString("CLIENTNAME"),
                                          CBRANCHNAME = dr.GetString("BRANCHNAME"),
                                          CFAMILYNAME = dr.GetString("FAMILYNAME"),
                                          CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                          CEXTRADETAILS = getExtraDetails(mType, dr),
                                          CBRANCHCODE = dr.GetString("Cbranchcode"),
                                          CFAMILYCODE = dr.GetString("Cfamilycode"),
                                          CGROUPCODE = dr.GetString("Cgroupcode"),
                                          CLDCLIENTCODE = dr.GetString("Cldclientcode")
                                      }).ToList();
            // Branch logins get a three-line hit-log entry joined by Environment.NewLine: the
            // method name, the list's full type name and the row count. For example:
            // FillExceptional, then the List type, then 12.
            if (_CurrentUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _ExceptionalReport.GetType().FullName, _ExceptionalReport.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, logInfo);
            }
            return _ExceptionalReport;
        }

        /// <summary>
        /// Returns a boxed DateTime only when the column type is exactly System.DateTime. Any other
        /// type, such as decimal or int, goes through GetNullableDouble with 2 as its second
        /// argument, so the runtime type of the result depends on the table.
        /// </summary>
        public object getExtraDetails(Type vType, DataRow dr)
        {
            object mEXTRADETAILS;
            if (vType == typeof(System.DateTime))
                mEXTRADETAILS = dr.GetDateTime("EXTRADETAILS");
            else
                mEXTRADETAILS = dr.GetNullableDouble("EXTRADETAILS", 2);
            return mEXTRADETAILS;
        }
    }
}
