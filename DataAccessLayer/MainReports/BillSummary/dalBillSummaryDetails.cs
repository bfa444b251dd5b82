/*
 * Reads the current firm's bills for the bill summary reports. One query gives the distinct bill
 * dates of a range. The other gives bill rows filtered by date, client-code range and branch, in
 * one of two layouts chosen by the report name. Both layouts share the same WHERE clause and
 * parameter array.
 */
using System;
using System.Data;
using Model.MainReports.BillSummary;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.MainReports.BillSummary
{
    public class dalBillSummaryDetails : dalBase
    {
        public dalBillSummaryDetails(modUsers oUser) : base(oUser) { }

        public DataTable getBillDates(DateTime StartDate, DateTime EndDate)
        {
            // Returns each bill date once, ascending; dates are cut to whole days.
            return GetDataTable("BillDates",
                "SELECT DISTINCT DBILLDATE FROM BillMaster WHERE NFIRMNUMBER = @p0 AND DBILLDATE BETWEEN @p1 AND @p2 ORDER BY DBILLDATE",
                CurModUser.FirmNumber, StartDate.Date, EndDate.Date);
        }

        /// <summary>
        /// Bill totals of the period, or for the analysis the billed amount against the NSDL charge
        /// of the bill's lines.
        /// </summary>
        public DataTable getBillSummary(modBillSummaryCriteria vCriteria)
        {
            // An empty client or branch code switches its condition off, so leaving all three
            // empty selects every bill of the period. The branch test reads ClientMaster, so when
            // a branch is given, bills whose client is missing there drop out.
            string where = " WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR B.CCLIENTBOID >= @p3) AND (@p4 = '' OR B.CCLIENTBOID <= @p4) AND (@p5 = '' OR C.CBRANCHCODE = @p5)";
            // Null criteria become empty strings so that they hit the switch-off above instead of
            // binding a null.
            object[] values = { CurModUser.FirmNumber, vCriteria.FromDate.Date, vCriteria.ToDate.Date, vCriteria.FromClientCode ?? "", vCriteria.ToClientCode ?? "", vCriteria.BranchCode ?? "" };
            // NSDLCHARGE is summed per bill in a derived table before the join, so a bill with
            // several lines stays one row. A bill with no lines shows 0, and its NDIFF equals its
            // bill amount.
            if (vCriteria.ReportNameProp == ReportName.Analysis_of_BillSummary)
                return GetDataTable("BillSummary",
                    "SELECT B.CCLIENTBOID, C.CCLIENTNAME AS CNAME, B.DBILLDATE, B.NBILLNUMBER, B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE, B.NBILLAMOUNT, " +
                    "COALESCE(D.NNSDLAMOUNT, 0) AS NNSDLAMOUNT, B.NBILLAMOUNT - COALESCE(D.NNSDLAMOUNT, 0) AS NDIFF, COALESCE(C.CBSDA, 'N') AS CISBSDA " +
                    "FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID " +
                    "LEFT JOIN (SELECT NFIRMNUMBER, NBILLNUMBER, SUM(NSDLCHARGE) AS NNSDLAMOUNT FROM BillDetail GROUP BY NFIRMNUMBER, NBILLNUMBER) D ON D.NFIRMNUMBER = B.NFIRMNUMBER AND D.NBILLNUMBER = B.NBILLNUMBER" +
                    where + " ORDER BY B.CCLIENTBOID, B.DBILLDATE", values);
            // Any other report gets the branch and family layout, sorted so each branch and family
            // group is contiguous.
            return GetDataTable("BillSummary",
                "SELECT C.CBRANCHCODE, BR.CBRANCHNAME AS BRANCHNAME, C.CFAMILYCODE AS FAMILYCODE, F.CFAMILYNAME AS FAMILYNAME, B.CCLIENTBOID, C.CCLIENTNAME AS CLIENTNAME, " +
                "COALESCE(C.CBSDA, 'N') AS CISBSDA, B.DBILLDATE, B.NBILLNUMBER, B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE, B.NBILLAMOUNT AS TOTAL " +
                "FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID " +
                "LEFT JOIN BranchMaster BR ON BR.CBRANCHCODE = C.CBRANCHCODE LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE" +
                where + " ORDER BY C.CBRANCHCODE, C.CFAMILYCODE, B.CCLIENTBOID, B.DBILLDATE", values);
        }
    }
}
