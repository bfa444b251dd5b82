using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.Ld_Demat;
using Npgsql;

namespace DataAccessLayer.Utility.Ld_Demat
{
    /// <summary>
    /// The DP's executed delivery instructions to another account against the stock LD records as
    /// received (LD DematTransfer), paired by slip number (and ISIN where the slip has several). A pair that differs in date, ISIN,
    /// account or quantity is corrected in LD from the DP; an LD row whose slip the DP does not
    /// have in the dates is deleted.
    /// </summary>
    public class dalLdDematUpdate : dalBase
    {
        public dalLdDematUpdate(modUsers oUser) : base(oUser) { }

        private const string Columns = @"SELECT X.DEXECUTIONDATE, X.NSERIALNO, X.CISINCODE, COALESCE(I.CISINSHORTNAME, '') AS CISINSHORTNAME,
                X.COTHERDPID AS CCOUNTERDPID, X.COTHERCLIENTBOID AS CCOUNTERBOID, X.NQUANTITY,
                CAST(NULL AS DATE) AS TRANSFERDATE, CAST(NULL AS TEXT) AS ISINCODE, CAST(NULL AS TEXT) AS DPID, CAST(NULL AS TEXT) AS DPCODE, CAST(NULL AS NUMERIC) AS GIVQTY
            FROM ClientInstruction X LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE";

        private static string Text(object value)
        {
            return Convert.ToString(value).Trim();
        }

