/*
 * Turns the rows of a client financial summary into a serialized list for the caller, using the
 * user given to the constructor. The rows come from dalFinancialSummary, which is built with the
 * same user. An empty or null table is sent to ExceptionFormating. Each row becomes a
 * modFinancialSummary with a masked mobile number. A branch login also writes a hit log before the
 * list is serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer.MainReports;
using Model.MainReports;
using Model;
using System.Data;
using System.Reflection;

namespace BusinessLogicLayer.MainReports
{
    public class bllFinancialSummary
    {
        /// <summary>
        /// The user passed to the constructor, handed on to the data layer and read for the branch
        /// login check and the log name.
        /// </summary>
        public Model.User.modUsers CurrUser { get; set; }
        public bllFinancialSummary(Model.User.modUsers vCurrUser)
        {
            CurrUser = vCurrUser;
        }

        public Model.Settings.modZipClass getFinancialSummary(modFinancialSummaryParam vParam)
        {
            DataTable dt = new dalFinancialSummary(CurrUser).getFinancialSummary(vParam);
            // The null check comes before the row count check so that Rows is read only after a
            // table has been returned.
            if (dt == null) ExceptionFormating.SendException("Record Not Found");
            if (dt.Rows.Count == 0) ExceptionFormating.SendException("Record Not Found");

            var listobj = new List<modFinancialSummary>();
            listobj = (from DataRow dr in dt.Rows
                       select new modFinancialSummary
                       {
                           // GetNullableDouble gets 2 as its second argument for each amount and 4
                           // for NPER.
                           CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                           CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                           NOPENINGDEBIT = dr.GetNullableDouble("OPENINGDEBIT", 2),
                           NOPENINGCREDIT = dr.GetNullableDouble("OPENINGCREDIT", 2),
                           NCURRENTDEBIT = dr.GetNullableDouble("CURRENTDEBIT", 2),
                           NCURRENTCREDIT = dr.GetNullableDouble("CURRENTCREDIT", 2),
                           NCLOSINGDEBIT = dr.GetNullableDouble("CLOSINGDEBIT", 2),
                           NCLOSINGCREDIT = dr.GetNullableDouble("CLOSINGCREDIT", 2),
                           NFREEBAL = dr.GetNullableDouble("NFREEBAL", 2),
                           NVAL = dr.GetNullableDouble("NVAL", 2),
                           NPER = dr.GetNullableDouble("NPER", 4),
                           CCLIENTMOBILENO = bllHelper.MaskMobileNumber(dr.GetString("CCLIENTMOBILENO"), 1, 2),
                           CBRANCHCODE = dt.Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : string.Empty,
                           CROCODE = dt.Columns.Contains("CROCODE") ? dr.GetString("CROCODE") : string.Empty,
                           CGROUPCODE = dr.GetString("CGROUPCODE"),
                           CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                           CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE")

                       }).ToList();

            // The log text is the method name, the list type's full name and the row count on
            // three lines, for example getFinancialSummary, then List`1 of modFinancialSummary,
            // then 12.
            if (CurrUser.IsBranchLogin)
            {
                string sLogDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, listobj.GetType().FullName, listobj.Count());
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, sLogDetails);
            }

            // The list is serialized by Serialization.Server.Serialize and returned as a
            // modZipClass.
            return Serialization.Server.Serialize(listobj);
        }
    }
}
