/*
 * Records pledge requests written on pledge slips and answers the lookups the slip entry screen
 * needs. Slip turns the typed slip number into the serial number that every query matches on.
 * savePledgeRequest checks the model first, then, inside one transaction, locks the slip book
 * issue row, checks the stop list, earlier use of the slip, the client and the free holding, and
 * inserts one line with subtransaction 1. FreeHolding and OpenPledgeSql take the caller's
 * connection and transaction so their reads see what that transaction has already changed. Results
 * are strings led by a two-digit code, "99" on success.
 */
using System;
using System.Data;
using System.Globalization;
using Model.Transactions;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Pledge requests (PledgeInstruction NFILETYPE 908) entered on pledge slips (book tag 'P'):
    /// CSTATUS 'A' entered, 'V' verified, 'R' rejected.
    /// </summary>
    public class dalPledgeRequest : dalBase
    {
        /// <summary>
        /// CurModUser, set from oUser here, supplies the firm number that scopes every query.
        /// </summary>
        public dalPledgeRequest(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Tag of the pledge slip book, used both to find the slip's issue row and to check the
        /// stop list.
        /// </summary>
        public const string SlipBookTag = "P";
        public const int PledgeFileType = 908;

        /// <summary>
        /// The quantity of the pledgor's ISIN held by pledges still open: not rejected by the checker
        /// or the pledgee, nor closed (DCLOSUREDATE set), less their confirmed closures and invocations.
        /// </summary>
        internal const string OpenPledgeSql = @"SELECT COALESCE(SUM(P.NQUANTITY - COALESCE((SELECT SUM(X.NQUANTITY) FROM PledgeInstruction X WHERE X.NFIRMNUMBER = P.NFIRMNUMBER
                AND X.NFILETYPE IN (910, 916) AND X.CINSTRUCTIONREFERENCENO = P.CINSTRUCTIONREFERENCENO AND X.CISINCODE = P.CISINCODE AND X.CACCEPTED_REJECTED = 'A'), 0)), 0)
            FROM PledgeInstruction P WHERE P.NFIRMNUMBER = @p0 AND P.CPLEDGORBOID = @p1 AND P.CISINCODE = @p2 AND P.NFILETYPE = 908 AND COALESCE(P.CSTATUS, 'A') <> 'R'
            AND COALESCE(P.CACCEPTED_REJECTED, '') <> 'R' AND P.DCLOSUREDATE IS NULL";

        /// <summary>
        /// The client's free holding of the ISIN on the current holding date less its open pledges.
        /// </summary>
        internal static decimal FreeHolding(NpgsqlConnection c, NpgsqlTransaction t, int vFirm, string vBoid, string vIsin)
        {
            // The free balance is summed over account type 11 rows on the date built by
            // dalHolding.CurrentDate from the firm parameter; COALESCE makes the sum 0 when no row
            // matches, so Rows[0][0] always exists.
            decimal free = Convert.ToDecimal(GetDataTable(c, t, "Holding", @"SELECT COALESCE(SUM(NFREEBALANCE), 0) FROM Holding WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1
                AND CISINCODE = @p2 AND NBENACCOUNTTYPE = 11 AND DHOLDINGDATE = " + dalHolding.CurrentDate("@p0"),
                vFirm, vBoid, vIsin).Rows[0][0]);
            // OpenPledgeSql binds firm, BOID and ISIN as @p0 to @p2 in the same order. Example:
            // free balance 500 and one open pledge of 100 with an accepted closure of 40 give 500
            // - 60 = 440.
            return free - Convert.ToDecimal(GetDataTable(c, t, "PledgeInstruction", OpenPledgeSql, vFirm, vBoid, vIsin).Rows[0][0]);
        }

        /// <summary>
        /// Gives the slip number as a long, or null for empty, null or non-numeric text, since
        /// TryParse fails on those after trimming.
        /// </summary>
        static long? Slip(string vSlipNo)
        {
            long slip;
            return long.TryParse((vSlipNo ?? string.Empty).Trim(), out slip) ? (long?)slip : null;
        }

        public DataTable getSerialNo(modPledgeRequest vmodPledgeRequest)
        {
            // A count above zero means the slip already carries pledge lines; savePledgeRequest
            // refuses a new save in that case.
            return GetDataTable("PledgeInstruction", "SELECT COUNT(*) AS NCOUNT FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND NFILETYPE = 908 AND NSERIALNO = @p1",
                CurModUser.FirmNumber, Slip(vmodPledgeRequest.NSLIPNO));
        }

        public DataTable getSerialIsStop(modPledgeRequest vmodPledgeRequest)
        {
            // Stop check on the pledge slip book for this serial number.
            return new dalClientInstruction(CurModUser).SerialStop(SlipBookTag, Slip(vmodPledgeRequest.NSLIPNO), string.Empty);
        }

        /// <summary>
        /// "I": the client the pledge slip was issued to; otherwise the slip's pledge lines.
        /// </summary>
        public DataTable getSerialDetail(modPledgeRequest vmodPledgeRequest)
        {
            // "I" reads the issue row whose number range covers the slip. Dormant is 'E' when the
            // client has no transaction, 'Y' when the last one is more than 365 days old (400 days
            // gives 'Y'), else 'N'; ClientStatus joins the status code, '00' when missing, and its
            // description.
            if (vmodPledgeRequest.CACTION == "I")
                return GetDataTable("SlipBookIssue", @"SELECT I.CCLIENTBOID AS Cclientboid, COALESCE(C.CCLIENTNAME, '') AS Cclientname,
                        COALESCE(C.NCUSTOMERSTATUSCODE, 0) AS Ncustomerstatuscode,
                        CASE WHEN T.DLASTTRAN IS NULL THEN 'E' WHEN T.DLASTTRAN < CURRENT_DATE - 365 THEN 'Y' ELSE 'N' END AS Dormant,
                        COALESCE(C.CCLIENTSTATUS, '00') || '-' || COALESCE(S.CDPSTATUSDESCRIPTION, '') AS ClientStatus
                    FROM SlipBookIssue I
                    LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                    LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                    LEFT JOIN LATERAL (SELECT MAX(DTRANSACTIONDATE) AS DLASTTRAN FROM ClientTransaction
                        WHERE NFIRMNUMBER = I.NFIRMNUMBER AND CCLIENTBOID = I.CCLIENTBOID) T ON TRUE
                    WHERE I.NFIRMNUMBER = @p0 AND I.CSLIPBOOKTAG = @p1 AND @p2 BETWEEN I.NSTARTCHEQUENO AND I.NENDCHEQUENO",
                    CurModUser.FirmNumber, SlipBookTag, Slip(vmodPledgeRequest.NSLIPNO));
            // Every line of the slip whatever its status; TRIM_SCALE drops trailing zeros, so
            // 10.000 shows as 10.
            return GetDataTable("PledgeInstruction", @"SELECT X.NTRANSACTION, X.NSUBTRANSACTION, X.NSERIALNO, X.DTRANSACTIONDATE, X.NFILETYPE AS INSTRUCTIONTYPE,
                    X.CPLEDGORBOID, COALESCE(C.CCLIENTNAME, '') AS CPLEDGORNAME, X.CPLEDGEEDPID, X.CPLEDGEECLIENTID, X.DDATEOFPLEDGE, X.DPLEDGERELEASEDATE,
                    X.CAGREEMENTNO, COALESCE(X.NLOCKINCODE, 0) AS NLOCKINCODE, X.DLOCKINDATE, X.CSTATUS AS CSTATUSFLAG, X.CISINCODE AS Cisincode,
                    COALESCE(I.CCOMPANYNAME, '') AS CIsinname, TRIM_SCALE(X.NQUANTITY) AS Nquantity
                FROM PledgeInstruction X
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CPLEDGORBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.NFILETYPE = 908 AND X.NSERIALNO = @p1 ORDER BY X.NTRANSACTION, X.NSUBTRANSACTION",
                CurModUser.FirmNumber, Slip(vmodPledgeRequest.NSLIPNO));
        }

        /// <summary>
        /// Depository participants a pledgee may hold its account with.
        /// </summary>
        public DataTable getPledgeeDPName(modPledgeRequest vmodPledgeRequest)
        {
            // A participant with no role counts as 'DP'.
            return GetDataTable("BPMaster", "SELECT CBPID, CBPNAME FROM BPMaster WHERE COALESCE(CBPROLE, 'DP') = 'DP' ORDER BY CBPNAME");
        }

        /// <summary>
        /// The company's accounts that are not closed.
        /// </summary>
        public DataTable getAllBoid()
        {
            // A missing status counts as '01', so only accounts with status '05' are left out.
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, COALESCE(S.CDPSTATUSDESCRIPTION, '') AS cdpstatusdescription
                FROM ClientMaster C LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                WHERE C.NFIRMNUMBER = @p0 AND COALESCE(C.CCLIENTSTATUS, '01') <> '05' ORDER BY C.CCLIENTBOID", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The slips of the file type still entered or verified (not rejected), one row a slip.
        /// </summary>
        public DataTable getAllPledgeRequest(int vFileType)
        {
            // MIN picks one date and one pledgor across the slip's lines; a missing status counts
            // as entered.
            return GetDataTable("PledgeInstruction", @"SELECT CAST(NSERIALNO AS TEXT) AS NSERIALNO, MIN(DTRANSACTIONDATE) AS DTRANSACTIONDATE, MIN(CPLEDGORBOID) AS CPLEDGORBOID
                FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND NFILETYPE = @p1 AND COALESCE(CSTATUS, 'A') IN ('A', 'V')
                GROUP BY NSERIALNO ORDER BY NSERIALNO", CurModUser.FirmNumber, vFileType);
        }

        /// <summary>
        /// Saves the pledge of the slip ("I" new; "U"/"Edit" replaces the slip's lines while still
        /// entered) for the client the slip was issued to, refusing more than the free holding (the
        /// holding less open pledges). The pledge order number is the transaction number, kept by an edit.
        /// </summary>
        public string savePledgeRequest(modPledgeRequest vmodPledgeRequest)
        {
            // The checks before SaveInTransaction need no database and return their codes at once.
            modPledgeRequest m = vmodPledgeRequest;
            long? slip = Slip(m.NSLIPNO);
            if (slip == null)
                return "01Enter the slip no.";
            if (string.IsNullOrWhiteSpace(m.CISINCODE) || m.NQUANTITY <= 0)
                return "09Enter the ISIN and a quantity above zero.";
            if (string.IsNullOrWhiteSpace(m.CPLEDGEEDPID) || string.IsNullOrWhiteSpace(m.CPLEDGEECLIENTID))
                return "10Enter the pledgee DP and client.";
            // An unset DateTime holds default(DateTime), which is read as no date given.
            if (m.DDATEOFPLEDGE == default(DateTime))
                return "11Enter the date of pledge.";
            // Dates only are compared, so a release on the day of pledge passes; no release date
            // skips the check.
            if (m.DPLEDGERELEASEDATE.HasValue && m.DPLEDGERELEASEDATE.Value.Date < m.DDATEOFPLEDGE.Date)
                return "12The release date is before the date of pledge.";
            // Everything below uses c and t, so the lock, the delete and the insert share one
            // transaction.
            return SaveInTransaction((c, t) =>
            {
                int firm = CurModUser.FirmNumber;
                // FOR UPDATE locks the issue row until the transaction ends, so two saves of slips
                // from the same issued range run one after the other.
                DataTable book = GetDataTable(c, t, "SlipBookIssue", @"SELECT CCLIENTBOID FROM SlipBookIssue WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1
                    AND @p2 BETWEEN NSTARTCHEQUENO AND NENDCHEQUENO FOR UPDATE", firm, SlipBookTag, slip);
                if (book.Rows.Count == 0)
                    return "01Slip no. not found in Master";
                // The pledge is always booked to the slip's owner; the client in the model is only
                // compared with it.
                string owner = Convert.ToString(book.Rows[0]["CCLIENTBOID"]);
                // A blank client in the model skips this check.
                if (!string.IsNullOrWhiteSpace(m.CCLIENTBOID) && m.CCLIENTBOID.Trim() != owner)
                    return string.Format("13Slip no. {0} was not issued to {1}.", slip, m.CCLIENTBOID.Trim());
                DataTable stop = new dalClientInstruction(CurModUser).SerialStop(SlipBookTag, slip, string.Empty);
                if (stop.Rows.Count > 0)
                    return "02Serial No is Stopped Due to" + Convert.ToString(stop.Rows[0][0]);
                // NDONE counts lines past the entered state, that is verified or rejected.
                DataTable used = GetDataTable(c, t, "PledgeInstruction", @"SELECT COUNT(*) AS NCOUNT, COUNT(*) FILTER (WHERE COALESCE(CSTATUS, 'A') <> 'A') AS NDONE
                    FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND NFILETYPE = 908 AND NSERIALNO = @p1", firm, slip);
                long count = Convert.ToInt64(used.Rows[0]["NCOUNT"]), done = Convert.ToInt64(used.Rows[0]["NDONE"]), transaction = 0;
                // An edit needs existing lines that are all still entered.
                if (dalClientInstruction.IsEdit(m.CACTION))
                {
                    if (count == 0 || done > 0)
                        return "03Slip no. is not exists or Already Verified.Cannot Edit";
                    // Deletes the slip's lines and keeps the transaction number of the first
                    // returned row, so the edited pledge keeps its order number.
                    transaction = Convert.ToInt64(GetDataTable(c, t, "PledgeInstruction", "DELETE FROM PledgeInstruction WHERE NFIRMNUMBER = @p0 AND NFILETYPE = 908 AND NSERIALNO = @p1 RETURNING NTRANSACTION",
                        firm, slip).Rows[0][0]);
                }
                else if (count > 0)
                    return "04Instruction for this Serial No Already Exist";
                // CheckClient gives null when the owner may transact, otherwise the message to
                // return.
                string error = dalPayInInstruction.CheckClient(c, t, firm, owner);
                if (error != null)
                    return error;
                // On an edit the old lines were deleted in this transaction, so they no longer
                // count as open: holding 500 with open pledges of 200, 150 of them on this slip,
                // leaves 450 free.
                decimal qty = Convert.ToDecimal(m.NQUANTITY), free = FreeHolding(c, t, firm, owner, m.CISINCODE.Trim());
                if (qty > free)
                    return string.Format("08Quantity {0} of {1} is more than the free holding {2} of {3}.", qty.ToString("0.###", CultureInfo.InvariantCulture),
                        m.CISINCODE.Trim(), free.ToString("0.###", CultureInfo.InvariantCulture), owner);
                // A new number is one above the highest in the table across all firms, e.g. 41
                // gives 42.
                if (transaction == 0)
                    transaction = Convert.ToInt64(GetDataTable(c, t, "PledgeInstruction", "SELECT COALESCE(MAX(NTRANSACTION), 0) + 1 FROM PledgeInstruction").Rows[0][0]);
                // One line with subtransaction 1 and status 'A'; the transaction number also fills
                // CINSTRUCTIONREFERENCENO as text and NORDERREFNO, the pledgor DP is the user's
                // DPID, and lock-in code 0 is stored as null.
                Command(c, t, @"INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NSUBTRANSACTION, NSERIALNO, NFILETYPE, CINSTRUCTIONREFERENCENO, NORDERREFNO,
                        CPLEDGORBOID, CPLEDGORDPID, CPLEDGEEDPID, CPLEDGEECLIENTID, CISINCODE, NQUANTITY, DTRANSACTIONDATE, DDATEOFPLEDGE, DPLEDGERELEASEDATE,
                        CAGREEMENTNO, NLOCKINCODE, DLOCKINDATE, CMAKER, CSTATUS, CSTATUSFLAG, CPLEDGETYPE)
                    VALUES (@p0, @p1, 1, @p2, 908, CAST(@p1 AS TEXT), @p1, @p3, @p4, @p5, @p6, @p7, @p8, CURRENT_DATE, @p9, @p10, @p11, @p12, @p13, @p14, 'A', 'A', 'Newpledge')",
                    new object[] { firm, transaction, slip, owner, CurModUser.DPID, m.CPLEDGEEDPID.Trim(), m.CPLEDGEECLIENTID.Trim(), m.CISINCODE.Trim(), qty,
                        m.DDATEOFPLEDGE.Date, dalPayInInstruction.Date(m.DPLEDGERELEASEDATE), dalPayInInstruction.Text(m.CAGREEMENTNO),
                        m.NLOCKINCODE == 0 ? null : (object)m.NLOCKINCODE, dalPayInInstruction.Date(m.DLOCKINDATE), CurModUser.LoginName }).ExecuteNonQuery();
                // The "99" prefix tells the caller the save succeeded.
                return string.Format("99Slip No {0} saved successfully.", slip);
            });
        }
    }
}
