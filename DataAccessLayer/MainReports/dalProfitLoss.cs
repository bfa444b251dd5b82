/*
 * Builds the two-sided profit and loss statement of the user's firm in one query, pairing expense
 * and income rows side by side.
 */
using System;
using System.Data;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalProfitLoss : dalBase
    {
        public dalProfitLoss(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Expense accounts (debit - credit) beside income accounts (credit - debit) of the lines
        /// from vStartDate to vEndDate; accounts that net to zero are left out.
        /// </summary>
        public DataTable getProfitLoss(DateTime vStartDate, DateTime vEndDate, ref string sQuery)
        {
            // S nets each expense ('E') and income ('I') account as debit minus credit, and income
            // is negated so it shows as positive. Each side is numbered by account code, and the
            // sides are joined on that number, so row n holds the nth expense and the nth income.
            // FULL JOIN pads the shorter side with nulls: 3 expenses and 5 incomes give 5 rows,
            // the last two without an expense.
            return GetDataTable("ProfitLoss", @"WITH S AS (
                    SELECT A.CACCOUNTCODE, A.CACCOUNTNAME, G.CGROUPTYPE, SUM(L.NLEDGERDEBITAMT - L.NLEDGERCREDITAMT) AS NNET
                    FROM Ledger L JOIN LedgerAccount A ON A.NFIRMNUMBER = L.NFIRMNUMBER AND A.CACCOUNTCODE = L.CACCOUNTCODE JOIN GroupMaster G ON G.CGROUPCODE = A.CGROUPCODE
                    WHERE L.NFIRMNUMBER = @p0 AND L.DLEDGERDATE BETWEEN @p1 AND @p2 AND G.CGROUPTYPE IN ('E', 'I')
                    GROUP BY A.CACCOUNTCODE, A.CACCOUNTNAME, G.CGROUPTYPE HAVING SUM(L.NLEDGERDEBITAMT - L.NLEDGERCREDITAMT) <> 0),
                E AS (SELECT ROW_NUMBER() OVER (ORDER BY CACCOUNTCODE) AS NROW, CACCOUNTCODE, CACCOUNTNAME, NNET FROM S WHERE CGROUPTYPE = 'E'),
                I AS (SELECT ROW_NUMBER() OVER (ORDER BY CACCOUNTCODE) AS NROW, CACCOUNTCODE, CACCOUNTNAME, -NNET AS NNET FROM S WHERE CGROUPTYPE = 'I')
                SELECT E.CACCOUNTCODE AS EXPACCOUNTCODE, E.CACCOUNTNAME AS EXPACCOUNTNAME, E.NNET AS EXPENSES,
                I.CACCOUNTCODE AS INCACCOUNTCODE, I.CACCOUNTNAME AS INCACCOUNTNAME, I.NNET AS INCOME
                FROM E FULL JOIN I ON I.NROW = E.NROW ORDER BY COALESCE(E.NROW, I.NROW)",
                CurModUser.FirmNumber, vStartDate.Date, vEndDate.Date);
        }
    }
}
