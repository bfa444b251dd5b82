/*
 * Builds a two-sided balance sheet in one query. Signed account amounts for the current and
 * previous year are summed per account group. Liability and asset groups are then numbered
 * separately, and the row numbers pair them side by side.
 */
using System;
using System.Data;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalBalanceSheet : dalBase
    {
        public dalBalanceSheet(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Liability groups (credit balances) beside asset groups (debit balances): the year's
        /// opening balances and the lines from vStartDate to vEndDate, and in PRVL/PRVA&lt;previous
        /// year&gt; the previous year's openings and lines of the same dates a year earlier.
        /// </summary>
        public DataTable getBalanceSheet(DateTime vStartDate, DateTime vEndDate, ref string returnMessage)
        {
            string year = CurModUser.FinancialYear;
            // FinancialYear needs four-digit years at positions 0 and 5, and each is lowered by
            // one, so halves N and N+1 become N-1 and N. A string shorter than nine characters, or
            // non-digits at those positions, throws.
            string previousYear = string.Format("{0}-{1}", Convert.ToInt32(year.Substring(0, 4)) - 1, Convert.ToInt32(year.Substring(5, 4)) - 1);
            // Openings are signed debit positive and credit negative, and ledger lines count as
            // debit minus credit. Each amount goes into the current or the previous column by its
            // year or date window. L negates its sums so liabilities show as positive, and groups
            // that are zero in both columns are dropped. With 3 liability and 5 asset groups, the
            // FULL JOIN gives 5 rows, the last 2 with null liability columns. The previous year is
            // formatted into the quoted column names, so those names carry its hyphen.
            return GetDataTable("BalanceSheet", string.Format(@"WITH M AS (
                    SELECT CACCOUNTCODE, CASE WHEN CFINANCIALYEAR = @p1 THEN NAMOUNT ELSE 0 END AS NCUR, CASE WHEN CFINANCIALYEAR = @p4 THEN NAMOUNT ELSE 0 END AS NPRV
                    FROM (SELECT CACCOUNTCODE, CFINANCIALYEAR, CASE WHEN CDEBITCREDIT = 'Credit' THEN -COALESCE(NOPENING, 0) ELSE COALESCE(NOPENING, 0) END AS NAMOUNT
                        FROM OpeningBalance WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR IN (@p1, @p4)) O
                    UNION ALL
                    SELECT CACCOUNTCODE, CASE WHEN DLEDGERDATE BETWEEN @p2 AND @p3 THEN NLEDGERDEBITAMT - NLEDGERCREDITAMT ELSE 0 END,
                        CASE WHEN DLEDGERDATE BETWEEN @p5 AND @p6 THEN NLEDGERDEBITAMT - NLEDGERCREDITAMT ELSE 0 END
                    FROM Ledger WHERE NFIRMNUMBER = @p0 AND (DLEDGERDATE BETWEEN @p2 AND @p3 OR DLEDGERDATE BETWEEN @p5 AND @p6)),
                S AS (SELECT G.CGROUPCODE, G.CGROUPNAME, G.CGROUPTYPE, SUM(M.NCUR) AS NCUR, SUM(M.NPRV) AS NPRV
                    FROM M JOIN LedgerAccount A ON A.NFIRMNUMBER = @p0 AND A.CACCOUNTCODE = M.CACCOUNTCODE JOIN GroupMaster G ON G.CGROUPCODE = A.CGROUPCODE
                    WHERE G.CGROUPTYPE IN ('L', 'A') GROUP BY G.CGROUPCODE, G.CGROUPNAME, G.CGROUPTYPE HAVING SUM(M.NCUR) <> 0 OR SUM(M.NPRV) <> 0),
                L AS (SELECT ROW_NUMBER() OVER (ORDER BY CGROUPCODE) AS NROW, CGROUPCODE, CGROUPNAME, -NCUR AS NCUR, -NPRV AS NPRV FROM S WHERE CGROUPTYPE = 'L'),
                X AS (SELECT ROW_NUMBER() OVER (ORDER BY CGROUPCODE) AS NROW, CGROUPCODE, CGROUPNAME, NCUR, NPRV FROM S WHERE CGROUPTYPE = 'A')
                SELECT L.CGROUPCODE AS LIABILITIESCODE, L.CGROUPNAME AS LIABILITIESNAME, L.NCUR AS LIABILITIESAMT, L.NPRV AS ""PRVL{0}"",
                X.CGROUPCODE AS ASSETSCODE, X.CGROUPNAME AS ASSETSNAME, X.NCUR AS ASSETSAMT, X.NPRV AS ""PRVA{0}""
                FROM L FULL JOIN X ON X.NROW = L.NROW ORDER BY COALESCE(L.NROW, X.NROW)", previousYear),
                CurModUser.FirmNumber, year, vStartDate.Date, vEndDate.Date, previousYear, vStartDate.Date.AddYears(-1), vEndDate.Date.AddYears(-1));
        }
    }
}
