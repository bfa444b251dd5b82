/*
 * Lists the current firm's bills of a date range with the fee scheme in force for the client on
 * each bill date. The list can be restricted to one scheme.
 */
using System.Data;
using Model.MainReports.BillSummary;
using Model.User;

namespace DataAccessLayer.MainReports.BillSummary
{
    public class dalSchemeWiseBillSummary : dalBase
    {
        public dalSchemeWiseBillSummary(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Bills of the period with the client's tariff on the bill date, the NSDL charge of the
        /// bill's lines and the difference.
        /// </summary>
        public DataTable GetSchemeWiseBillSummary(SchemeWiseBillSummaryParam vParam)
        {
            // The scalar subquery takes the FeesClientDetails row open on the bill date with the
            // latest DFROMDATE, or '' when none applies. Wrapping everything in Q lets the outer
            // WHERE filter on that computed code, and an empty FeesMainCode shows every scheme.
            // NSDL charges are summed per bill before the join so each bill stays one row.
            return GetDataTable("SchemeWiseBillSummary",
                "SELECT * FROM (SELECT COALESCE((SELECT FC.CFEESMAINCODE FROM FeesClientDetails FC WHERE FC.CCLIENTBOID = B.CCLIENTBOID AND FC.DFROMDATE <= B.DBILLDATE " +
                "AND (FC.DTODATE IS NULL OR FC.DTODATE >= B.DBILLDATE) ORDER BY FC.DFROMDATE DESC LIMIT 1), '') AS CFEESMAINCODE, " +
                "B.NBILLNUMBER, B.DBILLDATE, B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE, B.CCLIENTBOID, C.CCLIENTNAME, B.NBILLAMOUNT, " +
                "COALESCE(D.NNSDLAMOUNT, 0) AS NNSDLAMOUNT, B.NBILLAMOUNT - COALESCE(D.NNSDLAMOUNT, 0) AS NDIFF, COALESCE(C.CBSDA, 'N') AS CISBSDA " +
                "FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID " +
                "LEFT JOIN (SELECT NFIRMNUMBER, NBILLNUMBER, SUM(NSDLCHARGE) AS NNSDLAMOUNT FROM BillDetail GROUP BY NFIRMNUMBER, NBILLNUMBER) D ON D.NFIRMNUMBER = B.NFIRMNUMBER AND D.NBILLNUMBER = B.NBILLNUMBER " +
                "WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2) Q WHERE (@p3 = '' OR Q.CFEESMAINCODE = @p3) ORDER BY Q.CFEESMAINCODE, Q.CCLIENTBOID, Q.DBILLDATE",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, vParam.FeesMainCode ?? "");
        }
    }
}
