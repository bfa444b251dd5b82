using System;
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalFinancialSummary : dalBase
    {
        public dalFinancialSummary(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Per client with ledger lines or an opening balance: the opening as on FromDate (the
        /// year's opening balance and the lines from the start of the year up to the day before),
        /// the lines from FromDate to ToDate and the closing, each on its debit or credit side; the
        /// free holding on the latest holding date up to ToDate (NFREEBAL), its value at the latest
        /// closing rates (NVAL) and that value as a percentage of the closing debit (NPER, 0
        /// without one).
        /// </summary>
        public DataTable getFinancialSummary(modFinancialSummaryParam vParam)
        {
            return GetDataTable("FinancialSummary", @"WITH M AS (
                    SELECT CACCOUNTCODE, CASE WHEN CDEBITCREDIT = 'Credit' THEN -COALESCE(NOPENING, 0) ELSE COALESCE(NOPENING, 0) END AS NOP, 0 AS NDR, 0 AS NCR
                    FROM OpeningBalance WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1
                    UNION ALL
                    SELECT CACCOUNTCODE, CASE WHEN DLEDGERDATE < @p2 THEN NLEDGERDEBITAMT - NLEDGERCREDITAMT ELSE 0 END,
                        CASE WHEN DLEDGERDATE >= @p2 THEN NLEDGERDEBITAMT ELSE 0 END, CASE WHEN DLEDGERDATE >= @p2 THEN NLEDGERCREDITAMT ELSE 0 END
                    FROM Ledger WHERE NFIRMNUMBER = @p0 AND DLEDGERDATE >= COALESCE((SELECT DSTARTDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1), MAKE_DATE(CAST(SUBSTR(@p1, 1, 4) AS INTEGER), 4, 1)) AND DLEDGERDATE <= @p3),
                B AS (SELECT CACCOUNTCODE, SUM(NOP) AS NOP, SUM(NDR) AS NDR, SUM(NCR) AS NCR, SUM(NOP + NDR - NCR) AS NCL FROM M GROUP BY CACCOUNTCODE),
                H AS (SELECT H.CCLIENTBOID, SUM(H.NFREEBALANCE) AS NFREEBAL, SUM(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0)) AS NVAL
                    FROM Holding H LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= @p3
                        ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                    WHERE H.NFIRMNUMBER = @p0 AND H.DHOLDINGDATE = (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE <= @p3)
                    GROUP BY H.CCLIENTBOID)
                SELECT C.CCLIENTBOID AS CACCOUNTCODE, C.CCLIENTNAME AS CACCOUNTNAME, GREATEST(B.NOP, 0) AS OPENINGDEBIT, GREATEST(-B.NOP, 0) AS OPENINGCREDIT,
                B.NDR AS CURRENTDEBIT, B.NCR AS CURRENTCREDIT, GREATEST(B.NCL, 0) AS CLOSINGDEBIT, GREATEST(-B.NCL, 0) AS CLOSINGCREDIT,
                COALESCE(H.NFREEBAL, 0) AS NFREEBAL, COALESCE(H.NVAL, 0) AS NVAL, CASE WHEN B.NCL > 0 THEN COALESCE(H.NVAL, 0) * 100 / B.NCL ELSE 0 END AS NPER,
                C.CCLIENTMOBILENO, C.CBRANCHCODE, BR.CROCODE, C.CGROUPCODE, C.CFAMILYCODE, C.CLDCLIENTCODE
                FROM ClientMaster C JOIN B ON B.CACCOUNTCODE = C.CCLIENTBOID LEFT JOIN H ON H.CCLIENTBOID = C.CCLIENTBOID
                LEFT JOIN BranchMaster BR ON BR.CBRANCHCODE = C.CBRANCHCODE
                WHERE C.NFIRMNUMBER = @p0 AND (@p4 = '' OR C.CBRANCHCODE = @p4) AND (@p5 = '' OR C.CCLIENTBOID >= @p5) AND (@p6 = '' OR C.CCLIENTBOID <= @p6)
                AND (B.NOP <> 0 OR B.NDR <> 0 OR B.NCR <> 0)
                ORDER BY C.CCLIENTBOID",
                CurModUser.FirmNumber, CurModUser.FinancialYear, vParam.FromDate.Date, vParam.ToDate.Date, (vParam.BranchCode ?? string.Empty).Trim(),
                (vParam.FromClientCode ?? string.Empty).Trim(), (vParam.ToClientCode ?? string.Empty).Trim());
        }
    }
}
