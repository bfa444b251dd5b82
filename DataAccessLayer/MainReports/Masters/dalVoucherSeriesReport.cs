/*
 * Returns report rows for a firm from one of two queries, chosen by the report name. One query
 * lists the voucher series of the user's financial year and the other the general accounts, and
 * each is narrowed to one branch when a branch is given.
 */
using System;
using System.Data;
using Model.MainReports;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.MainReports.Masters
{
    public class dalVoucherSeriesReport : dalBase
    {
        public dalVoucherSeriesReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// VoucherSeriesReport: the voucher series of the user's year with their branch and bank
        /// account; any other report: the general accounts with their branch and group. Both of
        /// BranchCode (blank: all).
        /// </summary>
        public DataTable getVoucherDetails(ReportBase vParam)
        {
            // A null branch becomes empty and spaces are trimmed, so both queries read '' as "no
            // branch filter" through their @p = '' test.
            string branch = (vParam.BranchCode ?? string.Empty).Trim();
            // The LEFT JOINs keep series that have no branch or bank account, and their names come
            // back as '' rather than null.
            if (vParam.ReportName == ReportName.VoucherSeriesReport)
                return GetDataTable("VoucherSeries", @"SELECT V.CSERIESCODE, V.CSERIESDESCRIPTION, V.CSERIESTAG, V.CSERIESMONTH, V.CSERIESTYPE, V.DSERIESDATE,
                    V.NLASTSERIESNO, COALESCE(B.CBRANCHNAME, '') AS CBRANCHNAME, V.NCORRELATE, V.CBANKCODE AS BNKCODE, COALESCE(A.CACCOUNTNAME, '') AS CACCOUNTNAME
                    FROM VoucherSeries V LEFT JOIN BranchMaster B ON B.CBRANCHCODE = V.CBRANCHCODE LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = V.CBANKCODE
                    WHERE V.NFIRMNUMBER = @p0 AND V.CFINANCIALYEAR = @p1 AND (@p2 = '' OR V.CBRANCHCODE = @p2) ORDER BY V.CSERIESCODE",
                    CurModUser.FirmNumber, CurModUser.FinancialYear, branch);
            // Every report name other than VoucherSeriesReport lands here. This query has no
            // financial-year filter, so the firm's accounts come back whatever the year.
            return GetDataTable("AccountMaster", @"SELECT A.CACCOUNTCODE, A.CACCOUNTNAME, COALESCE(B.CBRANCHNAME, '') AS CBRANCHNAME,
                COALESCE(G.CGROUPNAME, '') AS CACCOUNTGROUPTYPE, A.CGROUPCODE
                FROM AccountMaster A LEFT JOIN BranchMaster B ON B.CBRANCHCODE = A.CBRANCHCODE LEFT JOIN GroupMaster G ON G.CGROUPCODE = A.CGROUPCODE
                WHERE A.NFIRMNUMBER = @p0 AND (@p1 = '' OR A.CBRANCHCODE = @p1) ORDER BY A.CACCOUNTCODE",
                CurModUser.FirmNumber, branch);
        }
    }
}
