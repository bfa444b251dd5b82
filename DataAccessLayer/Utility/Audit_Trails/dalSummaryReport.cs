/*
 * Builds the client master change report from ClientMasterAudit. getClientInfo returns a "Summary"
 * table of changes and a "New" table of the fields those changes touched, both read on one
 * connection. getRowDetails returns the changed fields of one change, found by the time key that
 * the summary hands out. Both build their field rows through OldNewSql over the Columns list,
 * which sets which audited columns are shown, their labels and their order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.AuditTrail;
using Npgsql;

namespace DataAccessLayer.Utility.Audit_Trails
{
    public class dalSummaryReport : dalBase
    {
        public dalSummaryReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The audited client columns with their labels.
        /// </summary>
        private static readonly string[][] Columns =
        {
            new[] { "CCLIENTNAME", "Client Name" }, new[] { "CCLIENTADDRESS1", "Address 1" }, new[] { "CCLIENTADDRESS2", "Address 2" },
            new[] { "CCLIENTADDRESS3", "Address 3" }, new[] { "CCLIENTADDRESS4", "Address 4" }, new[] { "CCLIENTPINCODE", "Pin Code" },
            new[] { "CCLIENTTELEPHONENO", "Telephone No" }, new[] { "CCLIENTFAXNO", "Fax No" }, new[] { "CCLIENTMOBILENO", "Mobile No" },
            new[] { "CEMAILADDRESS", "E-mail" }, new[] { "CBRANCHCODE", "Branch" }, new[] { "CFAMILYCODE", "Family" },
            new[] { "CBANKACCOUNTNUMBER", "Bank Account No" }, new[] { "CBANKACCOUNTTYPEDESC", "Bank Account Type" }, new[] { "CBANKNAME", "Bank Name" },
            new[] { "CBANKADDRESS1", "Bank Address 1" }, new[] { "CBANKADDRESS2", "Bank Address 2" }, new[] { "CBANKADDRESS3", "Bank Address 3" },
            new[] { "CBANKADDRESS4", "Bank Address 4" }, new[] { "CBANKPINCODE", "Bank Pin Code" }, new[] { "CBANKMICRCODE", "MICR Code" },
            new[] { "CFORCORRADDRESS1", "Correspondence Address 1" }, new[] { "CFORCORRADDRESS2", "Correspondence Address 2" },
            new[] { "CFORCORRADDRESS3", "Correspondence Address 3" }, new[] { "CFORCORRADDRESS4", "Correspondence Address 4" },
            new[] { "CFORCORRPINCODE", "Correspondence Pin Code" }, new[] { "CFORCORRFLAG", "Foreign/Correspondence" },
            new[] { "CSECONDHOLDERNAME", "Second Holder Name" }, new[] { "CSHFATHERHUSBANDNAME", "Second Holder Father/Husband" },
            new[] { "CSHEMAIL", "Second Holder E-mail" }, new[] { "CSHSMSFLAG", "Second Holder SMS" },
            new[] { "CTHIRDHOLDERNAME", "Third Holder Name" }, new[] { "CTHFATHERHUSBANDNAME", "Third Holder Father/Husband" },
            new[] { "CTHEMAIL", "Third Holder E-mail" }, new[] { "CTHSMSFLAG", "Third Holder SMS" },
            new[] { "CNOMINEENAME", "Nominee Name" }, new[] { "CNOMINEEADDRESS1", "Nominee Address 1" }, new[] { "CNOMINEEADDRESS2", "Nominee Address 2" },
            new[] { "CNOMINEEADDRESS3", "Nominee Address 3" }, new[] { "CNOMINEEADDRESS4", "Nominee Address 4" }, new[] { "CNOMINEEPINCODE", "Nominee Pin Code" },
            new[] { "CNOMINEEMINOR", "Nominee Minor" }, new[] { "DNOMINEEMINORDOB", "Nominee Date of Birth" },
            new[] { "CGUARDIANNAME", "Guardian Name" }, new[] { "CGUARDIANADDRESS1", "Guardian Address 1" }, new[] { "CGUARDIANADDRESS2", "Guardian Address 2" },
            new[] { "CGUARDIANADDRESS3", "Guardian Address 3" }, new[] { "CGUARDIANADDRESS4", "Guardian Address 4" },
            new[] { "CGUARDIANPINCODE", "Guardian Pin Code" }, new[] { "DGUARDIANDOB", "Guardian Date of Birth" }
        };

        /// <summary>
        /// The key of a change sent back by the client (the time of the change, to the microsecond).
        /// </summary>
        private const string ChangeTime = "TO_CHAR(A.TMODIFIEDTIME, 'YYYY-MM-DD HH24:MI:SS.US')";

        /// <summary>
        /// Description, NewValue and OldValue of the columns given that changed in the audit rows A
        /// chosen by the filter, in the order of the changes.
        /// </summary>
        private static string OldNewSql(IEnumerable<string[]> vColumns, string vFilter)
        {
            // Each column becomes one VALUES tuple of (index, label, new, old). Names starting
            // with D are dates written DD/MM/YYYY, and the others are cast to text so every tuple
            // has the same types. CCLIENTNAME at index 0 gives (0, 'Client Name',
            // CAST(A.CCLIENTNAMENEW AS TEXT), CAST(A.CCLIENTNAMEOLD AS TEXT)), with the label
            // placed in the SQL as a literal.
            string values = string.Join(", ", vColumns.Select((c, i) => c[0].StartsWith("D")
                ? string.Format("({0}, '{1}', TO_CHAR(A.{2}NEW, 'DD/MM/YYYY'), TO_CHAR(A.{2}OLD, 'DD/MM/YYYY'))", i, c[1], c[0])
                : string.Format("({0}, '{1}', CAST(A.{2}NEW AS TEXT), CAST(A.{2}OLD AS TEXT))", i, c[1], c[0])));
            // The lateral join yields one row per column for each audit row. Only the pairs that
            // differ are kept, with two nulls counted as equal, ordered by change and then by the
            // column's place in the list.
            return string.Format(@"SELECT V.DESCRIPTION, V.NEWVALUE, V.OLDVALUE FROM ClientMasterAudit A
                CROSS JOIN LATERAL (VALUES {0}) V (NORDER, DESCRIPTION, NEWVALUE, OLDVALUE)
                WHERE {1} AND V.NEWVALUE IS DISTINCT FROM V.OLDVALUE ORDER BY A.TMODIFIEDTIME, A.NAUDITID, V.NORDER", values, vFilter);
        }

        /// <summary>
        /// The client's (blank: every client's) changes in the period, and (table "New") the fields
        /// they changed.
        /// </summary>
        public DataSet getClientInfo(modSummaryReportparam vmodSummaryReportparam)
        {
            // The same filter and values feed both queries, so the two tables cover the same audit
            // rows. A blank BOID makes the @p1 test true for every client.
            const string filter = "A.NFIRMNUMBER = @p0 AND (@p1 = '' OR A.CCLIENTBOID = @p1) AND A.DMODIFIEDDATE BETWEEN @p2 AND @p3";
            object[] values = { CurModUser.FirmNumber, (vmodSummaryReportparam.CCLIENTBOID ?? string.Empty).Trim(),
                vmodSummaryReportparam.DFROMDATE.Date, vmodSummaryReportparam.DTODATE.Date };
            DataSet ds = new DataSet();
            // One connection serves both reads, and GetDataTable is given no transaction.
            using (NpgsqlConnection connection = OpenConnection())
            {
                // The LEFT JOINs keep audit rows whose client or status has no master row, with
                // those columns left null. DMODIFIEDDATE here is the change time as text, the key
                // that getRowDetails takes back.
                ds.Tables.Add(GetDataTable(connection, null, "Summary", string.Format(@"SELECT A.CCLIENTBOID, C.CCLIENTNAME, C.CDPINTERNALREFERENCENO,
                        S.CDPSTATUSDESCRIPTION AS CCLIENTSTATUS, {0} AS DMODIFIEDDATE, A.CMODIFIEDBY
                    FROM ClientMasterAudit A LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = A.NFIRMNUMBER AND C.CCLIENTBOID = A.CCLIENTBOID
                        LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                    WHERE {1} ORDER BY A.TMODIFIEDTIME, A.NAUDITID", ChangeTime, filter), values));
                // This table carries only the description, new value and old value, in the same
                // change order as Summary.
                ds.Tables.Add(GetDataTable(connection, null, "New", OldNewSql(Columns, filter), values));
            }
            return ds;
        }

        /// <summary>
        /// The fields of one change of the client (its time as getClientInfo gives it) among the
        /// columns listed (comma separated; blank: all audited ones). Only the client master is
        /// audited: another table gives no rows.
        /// </summary>
        public DataTable getRowDetails(string ClientCode, string ModifiedDate, string TableName, string Columns)
        {
            // The list is split on commas, trimmed and upper-cased, with blanks dropped:
            // "cclientname, ,CBANKNAME" gives CCLIENTNAME and CBANKNAME.
            string[] asked = (Columns ?? string.Empty).Split(',').Select(c => c.Trim().ToUpper()).Where(c => c.Length > 0).ToArray();
            // The parameter Columns hides the static field, so the field is reached through the
            // class name. Names not in the list are ignored, and an empty list keeps all columns.
            var chosen = dalSummaryReport.Columns.Where(c => asked.Length == 0 || asked.Contains(c[0])).ToList();
            // A table other than ClientMaster, in any letter case, or a list made only of unknown
            // names returns an empty "New" table without running a query.
            if (!string.Equals((TableName ?? string.Empty).Trim(), "ClientMaster", StringComparison.OrdinalIgnoreCase) || chosen.Count == 0)
                return new DataTable("New");
            // ModifiedDate is compared as text with ChangeTime, so it must have that exact
            // microsecond format.
            return GetDataTable("New", OldNewSql(chosen, "A.NFIRMNUMBER = @p0 AND A.CCLIENTBOID = @p1 AND " + ChangeTime + " = @p2"),
                CurModUser.FirmNumber, ClientCode ?? string.Empty, ModifiedDate ?? string.Empty);
        }
    }
}
