/*
 * Builds the export lists and export files for a DP's pending work from shared SQL fragments.
 * These are the instruction query plus a per-type filter and the not-yet-exported condition, a
 * separate freeze query, and one query for each of the demat, remat and pledge request tables.
 * Each export that marks rows does its work inside one InTransaction call: it selects the rows,
 * writes them to a file, takes the next batch number under a table lock, stamps that number on the
 * selected rows and adds an ImpExpLog row. The stamping and the log therefore commit or roll back
 * together. Most results are strings whose first two characters are a code: "99" on success, "01"
 * or "02" with a message otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Model.Files;
using Model.Settings;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Files
{
    /// <summary>
    /// The export screens. A verified line not yet exported (NBATCHNO null) is new; an export
    /// writes the lines to a file (header "01|DPID|date|count", a "02|..." line each) in the
    /// user's output folder, gives them the next batch number and logs the run in ImpExpLog, in
    /// one transaction. An exported line still verified waits for the depository's response.
    /// </summary>
    public class dalExport : dalBase
    {
        /// <summary>
        /// The user supplies the firm number, DP id, login name and output folder that every query
        /// and file here uses.
        /// </summary>
        public dalExport(modUsers oUser) : base(oUser) { }

        // Every column the instruction lists read, on ClientInstruction X: @p0 firm.
        private const string InstructionSql = @"SELECT CAST(X.NSERIALNO AS TEXT) AS NSERIALNO, X.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME,
                X.DEXECUTIONDATE, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, X.NQUANTITY, COALESCE(M.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC,
                X.CSETTLEMENTNO, 'Y' AS VERIFY, 'Y' AS CVERIFY, 'N' AS ""'N'"", X.CMAKER, X.CCHECKER, X.NTRANSACTION, X.NSUBTRANSACTION, X.CTARGETCLIENTID,
                X.CFROMMARKETCODE, X.CFROMSETTLEMENTNO, X.CTOSETTLEMENTNO, X.CINSTRUCTIONREFERENCENO, X.CPOOLACCOUNTNO, X.CCMID, X.COTHERCMBPID,
                X.COTHERMARKETCODE, X.COTHERSETTLEMENTNO, X.COTHERDPID, X.COTHERCLIENTBOID, COALESCE(R.CREASONDESCRIPTION, '') AS CREASONDESCRIPTION,
                X.CDEMISEINDICATORFLAG, X.CACCOUNTCLOSUREFLAG, CASE WHEN X.CRECHECKER IS NULL THEN 'N' ELSE 'Y' END AS CREVERIFY, X.NFILETYPE, X.CSLIPBOOKTAG
            FROM ClientInstruction X
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            LEFT JOIN MarketTypeMaster M ON M.CCCID = X.CCCID AND M.CMARKETCODE = X.CMARKETCODE
            LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'T' AND R.NFILETYPE = X.NFILETYPE AND R.NREASONCODE = X.NTRANSFERREASONCODE
            WHERE X.NFIRMNUMBER = @p0 AND X.CSTATUS = 'V' AND ";

        // A verified line waiting for its second checker is not exported yet.
        private static readonly string NewLine = " AND X.NBATCHNO IS NULL AND NOT COALESCE(TRUE" + dalReVerifyInstruction.HighValue("X.NQUANTITY", "X.NFILETYPE") + ", FALSE)";

        /// <summary>
        /// Maps an instruction type to the WHERE condition on ClientInstruction X. The condition is
        /// appended directly after the trailing "AND " of InstructionSql, so it must be a complete
        /// boolean expression.
        /// </summary>
        private static string TypeFilter(InstructionType vType)
        {
            switch (vType)
            {
                case InstructionType.PayIn:
                    return "X.CSLIPBOOKTAG = 'S'";
                case InstructionType.PayOut:
                    return "X.CSLIPBOOKTAG = 'T'";
                // A closure transfer needs both the L or LN slip tag and reason code 9.
                case InstructionType.CloserTransfer:
                    return "X.CSLIPBOOKTAG IN ('L', 'LN') AND X.NTRANSFERREASONCODE = 9";
                case InstructionType.InterSettlement:
                    return "X.CSLIPBOOKTAG = 'SS'";
                case InstructionType.InterDepository:
                    return "X.NFILETYPE = 925";
                // All three pool movements share one slip tag, so any of them lists every ST line.
                case InstructionType.SettlementToPool:
                case InstructionType.PoolToSettlement:
                case InstructionType.PoolToPool:
                    return "X.CSLIPBOOKTAG = 'ST'";
                // Account closure and transmission both have file type 940. They differ only in
                // whether the demise indicator is blank after trimming: a NULL or all-space flag
                // means closure, and any non-blank flag means transmission.
                case InstructionType.AccountClosure:
                    return "X.NFILETYPE = 940 AND TRIM(COALESCE(X.CDEMISEINDICATORFLAG, '')) = ''";
                case InstructionType.Transmission:
                    return "X.NFILETYPE = 940 AND TRIM(COALESCE(X.CDEMISEINDICATORFLAG, '')) <> ''";
                // Unlisted types, Freeze and UnFreeze among them, get FALSE. The query then
                // returns no rows instead of every line.
                default:
                    return "FALSE";
            }
        }

        /// <summary>
        /// Freeze and unfreeze lines live in FreezeUnfreeze, not ClientInstruction. The list and
        /// export methods check this first to pick the query, the table and the column alias.
        /// </summary>
        private static bool IsFreeze(InstructionType vType)
        {
            return vType == InstructionType.Freeze || vType == InstructionType.UnFreeze;
        }

        private static string FreezeSql(InstructionType vType)
        {
            // Adds F.NSUBTRANSACTION to the dalFreezeUnFreezeInst column list because
            // ExportInstruction reads it for the ordering and for the NBATCHNO update. The flag is
            // F for Freeze and U for UnFreeze, and it is built from the enum, not from caller
            // text.
            return DataAccessLayer.Transactions.dalFreezeUnFreezeInst.Columns.Replace("SELECT ", "SELECT F.NSUBTRANSACTION, ")
                + " WHERE F.NFIRMNUMBER = @p0 AND F.CSTATUSFLAG = 'V' AND F.CFREEZEFLAG = '" + (vType == InstructionType.Freeze ? "F" : "U") + "'";
        }

        /// <summary>
        /// Uses the same filters and order as ExportInstruction with no transactions chosen. The
        /// screen therefore lists exactly what that export would write.
        /// </summary>
        public DataTable getInstructionList(ParametersExportInstruction exportInstruction)
        {
            if (IsFreeze(exportInstruction.instructionType))
                return GetDataTable("FreezeUnfreeze", FreezeSql(exportInstruction.instructionType) + " AND F.NBATCHNO IS NULL ORDER BY F.NTRANSACTION", CurModUser.FirmNumber);
            return GetDataTable("ClientInstruction", InstructionSql + TypeFilter(exportInstruction.instructionType) + NewLine
                + " ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber);
        }

        /// <summary>
        /// Drops the NewLine condition and keeps only lines that have a batch number. An exported
        /// line stays in this list for as long as its status is still V.
        /// </summary>
        public DataTable getPendingInstructionList(ParametersExportInstruction exportInstruction)
        {
            if (IsFreeze(exportInstruction.instructionType))
                return GetDataTable("FreezeUnfreeze", FreezeSql(exportInstruction.instructionType) + " AND F.NBATCHNO IS NOT NULL ORDER BY F.NTRANSACTION", CurModUser.FirmNumber);
            return GetDataTable("ClientInstruction", InstructionSql + TypeFilter(exportInstruction.instructionType)
                + " AND X.NBATCHNO IS NOT NULL ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber);
        }

        public DataTable chkSpeedEFormat()
        {
            // COALESCE turns NULL settings into 0. The result has one row for the firm, or no row
            // when the firm has no CompanyParameter record.
            return GetDataTable("CompanyParameter", "SELECT COALESCE(NINTERNETTRNID, 0) AS NINTERNETTRNID, COALESCE(NINTERNETINSTID, 0) AS NINTERNETINSTID FROM CompanyParameter WHERE NFIRMNUMBER = @p0",
                CurModUser.FirmNumber);
        }

        /// <summary>
        /// Writes the new instructions of the type (only the listed transactions when given).
        /// </summary>
        public string ExportInstruction(TempExportInstruction exportInstruction)
        {
            // A null transaction list becomes an empty array, which the query below reads as every
            // new line of the type.
            long[] lines = (exportInstruction.Transactions ?? new List<long>()).ToArray();
            InstructionType type = exportInstruction.instructionType;
            return InTransaction((connection, transaction) =>
            {
                // The table and the alias must match the chosen query, because the transaction
                // filter, the ORDER BY and the UPDATE below all depend on them.
                string table = IsFreeze(type) ? "FreezeUnfreeze" : "ClientInstruction";
                string alias = IsFreeze(type) ? "F" : "X";
                // Reads inside the transaction, so the rows written are the same rows that are
                // stamped later. The long array @p1 feeds both CARDINALITY and ANY. For example,
                // Transactions {15, 16} selects only new lines with NTRANSACTION 15 or 16,
                // including all of their sub-lines.
                DataTable dt = GetDataTable(connection, transaction, table, (IsFreeze(type) ? FreezeSql(type) + " AND F.NBATCHNO IS NULL" : InstructionSql + TypeFilter(type) + NewLine)
                    + " AND (CARDINALITY(@p1) = 0 OR " + alias + ".NTRANSACTION = ANY(@p1)) ORDER BY " + alias + ".NTRANSACTION, " + alias + ".NSUBTRANSACTION",
                    CurModUser.FirmNumber, lines);
                // When nothing matches, no file is written, no batch is taken and nothing is
                // logged.
                if (dt.Rows.Count == 0)
                    return "01No instruction found for export.";
                // These arrays fix the field order of each 02 line. Every name must be a column of
                // the selected query, or the row lookup in Lines throws.
                string[] columns = IsFreeze(type)
                    ? new[] { "CFREEZEREFERENCENO", "FREEZEDESC", "CCLIENTBOID", "CISINCODE", "NQUANTITY", "NREASONCODE", "NFREEZEUNFREEZELEVEL", "DEXECUTIONDATE", "CREMARKS" }
                    : new[] { "NSERIALNO", "CCLIENTBOID", "CISINCODE", "NQUANTITY", "DEXECUTIONDATE", "CSETTLEMENTNO", "CTARGETCLIENTID", "COTHERDPID", "COTHERCLIENTBOID",
                        "CFROMMARKETCODE", "CFROMSETTLEMENTNO", "CTOSETTLEMENTNO", "CPOOLACCOUNTNO", "CCMID", "COTHERMARKETCODE", "COTHERSETTLEMENTNO", "CDEMISEINDICATORFLAG", "CACCOUNTCLOSUREFLAG" };
                // For example, a PayIn export by DP id D1 at 14:05:09 gives
                // "PayIn_D1_<yyyyMMdd>140509.txt" in the output folder.
                string file = string.Format("{0}_{1}_{2:yyyyMMddHHmmss}.txt", type, CurModUser.DPID, DateTime.Now);
                // The table lock that NextBatch takes is held until this transaction ends. A
                // second export of the same table waits instead of getting the same number.
                int batch = NextBatch(connection, transaction, table);
                string path = WriteFile(file, dt, columns);
                // Stamps the batch on exactly the (transaction, sub-transaction) pairs just
                // written. UNNEST pairs the two equal-length arrays position by position, so rows
                // (15,1), (15,2), (16,1) become {15,15,16} and {1,2,1}. Lines added after the
                // select stay new.
                ExecuteNonQuery(connection, transaction, "UPDATE " + table + " SET NBATCHNO = @p1 WHERE NFIRMNUMBER = @p0 AND (NTRANSACTION, NSUBTRANSACTION) IN (SELECT * FROM UNNEST(@p2, @p3))",
                    CurModUser.FirmNumber, batch, dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["NTRANSACTION"])).ToArray(),
                    dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["NSUBTRANSACTION"])).ToArray());
                // The log entry and the stamping share the transaction, so a failure in either one
                // undoes both.
                LogExport(connection, transaction, type.ToString(), file, dt.Rows.Count, batch);
                // "99" is followed by the full path that WriteFile returned.
                return "99" + path;
            });
        }

        /// <summary>
        /// Lists the distinct makers whose verified work still waits for export, for filtering by
        /// maker. The status column is CSTATUSFLAG in the demat and remat tables and CSTATUS in the
        /// pledge and instruction tables.
        /// </summary>
        public DataTable getMaker(InstructionType instructionType)
        {
            switch (instructionType)
            {
                case InstructionType.DeMat:
                case InstructionType.DematRequest:
                    return GetDataTable("DematRequest", "SELECT DISTINCT CMAKER AS MAKER FROM DematRequest WHERE NFIRMNUMBER = @p0 AND CSTATUSFLAG = 'V' AND NBATCHNO IS NULL ORDER BY 1", CurModUser.FirmNumber);
                case InstructionType.Remat:
                case InstructionType.RematRequest:
                    return GetDataTable("RematRequest", "SELECT DISTINCT CMAKER AS MAKER FROM RematRequest WHERE NFIRMNUMBER = @p0 AND CSTATUSFLAG = 'V' AND NBATCHNO IS NULL ORDER BY 1", CurModUser.FirmNumber);
                case InstructionType.Pledge:
                    return GetDataTable("PledgeInstruction", "SELECT DISTINCT CMAKER AS MAKER FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND CSTATUS = 'V' AND NBATCHNO IS NULL ORDER BY 1", CurModUser.FirmNumber);
                default:
                    // Every other type, Freeze included, goes through TypeFilter and NewLine, so a
                    // type that TypeFilter does not list gets an empty list.
                    return GetDataTable("ClientInstruction", "SELECT DISTINCT X.CMAKER AS MAKER FROM ClientInstruction X WHERE X.NFIRMNUMBER = @p0 AND X.CSTATUS = 'V' AND "
                        + TypeFilter(instructionType) + NewLine + " ORDER BY 1", CurModUser.FirmNumber);
            }
        }

        // Verified demat, remat and pledge records not yet exported: @p0 firm, @p1 maker (all when
        // blank), @p2 transactions (all when empty).
        private static string RecordsSql(modTypes.ImportTypes vType)
        {
            // {0} is the column that holds the client's BOID and {1} is the status column, because
            // pledge rows call them CPLEDGORBOID and CSTATUS. A blank maker or an empty
            // transaction array switches that filter off, and UPPER makes the maker match ignore
            // case.
            const string holders = @" LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.{0}
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE WHERE X.NFIRMNUMBER = @p0 AND X.{1} = 'V' AND X.NBATCHNO IS NULL
                AND (COALESCE(@p1, '') = '' OR UPPER(X.CMAKER) = UPPER(@p1)) AND (CARDINALITY(@p2) = 0 OR X.NTRANSACTION = ANY(@p2))";
            switch (vType)
            {
                case modTypes.ImportTypes.Demat:
                    // The LATERAL subquery folds the certificates into one row per request, using
                    // the lowest start number, the highest end number and the lowest folio. A
                    // request with several certificates therefore exports one line, and ON TRUE
                    // keeps requests that have no certificate, with NULLs in those columns.
                    return @"SELECT X.DENTRYDATE, X.CDRNNUMBER, X.CDRFNUMBER, X.CCLIENTBOID, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, TRIM_SCALE(X.NTOTALQUANTITY) AS NQUANTITY,
                        X.DDISPATCHDATE, D.NSTARTDISTINCTIVENO, D.NENDDISTINCTIVENO, D.CFOLIONUMBER, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, X.NTRANSACTION, 0 AS NSUBTRANSACTION,
                        'N' AS ""'N'"", C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, X.CMAKER
                    FROM DematRequest X LEFT JOIN LATERAL (SELECT MIN(NSTARTDISTINCTIVENO) AS NSTARTDISTINCTIVENO, MAX(NENDDISTINCTIVENO) AS NENDDISTINCTIVENO,
                        MIN(CFOLIONUMBER) AS CFOLIONUMBER FROM DematCertificate WHERE NTRANSACTION = X.NTRANSACTION) D ON TRUE" + string.Format(holders, "CCLIENTBOID", "CSTATUSFLAG");
                case modTypes.ImportTypes.Remat:
                // Both remat import types read the same RematRequest query.
                case modTypes.ImportTypes.RematVersion11:
                    return @"SELECT X.DENTRYDATE, X.NRRNNUMBER, X.CRRFNUMBER, X.CCLIENTBOID, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, X.NTYPEOFSECURITIES,
                        TRIM_SCALE(X.NTOTALQUANTITY) AS NQUANTITY, X.CTYPEOFLOT, X.NTRANSACTION, 0 AS NSUBTRANSACTION, 'N' AS ""'N'"", COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME,
                        C.CSECONDHOLDERNAME AS CSECONDHOLDER, C.CTHIRDHOLDERNAME AS CTHIRDHOLDER, X.CMAKER
                    FROM RematRequest X" + string.Format(holders, "CCLIENTBOID", "CSTATUSFLAG");
                case modTypes.ImportTypes.PledgeInstruction:
                    return @"SELECT CAST(X.NSERIALNO AS TEXT) AS NSERIALNO, X.DDATEOFPLEDGE, X.CPLEDGORBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME,
                        COALESCE(I.CCOMPANYNAME, '') AS CISINNAME, X.CISINCODE, X.NQUANTITY, X.CPLEDGEEDPID, X.CPLEDGEECLIENTID, X.CAGREEMENTNO, X.NORDERREFNO,
                        X.DPLEDGERELEASEDATE, X.CMAKER, X.NTRANSACTION, X.NSUBTRANSACTION, 'N' AS ""'N'""
                    FROM PledgeInstruction X" + string.Format(holders, "CPLEDGORBOID", "CSTATUS");
                // Null tells the callers that the type has no export query here.
                default:
                    return null;
            }
        }

        private static string RecordsTable(modTypes.ImportTypes vType)
        {
            // Any type other than Demat and PledgeInstruction maps to RematRequest, including
            // types that RecordsSql rejects. For those types the name is used only for an empty
            // table.
            return vType == modTypes.ImportTypes.Demat ? "DematRequest" : vType == modTypes.ImportTypes.PledgeInstruction ? "PledgeInstruction" : "RematRequest";
        }

        public DataTable getExportRecords(TempExportDematRemat ExportParameters)
        {
            string sql = RecordsSql(ExportParameters.ExportType);
            // An unsupported type yields an empty table with no columns, not an exception.
            if (sql == null)
                return new DataTable(RecordsTable(ExportParameters.ExportType));
            // A null maker is passed as an empty string so that the blank-maker test in RecordsSql
            // switches the filter off.
            return GetDataTable(RecordsTable(ExportParameters.ExportType), sql + " ORDER BY X.NTRANSACTION", CurModUser.FirmNumber, ExportParameters.Maker ?? string.Empty,
                (ExportParameters.Transactions ?? new List<long>()).ToArray());
        }

        public string ExportDematRemat(TempExportDematRemat exportParameter)
        {
            modTypes.ImportTypes type = exportParameter.ExportType;
            string sql = RecordsSql(type);
            // The type is checked before the transaction opens, so an unsupported type never
            // touches the database.
            if (sql == null)
                return "01Export type " + type + " is not a demat, remat or pledge export.";
            string table = RecordsTable(type);
            return InTransaction((connection, transaction) =>
            {
                // Runs the same query as getExportRecords, read again inside the transaction, so
                // the batch lands on the rows actually written.
                DataTable dt = GetDataTable(connection, transaction, table, sql + " ORDER BY X.NTRANSACTION", CurModUser.FirmNumber, exportParameter.Maker ?? string.Empty,
                    (exportParameter.Transactions ?? new List<long>()).ToArray());
                if (dt.Rows.Count == 0)
                    return "02No record found for export.";
                string file = string.Format("{0}_{1}_{2:yyyyMMddHHmmss}.txt", type, CurModUser.DPID, DateTime.Now);
                int batch = NextBatch(connection, transaction, table);
                // Writes every selected column except the constant 'N' column, the sub-transaction
                // and the maker. The comparison is case-sensitive, so these names must match the
                // result's column names exactly.
                string path = WriteFile(file, dt, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(c => c != "'N'" && c != "nsubtransaction" && c != "cmaker").ToArray());
                // Requests are stamped by NTRANSACTION alone. Distinct collapses repeated numbers,
                // because pledge rows of one transaction can differ only by sub-transaction.
                ExecuteNonQuery(connection, transaction, "UPDATE " + table + " SET NBATCHNO = @p1 WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = ANY(@p2)",
                    CurModUser.FirmNumber, batch, dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["NTRANSACTION"])).Distinct().ToArray());
                LogExport(connection, transaction, type.ToString(), file, dt.Rows.Count, batch);
                return "99" + path;
            });
        }

        public DataTable getRematEntryDate()
        {
            // Lists the distinct entry dates of verified remat requests that are still waiting for
            // export.
            return GetDataTable("RematRequest", "SELECT DISTINCT DENTRYDATE AS DATES FROM RematRequest WHERE NFIRMNUMBER = @p0 AND CSTATUSFLAG = 'V' AND NBATCHNO IS NULL ORDER BY 1",
                CurModUser.FirmNumber);
        }

        /// <summary>
        /// The exported delivery instructions executed from FromDate to ToDate.
        /// </summary>
        public string ExportDIS(modDisExport vDisExport)
        {
            // Replaces the verified-status test with NBATCHNO IS NOT NULL, so every exported line
            // counts whatever its current status. The execution-date range takes the place of a
            // type filter, and BETWEEN includes both ends.
            DataTable dt = GetDataTable("ClientInstruction", InstructionSql.Replace("X.CSTATUS = 'V'", "X.NBATCHNO IS NOT NULL")
                + "X.DEXECUTIONDATE BETWEEN @p1 AND @p2 ORDER BY X.DEXECUTIONDATE, X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber, vDisExport.FromDate.Date, vDisExport.ToDate.Date);
            if (dt.Rows.Count == 0)
                return "01No DIS found for export.";
            // Each DIS line starts with the slip tag and the file type, and ends with the maker
            // and the checker.
            return "99" + WriteFile(string.Format("DIS_{0}_{1:yyyyMMddHHmmss}.txt", CurModUser.DPID, DateTime.Now), dt,
                new[] { "CSLIPBOOKTAG", "NSERIALNO", "NFILETYPE", "CCLIENTBOID", "CISINCODE", "NQUANTITY", "DEXECUTIONDATE", "CSETTLEMENTNO", "CTARGETCLIENTID", "COTHERDPID", "COTHERCLIENTBOID", "CMAKER", "CCHECKER" });
        }

        /// <summary>
        /// Writes the scanned slips executed from FromDate to ToDate into a folder of the output
        /// folder, one file a scan.
        /// </summary>
        public string ExportDISScannedImage(modDisExport vDisExport)
        {
            // Only rows with image bytes are read, so the byte[] cast below never meets DBNull.
            DataTable dt = GetDataTable("InstructionScan", @"SELECT NTRANSACTION, CSLIPBOOKTAG, CSERIALNO, CFILENAME, PSCANNEDIMAGE FROM InstructionScan
                WHERE NFIRMNUMBER = @p0 AND DEXECUTIONDATE BETWEEN @p1 AND @p2 AND PSCANNEDIMAGE IS NOT NULL ORDER BY NTRANSACTION", CurModUser.FirmNumber, vDisExport.FromDate.Date, vDisExport.ToDate.Date);
            if (dt.Rows.Count == 0)
                return "01No scanned DIS found for export.";
            // Each run writes into a new timestamped folder, which keeps the scans of different
            // runs apart.
            string folder = Path.Combine(OutputFolder(), string.Format("DISImages_{0:yyyyMMddHHmmss}", DateTime.Now));
            Directory.CreateDirectory(folder);
            foreach (DataRow dr in dt.Rows)
            {
                string name = Convert.ToString(dr["CFILENAME"]).Trim();
                // A blank stored name falls back to slip tag, serial and transaction. For example,
                // tag "A", serial "0012" and transaction 57 give "A0012_57.jpg".
                if (name.Length == 0)
                    name = string.Format("{0}{1}_{2}.jpg", Convert.ToString(dr["CSLIPBOOKTAG"]).Trim(), Convert.ToString(dr["CSERIALNO"]).Trim(), dr["NTRANSACTION"]);
                // Backslashes become slashes and only the last path part is kept, so a stored
                // "scans\x.jpg" is written as "x.jpg" inside the folder. Two scans with the same
                // name overwrite each other.
                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(name.Replace('\\', '/'))), (byte[])dr["PSCANNEDIMAGE"]);
            }
            // On success the message carries the count and the folder instead of a file path.
            return string.Format("99{0} scanned DIS exported to {1}", dt.Rows.Count, folder);
        }

        // Holdings of a date: @p0 firm, @p1 holding date.
        private const string HoldingSql = @"SELECT H.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, H.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME,
                H.NBENACCOUNTTYPE, H.NFREEBALANCE, H.NLEDBALANCE, H.DHOLDINGDATE, C.CGROUPCODE, C.CLDCLIENTCODE
            FROM Holding H JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
            WHERE H.NFIRMNUMBER = @p0 AND H.DHOLDINGDATE = @p1";

        /// <summary>
        /// The holding file of a date: of one account when vSegmentAc names one, of the clients
        /// with a POA when vIsPOAClient.
        /// </summary>
        public string ExportHolding(DateTime vHoldingDate, string vSegmentAc, bool vIsPOAClient)
        {
            // A blank account switches the @p2 filter off. The POA test keeps clients that have at
            // least one POADetails row whose flag is A or NULL.
            DataTable dt = GetDataTable("Holding", HoldingSql + " AND (COALESCE(@p2, '') = '' OR H.CCLIENTBOID = @p2)"
                + (vIsPOAClient ? " AND EXISTS (SELECT 1 FROM POADetails P WHERE P.CCLIENTBOID = H.CCLIENTBOID AND COALESCE(P.CADDDELFLAG, 'A') = 'A')" : string.Empty)
                + " ORDER BY H.CCLIENTBOID, H.CISINCODE", CurModUser.FirmNumber, vHoldingDate.Date, (vSegmentAc ?? string.Empty).Trim());
            if (dt.Rows.Count == 0)
                return "01No holding found on " + vHoldingDate.ToString("dd/MM/yyyy") + ".";
            // The file name uses the holding date, not the time of the run, so exporting the same
            // date twice reuses the name and replaces the file.
            return "99" + WriteFile(string.Format("HOLD_{0}_{1:yyyyMMdd}.txt", CurModUser.DPID, vHoldingDate), dt,
                new[] { "CCLIENTBOID", "CISINCODE", "NBENACCOUNTTYPE", "NFREEBALANCE", "NLEDBALANCE" });
        }

        /// <summary>
        /// Miles transaction file: the transactions of the clients of a group (all when blank) from
        /// vStartDate to vEndDate; vTranType "C" credits or "D" debits only, anything else all.
        /// </summary>
        public string ExportTranMiles(string vGroupcode, DateTime vStartDate, DateTime vEndDate, string vTranType, string vOutputFileName)
        {
            // The client code falls back to the BOID when the client has no local code, and the
            // date is already text in DD/MM/YYYY form. For the type filter, " d " is trimmed to
            // "d" and UPPER makes it 'D', so only rows with CDRCR 'D' stay; a blank or any other
            // value keeps both kinds.
            DataTable dt = GetDataTable("ClientTransaction", @"SELECT COALESCE(C.CLDCLIENTCODE, T.CCLIENTBOID) AS CLDCLIENTCODE, T.CCLIENTBOID, T.CISINCODE,
                    TO_CHAR(T.DTRANSACTIONDATE, 'DD/MM/YYYY') AS DTRANSACTIONDATE, T.CDRCR, T.CRNQUANTITY, T.DRNQUANTITY, T.CNSDLDESCRIPTION
                FROM ClientTransaction T JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                WHERE T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2 AND (COALESCE(@p3, '') = '' OR C.CGROUPCODE = @p3)
                    AND (UPPER(COALESCE(@p4, '')) NOT IN ('C', 'D') OR T.CDRCR = UPPER(@p4))
                ORDER BY T.DTRANSACTIONDATE, T.CCLIENTBOID, T.NNSDLDPMTRANSACTIONNO", CurModUser.FirmNumber, vStartDate.Date, vEndDate.Date, (vGroupcode ?? string.Empty).Trim(), (vTranType ?? string.Empty).Trim());
            if (dt.Rows.Count == 0)
                return "01No transaction found for export.";
            // Every query column is written in query order, with no 01 header and no "02|" prefix.
            return "99" + WriteFile(MilesName(vOutputFileName, "TRAN"), dt, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray(), false);
        }

        public string ExportHoldingMiles(string vGroupcode, DateTime vHolding, string vOutputFileName)
        {
            // Uses the same holding query as ExportHolding, filtered by the client's group instead
            // of by one account.
            DataTable dt = GetDataTable("Holding", HoldingSql + " AND (COALESCE(@p2, '') = '' OR C.CGROUPCODE = @p2) ORDER BY H.CCLIENTBOID, H.CISINCODE",
                CurModUser.FirmNumber, vHolding.Date, (vGroupcode ?? string.Empty).Trim());
            if (dt.Rows.Count == 0)
                return "01No holding found on " + vHolding.ToString("dd/MM/yyyy") + ".";
            // Each Miles holding line starts with the local client code and has no header.
            return "99" + WriteFile(MilesName(vOutputFileName, "HOLD"), dt, new[] { "CLDCLIENTCODE", "CCLIENTBOID", "CISINCODE", "NFREEBALANCE", "NLEDBALANCE" }, false);
        }

        /// <summary>
        /// ODIN holding file of ToDate (empty when there is none): its name in the output folder.
        /// </summary>
        public string ExportODINHolding(modDisExport vDisExport)
        {
            // Reads only positive free balances. The file is comma-separated, so commas in the
            // company name become spaces, and "0.###" turns a balance of 150.5000 into "150.5".
            DataTable dt = GetDataTable("Holding", HoldingSql + " AND H.NFREEBALANCE > 0 ORDER BY H.CCLIENTBOID, H.CISINCODE", CurModUser.FirmNumber, vDisExport.ToDate.Date);
            string file = string.Format("ODIN_{0}_{1:yyyyMMdd}.txt", CurModUser.DPID, vDisExport.ToDate);
            File.WriteAllLines(Path.Combine(OutputFolder(), file), dt.Rows.Cast<DataRow>().Select(dr => string.Join(",",
                Convert.ToString(dr["CCLIENTBOID"]).Trim(), Convert.ToString(dr["CISINCODE"]).Trim(), Convert.ToString(dr["CCOMPANYNAME"]).Trim().Replace(",", " "),
                Convert.ToDecimal(dr["NFREEBALANCE"]).ToString("0.###"))));
            // Returns the bare file name with no status code, unlike the other exports.
            return file;
        }

        #region Bulk instruction

        // New (@p2 false) or exported and waiting (@p2 true) verified lines of every type, of a
        // branch unless @p3: @p0 firm, @p1 branch.
        private const string BulkSql = @"SELECT CASE X.CSLIPBOOKTAG WHEN 'S' THEN 'PAYIN' WHEN 'T' THEN 'PAYOUT' WHEN 'SS' THEN 'INTERSETTLEMENT' WHEN 'ST' THEN 'POOL'
                    ELSE CASE X.NFILETYPE WHEN 925 THEN 'INTERDEPOSITORY' WHEN 940 THEN 'ACCOUNTCLOSURE' ELSE 'INTRADP' END END AS CINTTYPE,
                CAST(X.NSERIALNO AS TEXT) AS NSERIALNO, X.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, X.DEXECUTIONDATE, X.CISINCODE,
                COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, X.NQUANTITY, COALESCE(X.CFROMMARKETCODE, X.CMARKETCODE) AS FRMRKT,
                COALESCE(X.CFROMSETTLEMENTNO, X.CSETTLEMENTNO) AS FRSETT, COALESCE(X.CTOMARKETCODE, X.COTHERMARKETCODE) AS TOMRKT,
                COALESCE(X.CTOSETTLEMENTNO, X.COTHERSETTLEMENTNO) AS TOSETT, COALESCE(X.CTARGETCLIENTID, X.COTHERCLIENTBOID) AS TRCLID, 'Y' AS VERIFY,
                X.CMAKER, X.NTRANSACTION, X.NSUBTRANSACTION, CASE WHEN X.CRECHECKER IS NULL THEN 'N' ELSE 'Y' END AS CREVERIFY
            FROM ClientInstruction X
            JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            WHERE X.NFIRMNUMBER = @p0 AND X.CSTATUS = 'V' AND (@p3 OR C.CBRANCHCODE = @p1)
                AND ((NOT @p2" + "{0}) OR (@p2 AND X.NBATCHNO IS NOT NULL)) ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION";

        private static readonly string Bulk = string.Format(BulkSql, NewLine);

        /// <summary>
        /// The inner join to ClientMaster drops lines whose client is missing. With IsExportAll
        /// true, the trimmed branch code is ignored.
        /// </summary>
        public DataTable getBulkExportInstruction(string vBranchCode, bool IsExportAll)
        {
            return GetDataTable("ClientInstruction", Bulk, CurModUser.FirmNumber, (vBranchCode ?? string.Empty).Trim(), false, IsExportAll);
        }

        public DataTable getBulkPendingInstruction(string vBranchCode, bool IsExportAll)
        {
            // Runs the same query with @p2 true, which selects lines that already have a batch
            // number.
            return GetDataTable("ClientInstruction", Bulk, CurModUser.FirmNumber, (vBranchCode ?? string.Empty).Trim(), true, IsExportAll);
        }

        public DataTable getBulkExportedFiles()
        {
            // Returns the 50 most recent bulk export log rows, newest first by log id.
            return GetDataTable("ImpExpLog", @"SELECT CFILENAME, DFILEDATE, DIMPEXPDATE, NNOOFRECORDS, NFAILURERECORDS, CUSERNAME, COALESCE(CFAILUREREASON, '') AS CFAILUREREASON
                FROM ImpExpLog WHERE NFIRMNUMBER = @p0 AND CIMPEXPFILES = 'E' AND CFILETYPE = 'BulkInstruction' ORDER BY NLOGID DESC LIMIT 50", CurModUser.FirmNumber);
        }

        /// <summary>
        /// Writes every new verified line under the file name given, with the DP id in its header.
        /// </summary>
        public string setBulkExportInstruction(string vDpId, string vFileName)
        {
            // A blank name is rejected before any database work.
            if (string.IsNullOrWhiteSpace(vFileName))
                return "01File name not given.";
            return InTransaction((connection, transaction) =>
            {
                // Always covers every branch: an empty branch code with @p3 true.
                DataTable dt = GetDataTable(connection, transaction, "ClientInstruction", Bulk, CurModUser.FirmNumber, string.Empty, false, true);
                if (dt.Rows.Count == 0)
                    return "02No instruction found for export.";
                int batch = NextBatch(connection, transaction, "ClientInstruction");
                // Only the last path part of vFileName is kept, so the file always lands in the
                // output folder. vDpId replaces the user's DP id in the header, and a null vDpId
                // falls back to it in WriteFile. A line with slip tag T starts "02|PAYOUT|".
                string path = WriteFile(Path.GetFileName(vFileName.Trim().Replace('\\', '/')), dt,
                    new[] { "CINTTYPE", "NSERIALNO", "CCLIENTBOID", "CISINCODE", "NQUANTITY", "DEXECUTIONDATE", "FRMRKT", "FRSETT", "TOMRKT", "TOSETT", "TRCLID" }, true, vDpId);
                // Stamps exactly the written (transaction, sub-transaction) pairs, paired position
                // by position as in ExportInstruction.
                ExecuteNonQuery(connection, transaction, "UPDATE ClientInstruction SET NBATCHNO = @p1 WHERE NFIRMNUMBER = @p0 AND (NTRANSACTION, NSUBTRANSACTION) IN (SELECT * FROM UNNEST(@p2, @p3))",
                    CurModUser.FirmNumber, batch, dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["NTRANSACTION"])).ToArray(),
                    dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["NSUBTRANSACTION"])).ToArray());
                // Logs the run under the file type "BulkInstruction", which is the type
                // getBulkExportedFiles reads back.
                LogExport(connection, transaction, "BulkInstruction", Path.GetFileName(path), dt.Rows.Count, batch);
                return "99" + path;
            });
        }

        #endregion

        #region Client modification

        // Verified modification requests not yet exported.
        private const string ModificationFilter = " WHERE R.NFIRMNUMBER = @p0 AND R.CSTATUS = 'V' AND R.NBATCHNO IS NULL";

        public DataTable getClientModification()
        {
            // Lists the requests that setClientModification would export, through the shared
            // ModificationFilter. The client name falls back from the master record to the name on
            // the request, then to an empty string.
            return GetDataTable("ClientModificationRequest", @"SELECT R.NTRANSACTIONNO, R.CREFERENCENO, R.CCLIENTBOID, COALESCE(C.CCLIENTNAME, R.CCLIENTNAME, '') AS CCLIENTNAME,
                R.BRCODE AS CBRANCHCODE, R.CSTATUS, R.DENTRYDATE, R.CENTRYTIME FROM ClientModificationRequest R
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = R.NFIRMNUMBER AND C.CCLIENTBOID = R.CCLIENTBOID" + ModificationFilter + " ORDER BY R.NTRANSACTIONNO", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The POA rows of the requests of the status not yet exported.
        /// </summary>
        public DataTable GetClientModificationPOALink(string vFlag = "V")
        {
            // vFlag picks the request status, V by default. POAs with no POAMaster row keep a NULL
            // name.
            return GetDataTable("ClientModificationPOA", @"SELECT P.NTRANSACTIONNO, R.CCLIENTBOID, P.CHOLDERFLAG, P.CADDDELFLAG, P.CPOATYPE, P.CPOAID, M.CPOANAME,
                P.CPOASTATUS, P.DCREATIONDATE, P.DDEACTIVATIONDATE FROM ClientModificationPOA P JOIN ClientModificationRequest R ON R.NTRANSACTIONNO = P.NTRANSACTIONNO
                LEFT JOIN POAMaster M ON M.CPOAID = P.CPOAID WHERE R.NFIRMNUMBER = @p0 AND R.CSTATUS = @p1 AND R.NBATCHNO IS NULL
                ORDER BY P.NTRANSACTIONNO, P.CHOLDERFLAG, P.CPOAID", CurModUser.FirmNumber, vFlag);
        }

        public DataTable getClientModificationDetails(string vClientBoid, long vTransactionNo)
        {
            // Matches firm, trimmed BOID and transaction number together, so a number that belongs
            // to another client returns no row.
            return GetDataTable("ClientModificationRequest", "SELECT R.* FROM ClientModificationRequest R WHERE R.NFIRMNUMBER = @p0 AND R.CCLIENTBOID = @p1 AND R.NTRANSACTIONNO = @p2",
                CurModUser.FirmNumber, (vClientBoid ?? string.Empty).Trim(), (int)vTransactionNo);
        }

        /// <summary>
        /// Writes the verified requests not yet exported to "name.PRI" in vLocalPath and their POA
        /// rows to "name.POA" beside it, and marks them exported; the ".PRI" name after the code.
        /// </summary>
        public string setClientModification(string vFileName, string vOutputPath, string vLocalPath)
        {
            // Keeps only the bare name without its extension, and ".PRI" and ".POA" are appended
            // later. For example, "dir\MOD01.txt" becomes "MOD01".
            string name = Path.GetFileNameWithoutExtension((vFileName ?? string.Empty).Trim().Replace('\\', '/'));
            if (name.Length == 0)
                return "01File name not given.";
            return InTransaction((connection, transaction) =>
            {
                // FOR UPDATE locks the selected requests until this transaction ends, so a
                // concurrent export waits on them instead of writing them too.
                DataTable requests = GetDataTable(connection, transaction, "ClientModificationRequest", "SELECT R.* FROM ClientModificationRequest R"
                    + ModificationFilter + " ORDER BY R.NTRANSACTIONNO FOR UPDATE", CurModUser.FirmNumber);
                if (requests.Rows.Count == 0)
                    return "02No verified client modification found for export.";
                // The request numbers are read as int and reused for both the POA select and the
                // batch update.
                int[] numbers = requests.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["NTRANSACTIONNO"])).ToArray();
                DataTable poa = GetDataTable(connection, transaction, "ClientModificationPOA", @"SELECT P.NTRANSACTIONNO, R.CCLIENTBOID, P.CHOLDERFLAG, P.CPOAID, P.CADDDELFLAG, P.CPOATYPE
                    FROM ClientModificationPOA P JOIN ClientModificationRequest R ON R.NTRANSACTIONNO = P.NTRANSACTIONNO WHERE P.NTRANSACTIONNO = ANY(@p0)
                    ORDER BY P.NTRANSACTIONNO, P.CHOLDERFLAG, P.CPOAID", numbers);
                // Unlike the other exports, these files go to vLocalPath, which is created when it
                // is missing, and not to OutputFolder.
                Directory.CreateDirectory(vLocalPath);
                // Writes every request column except the firm and batch columns. The exclusion is
                // a case-sensitive match on the names the query returns.
                string[] columns = requests.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(c => c != "nfirmnumber" && c != "nbatchno").ToArray();
                // Each file starts with a 01 header carrying the user's DP id, followed by one 02
                // line per row.
                File.WriteAllLines(Path.Combine(vLocalPath, name + ".PRI"), Lines(requests, columns, CurModUser.DPID));
                // The .POA file is written only when the requests have POA rows.
                if (poa.Rows.Count > 0)
                    File.WriteAllLines(Path.Combine(vLocalPath, name + ".POA"), Lines(poa, poa.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray(), CurModUser.DPID));
                // The batch number comes from ClientModificationRequest's own maximum, so
                // modification batches are numbered apart from instruction batches.
                int batch = NextBatch(connection, transaction, "ClientModificationRequest");
                ExecuteNonQuery(connection, transaction, "UPDATE ClientModificationRequest SET NBATCHNO = @p1 WHERE NTRANSACTIONNO = ANY(@p0)", numbers, batch);
                LogExport(connection, transaction, "ClientModification", name + ".PRI", requests.Rows.Count, batch);
                // Returns the .PRI file name, not its full path.
                return "99" + name + ".PRI";
            });
        }

        #endregion

        #region Files

        private string OutputFolder()
        {
            // Uses the user's folder when one is set and otherwise a Downloads folder under the
            // application base directory. The folder is created either way, so callers can write
            // to it immediately.
            string folder = string.IsNullOrWhiteSpace(CurModUser.COUTPUTFOLDERPATH) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads") : CurModUser.COUTPUTFOLDERPATH;
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Produces lines lazily as File.WriteAllLines pulls them. With a header, 3 rows for DP D1
        /// give "01|D1|&lt;ddMMyyyy&gt;|3" followed by three "02|..." lines. Without a header, each
        /// line holds only the joined fields.
        /// </summary>
        private static IEnumerable<string> Lines(DataTable dt, string[] columns, string vDpId, bool header = true)
        {
            if (header)
                yield return string.Join("|", "01", vDpId, DateTime.Now.ToString("ddMMyyyy"), dt.Rows.Count.ToString());
            foreach (DataRow dr in dt.Rows)
                yield return (header ? "02|" : string.Empty) + string.Join("|", columns.Select(c => Field(dr[c])));
        }

        /// <summary>
        /// DateTime becomes ddMMyyyy, and decimal drops trailing zeros and rounds to three places,
        /// so 10.500 gives "10.5" and 1.23456 gives "1.235". Anything else, DBNull included,
        /// becomes trimmed text in which "|" is replaced by a space, so a value cannot split the
        /// line.
        /// </summary>
        private static string Field(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToString("ddMMyyyy");
            if (value is decimal)
                return ((decimal)value).ToString("0.###");
            return Convert.ToString(value).Trim().Replace("|", " ");
        }

        /// <summary>
        /// Writes the lines of the columns to the file in the output folder: its full path.
        /// </summary>
        private string WriteFile(string vFileName, DataTable dt, string[] columns, bool header = true, string vDpId = null)
        {
            // vFileName must be a bare name. An existing file with the same name is overwritten.
            string path = Path.Combine(OutputFolder(), vFileName);
            File.WriteAllLines(path, Lines(dt, columns, vDpId ?? CurModUser.DPID, header));
            return path;
        }

        private string MilesName(string vOutputFileName, string vKind)
        {
            // The caller's name, reduced to its last path part, is used when given. A blank name
            // gives, for example, "MILESTRAN_D1_<yyyyMMddHHmmss>.txt".
            string name = Path.GetFileName((vOutputFileName ?? string.Empty).Trim().Replace('\\', '/'));
            return name.Length > 0 ? name : string.Format("MILES{0}_{1}_{2:yyyyMMddHHmmss}.txt", vKind, CurModUser.DPID, DateTime.Now);
        }

        private int NextBatch(NpgsqlConnection connection, NpgsqlTransaction transaction, string vTable)
        {
            // SHARE ROW EXCLUSIVE conflicts with itself and with row writes, so exports on the
            // same table take turns and MAX+1 cannot hand out one number twice. The lock is
            // released only when the transaction ends, so this must run inside the caller's
            // transaction.
            ExecuteNonQuery(connection, transaction, "LOCK TABLE " + vTable + " IN SHARE ROW EXCLUSIVE MODE");
            // For example, batches 1 to 7 for the firm give 8, and no batches give COALESCE 0 + 1
            // = 1.
            using (NpgsqlCommand command = Command(connection, transaction, "SELECT COALESCE(MAX(NBATCHNO), 0) + 1 FROM " + vTable + " WHERE NFIRMNUMBER = @p0",
                new object[] { CurModUser.FirmNumber }))
                return Convert.ToInt32(command.ExecuteScalar());
        }

        private void LogExport(NpgsqlConnection connection, NpgsqlTransaction transaction, string vFileType, string vFileName, int vRecords, int vBatch)
        {
            // Writes one success row in which the file, start and end times all share the current
            // time text. The success count equals the record count and the failure count is 0, and
            // only the bare file name is stored; the batch number is widened to long.
            ExecuteNonQuery(connection, transaction, @"INSERT INTO ImpExpLog (NFIRMNUMBER, CFILETYPE, CIMPEXPFILES, CFILENAME, DFILEDATE, TFILETIME, CUSERNAME, DIMPEXPDATE,
                    TIMPEXPSTARTTIME, TIMPEXPENDTIME, NNOOFRECORDS, NSUCCESSRECORDS, NFAILURERECORDS, CIMPEXPSTATUS, NBATCHNO)
                VALUES (@p0, @p1, 'E', @p2, CURRENT_DATE, TO_CHAR(LOCALTIMESTAMP, 'HH24:MI:SS'), @p3, CURRENT_DATE, TO_CHAR(LOCALTIMESTAMP, 'HH24:MI:SS'),
                    TO_CHAR(LOCALTIMESTAMP, 'HH24:MI:SS'), @p4, @p4, 0, 'Success', @p5)",
                CurModUser.FirmNumber, vFileType, Path.GetFileName(vFileName), CurModUser.LoginName, vRecords, (long)vBatch);
        }

        #endregion
    }
}
