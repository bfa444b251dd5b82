/*
 * Builds either the voucher series report or a general accounts list from one DataTable returned
 * by dalVoucherSeriesReport, choosing the row shape by the ReportName on the ReportBase parameter.
 * ReportName.VoucherSeriesReport rows become modVoucherSeries; the series month is kept only for
 * monthly series, and bank details are blanked for rows whose NCORRELATE is 0. Any other report
 * name maps the rows to modGeneralAccounts. Each branch logs for branch logins and serializes its
 * list through Server.Serialize.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Masters;
using Model.MainReports;
using Model.User;
using DataAccessLayer.MainReports.Masters;
using Serialization;
using Model.Settings;
using Model;

namespace BusinessLogicLayer.MainReports.Masters
{
    public class bllVoucherSeriesReport
    {
        public modUsers CurModUser { get; set; }
        public bllVoucherSeriesReport(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass getVoucherReport(ReportBase VoucherSeriesParam)
        {
            dalVoucherSeriesReport dalBase = new dalVoucherSeriesReport(CurModUser);
            DataTable tblVoucherDetails = dalBase.getVoucherDetails(VoucherSeriesParam);
            // An empty table triggers the "Record Not Found" message. If that call returns,
            // execution continues and the branches below produce an empty list.
            if (tblVoucherDetails.Rows == null || tblVoucherDetails.Rows.Count == 0)
                ExceptionFormating.SendMessage("Error", "Record Not Found");
            if (VoucherSeriesParam.ReportName == ReportName.VoucherSeriesReport)
            {
                var query = (from dr in tblVoucherDetails.Rows.Cast<DataRow>()
                             select new modVoucherSeries
                             {
                                 // CSERIESMONTH keeps the stored month only when CSERIESTYPE is
                                 // exactly "Monthly", and otherwise holds a single space.
                                 // CSERIESMONTHNAME is built from the raw column whatever the
                                 // type: a non-blank value such as "3" is read as an integer and
                                 // passed to the current culture's GetMonthName, giving "March"
                                 // under an English culture. When NCORRELATE is 0, the bank code
                                 // and account name are empty strings.
                                 CSERIESCODE = dr.GetString("CSERIESCODE"),
                                 CSERIESDESCRIPTION = dr.GetString("CSERIESDESCRIPTION"),
                                 CSERIESTAG = dr.GetString("CSERIESTAG"),
                                 CSERIESMONTH = dr.GetString("CSERIESTYPE") == "Monthly" ? dr.GetString("CSERIESMONTH") : " ",
                                 CSERIESMONTHNAME = string.IsNullOrWhiteSpace(dr.GetString("CSERIESMONTH")) ? string.Empty : System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dr.GetInt32("CSERIESMONTH")),
                                 CSERIESTYPE = dr.GetString("CSERIESTYPE"),
                                 DSERIESDATE = dr.GetNullableDateTime("DSERIESDATE"),
                                 NLASTSERIESNO = dr.GetInt32("NLASTSERIESNO"),
                                 CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                 CBANKCODE = dr.GetInt32("NCORRELATE") == 0 ? string.Empty : dr.GetString("BNKCODE"),
                                 CACCOUNTNAME = dr.GetInt32("NCORRELATE") == 0 ? string.Empty : dr.GetString("CACCOUNTNAME"),
                                 NCORRELATE = dr.GetInt32("NCORRELATE")
                             }).ToList();
                // The log lines are the method name getVoucherReport, the list's full type name
                // and the row count.
                if (CurModUser.IsBranchLogin)
                {
                    var strBranchHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, query.GetType().FullName, query.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchHitLog);
                }
                return Server.Serialize(query);
            }
            else
            {
                // Starts empty, so an empty list is serialized when the table has no rows; the
                // Rows.Count check also skips logging in that case.
                List<modGeneralAccounts> lstAccountDetails = new List<modGeneralAccounts>();
                if (tblVoucherDetails.Rows.Count > 0)
                {
                    lstAccountDetails = (from dr in tblVoucherDetails.Rows.Cast<DataRow>()
                                 select new modGeneralAccounts
                                 {

                                     CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                                     CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                                     CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                     CACCOUNTGROUPTYPE = dr.GetString("CACCOUNTGROUPTYPE"),
                                     CGROUPCODE = dr.GetString("CGROUPCODE")
                                 }).ToList();
                    if (CurModUser.IsBranchLogin)
                    {
                        var strBranchHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstAccountDetails.GetType().FullName, lstAccountDetails.Count);
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchHitLog);
                    }
                }
                // The list is serialized whether or not any rows were mapped.
                return Server.Serialize(lstAccountDetails);
            }
        }




    }

}
