/*
 * Reads and saves branchwise opening balances of ledger accounts for the user's firm and financial
 * year. getOpeningBalanceDetails shows every account against one branch with whatever balance is
 * stored. saveOpeningDetails upserts or deletes the edited rows in one transaction and reads the
 * saved rows back inside it. For an import in a format other than "New", that read-back becomes a
 * colon-separated file, and the old file is removed before anything else happens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Model.Masters;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    public class dalOpeningBalance : dalBase
    {
        public dalOpeningBalance(modUsers oUser) : base(oUser) { }

        private const string OutputFileName = "OpeningBalance.csv";

        /// <summary>
        /// Every ledger account with its opening balance in the branch this financial year; no rows
        /// for an unknown branch.
        /// </summary>
        public DataTable getOpeningBalanceDetails(modBranchwiseOpeningBalance modParam)
        {
            // The cross join pairs each of the firm's accounts with the one requested branch, and
            // the left join keeps accounts with no stored balance, whose NOPENING, CDEBITCREDIT
            // and NSERVICETAX come back null; a null branch code is sent as an empty string.
            return GetDataTable("OpeningBalance", @"SELECT A.CACCOUNTCODE, A.CACCOUNTNAME, O.NOPENING, O.CDEBITCREDIT, B.CBRANCHCODE, O.NSERVICETAX
                FROM BranchMaster B CROSS JOIN AccountMaster A
                LEFT JOIN OpeningBalance O ON O.NFIRMNUMBER = A.NFIRMNUMBER AND O.CFINANCIALYEAR = @p2 AND O.CACCOUNTCODE = A.CACCOUNTCODE AND O.CBRANCHCODE = B.CBRANCHCODE
                WHERE B.CBRANCHCODE = @p0 AND A.NFIRMNUMBER = @p1 ORDER BY A.CACCOUNTCODE",
                modParam.CBRANCHCODE ?? string.Empty, CurModUser.FirmNumber, CurModUser.FinancialYear);
        }

        /// <summary>
        /// Saves the balances of the list (a row without its branch takes the parameter's) in one
        /// transaction; a row with no amount and no service tax is removed. An import (COPTION "I")
        /// in a format other than "New" writes the saved rows to OpeningBalance.csv in the user's
        /// output folder as code:name:amount:Debit/Credit:branch:service tax lines.
        /// </summary>
        public string saveOpeningDetails(modBranchwiseOpeningBalance modParam, List<modBranchwiseOpeningBalance> mlist)
        {
            bool writeFile = modParam.COPTION == "I" && modParam.CFORMAT != "New";
            string fileName = writeFile ? Path.Combine(CurModUser.COUTPUTFOLDERPATH, OutputFileName) : null;
            // The old file is removed before the empty-list check, so an import with nothing to
            // save still leaves no file behind.
            if (writeFile && File.Exists(fileName))
                File.Delete(fileName);
            if (mlist == null || mlist.Count == 0)
                return "02No opening balances to save.";
            try
            {
                DataTable saved = InTransaction((connection, transaction) =>
                {
                    List<string> keys = new List<string>();
                    foreach (modBranchwiseOpeningBalance row in mlist)
                    {
                        // A blank row branch falls back to the parameter's branch untrimmed, while
                        // a given one is trimmed; a null account code becomes empty.
                        string branch = string.IsNullOrWhiteSpace(row.CBRANCHCODE) ? modParam.CBRANCHCODE : row.CBRANCHCODE.Trim();
                        string account = (row.CACCOUNTCODE ?? string.Empty).Trim();
                        // Null counts as zero here, so a row whose amount and tax are both null or
                        // zero deletes any stored balance for its key and is left out of the keys
                        // read back.
                        if (row.NOPENING.GetValueOrDefault() == 0 && row.NSERVICETAX.GetValueOrDefault() == 0)
                        {
                            Command(connection, transaction, @"DELETE FROM OpeningBalance WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CACCOUNTCODE = @p2
                                AND CBRANCHCODE = @p3", new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear, account, branch }).ExecuteNonQuery();
                            continue;
                        }
                        // The upsert needs a unique key over firm, year, account and branch.
                        // Amounts are rounded to two places with .NET's default banker's rounding
                        // (12.345 becomes 12.34), and any side other than exactly "Credit", null
                        // included, is stored as "Debit".
                        Command(connection, transaction, @"INSERT INTO OpeningBalance (NFIRMNUMBER, CFINANCIALYEAR, CACCOUNTCODE, CBRANCHCODE, NOPENING, CDEBITCREDIT, NSERVICETAX)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)
                            ON CONFLICT (NFIRMNUMBER, CFINANCIALYEAR, CACCOUNTCODE, CBRANCHCODE) DO UPDATE SET NOPENING = @p4, CDEBITCREDIT = @p5, NSERVICETAX = @p6",
                            new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear, account, branch,
                                row.NOPENING.HasValue ? (object)Math.Round((decimal)row.NOPENING.Value, 2) : null,
                                row.CDEBITCREDIT == "Credit" ? "Credit" : "Debit",
                                row.NSERVICETAX.HasValue ? (object)Math.Round((decimal)row.NSERVICETAX.Value, 2) : null }).ExecuteNonQuery();
                        // A tab joins account and branch to match the SQL concatenation below,
                        // e.g. account A100 in branch B1 gives "A100\tB1".
                        keys.Add(account + "\t" + branch);
                    }
                    // Read inside the same transaction so the rows just written are visible; a
                    // saved row whose account has no AccountMaster entry drops out through the
                    // inner join.
                    return GetDataTable(connection, transaction, "OpeningBalance", @"SELECT O.CACCOUNTCODE, A.CACCOUNTNAME, O.NOPENING, O.CDEBITCREDIT, O.CBRANCHCODE, O.NSERVICETAX
                        FROM OpeningBalance O JOIN AccountMaster A ON A.CACCOUNTCODE = O.CACCOUNTCODE
                        WHERE O.NFIRMNUMBER = @p0 AND O.CFINANCIALYEAR = @p1 AND O.CACCOUNTCODE || E'\t' || O.CBRANCHCODE = ANY(@p2)
                        ORDER BY O.CBRANCHCODE, O.CACCOUNTCODE", CurModUser.FirmNumber, CurModUser.FinancialYear, keys.ToArray());
                });
                if (writeFile)
                {
                    StringBuilder lines = new StringBuilder();
                    foreach (DataRow dr in saved.Rows)
                        lines.Append(string.Join(":", dr["CACCOUNTCODE"], Convert.ToString(dr["CACCOUNTNAME"]).Replace(":", " "), dr["NOPENING"], dr["CDEBITCREDIT"], dr["CBRANCHCODE"], dr["NSERVICETAX"]))
                            .Append(Environment.NewLine);
                    File.WriteAllText(fileName, lines.ToString());
                }
                // The count is the size of the submitted list, deleted rows included.
                return string.Format("99{0} opening balance(s) saved successfully.", mlist.Count);
            }
            catch (PostgresException ex) when (ex.SqlState == "23503" || ex.SqlState == "23502" || ex.SqlState == "22003")
            {
                // Only foreign-key (23503), not-null (23502) and numeric-overflow (22003) errors
                // become a "03" message; other errors propagate. Because the file is written only
                // after the transaction returns, a failed save writes no file.
                return string.Format("03Opening balances not saved: {0}", ex.Detail ?? ex.MessageText);
            }
        }
    }
}