        /// <summary>
        /// The LD rows of the firm in the dates, by slip number, or null without an LD connection.
        /// </summary>
        private DataTable LDTransfers(LdDematUpdateparam vLdDematUpdateparam, string[] slips)
        {
            if (string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
                return null;
            using (NpgsqlConnection connection = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
            {
                connection.Open();
                return GetDataTable(connection, null, "DematTransfer", @"SELECT EXECDATE, TRIM(SLIPNO) AS SLIPNO, ISINCODE, DPID, BOID, QUANTITY FROM DematTransfer
                    WHERE FIRMNUMBER = @p0 AND (EXECDATE BETWEEN @p1 AND @p2 OR TRIM(SLIPNO) = ANY(@p3)) ORDER BY EXECDATE, SLIPNO",
                    (vLdDematUpdateparam.CLDFIRMNUMBER ?? string.Empty).Trim(), vLdDematUpdateparam.DFROMDATE.Date, vLdDematUpdateparam.DTODATE.Date, slips);
            }
        }

        /// <summary>
        /// The DP lines executed in the dates whose LD row differs, with that row.
        /// </summary>
        public DataTable getLdDematUpdate(LdDematUpdateparam vLdDematUpdateparam)
        {
            DataTable dt = GetDataTable("ClientInstruction", Columns + @" WHERE X.NFIRMNUMBER = @p0 AND X.DEXECUTIONDATE BETWEEN @p1 AND @p2
                AND COALESCE(X.COTHERCLIENTBOID, '') <> '' ORDER BY X.DEXECUTIONDATE, X.NSERIALNO", CurModUser.FirmNumber, vLdDematUpdateparam.DFROMDATE.Date, vLdDematUpdateparam.DTODATE.Date);
            DataTable ld = LDTransfers(vLdDematUpdateparam, dt.Rows.Cast<DataRow>().Select(r => Text(r["NSERIALNO"])).ToArray());
            foreach (DataRow row in dt.Rows.Cast<DataRow>().ToList())
            {
                DataRow transfer = ld == null ? null : Pair(ld.Rows.Cast<DataRow>(), row["NSERIALNO"], row["CISINCODE"]);
                if (transfer == null || Differs(row, transfer) == false)
                {
                    dt.Rows.Remove(row);
                    continue;
                }
                row["TRANSFERDATE"] = transfer["EXECDATE"];
                row["ISINCODE"] = Text(transfer["ISINCODE"]);
                row["DPID"] = Text(transfer["DPID"]);
                row["DPCODE"] = Text(transfer["BOID"]);
                row["GIVQTY"] = transfer["QUANTITY"];
            }
            return dt;
        }

        /// <summary>
        /// The LD row of a DP line: of the rows of its slip number, the one of its ISIN, else the first.
        /// </summary>
        internal static DataRow Pair(IEnumerable<DataRow> ld, object vSlipNo, object vISINCode)
        {
            List<DataRow> slip = ld.Where(t => Text(t["SLIPNO"]) == Text(vSlipNo)).ToList();
            return slip.FirstOrDefault(t => Text(t["ISINCODE"]) == Text(vISINCode)) ?? slip.FirstOrDefault();
        }

        private static bool Differs(DataRow dp, DataRow ld)
        {
            return Convert.ToDateTime(dp["DEXECUTIONDATE"]) != Convert.ToDateTime(ld["EXECDATE"]) || Text(dp["CISINCODE"]) != Text(ld["ISINCODE"])
                || Text(dp["CCOUNTERDPID"]) != Text(ld["DPID"]) || Text(dp["CCOUNTERBOID"]) != Text(ld["BOID"])
                || Convert.ToDecimal(dp["NQUANTITY"]) != Convert.ToDecimal(ld["QUANTITY"]);
        }

        /// <summary>
        /// The slip numbers of the DP lines executed in the dates.
        /// </summary>
        private string[] DPSlips(LdDematUpdateparam vLdDematUpdateparam)
        {
            return GetDataTable("ClientInstruction", @"SELECT DISTINCT CAST(NSERIALNO AS TEXT) AS NSERIALNO FROM ClientInstruction
                WHERE NFIRMNUMBER = @p0 AND DEXECUTIONDATE BETWEEN @p1 AND @p2 AND COALESCE(COTHERCLIENTBOID, '') <> ''",
                CurModUser.FirmNumber, vLdDematUpdateparam.DFROMDATE.Date, vLdDematUpdateparam.DTODATE.Date).Rows.Cast<DataRow>().Select(r => Text(r["NSERIALNO"])).ToArray();
        }

        private const string Orphans = "FROM DematTransfer WHERE FIRMNUMBER = @p0 AND EXECDATE BETWEEN @p1 AND @p2 AND NOT TRIM(SLIPNO) = ANY(@p3)";

        /// <summary>
        /// The LD rows in the dates whose slip the DP has no line for in the dates; the DP columns
        /// stay empty.
        /// </summary>
        public DataTable getLdDematDelete(LdDematUpdateparam vLdDematUpdateparam)
        {
            DataTable dt = GetDataTable("ClientInstruction", Columns + " WHERE FALSE");
            if (string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
                return dt;
            DataTable ld;
            using (NpgsqlConnection connection = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
            {
                connection.Open();
                ld = GetDataTable(connection, null, "DematTransfer", "SELECT EXECDATE, ISINCODE, DPID, BOID, QUANTITY " + Orphans + " ORDER BY EXECDATE, SLIPNO",
                    (vLdDematUpdateparam.CLDFIRMNUMBER ?? string.Empty).Trim(), vLdDematUpdateparam.DFROMDATE.Date, vLdDematUpdateparam.DTODATE.Date, DPSlips(vLdDematUpdateparam));
            }
            foreach (DataRow transfer in ld.Rows)
            {
                DataRow row = dt.NewRow();
                row["TRANSFERDATE"] = transfer["EXECDATE"];
                row["ISINCODE"] = Text(transfer["ISINCODE"]);
                row["DPID"] = Text(transfer["DPID"]);
                row["DPCODE"] = Text(transfer["BOID"]);
                row["GIVQTY"] = transfer["QUANTITY"];
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// Corrects every LD row of getLdDematUpdate from its DP line.
        /// </summary>
        public string SetLDDematProcedure(LdDematUpdateparam vLdDematUpdateparam)
        {
            if (string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
                return "01The LD connection is not set.";
            DataTable pairs = getLdDematUpdate(vLdDematUpdateparam);
            if (pairs.Rows.Count == 0)
                return "02No LD demat posting to update.";
            using (NpgsqlConnection connection = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
            {
                connection.Open();
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    foreach (DataRow row in pairs.Rows)
                        ExecuteNonQuery(connection, transaction, @"UPDATE DematTransfer SET EXECDATE = @p2, ISINCODE = @p3, DPID = @p4, BOID = @p5, QUANTITY = @p6
                            WHERE FIRMNUMBER = @p0 AND TRIM(SLIPNO) = @p1 AND ISINCODE = @p7", (vLdDematUpdateparam.CLDFIRMNUMBER ?? string.Empty).Trim(), Text(row["NSERIALNO"]),
                            row["DEXECUTIONDATE"], Text(row["CISINCODE"]), Text(row["CCOUNTERDPID"]), Text(row["CCOUNTERBOID"]), row["NQUANTITY"], row["ISINCODE"]);
                    transaction.Commit();
                    return string.Format("99{0} LD demat posting(s) updated.", pairs.Rows.Count);
                }
            }
        }

        /// <summary>
        /// Deletes every LD row of getLdDematDelete.
        /// </summary>
        public string SetLDDematDeleteProcedure(LdDematUpdateparam vLdDematUpdateparam)
        {
            if (string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
                return "01The LD connection is not set.";
            using (NpgsqlConnection connection = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
            {
                connection.Open();
                int count = ExecuteNonQuery(connection, null, "DELETE " + Orphans, (vLdDematUpdateparam.CLDFIRMNUMBER ?? string.Empty).Trim(),
                    vLdDematUpdateparam.DFROMDATE.Date, vLdDematUpdateparam.DTODATE.Date, DPSlips(vLdDematUpdateparam));
                return count == 0 ? "02No LD demat posting to delete." : string.Format("99{0} LD demat posting(s) deleted.", count);
            }
        }
    }
}
