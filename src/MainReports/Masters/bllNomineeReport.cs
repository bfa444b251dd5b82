/*
 * Builds either the nominee register or an opening balance list from one DataTable fetched through
 * dalNomineeReport, choosing the row shape by the ReportName in the parameter. For
 * ReportName.NomineeRegister, each row becomes a modNomineeRegister holding up to three nominees.
 * Each nominee's four address lines and pin code are folded into one string, and a date of birth
 * is kept only for minors. Any other report name maps the rows to modOpeningBalance. In both
 * branches a branch login triggers a hit log before the list is serialized with Server.Serialize
 * into a modZipClass.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Model.MainReports.Masters;
using Model.MainReports;
using Model.User;
using DataAccessLayer.MainReports.Masters;
using Serialization;
using Model.Settings;
using Model;

namespace BusinessLogicLayer.MainReports.Masters
{
    public class bllNomineeReport
    {
        public modUsers CurModUser { get; set; }
        public bllNomineeReport(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass getNomineeRegisterDetails(modNomineeReportParam NomineeReportParam)
        {
            // The data access object is built with the current user, so CurModUser must be set
            // through the constructor or the property before this call.
            dalNomineeReport dalBase = new dalNomineeReport(CurModUser);
            DataTable NomineeRegister = dalBase.getNomineeRegisterDetails(NomineeReportParam);
            // Both checks send the same "Record Not Found" exception. If that call returns, an
            // empty table still reaches the mapping below and produces an empty list.
            if (NomineeRegister.Rows == null)
                ExceptionFormating.SendException("Record Not Found");
            if (NomineeRegister.Rows.Count == 0)
                ExceptionFormating.SendException("Record Not Found");
            // Every ReportName other than NomineeRegister falls to the opening balance branch, so
            // the columns read depend on the report chosen.
            if (NomineeReportParam.ReportName == ReportName.NomineeRegister)
            {
                // The same rules hold for the first, second and third nominee. A minor flag of "N"
                // gives "No" and a null date of birth; any other flag gives "Yes" and the stored
                // date, which may itself be null.
                var query = (from dr in NomineeRegister.Rows.Cast<DataRow>()
                         
                             select new modNomineeRegister
                             {
                                 // Each non-blank address line gets a trailing comma and each
                                 // blank line becomes an empty string, but the five slots are
                                 // always joined by single spaces. For example, lines "A", "",
                                 // "B", "" with pin "P" give "A,  B,  P", with double spaces where
                                 // lines were blank.
                                 CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                 CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                 CNOMINEENAME = dr.GetString("CNOMINEENAME"),
                                 
                                 CNOMINEEADDRESS1 = string.Format("{0} {1} {2} {3} {4}",
                                                             string.IsNullOrWhiteSpace(dr.GetString("CNOMINEEADDRESS1")) ? string.Empty : dr.GetString("CNOMINEEADDRESS1") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("CNOMINEEADDRESS2")) ? string.Empty : dr.GetString("CNOMINEEADDRESS2") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("CNOMINEEADDRESS3")) ? string.Empty : dr.GetString("CNOMINEEADDRESS3") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("CNOMINEEADDRESS4")) ? string.Empty : dr.GetString("CNOMINEEADDRESS4") + ",",
                                                             dr.GetString("CNOMINEEPINCODE")),
                                 DNOMINEEMINORDOB = dr.GetString("CNOMINEEMINOR") == "N" ? null : dr.GetNullableDateTime("DNOMINEEMINORDOB"),
                                 CNOMINEEMINOR = dr.GetString("CNOMINEEMINOR") == "N" ? "No" : "Yes",

                                 CSHNOMINEENAME = dr.GetString("C2NDNOMINEENAME"),
                                 
                                 CSHNOMINEEADDRESS1 = string.Format("{0} {1} {2} {3} {4}",
                                                             string.IsNullOrWhiteSpace(dr.GetString("C2NDNOMINEEADDRESS1")) ? string.Empty : dr.GetString("C2NDNOMINEEADDRESS1") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("C2NDNOMINEEADDRESS2")) ? string.Empty : dr.GetString("C2NDNOMINEEADDRESS2") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("C2NDNOMINEEADDRESS3")) ? string.Empty : dr.GetString("C2NDNOMINEEADDRESS3") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("C2NDNOMINEEADDRESS4")) ? string.Empty : dr.GetString("C2NDNOMINEEADDRESS4") + ",",
                                                             dr.GetString("C2NDNOMINEEPINCODE")),
                                 DSHNOMINEEDOB = dr.GetString("C2NDNOMINEEMINOR") == "N" ? null : dr.GetNullableDateTime("DDOB2NDMINORNOMINEE"),
                                 CSHNOMINEEMINOR = dr.GetString("C2NDNOMINEEMINOR") == "N" ? "No" : "Yes",

                                 CTHNOMINEENAME = dr.GetString("C3RDNOMINEENAME"),
                                 
                                 CTHNOMINEEADDRESS1 = string.Format("{0} {1} {2} {3} {4}",
                                                             string.IsNullOrWhiteSpace(dr.GetString("C3RDNOMINEEADDRESS1")) ? string.Empty : dr.GetString("C3RDNOMINEEADDRESS1") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("C3RDNOMINEEADDRESS2")) ? string.Empty : dr.GetString("C3RDNOMINEEADDRESS2") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("C3RDNOMINEEADDRESS3")) ? string.Empty : dr.GetString("C3RDNOMINEEADDRESS3") + ",",
                                                             string.IsNullOrWhiteSpace(dr.GetString("C3RDNOMINEEADDRESS4")) ? string.Empty : dr.GetString("C3RDNOMINEEADDRESS4") + ",",
                                                             dr.GetString("C3RDNOMINEEPINCODE")),
                                 DTHNOMINEEDOB = dr.GetString("C3RDNOMINEEMINOR") == "N" ? null : dr.GetNullableDateTime("DDOB3RDMINORNOMINEE"),
                                 CTHNOMINEEMINOR = dr.GetString("C3RDNOMINEEMINOR") == "N" ? "No" : "Yes",
                                 CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION")

                             }).ToList();
                // The log lines are the method name getNomineeRegisterDetails, the list's full
                // type name and the row count.
                if (CurModUser.IsBranchLogin)
                {
                    var strBranchHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, query.GetType().FullName, query.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchHitLog);
                }
                return Server.Serialize(query);
            }
            else
            {
                // Debit and credit come through GetNullableDouble, so either can be null in the
                // result.
                var query = (from dr in NomineeRegister.Rows.Cast<DataRow>()
                             select new modOpeningBalance
                             {

                                 CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                 CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                 CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                 CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                 NDEBIT = dr.GetNullableDouble("DEBIT", 2),
                                 NCREDIT = dr.GetNullableDouble("CREDIT", 2)
                             }).ToList();
                // Logging matches the nominee branch, so the only way to tell the two shapes apart
                // in the log is the type name on its second line.
                if (CurModUser.IsBranchLogin)
                {
                    var strBranchHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, query.GetType().FullName, query.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchHitLog);
                }
                return Server.Serialize(query);
            }
        }
    }
}
