/*
 * Builds the bill-dates and bill-summary report lists for the current user. Each method asks
 * dalBillSummaryDetails, created with CurrUser, for a DataTable and maps every row to a model
 * object. It writes a branch hit log when CurrUser is a branch login, then returns the list
 * serialized by Serialization.Server.Serialize. getBillSummary reads one of two column layouts,
 * chosen by whether the criteria ask for the Analysis_of_BillSummary report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.Settings;

namespace BusinessLogicLayer.MainReports.BillSummary
{
    public class bllBillSummary
    {
        /// <summary>
        /// The user handed to each data-access object; its IsBranchLogin and LoginName decide
        /// whether a hit log is written and under which name.
        /// </summary>
        private Model.User.modUsers _CurrUser;

        public Model.User.modUsers CurrUser
        {
            get
            {
                return _CurrUser;
            }
            set
            {
                _CurrUser = value;
            }
        }

        public bllBillSummary(Model.User.modUsers _CurrUser)
        {
            this.CurrUser = _CurrUser;
        }
        /// <summary>
        /// Maps each row's DBILLDATE into a modBillDates for the StartDate to EndDate range. An
        /// empty table gives an empty list, which is still logged and serialized.
        /// </summary>
        public Model.Settings.modZipClass getBillDates(DateTime StartDate, DateTime EndDate)
        {
            var objLstBillDates = new List<Model.MainReports.BillSummary.modBillDates>();

            DataAccessLayer.MainReports.BillSummary.dalBillSummaryDetails objBillSummaryDetailsDAL = new DataAccessLayer.MainReports.BillSummary.dalBillSummaryDetails(this.CurrUser);
            System.Data.DataTable dt = objBillSummaryDetailsDAL.getBillDates(StartDate, EndDate);

            objLstBillDates = (from dr in dt.Rows.Cast<System.Data.DataRow>()
                               select new Model.MainReports.BillSummary.modBillDates
                               {
                                   BillDate = dr.GetNullableDateTime("DBILLDATE")
                               }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                // Environment.NewLine is argument {0} and serves as the separator, so the log
                // holds the method name, the list type's full name and the row count on three
                // lines. For 12 dates the lines are getBillDates, the List type name, then 12.
                string vLog = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, objLstBillDates.GetType().FullName, objLstBillDates.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vLog);
            }
            return Serialization.Server.Serialize(objLstBillDates);
        }

        public Model.Settings.modZipClass getBillSummary(Model.MainReports.BillSummary.modBillSummaryCriteria _modBillSummaryCriteria)
        {
            List<Model.MainReports.BillSummary.modBillSummaryRpt> objLstBillSummry = new List<Model.MainReports.BillSummary.modBillSummaryRpt>();

            DataAccessLayer.MainReports.BillSummary.dalBillSummaryDetails objBillSummary = new DataAccessLayer.MainReports.BillSummary.dalBillSummaryDetails(this.CurrUser);
            System.Data.DataTable dt = objBillSummary.getBillSummary(_modBillSummaryCriteria);

            // Every report except Analysis_of_BillSummary uses the layout with optional branch and
            // family columns and a TOTAL amount. The analysis report instead reads the client name
            // from CNAME and reads separate bill, NSDL and difference amounts.
            if (_modBillSummaryCriteria.ReportNameProp != Model.Settings.ReportName.Analysis_of_BillSummary)
            {
                objLstBillSummry = (from dr in dt.Rows.Cast<System.Data.DataRow>()
                                    select new Model.MainReports.BillSummary.modBillSummaryRpt
                                    {
                                        // Branch and family values are read only when the table
                                        // has those columns and otherwise default to an empty
                                        // string, so one mapping serves queries with or without
                                        // those groupings. The remaining columns are read with no
                                        // Contains check, so the query must always return them.
                                        CBRANCHCODE = (dt.Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : string.Empty),
                                        CBRANCHNAME = (dt.Columns.Contains("BRANCHNAME") ? dr.GetString("BRANCHNAME") : string.Empty),
                                        CFAMILYCODE = (dt.Columns.Contains("FAMILYCODE") ? dr.GetString("FAMILYCODE") : string.Empty),
                                        CFAMILYNAME = (dt.Columns.Contains("FAMILYNAME") ? dr.GetString("FAMILYNAME") : string.Empty),
                                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                        CCLIENTNAME = dr.GetString("CLIENTNAME"),
                                        CISBSDA = dr.GetString("CISBSDA"),
                                        DBILLDATE = dr.GetNullableDateTime("DBILLDATE"),
                                        NBILLNUMBER = dr.GetNullableInt32("NBILLNUMBER"),
                                        DSTARTTRANSACTIONDATE = dr.GetDateTime("DSTARTTRANSACTIONDATE"),
                                        DENDTRANSACTIONDATE = dr.GetDateTime("DENDTRANSACTIONDATE"),
                                        DTOTAL = dr.GetNullableDouble("TOTAL", 2)
                                    }).ToList();
            }
            else
            {
                // Fields not set here, such as branch, family and DTOTAL, keep whatever defaults
                // modBillSummaryRpt gives them.
                objLstBillSummry = (from dr in dt.Rows.Cast<System.Data.DataRow>()
                                    select new Model.MainReports.BillSummary.modBillSummaryRpt
                                    {
                                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                        CCLIENTNAME = dr.GetString("CNAME"),
                                        DBILLDATE = dr.GetNullableDateTime("DBILLDATE"),
                                        NBILLNUMBER = dr.GetNullableInt32("NBILLNUMBER"),
                                        DSTARTTRANSACTIONDATE = dr.GetDateTime("DSTARTTRANSACTIONDATE"),
                                        DENDTRANSACTIONDATE = dr.GetDateTime("DENDTRANSACTIONDATE"),
                                        DBILLAMOUNT = dr.GetNullableDouble("NBILLAMOUNT", 2),
                                        DNSDLAMOUNT = dr.GetNullableDouble("NNSDLAMOUNT", 2),
                                        DDIFF = dr.GetNullableDouble("NDIFF", 2),
                                        CISBSDA = dr.GetString("CISBSDA")
                                    }).ToList();
            }
            // The log is written after either mapping and carries the count of rows that were
            // mapped.
            if (CurrUser.IsBranchLogin)
            {
                string vLog = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, objLstBillSummry.GetType().FullName, objLstBillSummry.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vLog);
            }
            return Serialization.Server.Serialize(objLstBillSummry);
        }
    }

}
