using System;
using System.Data;
using Model.MainReports.Masters.Chequebook;
using Model.User;

namespace DataAccessLayer.MainReports.Masters.Chequebook
{
    public class dalInventoryMaintenance : dalBase
    {
        public dalInventoryMaintenance(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The stock movements of the firm @p0, one row per date and tag: books received (inward
        /// batches), issued to clients and destroyed from stock (a destroyed book never issued).
        /// </summary>
        internal const string StockMovements = @"WITH M AS (
                SELECT DINWARDDATE AS DDATE, CSLIPBOOKTAG, CAST(NOOFBOOKS AS BIGINT) AS NIN, CAST(0 AS BIGINT) AS NOUT, CAST(0 AS BIGINT) AS NDESTROY
                FROM SlipBookInward WHERE NFIRMNUMBER = @p0
                UNION ALL
                SELECT DISSUEDON, CSLIPBOOKTAG, 0, 1, 0 FROM SlipBookIssue WHERE NFIRMNUMBER = @p0 AND DISSUEDON IS NOT NULL
                UNION ALL
                SELECT B.DMODIFIEDDATE, B.CSLIPBOOKTAG, 0, 0, 1 FROM SlipBook B WHERE B.NFIRMNUMBER = @p0 AND B.CALLOTED = 'D' AND B.DMODIFIEDDATE IS NOT NULL
                AND NOT EXISTS (SELECT 1 FROM SlipBookIssue S WHERE S.CSLIPBOOKTAG = B.CSLIPBOOKTAG AND S.NBOOKNUMBER = B.NBOOKNUMBER)),
            D AS (SELECT DDATE, CSLIPBOOKTAG, SUM(NIN) AS NIN, SUM(NOUT) AS NOUT, SUM(NDESTROY) AS NDESTROY FROM M GROUP BY DDATE, CSLIPBOOKTAG)";

        /// <summary>
        /// One row per date from FromDate to ToDate on which books moved: the books in stock that
        /// morning (OPENING), received, gone out (issued or destroyed) and left that evening,
        /// counted over every day before as well; by date.
        /// </summary>
        public DataTable getInventoryMaintenance(InventoryMaintenanceParam vParam)
        {
            return GetDataTable("SlipBookInward", StockMovements + @"
                SELECT DINWARDDATE, TOTALINWARD, TOTALOUTWARD, BALANCE - TOTALINWARD + TOTALOUTWARD AS OPENING, BALANCE FROM (
                    SELECT DDATE AS DINWARDDATE, CAST(SUM(NIN) AS BIGINT) AS TOTALINWARD, CAST(SUM(NOUT + NDESTROY) AS BIGINT) AS TOTALOUTWARD,
                    CAST(SUM(SUM(NIN - NOUT - NDESTROY)) OVER (ORDER BY DDATE) AS BIGINT) AS BALANCE FROM D GROUP BY DDATE) R
                WHERE DINWARDDATE BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE) ORDER BY DINWARDDATE",
                CurModUser.FirmNumber, vParam.FromDate, vParam.ToDate);
        }

        /// <summary>
        /// The books received, issued or destroyed from FromDate to ToDate, with the client of an
        /// issued book; CALLOTED 'Y' issued, 'D' destroyed, 'N' in stock. The end slip comes as
        /// NENDCHEQNO, the name the zoom reads.
        /// </summary>
        public DataTable getInventoryMaintenanceZoom(InventoryMaintenanceParam vParam)
        {
            return GetDataTable("SlipBook", @"SELECT COALESCE(S.CCLIENTBOID, '') AS CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, B.NBOOKNUMBER,
                B.NSTARTSLIPNO AS NSTARTCHEQUENO, B.NENDSLIPNO AS NENDCHEQNO, B.NOOFSLIPS AS NTOTALCHEQUES, B.CSLIPBOOKTAG,
                CASE WHEN B.CALLOTED <> 'D' AND S.NBOOKNUMBER IS NOT NULL THEN 'Y' ELSE B.CALLOTED END AS CALLOTED, B.CSERIALNOPFX, B.CDISFORMAT
                FROM SlipBook B LEFT JOIN SlipBookInward I ON I.NTRANSACTIONNO = B.NTRANSACTIONNO
                LEFT JOIN SlipBookIssue S ON S.CSLIPBOOKTAG = B.CSLIPBOOKTAG AND S.NBOOKNUMBER = B.NBOOKNUMBER
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = S.NFIRMNUMBER AND C.CCLIENTBOID = S.CCLIENTBOID
                WHERE B.NFIRMNUMBER = @p0 AND (I.DINWARDDATE BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)
                    OR S.DISSUEDON BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)
                    OR (B.CALLOTED = 'D' AND B.DMODIFIEDDATE BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)))
                UNION ALL
                SELECT S.CCLIENTBOID, COALESCE(C.CCLIENTNAME, ''), S.NBOOKNUMBER, S.NSTARTCHEQUENO, S.NENDCHEQUENO, S.NTOTALCHEQUES, S.CSLIPBOOKTAG,
                'Y', S.CSERIALNOPFX, S.CDISFORMAT
                FROM SlipBookIssue S LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = S.NFIRMNUMBER AND C.CCLIENTBOID = S.CCLIENTBOID
                WHERE S.NFIRMNUMBER = @p0 AND S.DISSUEDON BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)
                AND NOT EXISTS (SELECT 1 FROM SlipBook B WHERE B.CSLIPBOOKTAG = S.CSLIPBOOKTAG AND B.NBOOKNUMBER = S.NBOOKNUMBER)
                ORDER BY 7, 3",
                CurModUser.FirmNumber, vParam.FromDate, vParam.ToDate);
        }
    }
}
