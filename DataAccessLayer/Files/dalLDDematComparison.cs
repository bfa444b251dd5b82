/*
 * Builds a CSV that reconciles the firm's verified client instructions (status 'V') with the
 * DematTransfer rows of the LD firm named in CompanyParameter, which are read over a second
 * connection. Each DP line takes at most one LD row out of a shared pool. Pairs that agree in ISIN
 * and quantity are dropped, and every other DP line becomes a row. LD rows still in the pool are
 * written after them. Text, Date and Quantity format the cells, and Line lays out the fixed twelve
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Model.Files;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Files
{
    /// <summary>
    /// Compares the DP's verified delivery lines of an execution date with the stock LD received
    /// (DematTransfer of the company's LD firm, in the database of CLDCONNECTIONSTRING).
    /// </summary>
    public class dalLDDematComparison : dalBase
    {
        public dalLDDematComparison(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Writes Downloads\LdDematComparisonA.csv under the base directory, one line a slip line
        /// found on one side only or differing in ISIN or quantity (DP fields with the counter
        /// account, then LD fields, blank for the missing side but the slip number); its path. The
        /// lines pair as in the LD demat update.
        /// </summary>
        public string getLDDematComparisonDetails(modLDDematComparison param)
        {
            // A null parameter or date gives a null @p1, so both queries return every execution
            // date.
            DateTime? execDate = param == null ? null : param.DEXECDATE;
            DataTable dp = GetDataTable("ClientInstruction", @"SELECT X.DEXECUTIONDATE, CAST(X.NSERIALNO AS TEXT) AS CSLIPNO, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CSCRIPTNAME,
                    X.COTHERDPID AS DPID, X.COTHERCLIENTBOID AS BOID, X.NQUANTITY
                FROM ClientInstruction X LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.CSTATUS = 'V' AND (CAST(@p1 AS DATE) IS NULL OR X.DEXECUTIONDATE = @p1)
                ORDER BY X.DEXECUTIONDATE, X.NSERIALNO", CurModUser.FirmNumber, (object)execDate ?? DBNull.Value);
            // Stays an empty table with no columns when the user has no LD connection string, and
            // no LD query is run.
            DataTable ld = new DataTable("DematTransfer");
            if (!string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
            {
                // The trimmed LD firm number is what filters DematTransfer in the LD database.
                string ldFirm = Convert.ToString(ExecuteScalar("SELECT CLDFIRMNUMBER FROM CompanyParameter WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber)) ?? string.Empty;
                using (NpgsqlConnection connection = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
                {
                    connection.Open();
                    ld = GetDataTable(connection, null, "DematTransfer", @"SELECT EXECDATE, SLIPNO, ISINCODE, DPID, BOID, QUANTITY FROM DematTransfer
                        WHERE FIRMNUMBER = @p0 AND (CAST(@p1 AS DATE) IS NULL OR EXECDATE = @p1) ORDER BY EXECDATE, SLIPNO", ldFirm.Trim(), (object)execDate ?? DBNull.Value);
                }
            }

            List<string> lines = new List<string>();
            // Working pool of LD rows: a paired row is removed, so it cannot pair with a second DP
            // line, and what remains is reported as LD-only.
            List<DataRow> unmatched = ld.Rows.Cast<DataRow>().ToList();
            foreach (DataRow d in dp.Rows)
            {
                // l is null when no LD row pairs with this DP line.
                DataRow l = DataAccessLayer.Utility.Ld_Demat.dalLdDematUpdate.Pair(unmatched, d["CSLIPNO"], d["CISINCODE"]);
                if (l != null)
                    unmatched.Remove(l);
                // ISIN is compared after trimming. For example, DP slip 12 with quantity 100 and
                // LD slip 12 with quantity 100 gives no row, but an LD quantity of 90 gives a row
                // showing both sides.
                if (l != null && Text(l["ISINCODE"]) == Text(d["CISINCODE"]) && Convert.ToDecimal(l["QUANTITY"]) == Convert.ToDecimal(d["NQUANTITY"]))
                    continue;
                lines.Add(Line(d, l));
            }
            // LD-only rows follow all DP rows, keeping the LD query order of EXECDATE and SLIPNO.
            lines.AddRange(unmatched.Select(l => Line(null, l)));

            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "LdDematComparisonA.csv");
            // No header is written, and the lines are joined without a trailing newline. An empty
            // result writes an empty file. Every call overwrites the same file.
            File.WriteAllText(path, string.Join(Environment.NewLine, lines));
            return path;
        }

        private static string Text(object value)
        {
            return Convert.ToString(value).Trim();
        }

        private static string Date(object value)
        {
            // DBNull and any other non-DateTime value give an empty cell.
            return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : string.Empty;
        }

        private static string Quantity(object value)
        {
            // For example, 100.500 gives "100.5" and 1.23456 gives "1.235"; the invariant culture
            // always uses a dot as the decimal separator.
            return value == null || value == DBNull.Value ? string.Empty : Convert.ToDecimal(value).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string Line(DataRow d, DataRow l)
        {
            // At least one row must be non-null. The columns are seven DP cells (date, slip, ISIN,
            // scrip name, DPID, BOID, quantity) followed by five LD cells (date, ISIN, DPID, BOID,
            // quantity). The slip comes from LD when DP is missing, and commas are replaced only
            // in the scrip name.
            return string.Join(",",
                d == null ? string.Empty : Date(d["DEXECUTIONDATE"]), d == null ? Text(l["SLIPNO"]) : Text(d["CSLIPNO"]), d == null ? string.Empty : Text(d["CISINCODE"]),
                d == null ? string.Empty : Text(d["CSCRIPTNAME"]).Replace(",", " "), d == null ? string.Empty : Text(d["DPID"]), d == null ? string.Empty : Text(d["BOID"]),
                d == null ? string.Empty : Quantity(d["NQUANTITY"]),
                l == null ? string.Empty : Date(l["EXECDATE"]), l == null ? string.Empty : Text(l["ISINCODE"]), l == null ? string.Empty : Text(l["DPID"]),
                l == null ? string.Empty : Text(l["BOID"]), l == null ? string.Empty : Quantity(l["QUANTITY"]));
        }
    }
}
