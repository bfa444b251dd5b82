using System;
using System.Collections.Generic;
using System.Data;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// Closing balances of the ledger accounts in the user's financial year, carried into the next
    /// year as its opening balances.
    /// </summary>
    public class dalExportClosingBalToNewYear : dalBase
    {
        public dalExportClosingBalToNewYear(modUsers oUser) : base(oUser) { }

        // Per branch and ledger account (the chart and the clients): the opening balance of the
        // year plus its ledger lines (debit - credit); + is a debit balance. Zero balances and the
        // income and expense accounts are left out: the save closes their net into its account.
        private const string ClosingBalanceSql = @"WITH Y AS (SELECT DSTARTDATE, DENDDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1),
            B AS (SELECT O.CBRANCHCODE, O.CACCOUNTCODE, CASE WHEN O.CDEBITCREDIT = 'Credit' THEN -COALESCE(O.NOPENING, 0) ELSE COALESCE(O.NOPENING, 0) END AS NAMOUNT
                    FROM OpeningBalance O WHERE O.NFIRMNUMBER = @p0 AND O.CFINANCIALYEAR = @p1
                  UNION ALL
                  SELECT COALESCE(L.CBRANCHCODE, A.CBRANCHCODE), L.CACCOUNTCODE, L.NLEDGERDEBITAMT - L.NLEDGERCREDITAMT
                    FROM Ledger L JOIN Y ON L.DLEDGERDATE BETWEEN Y.DSTARTDATE AND Y.DENDDATE JOIN LedgerAccount A ON A.NFIRMNUMBER = L.NFIRMNUMBER AND A.CACCOUNTCODE = L.CACCOUNTCODE
                    WHERE L.NFIRMNUMBER = @p0)
            SELECT B.CBRANCHCODE, B.CACCOUNTCODE, A.CACCOUNTNAME, SUM(B.NAMOUNT) AS NBALANCE
            FROM B JOIN LedgerAccount A ON A.CACCOUNTCODE = B.CACCOUNTCODE AND A.NFIRMNUMBER = @p0 LEFT JOIN GroupMaster G ON G.CGROUPCODE = A.CGROUPCODE
            WHERE COALESCE(G.CGROUPTYPE, '') NOT IN ('I', 'E') GROUP BY B.CBRANCHCODE, B.CACCOUNTCODE, A.CACCOUNTNAME HAVING SUM(B.NAMOUNT) <> 0
            ORDER BY B.CBRANCHCODE, B.CACCOUNTCODE";

        public DataTable getExportClosingBalDetails()
        {
            return GetDataTable("ClosingBalance", ClosingBalanceSql, CurModUser.FirmNumber, CurModUser.FinancialYear);
        }

        public DataTable getAllAccountCode()
        {
            return GetDataTable("AccountMaster", "SELECT CACCOUNTCODE, CACCOUNTNAME FROM AccountMaster WHERE NFIRMNUMBER = @p0 ORDER BY CACCOUNTCODE", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The company's financial years that start after the given year ends.
        /// </summary>
        public DataTable getFinancialYear(string vFinancialYear)
        {
            return GetDataTable("FinancialYear", @"SELECT N.CFINANCIALYEAR FROM FinancialYear N
                JOIN FinancialYear C ON C.NFIRMNUMBER = N.NFIRMNUMBER AND C.CFINANCIALYEAR = @p1
                WHERE N.NFIRMNUMBER = @p0 AND N.DSTARTDATE > C.DENDDATE ORDER BY N.DSTARTDATE", CurModUser.FirmNumber, (vFinancialYear ?? string.Empty).Trim());
        }

        /// <summary>
        /// Replaces the opening balances of the year after the user's year with the closing
        /// balances of the user's year, in one transaction. Where a branch's balances do not net
        /// to zero (the net of its income and expense accounts, which do not carry), the difference
        /// goes to the given account in that branch, so that each branch's openings balance.
        /// </summary>
        public string SaveClosingBal(modExportClientDetails vmodExportClient)
        {
            string account = (vmodExportClient?.CAccountCode ?? string.Empty).Trim();
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    object newYear = Command(connection, transaction, @"SELECT N.CFINANCIALYEAR FROM FinancialYear N
                        JOIN FinancialYear C ON C.NFIRMNUMBER = N.NFIRMNUMBER AND C.CFINANCIALYEAR = @p1
                        WHERE N.NFIRMNUMBER = @p0 AND N.DSTARTDATE > C.DENDDATE ORDER BY N.DSTARTDATE LIMIT 1",
                        new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear }).ExecuteScalar();
                    if (newYear == null)
                        return string.Format("01Financial year after {0} not found: create it first.", CurModUser.FinancialYear);
                    if (Command(connection, transaction, "SELECT 1 FROM AccountMaster WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1",
                        new object[] { CurModUser.FirmNumber, account }).ExecuteScalar() == null)
                        return string.Format("02Account {0} not found.", account);

                    DataTable balances = GetDataTable(connection, transaction, "ClosingBalance", ClosingBalanceSql, CurModUser.FirmNumber, CurModUser.FinancialYear);
                    Dictionary<string, decimal> openings = new Dictionary<string, decimal>();
                    Dictionary<string, decimal> branchTotals = new Dictionary<string, decimal>();
                    foreach (DataRow dr in balances.Rows)
                    {
                        string branch = Convert.ToString(dr["CBRANCHCODE"]);
                        decimal balance = Convert.ToDecimal(dr["NBALANCE"]);
                        openings[branch + "\t" + dr["CACCOUNTCODE"]] = balance;
                        branchTotals[branch] = (branchTotals.ContainsKey(branch) ? branchTotals[branch] : 0) + balance;
                    }
                    foreach (KeyValuePair<string, decimal> total in branchTotals)
                    {
                        if (total.Value == 0) continue;
                        string key = total.Key + "\t" + account;
                        openings[key] = (openings.ContainsKey(key) ? openings[key] : 0) - total.Value;
                    }

                    Command(connection, transaction, "DELETE FROM OpeningBalance WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1",
                        new object[] { CurModUser.FirmNumber, newYear }).ExecuteNonQuery();
                    int count = 0;
                    foreach (KeyValuePair<string, decimal> opening in openings)
                    {
                        if (opening.Value == 0) continue;
                        string[] key = opening.Key.Split('\t');
                        Command(connection, transaction, @"INSERT INTO OpeningBalance (NFIRMNUMBER, CFINANCIALYEAR, CACCOUNTCODE, CBRANCHCODE, NOPENING, CDEBITCREDIT)
                            VALUES (@p0, @p1, @p2, NULLIF(@p3, ''), @p4, @p5)", new object[] { CurModUser.FirmNumber, newYear, key[1], key[0],
                            Math.Abs(opening.Value), opening.Value > 0 ? "Debit" : "Credit" }).ExecuteNonQuery();
                        count++;
                    }
                    return string.Format("99Closing balances of {0} account(s) carried to {1}.", count, newYear);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23503" || ex.SqlState == "23502")
            {
                return string.Format("03Closing balances not carried: {0}", ex.Detail ?? ex.MessageText);
            }
        }
    }
}
