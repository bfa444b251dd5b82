using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Settings;
using Model.Transactions;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Pay-in ("S"), pay-out ("T") and inter-settlement ("SS") slips, and what every delivery slip
    /// screen shares: the slip in the books issued to the client (SlipBookIssue), its stop
    /// (StopSlip), the client's checks and free holdings, the lines (ClientInstruction rows under
    /// the slip-book tag, one NTRANSACTION a line) and the scanned slip image (InstructionScan).
    /// </summary>
    public class dalPayInInstruction : dalBase
    {
        public dalPayInInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The prefix as compared with the stored one (blank = no prefix).
        /// </summary>
        public static string Prefix(string vPrefix)
        {
            return (vPrefix ?? string.Empty).Trim();
        }

        // The lines of one slip: @p0 firm, @p1 slip no, @p2 tag, @p3 prefix.
        internal const string SlipLines = "NFIRMNUMBER = @p0 AND NSERIALNO = @p1 AND CSLIPBOOKTAG = @p2 AND TRIM(CSERIALNOPFX) = @p3";
        internal const string SlipLinesX = "X.NFIRMNUMBER = @p0 AND X.NSERIALNO = @p1 AND X.CSLIPBOOKTAG = @p2 AND TRIM(X.CSERIALNOPFX) = @p3";

        // The state of a line (alias X) as the entry screens read it (CSTATUSFLAG): 'A' entered, 'V'
        // verified, 'R' rejected by the checker (CSTATUS), 'E' exported (NBATCHNO); only 'A' may be edited.
        internal const string LineStatus = "CASE WHEN X.NBATCHNO IS NOT NULL THEN 'E' ELSE COALESCE(X.CSTATUS, 'A') END";

        /// <summary>
        /// The date of the client's latest bill (the SQL expressions of its firm and BO id given).
        /// </summary>
        internal static string LastBill(string vFirm, string vBoid)
        {
            return "(SELECT MAX(DBILLDATE) FROM BillMaster WHERE NFIRMNUMBER = " + vFirm + " AND CCLIENTBOID = " + vBoid + ")";
        }

        /// <summary>
        /// The slip in the books issued to its client with the client's status, balance, dormancy
        /// and the instructions already on it ("count~quantity"); dates as dd/MM/yyyy text,
        /// "99/99/9999" for a book with no issue date. NFOUND (column 0) is 1.
        /// </summary>
        internal static readonly string SlipHeader = @"SELECT 1 AS NFOUND, B.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, COALESCE(B.CSTATUS, '') AS CSTATUS,
                COALESCE(B.CDISFORMAT, 'Y') AS CDISFORMAT, COALESCE(TO_CHAR(B.DISSUEDON, 'DD/MM/YYYY'), '99/99/9999') AS DISSUEDATE,
                COALESCE(C.CCLIENTSTATUS || '-' || S.CDPSTATUSDESCRIPTION, C.CCLIENTSTATUS, '') AS CLIENTSTATUS,
                COALESCE(CAST(C.NCUSTOMERSTATUSCODE AS TEXT), '0') AS CSTATUSCODE, C.CLDCLIENTCODE,
                " + dalFinancial.BalanceSql("B.CCLIENTBOID", "DATE 'infinity'", "@p0", "@p4") + @" AS DPFINANCE,
                TO_CHAR(T.DLASTTRAN, 'DD/MM/YYYY') AS LASTTRAN,
                TO_CHAR(" + LastBill("B.NFIRMNUMBER", "B.CCLIENTBOID") + @", 'DD/MM/YYYY') AS LASTBILL,
                CASE WHEN T.DLASTTRAN IS NULL THEN 'E' WHEN T.DLASTTRAN < CURRENT_DATE - 365 THEN 'Y' ELSE 'N' END AS DORMANT,
                (SELECT COUNT(*) || '~' || CAST(COALESCE(SUM(X.NQUANTITY), 0) AS BIGINT) FROM ClientInstruction X
                    WHERE X.NFIRMNUMBER = @p0 AND X.NSERIALNO = @p1 AND X.CSLIPBOOKTAG = @p2 AND TRIM(X.CSERIALNOPFX) = @p3) AS NOOFINSTANDTOTQTY
            FROM SlipBookIssue B
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
            LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
            LEFT JOIN LATERAL (SELECT MAX(DTRANSACTIONDATE) AS DLASTTRAN FROM ClientTransaction
                WHERE NFIRMNUMBER = B.NFIRMNUMBER AND CCLIENTBOID = B.CCLIENTBOID) T ON TRUE
            WHERE B.NFIRMNUMBER = @p0 AND @p1 BETWEEN B.NSTARTCHEQUENO AND B.NENDCHEQUENO AND B.CSLIPBOOKTAG = @p2
                AND TRIM(B.CSERIALNOPFX) = @p3";

        /// <summary>
        /// The free (or pool) holdings of a client (@p1) on the current holding date, valued at the last
        /// closing rate.
        /// </summary>
        internal static readonly string HoldingSql = @"SELECT H.CISINCODE AS ISINCODE, COALESCE(I.CCOMPANYNAME, '') AS SRCIPNAME, SUM(H.NFREEBALANCE) AS HOLDING,
                COALESCE(R.CLOSINGRATE, 0) AS CLOSINGRATE, ROUND(SUM(H.NFREEBALANCE) * COALESCE(R.CLOSINGRATE, 0), 2) AS VALUE, H.DHOLDINGDATE
            FROM Holding H LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
            LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
            WHERE H.NFIRMNUMBER = @p0 AND H.CCLIENTBOID = @p1 AND H.NBENACCOUNTTYPE IN (11, 20)
                AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0") + @"
            GROUP BY H.CISINCODE, I.CCOMPANYNAME, R.CLOSINGRATE, H.DHOLDINGDATE HAVING SUM(H.NFREEBALANCE) <> 0
            ORDER BY I.CCOMPANYNAME, H.CISINCODE";

        // The ISIN, market type and instruction mode texts of a line (alias X).
        internal const string LineJoins = @" LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            LEFT JOIN MarketTypeMaster M ON M.CCCID = X.CCCID AND M.CMARKETCODE = X.CMARKETCODE
            LEFT JOIN InstructionModeMaster D ON D.NINSTRUCTIONMODE = X.NINSTRUCTIONMODE ";

        /// <summary>
        /// The issued slip with its header (DPFINANCE in the financial year given), or an empty table.
        /// </summary>
        internal static DataTable GetSlip(NpgsqlConnection connection, NpgsqlTransaction transaction, int vFirmNumber, long? vSlipNo, string vSlipBookTag, string vPrefix,
            string vFinancialYear = null)
        {
            return GetDataTable(connection, transaction, "SlipBookIssue", SlipHeader, vFirmNumber, vSlipNo, vSlipBookTag, Prefix(vPrefix), vFinancialYear);
        }

        /// <summary>
        /// The reason the slip is stopped, or "" when it is not.
        /// </summary>
        internal static string StopReason(NpgsqlConnection connection, NpgsqlTransaction transaction, int vFirmNumber, long? vSlipNo, string vSlipBookTag, string vPrefix)
        {
            DataTable stop = GetDataTable(connection, transaction, "StopSlip", @"SELECT COALESCE(NULLIF(TRIM(S.CREMARKS), ''), R.CREASONDESCRIPTION, 'Stop')
                FROM StopSlip S LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'DS' AND R.NFILETYPE = 0 AND R.NREASONCODE = S.NREASONCODE
                WHERE S.NFIRMNUMBER = @p0 AND @p1 BETWEEN S.NSTARTCHEQUENO AND S.NENDCHEQUENO AND S.CSLIPBOOKTAG = @p2 AND TRIM(S.CSERIALNOPFX) = @p3
                ORDER BY S.NSTARTCHEQUENO LIMIT 1", vFirmNumber, vSlipNo, vSlipBookTag, Prefix(vPrefix));
            return stop.Rows.Count == 0 ? string.Empty : Convert.ToString(stop.Rows[0][0]);
        }

        /// <summary>
        /// Checks a slip before its lines are saved: it must be in a book issued to a client; a new
        /// slip must be neither stopped nor used, an edited one must have lines all still entered
        /// ("A", LineStatus).
        /// The client must be neither closed nor frozen. Gives the slip's client, or the refusal as
        /// a status string.
        /// </summary>
        internal static string CheckSlip(NpgsqlConnection connection, NpgsqlTransaction transaction, int vFirmNumber, long? vSlipNo, string vSlipBookTag, string vPrefix,
            bool vIsNew, out string vClientBOID)
        {
            vClientBOID = null;
            DataTable slip = GetSlip(connection, transaction, vFirmNumber, vSlipNo, vSlipBookTag, vPrefix);
            if (slip.Rows.Count == 0)
                return "02Slip No does not Exist in the Master";
            vClientBOID = Convert.ToString(slip.Rows[0]["CCLIENTBOID"]);
            ExecuteNonQuery(connection, transaction, "LOCK TABLE ClientInstruction IN SHARE ROW EXCLUSIVE MODE");
            DataTable lines = GetDataTable(connection, transaction, "ClientInstruction", "SELECT X.NTRANSACTION, " + LineStatus + " AS CSTATUSFLAG FROM ClientInstruction X WHERE " + SlipLinesX,
                vFirmNumber, vSlipNo, vSlipBookTag, Prefix(vPrefix));
            if (vIsNew)
            {
                string stop = StopReason(connection, transaction, vFirmNumber, vSlipNo, vSlipBookTag, vPrefix);
                if (stop != string.Empty)
                    return "03Serial No is Stopped Due to" + stop;
                if (lines.Rows.Count > 0)
                    return "04Instruction for this Serial No Already Exist";
            }
            else
            {
                if (lines.Rows.Count == 0)
                    return "05No Instruction Found for the Slip no.";
                if (lines.Rows.Cast<DataRow>().Any(r => Convert.ToString(r["CSTATUSFLAG"]) != "A"))
                    return "06Slip No is Already Exported or Verified.Cannot Edit";
            }
            return CheckClient(connection, transaction, vFirmNumber, vClientBOID);
        }

        /// <summary>
        /// A closed or frozen client is refused; null when the client may deliver.
        /// </summary>
        internal static string CheckClient(NpgsqlConnection connection, NpgsqlTransaction transaction, int vFirmNumber, string vClientBOID)
        {
            DataTable client = GetDataTable(connection, transaction, "ClientMaster", @"SELECT CCLIENTSTATUS, CFREEZEACCOUNT, CFREEZEREASON, CBACKOFFICEFREEZE, CBACKOFFICEFREEZEREASON
                FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", vFirmNumber, vClientBOID);
            if (client.Rows.Count == 0)
                return "07Client " + vClientBOID + " not found.";
            DataRow dr = client.Rows[0];
            if (new[] { "04", "05", "10" }.Contains(Convert.ToString(dr["CCLIENTSTATUS"]).Trim()))
                return "08This Account is Closed.";
            if (Convert.ToString(dr["CFREEZEACCOUNT"]).Trim() == "Y" || Convert.ToString(dr["CBACKOFFICEFREEZE"]).Trim() == "Y")
            {
                string reason = Convert.ToString(dr["CFREEZEREASON"]).Trim();
                if (reason == string.Empty)
                    reason = Convert.ToString(dr["CBACKOFFICEFREEZEREASON"]).Trim();
                return "09Client is freezed " + (reason == string.Empty ? string.Empty : "for " + reason);
            }
            return null;
        }

        /// <summary>
        /// Each ISIN's quantity on the slip must be positive and within the client's free (or pool)
        /// holding less the quantities of its instructions on other slips not yet exported nor
        /// rejected; null when it is.
        /// </summary>
        internal static string CheckHolding(NpgsqlConnection connection, NpgsqlTransaction transaction, CurrentSlip vSlip,
            IEnumerable<KeyValuePair<string, decimal>> vQuantities)
        {
            List<KeyValuePair<string, decimal>> quantities = vQuantities.ToList();
            if (quantities.Count == 0)
                return "10The slip has no lines.";
            foreach (var isin in quantities.GroupBy(q => (q.Key ?? string.Empty).Trim().ToUpper()))
            {
                decimal quantity = isin.Sum(q => q.Value);
                if (isin.Key == string.Empty || isin.Any(q => q.Value <= 0))
                    return "11Enter an ISIN and a quantity above zero on every line.";
                decimal free = Convert.ToDecimal(Command(connection, transaction, @"SELECT
                    COALESCE((SELECT SUM(NFREEBALANCE) FROM Holding WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CISINCODE = @p2 AND NBENACCOUNTTYPE IN (11, 20)
                        AND DHOLDINGDATE = " + dalHolding.CurrentDate("@p0") + @"), 0)
                    - COALESCE((SELECT SUM(NQUANTITY) FROM ClientInstruction X WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CISINCODE = @p2
                        AND " + LineStatus + @" IN ('A', 'V') AND NOT (NSERIALNO = @p3 AND CSLIPBOOKTAG = @p4 AND TRIM(CSERIALNOPFX) = @p5)), 0)",
                    new object[] { vSlip.FirmNumber, vSlip.ClientBOID, isin.Key, vSlip.SlipNo, vSlip.SlipBookTag, Prefix(vSlip.Prefix) }).ExecuteScalar());
                if (quantity > free)
                    return string.Format("12Quantity {0:0.###} of {1} is more than the free holding {2:0.###}.", quantity, isin.Key, free);
            }
            return null;
        }

        /// <summary>
        /// The same check for quantities keyed "boid|isin", client by client, on the slip given.
        /// </summary>
        internal static string CheckHolding(NpgsqlConnection connection, NpgsqlTransaction transaction, int vFirmNumber, string vSlipBookTag, long? vSlipNo,
            string vPrefix, Dictionary<string, decimal> vQuantities)
        {
            foreach (var client in vQuantities.GroupBy(q => q.Key.Split('|')[0]))
            {
                string error = CheckHolding(connection, transaction, new CurrentSlip { FirmNumber = vFirmNumber, SlipNo = vSlipNo, SlipBookTag = vSlipBookTag,
                    Prefix = vPrefix, ClientBOID = client.Key }, client.Select(q => new KeyValuePair<string, decimal>(q.Key.Split('|')[1], q.Value)));
                if (error != null)
                    return error;
            }
            return null;
        }

        /// <summary>
        /// Replaces the lines of a slip by the given ones, each a new transaction; each line gives
        /// its columns and values.
        /// </summary>
        internal static void SaveLines(NpgsqlConnection connection, NpgsqlTransaction transaction, CurrentSlip vSlip, IEnumerable<Dictionary<string, object>> vLines)
        {
            Command(connection, transaction, "DELETE FROM ClientInstruction WHERE " + SlipLines,
                new object[] { vSlip.FirmNumber, vSlip.SlipNo, vSlip.SlipBookTag, Prefix(vSlip.Prefix) }).ExecuteNonQuery();
            foreach (Dictionary<string, object> line in vLines)
            {
                line["NFIRMNUMBER"] = vSlip.FirmNumber;
                line["NTRANSACTION"] = Convert.ToInt64(Command(connection, transaction, "SELECT COALESCE(MAX(NTRANSACTION), 0) + 1 FROM ClientInstruction",
                    new object[0]).ExecuteScalar());
                line["NSUBTRANSACTION"] = 1;
                line["NSERIALNO"] = vSlip.SlipNo;
                line["CSERIALNOPFX"] = Prefix(vSlip.Prefix);
                line["CSLIPBOOKTAG"] = vSlip.SlipBookTag;
                line["CCLIENTBOID"] = vSlip.ClientBOID;
                line["CMAKER"] = vSlip.Maker;
                line["CSTATUSFLAG"] = "A";
                line["CSTATUS"] = "A";
                string[] columns = line.Keys.ToArray();
                Command(connection, transaction, string.Format("INSERT INTO ClientInstruction ({0}) VALUES ({1})", string.Join(", ", columns),
                    string.Join(", ", columns.Select((c, i) => "@p" + i))), columns.Select(c => line[c]).ToArray()).ExecuteNonQuery();
                KeepScan(connection, transaction, line);
            }
        }

        /// <summary>
        /// A scan of the line's slip filed under a transaction no longer on file (an edit saves the
        /// lines anew) is filed under the line's transaction.
        /// </summary>
        internal static void KeepScan(NpgsqlConnection connection, NpgsqlTransaction transaction, Dictionary<string, object> vLine)
        {
            Command(connection, transaction, @"UPDATE InstructionScan S SET NTRANSACTION = @p1 WHERE S.NFIRMNUMBER = @p0 AND S.CSERIALNO = CAST(@p2 AS TEXT)
                AND S.CSLIPBOOKTAG = @p3 AND TRIM(S.CSERIALNOPFX) = @p4
                AND NOT EXISTS (SELECT 1 FROM ClientInstruction X WHERE X.NFIRMNUMBER = S.NFIRMNUMBER AND X.NTRANSACTION = S.NTRANSACTION)",
                new object[] { vLine["NFIRMNUMBER"], vLine["NTRANSACTION"], vLine["NSERIALNO"], vLine["CSLIPBOOKTAG"], vLine["CSERIALNOPFX"] }).ExecuteNonQuery();
        }

        /// <summary>
        /// The slip a save works on.
        /// </summary>
        internal class CurrentSlip
        {
            public int FirmNumber;
            public long? SlipNo;
            public string SlipBookTag;
            public string Prefix;
            public string ClientBOID;
            public string Maker;
        }

        /// <summary>
        /// Checks the slip, the client and the free holdings, then replaces the slip's lines: the
        /// whole save in one transaction; "99" and the message on success.
        /// </summary>
        internal string SaveSlip(long? vSlipNo, string vSlipBookTag, string vPrefix, bool vIsNew, List<Dictionary<string, object>> vLines,
            Func<NpgsqlConnection, NpgsqlTransaction, CurrentSlip, string> vCheck = null)
        {
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    string boid;
                    string error = CheckSlip(connection, transaction, CurModUser.FirmNumber, vSlipNo, vSlipBookTag, vPrefix, vIsNew, out boid);
                    CurrentSlip slip = new CurrentSlip { FirmNumber = CurModUser.FirmNumber, SlipNo = vSlipNo, SlipBookTag = vSlipBookTag, Prefix = vPrefix,
                        ClientBOID = boid, Maker = CurModUser.LoginName };
                    if (error == null && vCheck != null)
                        error = vCheck(connection, transaction, slip);
                    if (error == null)
                        error = CheckHolding(connection, transaction, slip,
                            vLines.Select(l => new KeyValuePair<string, decimal>(Convert.ToString(l["CISINCODE"]), Convert.ToDecimal(l["NQUANTITY"] ?? 0m))));
                    if (error != null)
                        return error;
                    SaveLines(connection, transaction, slip, vLines);
                    return string.Format("99Slip {0} saved successfully.", vSlipNo);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23503" || ex.SqlState == "23502" || ex.SqlState == "22001")
            {
                return "13Slip not saved: " + ex.MessageText;
            }
        }

        internal static object Date(DateTime vLine, DateTime vHeader)
        {
            DateTime date = vLine != default(DateTime) ? vLine : vHeader;
            return date == default(DateTime) ? (object)null : date.Date;
        }

        internal static object Date(DateTime? vDate)
        {
            return vDate.HasValue && vDate.Value != default(DateTime) ? (object)vDate.Value.Date : null;
        }

        internal static object Text(string vText)
        {
            return string.IsNullOrWhiteSpace(vText) ? null : vText.Trim();
        }

        internal static object Code(string vText)
        {
            return string.IsNullOrWhiteSpace(vText) ? null : vText.Trim().ToUpper();
        }

        internal static object Number(double vValue)
        {
            return vValue == 0 ? (object)null : vValue;
        }

        public DataTable getSerialNoList(long? vSlipNo, string vSlipBookTag, string vPrefix)
        {
            return GetDataTable("ClientInstruction", "SELECT CAST(COUNT(*) AS INTEGER) AS NINSTRUCTIONCOUNT FROM ClientInstruction WHERE " + SlipLines,
                CurModUser.FirmNumber, vSlipNo, vSlipBookTag, Prefix(vPrefix));
        }

        public string getSerialIsStop(long? vSlipNo, string vSlipBookTag, string vPrefix)
        {
            using (NpgsqlConnection connection = OpenConnection())
                return StopReason(connection, null, CurModUser.FirmNumber, vSlipNo, vSlipBookTag, vPrefix);
        }

        /// <summary>
        /// The slip's header; the pay-in screens show no LD balance, so vLDConnection is not read.
        /// </summary>
        public DataTable getSerialDetail(long? vSlipNo, string vSlipBookTag, string vLDConnection, string vPrefix)
        {
            using (NpgsqlConnection connection = OpenConnection())
            {
                DataTable dt = GetSlip(connection, null, CurModUser.FirmNumber, vSlipNo, vSlipBookTag, vPrefix, CurModUser.FinancialYear);
                dt.Columns["NOOFINSTANDTOTQTY"].ColumnName = "CNOOFINST_TOTQTY";
                return dt;
            }
        }

        /// <summary>
        /// The clearing member's BP id of a pay-out ("T") slip's client; "" for other tags.
        /// </summary>
        public string getCorrespondanceBpID(string vClientBOID, string vSlipBookTag)
        {
            if (vSlipBookTag != "T")
                return string.Empty;
            return Convert.ToString(ExecuteScalar("SELECT COALESCE(CCORRESPONDINGBPID, '') FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                CurModUser.FirmNumber, vClientBOID ?? string.Empty)) ?? string.Empty;
        }

        /// <summary>
        /// The clearing corporation id of the client ("" when it has none).
        /// </summary>
        public object GetCCID(string vClientBOID)
        {
            return Convert.ToString(ExecuteScalar("SELECT COALESCE(CCCID, '') FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                CurModUser.FirmNumber, vClientBOID ?? string.Empty)).Trim();
        }

        public DataTable getInstructionDetail(long? vSlipNo, string vPrefix)
        {
            return GetDataTable("ClientInstruction", @"SELECT X.NSERIALNO, COALESCE(M.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC, X.CMARKETCODE, X.CCCID, X.CSETTLEMENTNO,
                    X.DDATEOFISSUE, X.DEXECUTIONDATE, X.CISINCODE, I.CCOMPANYNAME, X.NQUANTITY, X.CINSTRUCTIONREFERENCENO, X.NTRANSACTION, X.NINSTRUCTIONMODE,
                    D.CINSTMODEDESCRIPTION, X.NFILETYPE, " + LineStatus + @" AS CSTATUSFLAG, X.CMAKER, X.DINSTDATETIME
                FROM ClientInstruction X" + LineJoins + "WHERE " + SlipLinesX + " ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, vSlipNo, "S", Prefix(vPrefix));
        }

        public DataTable getInstructionDetailPayout(long? vSlipNo, string vPrefix)
        {
            return GetDataTable("ClientInstruction", @"SELECT X.NSERIALNO, COALESCE(M.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC, X.CMARKETCODE, X.CCCID, X.CCLIENTBOID,
                    X.CSETTLEMENTNO, X.DDATEOFISSUE, X.DEXECUTIONDATE, X.CISINCODE, I.CCOMPANYNAME, X.NQUANTITY, X.CINSTRUCTIONREFERENCENO, X.NTRANSACTION,
                    X.COTHERCLIENTBOID, X.NINSTRUCTIONMODE, D.CINSTMODEDESCRIPTION, X.COTHERDPID, " + LineStatus + @" AS CSTATUSFLAG, COALESCE(X.NCONSIDERATION, 0) AS NCONSIDERATION,
                    X.CBUYERSBANKACCOUNTNUMBER, X.CBUYERSBANKNAME, X.CBUYERSNAMES, X.DPAYMENTINSTRUMENTDATE, X.NMODEOFPAYMENT, X.CPAYMENTTRANSACTIONREFNO,
                    COALESCE(X.NTRANSFERREASONCODE, 0) AS NTRANSFERREASONCODE, COALESCE(R.CREASONDESCRIPTION, '') AS CTRANSFERREASON
                FROM ClientInstruction X" + LineJoins + @"LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'T' AND R.NFILETYPE = X.NFILETYPE AND R.NREASONCODE = X.NTRANSFERREASONCODE
                WHERE " + SlipLinesX + " ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, vSlipNo, "T", Prefix(vPrefix));
        }

        public DataTable getInterSettelmentDetail(long? vSlipNo, string vPrefix)
        {
            return GetDataTable("ClientInstruction", @"SELECT X.CFROMMARKETCODE, X.CCCID, X.CTOMARKETCODE, X.COTHERCCID, X.NSERIALNO, X.CPOOLACCOUNTNO,
                    X.CFROMSETTLEMENTNO, X.CTOSETTLEMENTNO, X.DDATEOFISSUE, X.DEXECUTIONDATE, X.CISINCODE, I.CCOMPANYNAME, X.NQUANTITY, X.CINSTRUCTIONREFERENCENO,
                    COALESCE(F.CMARKETTYPEDESC, '') AS CFROMMARKET, COALESCE(T.CMARKETTYPEDESC, '') AS CTOMARKET, X.NTRANSACTION, X.NINSTRUCTIONMODE,
                    D.CINSTMODEDESCRIPTION, " + LineStatus + @" AS CSTATUSFLAG
                FROM ClientInstruction X LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                LEFT JOIN MarketTypeMaster F ON F.CCCID = X.CCCID AND F.CMARKETCODE = X.CFROMMARKETCODE
                LEFT JOIN MarketTypeMaster T ON T.CCCID = X.COTHERCCID AND T.CMARKETCODE = X.CTOMARKETCODE
                LEFT JOIN InstructionModeMaster D ON D.NINSTRUCTIONMODE = X.NINSTRUCTIONMODE
                WHERE " + SlipLinesX + " ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, vSlipNo, "SS", Prefix(vPrefix));
        }

        private static bool IsNew(Model.Settings.Action vAction)
        {
            return vAction == Model.Settings.Action.Add;
        }

        /// <summary>
        /// A pay-in slip's lines: delivery out of the client's account into a market settlement.
        /// </summary>
        public string SavePayinInst(modPayInInstruction vmodPayInInstruction, Model.Settings.Action vAction)
        {
            modPayInInstruction h = vmodPayInInstruction;
            return SaveSlip(h.NSLIPNO, "S", h.CSERIALNOPFX, IsNew(vAction), (h.PAYINDETAILS ?? new List<modPayInInstDetail>()).Select(l => new Dictionary<string, object>
            {
                { "NFILETYPE", h.INSTRUCTIONTYPE != 0 ? h.INSTRUCTIONTYPE : l.NFILETYPE != 0 ? (object)l.NFILETYPE : null },
                { "CISINCODE", Code(l.CISINCODE) }, { "NQUANTITY", (decimal)l.NQUANTITY },
                { "CMARKETCODE", Code(l.CMARKETCODE) }, { "CCCID", Code(l.CCCID) }, { "CSETTLEMENTNO", Text(l.CSETTLEMENTNO) },
                { "DDATEOFISSUE", Date(l.DDATEOFISSUE, h.DISSUEDATE) }, { "DEXECUTIONDATE", Date(l.DEXECUTIONDATE, h.DEXECUTIONDATE) },
                { "NINSTRUCTIONMODE", l.NINSTRUCTIONMODE != 0 ? l.NINSTRUCTIONMODE : h.INSTRUCTIONMODEID != 0 ? (object)h.INSTRUCTIONMODEID : null },
                { "CINSTRUCTIONREFERENCENO", Text(l.CINSTRUCTIONREFERENCENO) }
            }).ToList());
        }

        /// <summary>
        /// A pay-out slip's lines: delivery from the clearing member's account to a client
        /// (COTHERDPID/COTHERCLIENTBOID), with the off-market reason, consideration and payment.
        /// </summary>
        public string SavePayOutInst(modPayInInstruction vmodPayInInstruction, Model.Settings.Action vAction)
        {
            modPayInInstruction h = vmodPayInInstruction;
            return SaveSlip(h.NSLIPNO, "T", h.CSERIALNOPFX, IsNew(vAction), (h.PAYOUTDETAILS ?? new List<modPayOutInstDetail>()).Select(l => new Dictionary<string, object>
            {
                { "NFILETYPE", (short)904 }, { "CISINCODE", Code(l.CISINCODE) }, { "NQUANTITY", (decimal)l.NQUANTITY },
                { "CMARKETCODE", Code(l.CMARKETCODE) }, { "CCCID", Code(l.CCCID) }, { "CSETTLEMENTNO", Text(l.CSETTLEMENTNO) },
                { "DDATEOFISSUE", Date(l.DDATEOFISSUE, h.DISSUEDATE) }, { "DEXECUTIONDATE", Date(l.DEXECUTIONDATE, h.DEXECUTIONDATE) },
                { "NINSTRUCTIONMODE", l.NINSTRUCTIONMODE != 0 ? l.NINSTRUCTIONMODE : h.INSTRUCTIONMODEID != 0 ? (object)h.INSTRUCTIONMODEID : null },
                { "CINSTRUCTIONREFERENCENO", Text(l.CINSTRUCTIONREFERENCENO) },
                { "COTHERDPID", Code(l.COTHERDPID) }, { "COTHERCLIENTBOID", Code(l.COTHERCLIENTBOID) },
                { "NTRANSFERREASONCODE", l.cnt != 0 ? l.cnt : h.NTRANSFERREASONCODE != 0 ? (object)h.NTRANSFERREASONCODE : null },
                { "NCONSIDERATION", Number(l.CONSIDARATIONAMOUNT != 0 ? l.CONSIDARATIONAMOUNT : h.CONSIDARATIONAMOUNT) },
                { "NMODEOFPAYMENT", l.NMODEOFPAYMENT != 0 ? (object)l.NMODEOFPAYMENT : null }, { "DPAYMENTINSTRUMENTDATE", Date(l.DPAYMENTINSTRUMENTDATE) },
                { "CBUYERSNAMES", Text(l.CBUYERSNAMES) }, { "CBUYERSBANKNAME", Text(l.CBUYERSBANKNAME) },
                { "CBUYERSBANKACCOUNTNUMBER", Text(l.CBUYERSBANKACCOUNTNUMBER) }, { "CPAYMENTTRANSACTIONREFNO", Text(l.CPAYMENTTRANSACTIONREFNO) }
            }).ToList());
        }

        /// <summary>
        /// An inter-settlement slip's lines: from one market/settlement to another; only a
        /// clearing member's account (customer status 6) may give one.
        /// </summary>
        public string SaveInterSettelment(modPayInInstruction vmodPayInInstruction, Model.Settings.Action vAction)
        {
            modPayInInstruction h = vmodPayInInstruction;
            return SaveSlip(h.NSLIPNO, "SS", h.CSERIALNOPFX, IsNew(vAction), (h.INTERSETTELMENTDETAILS ?? new List<modInterSettelmentDetail>()).Select(l => new Dictionary<string, object>
            {
                { "NFILETYPE", (short)907 }, { "CISINCODE", Code(l.CISINCODE) }, { "NQUANTITY", (decimal)l.NQUANTITY },
                { "CPOOLACCOUNTNO", Code(l.CPOOLACCOUNTNO) }, { "CCCID", Code(l.CCCID) }, { "COTHERCCID", Code(l.COTHERCCID) },
                { "CFROMMARKETCODE", Code(l.CFROMMARKETCODE) }, { "CFROMSETTLEMENTNO", Text(l.CFROMSETTLEMENTNO) },
                { "CTOMARKETCODE", Code(l.CTOMARKETCODE) }, { "CTOSETTLEMENTNO", Text(l.CTOSETTLEMENTNO) },
                { "DDATEOFISSUE", Date(l.DDATEOFISSUE, h.DISSUEDATE) }, { "DEXECUTIONDATE", Date(l.DEXECUTIONDATE, h.DEXECUTIONDATE) },
                { "NINSTRUCTIONMODE", l.NINSTRUCTIONMODE != 0 ? l.NINSTRUCTIONMODE : h.INSTRUCTIONMODEID != 0 ? (object)h.INSTRUCTIONMODEID : null },
                { "CINSTRUCTIONREFERENCENO", Text(l.CINSTRUCTIONREFERENCENO) }
            }).ToList(), (connection, transaction, slip) =>
                Convert.ToString(Command(connection, transaction, "SELECT NCUSTOMERSTATUSCODE FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                    new object[] { slip.FirmNumber, slip.ClientBOID }).ExecuteScalar()) == "6" ? null : "14Not a Clearing Member Client");
        }

        /// <summary>
        /// Stores the scanned image of a saved slip, replacing an earlier scan of the same slip;
        /// filed under the slip's transaction.
        /// </summary>
        public string InsertUpdateScannedImage(int vFirmNumber, long? vSlipNo, string vSlipBookTag, string vInstType, byte[] vScannedImage, string vPrefix)
        {
            if (vScannedImage == null || vScannedImage.Length == 0)
                return "99No scanned image.";
            return InTransaction((connection, transaction) =>
            {
                object[] values = { vFirmNumber, Convert.ToString(vSlipNo), Prefix(vPrefix), vSlipBookTag, vInstType, vScannedImage };
                Command(connection, transaction, @"DELETE FROM InstructionScan WHERE NFIRMNUMBER = @p0 AND CSERIALNO = @p1
                    AND TRIM(CSERIALNOPFX) = @p2 AND CSLIPBOOKTAG = @p3", values).ExecuteNonQuery();
                Command(connection, transaction, @"INSERT INTO InstructionScan (NFIRMNUMBER, NTRANSACTION, CSERIALNO, CSERIALNOPFX, CSLIPBOOKTAG, CINSTTYPE, PSCANNEDIMAGE)
                    SELECT @p0, COALESCE((SELECT MIN(NTRANSACTION) FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND CAST(NSERIALNO AS TEXT) = @p1
                        AND TRIM(CSERIALNOPFX) = @p2 AND CSLIPBOOKTAG = @p3), 0), @p1, @p2, @p3, @p4, @p5", values).ExecuteNonQuery();
                return "99Scanned image saved.";
            });
        }
    }
}
