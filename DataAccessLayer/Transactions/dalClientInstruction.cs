/*
 * Reads and saves client delivery instruction slips in PostgreSQL through dalBase's GetDataTable
 * and Command helpers. The look-ups (line count, stop remark, slip detail, saved lines) all key on
 * firm, slip book tag, prefix and slip number. The save checks are static so they run on a
 * caller's connection and transaction. saveClientInstruction validates the request, then in one
 * transaction runs CheckSlip, the client check, quantity parsing, the holding check and finally
 * InsertLine for each line, returning before any insert when a check fails. Every result string
 * starts with a two-character code, "99" meaning success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Model.Transactions;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Client delivery instruction slips (tag "L", file type 904): on-market lines (to a clearing
    /// member for a settlement, CMARKETCODE set) and off-market lines (to another account). A slip
    /// is a slip of a book issued to the client (SlipBookIssue); its lines are ClientInstruction
    /// rows. Also holds the slip checks and line SQL the other instruction screens share.
    /// </summary>
    public class dalClientInstruction : dalBase
    {
        public dalClientInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Written to CSLIPBOOKTAG on every line this screen saves and passed to every look-up, so
        /// the screen only sees slips of its own books.
        /// </summary>
        public const string SlipBookTag = "L";

        #region Slip look-ups shared by the instruction screens

        /// <summary>
        /// The lines already saved on the slip (count cell).
        /// </summary>
        internal DataTable SerialCount(string vTag, long? vSlipNo, string vPrefix)
        {
            // The prefix goes through dalPayInInstruction.Prefix, the same call the save path uses
            // when writing CSERIALNOPFX, so look-ups and saved lines agree. COUNT(*) always yields
            // one row, with NCOUNT 0 for an unused slip.
            return GetDataTable("ClientInstruction", @"SELECT COUNT(*) AS NCOUNT FROM ClientInstruction
                WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND CSERIALNOPFX = @p2 AND NSERIALNO = @p3",
                CurModUser.FirmNumber, vTag, dalPayInInstruction.Prefix(vPrefix), vSlipNo);
        }

        /// <summary>
        /// The stop remark of the slip (its reason when no remark was given); no rows when it is not
        /// stopped.
        /// </summary>
        internal DataTable SerialStop(string vTag, long? vSlipNo, string vPrefix)
        {
            // Uses the same StopSql as CheckSlip, so the screen and the save apply the same stop
            // rule.
            return GetDataTable("StopSlip", StopSql, CurModUser.FirmNumber, vTag, dalPayInInstruction.Prefix(vPrefix), vSlipNo);
        }

        /// <summary>
        /// A stop covers an inclusive range of slip numbers, so one StopSlip row can stop many
        /// slips. A remark of '  ' trims to '', NULLIF makes it null, and the 'DS' reason
        /// description is used instead, then 'Stopped'. The LEFT JOIN keeps the row when the reason
        /// code has no master entry.
        /// </summary>
        private const string StopSql = @"SELECT COALESCE(NULLIF(TRIM(S.CREMARKS), ''), R.CREASONDESCRIPTION, 'Stopped') AS CSTOPREMARKS
            FROM StopSlip S LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'DS' AND R.NFILETYPE = 0 AND R.NREASONCODE = S.NREASONCODE
            WHERE S.NFIRMNUMBER = @p0 AND S.CSLIPBOOKTAG = @p1 AND S.CSERIALNOPFX = @p2 AND @p3 BETWEEN S.NSTARTCHEQUENO AND S.NENDCHEQUENO";

        /// <summary>
        /// The book the slip belongs to and its client, with the client's status, balances, last
        /// transaction, dormancy ('E' no transaction yet, 'Y' none for a year) and the lines already
        /// on the slip ("count~quantity"). The LD balance comes from the LD database when a
        /// connection is given.
        /// </summary>
        internal DataTable SlipDetail(string vTag, long? vSlipNo, string vPrefix, string vLDConnection)
        {
            // The book is found by range: the issue whose start..end numbers contain the slip.
            // Ldbalance is a 0 placeholder filled in after the query. Dormant is 'E' with no
            // transaction, 'Y' when the last one is over 365 days before today, else 'N'.
            // Noofinst_Totqty for two lines of 100 and 50.50 is '2~150.5', and '0~0' for an unused
            // slip. @p4, the financial year, only feeds BalanceSql.
            DataTable dt = GetDataTable("SlipBookIssue", @"SELECT I.CCLIENTBOID AS Cclientboid, COALESCE(C.CCLIENTNAME, '') AS Cclientname,
                    COALESCE(CAST(C.NCUSTOMERSTATUSCODE AS TEXT), '') AS Statuscode, CAST(0 AS DOUBLE PRECISION) AS Ldbalance,
                    " + dalFinancial.BalanceSql("I.CCLIENTBOID", "DATE 'infinity'", "@p0", "@p4") + @" AS dpfinance,
                    T.DLASTTRAN AS Lasttran, " + dalPayInInstruction.LastBill("I.NFIRMNUMBER", "I.CCLIENTBOID") + @" AS Lastbill,
                    COALESCE(C.CCLIENTSTATUS, '00') || '-' || COALESCE(S.CDPSTATUSDESCRIPTION, '') AS ClientStatus,
                    CASE WHEN T.DLASTTRAN IS NULL THEN 'E' WHEN T.DLASTTRAN < CURRENT_DATE - 365 THEN 'Y' ELSE 'N' END AS Dormant,
                    (SELECT COUNT(*) || '~' || COALESCE(TRIM_SCALE(SUM(X.NQUANTITY)), 0) FROM ClientInstruction X WHERE X.NFIRMNUMBER = I.NFIRMNUMBER
                        AND X.CSLIPBOOKTAG = I.CSLIPBOOKTAG AND X.CSERIALNOPFX = I.CSERIALNOPFX AND X.NSERIALNO = @p3) AS Noofinst_Totqty,
                    I.DISSUEDON AS Issuedate, COALESCE(I.CSTATUS, '') AS cstatus
                FROM SlipBookIssue I
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                LEFT JOIN LATERAL (SELECT MAX(DTRANSACTIONDATE) AS DLASTTRAN FROM ClientTransaction
                    WHERE NFIRMNUMBER = I.NFIRMNUMBER AND CCLIENTBOID = I.CCLIENTBOID) T ON TRUE
                WHERE I.NFIRMNUMBER = @p0 AND I.CSLIPBOOKTAG = @p1 AND I.CSERIALNOPFX = @p2 AND @p3 BETWEEN I.NSTARTCHEQUENO AND I.NENDCHEQUENO",
                CurModUser.FirmNumber, vTag, dalPayInInstruction.Prefix(vPrefix), vSlipNo, CurModUser.FinancialYear);
            // Each book row gets its LD balance separately; with an empty LD connection string
            // LdBalance returns 0 without querying.
            foreach (DataRow dr in dt.Rows)
                dr["Ldbalance"] = LdBalance(vLDConnection, Convert.ToString(dr["Cclientboid"]));
            return dt;
        }

        /// <summary>
        /// The client's balance in the LD back office (debit - credit of its LD account in the
        /// company's LD firm, of every firm when the company names none); 0 without a connection or
        /// an LD code.
        /// </summary>
        internal double LdBalance(string vLDConnection, string vBoid)
        {
            if (string.IsNullOrWhiteSpace(vLDConnection))
                return 0;
            // The LEFT JOIN keeps the client when the firm has no CompanyParameter row. A null LD
            // firm then converts to "", and the '' test below matches every LD firm.
            DataTable code = GetDataTable("ClientMaster", @"SELECT TRIM(C.CLDCLIENTCODE) AS CLDCLIENTCODE, TRIM(P.CLDFIRMNUMBER) AS CLDFIRMNUMBER FROM ClientMaster C
                LEFT JOIN CompanyParameter P ON P.NFIRMNUMBER = C.NFIRMNUMBER WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1", CurModUser.FirmNumber, vBoid);
            // No client row, or a null or blank LD client code (TRIM makes spaces empty), gives 0
            // without opening the LD database.
            if (code.Rows.Count == 0 || string.IsNullOrEmpty(Convert.ToString(code.Rows[0]["CLDCLIENTCODE"])))
                return 0;
            // A separate connection to the LD database, disposed by the using block after the
            // single query.
            using (NpgsqlConnection ld = new NpgsqlConnection(vLDConnection))
            {
                ld.Open();
                // COALESCE makes the sum 0 when the account has no vouchers, so Rows[0][0] is
                // always present. For example, debits of 500 and credits of 200 give 300.
                return Convert.ToDouble(GetDataTable(ld, null, "JournalVoucher", "SELECT COALESCE(SUM(DEBIT - CREDIT), 0) FROM JournalVoucher WHERE (@p0 = '' OR FIRMNUMBER = @p0) AND OOWNCODE = @p1",
                    Convert.ToString(code.Rows[0]["CLDFIRMNUMBER"]), Convert.ToString(code.Rows[0]["CLDCLIENTCODE"])).Rows[0][0]);
            }
        }

        /// <summary>
        /// The saved lines of a slip with what the screens show of them: ISIN name, market type
        /// ('desc#code-ccid' as market/finalMarketCode), BP name, mode, transfer reason (ReasonMaster
        /// type 'T' of the line's file type) and payment details (NMODEOFPAYMENT as text).
        /// </summary>
        internal DataTable SlipLines(string vTag, long? vSlipNo, string vPrefix, string vCondition)
        {
            // vCondition is appended as SQL text; this class passes OnMarketLine or OffMarketLine.
            // market and finalMarketCode are the same expression. Description 'D ', code 'M' and
            // CCID 'C' give 'D#M-C', the format MarketTypeSql builds, so a saved market can match
            // a list entry. Off-market lines get ''. Ordering by NTRANSACTION follows insert
            // order, since InsertLine numbers lines upward.
            return GetDataTable("ClientInstruction", @"SELECT X.NSERIALNO AS Nserialno, X.CCLIENTBOID AS Cclientboid, COALESCE(C.CCLIENTNAME, '') AS Cclientname,
                    X.CMARKETCODE AS Cmarketcode, M.CMARKETTYPEDESC AS Cmarkettypedesc, X.CSETTLEMENTNO AS Csettlementno, X.CCCID AS Cccid,
                    CASE WHEN COALESCE(X.CMARKETCODE, '') = '' THEN '' ELSE TRIM(COALESCE(M.CMARKETTYPEDESC, '')) || '#' || X.CMARKETCODE || '-' || COALESCE(X.CCCID, '') END AS market,
                    CASE WHEN COALESCE(X.CMARKETCODE, '') = '' THEN '' ELSE TRIM(COALESCE(M.CMARKETTYPEDESC, '')) || '#' || X.CMARKETCODE || '-' || COALESCE(X.CCCID, '') END AS finalMarketCode,
                    X.DDATEOFISSUE AS Ddateofissue, X.DEXECUTIONDATE AS Dexecutiondate, X.CISINCODE AS Cisincode, I.CCOMPANYNAME AS Ccompanyname,
                    I.CCOMPANYNAME AS Cisinname, TRIM_SCALE(X.NQUANTITY) AS Nquantity, X.NTRANSACTION AS Ntransaction, X.COTHERDPID AS Cotherdpid,
                    B.CBPNAME AS Cbpname, X.COTHERCLIENTBOID AS Cotherclientboid, X.CTARGETCLIENTID AS Ctargetclientid, X.COTHERSETTLEMENT AS Cothersettlement,
                    X.CINSTRUCTIONREFERENCENO AS Cinstructionreferenceno, COALESCE(X.NINSTRUCTIONMODE, 0) AS NINSTRUCTIONMODE,
                    COALESCE(IM.CINSTMODEDESCRIPTION, '') AS Cinstmodedescription, X.DENTRYDATE AS EntryDate, COALESCE(X.NTRANSFERREASONCODE, 0) AS Ntransferreasoncode,
                    COALESCE(R.CREASONDESCRIPTION, '') AS Ctransferreason, COALESCE(X.NCONSIDERATION, 0) AS nconsideration, " + dalPayInInstruction.LineStatus + @" AS Cstatusflag,
                    X.CREFRENCE AS Crefrence, X.CPOAID, X.CBUYERSBANKACCOUNTNUMBER, X.CBUYERSBANKNAME, X.CBUYERSNAMES, X.DPAYMENTINSTRUMENTDATE,
                    COALESCE(CAST(X.NMODEOFPAYMENT AS TEXT), '') AS NMODEOFPAYMENT, X.CPAYMENTTRANSACTIONREFNO
                FROM ClientInstruction X
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                LEFT JOIN MarketTypeMaster M ON M.CCCID = X.CCCID AND M.CMARKETCODE = X.CMARKETCODE
                LEFT JOIN BPMaster B ON B.CBPID = X.COTHERDPID
                LEFT JOIN InstructionModeMaster IM ON IM.NINSTRUCTIONMODE = X.NINSTRUCTIONMODE
                LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'T' AND R.NFILETYPE = X.NFILETYPE AND R.NREASONCODE = X.NTRANSFERREASONCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.CSLIPBOOKTAG = @p1 AND X.CSERIALNOPFX = @p2 AND X.NSERIALNO = @p3 AND " + vCondition + @"
                ORDER BY X.NTRANSACTION", CurModUser.FirmNumber, vTag, dalPayInInstruction.Prefix(vPrefix), vSlipNo);
        }

        /// <summary>
        /// Both kinds share file type 904 and differ only by market code. A null or empty code
        /// counts as off-market, so an on-market line saved with a blank market code is listed with
        /// the off-market lines.
        /// </summary>
        internal const string OnMarketLine = "X.NFILETYPE = 904 AND COALESCE(X.CMARKETCODE, '') <> ''";
        internal const string OffMarketLine = "X.NFILETYPE = 904 AND COALESCE(X.CMARKETCODE, '') = ''";

        #endregion

        #region Save checks shared by the instruction screens

        /// <summary>
        /// Finds the book of the slip (of vOwner when given) and checks that the slip is not stopped
        /// and, for a new slip, not used yet; for an edit ("U"/"Edit") that it has lines, all still
        /// entered ('A', dalPayInInstruction.LineStatus), which are then removed to be saved anew. Null when the slip may be saved,
        /// else the status; vOwner and vIssuedOn are set from the book.
        /// </summary>
        internal static string CheckSlip(NpgsqlConnection c, NpgsqlTransaction t, int vFirm, string vTag, long? vSlipNo, string vPrefix, string vAction,
            ref string vOwner, out DateTime? vIssuedOn)
        {
            // Assigned first because the out parameter must be set before any of the early
            // returns.
            vIssuedOn = null;
            // A null or blank owner becomes '', and @p4 = '' then drops the owner filter, so any
            // client's book is accepted.
            string prefix = dalPayInInstruction.Prefix(vPrefix), owner = (vOwner ?? string.Empty).Trim();
            // FOR UPDATE locks the book row until the transaction ends. Two saves of slips in the
            // same book therefore wait on each other before counting lines.
            DataTable book = GetDataTable(c, t, "SlipBookIssue", @"SELECT CCLIENTBOID, DISSUEDON FROM SlipBookIssue WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1
                AND CSERIALNOPFX = @p2 AND @p3 BETWEEN NSTARTCHEQUENO AND NENDCHEQUENO AND (@p4 = '' OR CCLIENTBOID = @p4) FOR UPDATE",
                vFirm, vTag, prefix, vSlipNo, owner);
            if (book.Rows.Count == 0)
                return "01Slip no. not found in Master";
            // The caller's owner is replaced by the book's client, so lines are always saved for
            // the client the book was issued to.
            vOwner = Convert.ToString(book.Rows[0]["CCLIENTBOID"]);
            if (book.Rows[0]["DISSUEDON"] != DBNull.Value)
                vIssuedOn = (DateTime)book.Rows[0]["DISSUEDON"];
            DataTable stop = GetDataTable(c, t, "StopSlip", StopSql, vFirm, vTag, prefix, vSlipNo);
            // The remark is appended directly to the message text, with no separating space.
            if (stop.Rows.Count > 0)
                return "02Serial No is Stopped Due to" + Convert.ToString(stop.Rows[0][0]);
            // The alias X is needed because dalPayInInstruction.LineStatus is an expression over
            // X. NDONE counts lines whose status is anything but 'A'.
            DataTable used = GetDataTable(c, t, "ClientInstruction", @"SELECT COUNT(*) AS NCOUNT, COUNT(*) FILTER (WHERE " + dalPayInInstruction.LineStatus + @" <> 'A') AS NDONE
                FROM ClientInstruction X WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND CSERIALNOPFX = @p2 AND NSERIALNO = @p3", vFirm, vTag, prefix, vSlipNo);
            long count = Convert.ToInt64(used.Rows[0]["NCOUNT"]), done = Convert.ToInt64(used.Rows[0]["NDONE"]);
            // An edit needs at least one line, with none past 'A'. For example, three lines with
            // one verified give NDONE 1 and the "03" refusal. Otherwise every line of the slip is
            // deleted inside the caller's transaction so the save can insert them anew.
            if (IsEdit(vAction))
            {
                if (count == 0 || done > 0)
                    return "03Slip no. is not exists or Already Exported/Verified.Cannot Edit";
                Command(c, t, "DELETE FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND CSERIALNOPFX = @p2 AND NSERIALNO = @p3",
                    new object[] { vFirm, vTag, prefix, vSlipNo }).ExecuteNonQuery();
            }
            else if (count > 0)
                return "04Instruction for this Serial No Already Exist";
            return null;
        }

        /// <summary>
        /// The match is exact and case-sensitive; "I", null or any other value is treated as a new
        /// slip.
        /// </summary>
        internal static bool IsEdit(string vAction)
        {
            return vAction == "U" || vAction == "Edit";
        }

        /// <summary>
        /// The quantity typed on a line; null when it is not a positive number.
        /// </summary>
        internal static decimal? Quantity(object vQuantity)
        {
            decimal qty;
            // The value is formatted and parsed with the invariant culture, and
            // NumberStyles.Number allows a sign, spaces and thousands separators. "1,000.5" gives
            // 1000.5; "0", "-5", "abc" and null give null.
            if (vQuantity == null || !decimal.TryParse(Convert.ToString(vQuantity, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out qty) || qty <= 0)
                return null;
            return qty;
        }

        internal static void AddQuantity(Dictionary<string, decimal> vQuantities, string vBoid, string vIsin, decimal vQuantity)
        {
            // Lines for the same client and ISIN add into one key. Lines of 100 and 50 of one ISIN
            // are checked against the holding as 150.
            string key = vBoid + "|" + vIsin;
            vQuantities[key] = (vQuantities.ContainsKey(key) ? vQuantities[key] : 0) + vQuantity;
        }

        /// <summary>
        /// Adds one line (its columns and values) as a new transaction of the slip, entered ('A') by
        /// the user today.
        /// </summary>
        internal static long InsertLine(NpgsqlConnection c, NpgsqlTransaction t, modUsers vUser, Dictionary<string, object> vLine)
        {
            // The next number over the whole table, not per firm or slip; an empty table gives 1.
            long transaction = Convert.ToInt64(GetDataTable(c, t, "ClientInstruction", "SELECT COALESCE(MAX(NTRANSACTION), 0) + 1 FROM ClientInstruction").Rows[0][0]);
            // The caller's dictionary is copied, so the columns set below are not added to it.
            Dictionary<string, object> line = new Dictionary<string, object>(vLine);
            // These system columns overwrite any value the caller put under the same key.
            line["NFIRMNUMBER"] = vUser.FirmNumber;
            line["NTRANSACTION"] = transaction;
            line["NSUBTRANSACTION"] = 1;
            line["CSTATUSFLAG"] = "A";
            line["CSTATUS"] = "A";
            line["CMAKER"] = vUser.LoginName;
            line["DENTRYDATE"] = DateTime.Today;
            line["DINSTDATETIME"] = DateTime.Now;
            // The key list is taken once, so column i and parameter @p{i} and value i stay in the
            // same order in the INSERT.
            List<string> columns = line.Keys.ToList();
            Command(c, t, string.Format("INSERT INTO ClientInstruction ({0}) VALUES ({1})", string.Join(", ", columns),
                string.Join(", ", columns.Select((k, i) => "@p" + i))), columns.Select(k => line[k]).ToArray()).ExecuteNonQuery();
            // Called after the insert, on the same transaction, with the completed line including
            // its transaction number.
            dalPayInInstruction.KeepScan(c, t, line);
            return transaction;
        }

        #endregion

        /// <summary>
        /// These wrappers pass this screen's tag and the slip number and prefix from the model to
        /// the shared look-ups.
        /// </summary>
        public DataTable getSerialNo(modClientInstruction vmodClientInstruction)
        {
            return SerialCount(SlipBookTag, vmodClientInstruction.SLIPNO, vmodClientInstruction.CSERIALNOPFX);
        }

        public DataTable getSerialIsStop(modClientInstruction vmodClientInstruction)
        {
            return SerialStop(SlipBookTag, vmodClientInstruction.SLIPNO, vmodClientInstruction.CSERIALNOPFX);
        }

        public DataTable getSerialnoDetail(modClientInstruction vmodClientInstruction)
        {
            // An empty LD connection string on the user leaves Ldbalance at 0.
            return SlipDetail(SlipBookTag, vmodClientInstruction.SLIPNO, vmodClientInstruction.CSERIALNOPFX, CurModUser.CLDCONNECTIONSTRING);
        }

        /// <summary>
        /// The client's free holdings on the current holding date, valued at the last closing rate.
        /// </summary>
        public DataTable getHoldingDetail(string boid)
        {
            // Only account type 11 rows with a non-zero free balance on the firm's current holding
            // date are listed. The rate is the latest closing rate on or before that date. For
            // example, 150 shares at 12.345 are valued at 1851.75. With no rate, both rate and
            // value are 0, and an ISIN missing from the master shows its code as the name. A null
            // boid becomes '' and matches no client.
            return GetDataTable("Holding", @"SELECT H.CISINCODE AS isincode, COALESCE(I.CCOMPANYNAME, H.CISINCODE) AS srcipname, H.NFREEBALANCE AS holding,
                    COALESCE(R.CLOSINGRATE, 0) AS closingrate, ROUND(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0), 2) AS value, H.DHOLDINGDATE AS Dholdingdate
                FROM Holding H LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= H.DHOLDINGDATE
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE H.NFIRMNUMBER = @p0 AND H.CCLIENTBOID = @p1 AND H.NBENACCOUNTTYPE = 11 AND H.NFREEBALANCE <> 0
                    AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0") + @"
                ORDER BY srcipname", CurModUser.FirmNumber, (boid ?? string.Empty).Trim());
        }

        public DataTable getOnMarket(modClientInstruction vmodClientInstruction)
        {
            return SlipLines(SlipBookTag, vmodClientInstruction.SLIPNO, vmodClientInstruction.CSERIALNOPFX, OnMarketLine);
        }

        public DataTable getOffMarket(modClientInstruction vmodClientInstruction)
        {
            return SlipLines(SlipBookTag, vmodClientInstruction.SLIPNO, vmodClientInstruction.CSERIALNOPFX, OffMarketLine);
        }

        /// <summary>
        /// Saves the slip's on-market and off-market lines ("I" new, "U" replacing lines still
        /// entered) for the client the book was issued to, after the slip, client and free holding
        /// checks.
        /// </summary>
        public string saveClientInstruction(modClientInstruction vmodClientInstruction)
        {
            modClientInstruction m = vmodClientInstruction;
            List<modOnMarket> on = m.ONMARKET ?? new List<modOnMarket>();
            List<modOffMarket> off = m.OFFMARKET ?? new List<modOffMarket>();
            // Null lists count as empty, and both lists empty is refused before any database work.
            if (on.Count + off.Count == 0)
                return "09Enter at least one instruction.";
            // An unset execution date is DateTime's default value.
            if (m.EXECUTIONDATE == default(DateTime))
                return "10Enter the execution date.";
            // All checks and inserts below use the same c and t, so CheckSlip's lock and its
            // edit-time delete belong to the transaction the new lines go into.
            return SaveInTransaction((c, t) =>
            {
                string owner = m.CCLIENTBOID;
                DateTime? issuedOn;
                // The client check runs only when CheckSlip returns null, and it checks the book's
                // client that CheckSlip put into owner.
                string error = CheckSlip(c, t, CurModUser.FirmNumber, SlipBookTag, m.SLIPNO, m.CSERIALNOPFX, m.CACTION, ref owner, out issuedOn)
                    ?? dalPayInInstruction.CheckClient(c, t, CurModUser.FirmNumber, owner);
                if (error != null)
                    return error;
                // Per-client, per-ISIN totals over both lists, checked as a whole before anything
                // is inserted.
                Dictionary<string, decimal> quantities = new Dictionary<string, decimal>();
                List<Dictionary<string, object>> lines = new List<Dictionary<string, object>>();
                foreach (modOnMarket l in on)
                {
                    decimal? qty = Quantity(l.NQUANTITY);
                    // The first invalid quantity stops the save and names its ISIN; no line has
                    // been inserted yet.
                    if (qty == null)
                        return string.Format("11Enter a valid quantity for {0}.", l.CISINCODE);
                    AddQuantity(quantities, owner, l.CISINCODE, qty.Value);
                    // On-market lines take the transfer reason and consideration from the slip
                    // header, not from the line.
                    lines.Add(new Dictionary<string, object> { { "CISINCODE", l.CISINCODE }, { "NQUANTITY", qty.Value }, { "CMARKETCODE", dalPayInInstruction.Text(l.CMARKETCODE) },
                        { "CCCID", dalPayInInstruction.Text(l.CCCID) }, { "CSETTLEMENTNO", dalPayInInstruction.Text(l.CSETTLEMENTNO) }, { "COTHERDPID", dalPayInInstruction.Text(l.COTHERDPID) },
                        { "NTRANSFERREASONCODE", m.NTRANSFERREASONCODE }, { "NCONSIDERATION", m.CONSIDARATIONAMOUNT } });
                }
                foreach (modOffMarket l in off)
                {
                    decimal? qty = Quantity(l.NQUANTITY);
                    if (qty == null)
                        return string.Format("11Enter a valid quantity for {0}.", l.CISINCODE);
                    AddQuantity(quantities, owner, l.CISINCODE, qty.Value);
                    // Off-market lines carry their own reason code (cnt), consideration and
                    // payment details. No CMARKETCODE is written, which is what OffMarketLine keys
                    // on.
                    lines.Add(new Dictionary<string, object> { { "CISINCODE", l.CISINCODE }, { "NQUANTITY", qty.Value }, { "COTHERDPID", dalPayInInstruction.Text(l.COTHERDPID) },
                        { "COTHERCLIENTBOID", dalPayInInstruction.Text(l.COTHERCLIENTBOID) }, { "NTRANSFERREASONCODE", l.cnt }, { "NCONSIDERATION", l.OFFCONSIDARATIONAMOUNT },
                        { "NMODEOFPAYMENT", l.NMODEOFPAYMENT }, { "DPAYMENTINSTRUMENTDATE", dalPayInInstruction.Date(l.DPAYMENTINSTRUMENTDATE) }, { "CBUYERSNAMES", dalPayInInstruction.Text(l.CBUYERSNAMES) },
                        { "CBUYERSBANKNAME", dalPayInInstruction.Text(l.CBUYERSBANKNAME) }, { "CBUYERSBANKACCOUNTNUMBER", dalPayInInstruction.Text(l.CBUYERSBANKACCOUNTNUMBER) },
                        { "CPAYMENTTRANSACTIONREFNO", dalPayInInstruction.Text(l.CPAYMENTTRANSACTIONREFNO) } });
                }
                // The summed quantities are checked against the holding before the first insert.
                error = dalPayInInstruction.CheckHolding(c, t, CurModUser.FirmNumber, SlipBookTag, m.SLIPNO, m.CSERIALNOPFX, quantities);
                if (error != null)
                    return error;
                foreach (Dictionary<string, object> line in lines)
                {
                    // Slip, tag, file type and client come from the header and the book, so every
                    // line of one save shares them.
                    line["NSERIALNO"] = m.SLIPNO;
                    line["CSERIALNOPFX"] = dalPayInInstruction.Prefix(m.CSERIALNOPFX);
                    line["CSLIPBOOKTAG"] = SlipBookTag;
                    line["NFILETYPE"] = 904;
                    line["CCLIENTBOID"] = owner;
                    // The first non-null wins: the screen's issue date, then the book's issue
                    // date, then today.
                    line["DDATEOFISSUE"] = dalPayInInstruction.Date(m.ISSUEDATE) ?? dalPayInInstruction.Date(issuedOn) ?? DateTime.Today;
                    // The time part is dropped.
                    line["DEXECUTIONDATE"] = m.EXECUTIONDATE.Date;
                    line["NINSTRUCTIONMODE"] = m.INSTRUCTIONMODEID;
                    InsertLine(c, t, CurModUser, line);
                }
                return string.Format("99Slip No {0} saved successfully.", m.SLIPNO);
            });
        }

        public DataTable getModeOfPayment()
        {
            return GetDataTable("ModeMaster", "SELECT NMODECODE, CMODEDESCRIPTION FROM ModeMaster ORDER BY NMODECODE");
        }

        public DataTable getMarketType()
        {
            // Ordered by CCID and then market code; each row carries the 'desc#code-ccid' key also
            // used for saved lines.
            return GetDataTable("MarketTypeMaster", MarketTypeSql + " ORDER BY CCCID, CMARKETCODE");
        }

        internal const string MarketTypeSql = @"SELECT CCCID AS Cccid, CMARKETCODE AS Cmarketcode, CMARKETTYPEDESC AS Cmarkettypedesc,
            TRIM(CMARKETTYPEDESC) || '#' || CMARKETCODE || '-' || CCCID AS finalMarketCode FROM MarketTypeMaster";

        /// <summary>
        /// The settlement of the market whose trading period holds the execution date; vSettlement
        /// is its number ("" when there is none).
        /// </summary>
        public DataTable getsettlement(string MarketCode, string cccid, DateTime executionDate, out string vSettlement)
        {
            DataTable dt = Settlement(MarketCode, cccid, executionDate);
            // The first row is the matching period with the latest start. Periods starting on days
            // 1 and 3 that both hold day 5 give the one starting on day 3; with no match the
            // number is "".
            vSettlement = dt.Rows.Count > 0 ? Convert.ToString(dt.Rows[0][0]) : string.Empty;
            return dt;
        }

        internal DataTable Settlement(string vMarketCode, string vCCID, DateTime vExecutionDate)
        {
            // Market code and CCID are trimmed, with null becoming ''. The execution date is
            // compared without its time against inclusive trade dates.
            return GetDataTable("SettlementMaster", @"SELECT CSETTLEMENTNO, DSTARTTRADEDATE, DENDTRADEDATE, DPAYINDATE FROM SettlementMaster
                WHERE CMARKETCODE = @p0 AND CCCID = @p1 AND @p2 BETWEEN DSTARTTRADEDATE AND DENDTRADEDATE ORDER BY DSTARTTRADEDATE DESC",
                (vMarketCode ?? string.Empty).Trim(), (vCCID ?? string.Empty).Trim(), vExecutionDate.Date);
        }
    }
}
