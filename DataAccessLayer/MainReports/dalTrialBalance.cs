/*
 * Builds the trial balance of the user's firm, and a list of clients that have ledger lines,
 * narrowed by code, branch and family ranges. getTrialBalance runs one query whose final SELECT is
 * chosen in C#: either per account or summed per group.
 */
using System;
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalTrialBalance : dalBase
    {
        public dalTrialBalance(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Per account (per group when vIsSummaryType) of the branch (blank: all): the opening as on
        /// vStartDate (the year's opening balance and the lines from the start of the year up to the
        /// day before), the lines from vStartDate to vEndDate and the closing, each on its debit or
        /// credit side. vCalledFrom only names the report in its message.
        /// </summary>
        public DataTable getTrialBalance(DateTime vStartDate, DateTime vEndDate, string vBranchCode, bool vIsSummaryType, string vCalledFrom)
        {
            // Both choices read the CTE T defined below. The summary form sums sides that were
            // already split per account, so a group's opening debit and opening credit can both be
            // nonzero instead of being netted.
            string select = vIsSummaryType
                ? @"SELECT COALESCE(T.CGROUPCODE, '') AS CACCOUNTCODE, COALESCE(MAX(G.CGROUPNAME), '') AS CACCOUNTNAME, SUM(OPENINGDEBIT) AS OPENINGDEBIT,
                    SUM(OPENINGCREDIT) AS OPENINGCREDIT, SUM(CURRENTDEBIT) AS CURRENTDEBIT, SUM(CURRENTCREDIT) AS CURRENTCREDIT, SUM(CLOSINGDEBIT) AS CLOSINGDEBIT,
                    SUM(CLOSINGCREDIT) AS CLOSINGCREDIT FROM T LEFT JOIN GroupMaster G ON G.CGROUPCODE = T.CGROUPCODE GROUP BY T.CGROUPCODE ORDER BY 1"
                : @"SELECT CACCOUNTCODE, CACCOUNTNAME, OPENINGDEBIT, OPENINGCREDIT, CURRENTDEBIT, CURRENTCREDIT, CLOSINGDEBIT, CLOSINGCREDIT FROM T ORDER BY CACCOUNTCODE";
            // M signs the year's opening balance, with credit as negative. It takes ledger lines
            // from the year start to vEndDate: lines before vStartDate add to the opening, later
            // ones to the current debit or credit. The year start comes from FinancialYear, or
            // else April 1 of the year in the first four characters of the year text. T drops
            // accounts that are zero throughout. For example, an opening of 500 credit with 800
            // debits and 100 credits gives an opening credit of 500 and a closing debit of 200.
            return GetDataTable("TrialBalance", @"WITH M AS (
                    SELECT CACCOUNTCODE, CASE WHEN CDEBITCREDIT = 'Credit' THEN -COALESCE(NOPENING, 0) ELSE COALESCE(NOPENING, 0) END AS NOP, 0 AS NDR, 0 AS NCR
                    FROM OpeningBalance WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND (@p4 = '' OR CBRANCHCODE = @p4)
                    UNION ALL
                    SELECT CACCOUNTCODE, CASE WHEN DLEDGERDATE < @p2 THEN NLEDGERDEBITAMT - NLEDGERCREDITAMT ELSE 0 END,
                        CASE WHEN DLEDGERDATE >= @p2 THEN NLEDGERDEBITAMT ELSE 0 END, CASE WHEN DLEDGERDATE >= @p2 THEN NLEDGERCREDITAMT ELSE 0 END
                    FROM Ledger WHERE NFIRMNUMBER = @p0 AND DLEDGERDATE >= COALESCE((SELECT DSTARTDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1), MAKE_DATE(CAST(SUBSTR(@p1, 1, 4) AS INTEGER), 4, 1)) AND DLEDGERDATE <= @p3
                    AND (@p4 = '' OR CBRANCHCODE = @p4)),
                B AS (SELECT M.CACCOUNTCODE, COALESCE(MAX(A.CACCOUNTNAME), '') AS CACCOUNTNAME, MAX(A.CGROUPCODE) AS CGROUPCODE,
                    SUM(NOP) AS NOP, SUM(NDR) AS NDR, SUM(NCR) AS NCR
                    FROM M LEFT JOIN LedgerAccount A ON A.NFIRMNUMBER = @p0 AND A.CACCOUNTCODE = M.CACCOUNTCODE GROUP BY M.CACCOUNTCODE),
                T AS (SELECT CACCOUNTCODE, CACCOUNTNAME, CGROUPCODE, GREATEST(NOP, 0) AS OPENINGDEBIT, GREATEST(-NOP, 0) AS OPENINGCREDIT,
                    NDR AS CURRENTDEBIT, NCR AS CURRENTCREDIT, GREATEST(NOP + NDR - NCR, 0) AS CLOSINGDEBIT, GREATEST(NCR - NDR - NOP, 0) AS CLOSINGCREDIT
                    FROM B WHERE NOP <> 0 OR NDR <> 0 OR NCR <> 0) " + select,
                CurModUser.FirmNumber, CurModUser.FinancialYear, vStartDate.Date, vEndDate.Date, (vBranchCode ?? string.Empty).Trim());
        }

        /// <summary>
        /// The clients FromClientCode..ToClientCode (blank: all) of BranchCode and of families
        /// FromFamilyCode..ToFamilyCode (blank: all) that have ledger lines up to ToDate.
        /// </summary>
        public DataTable getTrialBalanceZoomClients(FinanceReportParam vFinanceReportParam)
        {
            // Blank bounds switch their tests off. Set bounds are inclusive and compare as text.
            // EXISTS keeps only clients with at least one ledger line on or before ToDate, with no
            // lower date limit.
            return GetDataTable("ZoomClients", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, COALESCE(C.CBRANCHCODE, '') AS CBRANCHCODE, COALESCE(B.CBRANCHNAME, '') AS CBRANCHNAME,
                COALESCE(C.CFAMILYCODE, '') AS CFAMILYCODE, COALESCE(F.CFAMILYNAME, '') AS CFAMILYNAME
                FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
                WHERE C.NFIRMNUMBER = @p0 AND (@p1 = '' OR C.CCLIENTBOID >= @p1) AND (@p2 = '' OR C.CCLIENTBOID <= @p2) AND (@p3 = '' OR C.CBRANCHCODE = @p3)
                AND (@p4 = '' OR C.CFAMILYCODE >= @p4) AND (@p5 = '' OR C.CFAMILYCODE <= @p5)
                AND EXISTS (SELECT 1 FROM Ledger L WHERE L.NFIRMNUMBER = C.NFIRMNUMBER AND L.CACCOUNTCODE = C.CCLIENTBOID AND L.DLEDGERDATE <= @p6)
                ORDER BY C.CCLIENTBOID",
                CurModUser.FirmNumber, (vFinanceReportParam.FromClientCode ?? string.Empty).Trim(), (vFinanceReportParam.ToClientCode ?? string.Empty).Trim(),
                (vFinanceReportParam.BranchCode ?? string.Empty).Trim(), (vFinanceReportParam.FromFamilyCode ?? string.Empty).Trim(),
                (vFinanceReportParam.ToFamilyCode ?? string.Empty).Trim(), vFinanceReportParam.ToDate.Date);
        }
    }
}
