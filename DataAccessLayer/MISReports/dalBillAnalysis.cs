using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalBillAnalysis : dalBase
    {
        public dalBillAnalysis(modUsers oUser) : base(oUser) { }

        // Band of a bill: 1 up to NBANDAMOUNT, 2 above it up to twice it, and so on.
        private const string Band = "GREATEST(CEIL(B.NBILLAMOUNT / CAST(@p3 AS NUMERIC)), 1)";

        /// <summary>
        /// Bills of the period counted per amount band that holds any, with their shares of the
        /// count and of the amount.
        /// </summary>
        public DataTable getBillAnalysis(modBillAnalysisCriteria vCriteria)
        {
            return GetDataTable("BillAnalysis", @"SELECT NOREDER, (NOREDER - 1) * CAST(@p3 AS NUMERIC) AS EXCEEDING, CAST(NOREDER * CAST(@p3 AS NUMERIC) AS TEXT) AS NOTEXCEEDING,
                NOOFBILLS, BILLAMOUNT, ROUND(NOOFBILLS * 100.0 / SUM(NOOFBILLS) OVER (), 2) AS BILLINGPERCENTAGE,
                ROUND(BILLAMOUNT * 100 / NULLIF(SUM(BILLAMOUNT) OVER (), 0), 2) AS BILLAMTPERCENTAGE
                FROM (SELECT " + Band + @" AS NOREDER, COUNT(*) AS NOOFBILLS, SUM(B.NBILLAMOUNT) AS BILLAMOUNT
                    FROM BillMaster B WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2 GROUP BY 1) Q ORDER BY NOREDER",
                CurModUser.FirmNumber, vCriteria.DFROMDATE.Date, vCriteria.DTODATE.Date, (decimal)vCriteria.NBANDAMOUNT);
        }

        /// <summary>
        /// Bills of the period in the band of the row chosen.
        /// </summary>
        public DataTable getBillAnalysisZoom(modBillAnalysis vBand, modBillAnalysisCriteria vCriteria)
        {
            return GetDataTable("BillAnalysisZoom", @"SELECT B.CCLIENTBOID, C.CCLIENTNAME AS CLIENTNAME, B.NBILLNUMBER, B.DBILLDATE, B.NBILLAMOUNT
                FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
                WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2 AND " + Band + @" = @p4
                ORDER BY B.CCLIENTBOID, B.NBILLNUMBER",
                CurModUser.FirmNumber, vCriteria.DFROMDATE.Date, vCriteria.DTODATE.Date, (decimal)vCriteria.NBANDAMOUNT, (decimal)vBand.NORDER);
        }
    }
}
