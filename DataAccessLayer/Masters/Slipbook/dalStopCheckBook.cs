/*
 * Stops single slips or whole books that were issued to a client, records the stops in StopSlip
 * and keeps the issued book's NSTOP count in step. Client validation and the list reads take the
 * firm from the current user and a trimmed client id. SaveStopCheque either edits the details of a
 * saved stop, or, inside one transaction, locks the issued book, checks that none of the slips has
 * been used in an instruction or already stopped, inserts the stop and recounts the book's NSTOP.
 * Results are strings whose first two characters are a code, "99" on success.
 */
using System;
using System.Data;
using Model.Masters.Slipbook;
using Model.User;

namespace DataAccessLayer.Masters.Slipbook
{
    /// <summary>
    /// Stopping slips of a book issued to a client (StopSlip), with the DIS stop reasons
    /// (ReasonMaster type 'DS').
    /// </summary>
    public class dalStopCheckBook : dalBase
    {
        public dalStopCheckBook(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// "99" and the client's name when the account exists and is active.
        /// </summary>
        public string ValidetClient(string ClientID)
        {
            // The left join keeps a client whose status code has no description row.
            DataTable dt = GetDataTable("ClientMaster", @"SELECT C.CCLIENTNAME, C.CCLIENTSTATUS, S.CDPSTATUSDESCRIPTION FROM ClientMaster C
                LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1",
                CurModUser.FirmNumber, (ClientID ?? "").Trim());
            if (dt.Rows.Count == 0)
                return "01Client does not exist.";
            // Only status "01" counts as active; any other status is refused and its description
            // shown.
            if (Convert.ToString(dt.Rows[0]["CCLIENTSTATUS"]) != "01")
                return string.Format("02Client account is not active ({0}).", dt.Rows[0]["CDPSTATUSDESCRIPTION"]);
            // On success the two-character code is followed directly by the client's name.
            return "99" + Convert.ToString(dt.Rows[0]["CCLIENTNAME"]);
        }

        /// <summary>
        /// The client's stopped slips; SlipStatus tells a whole stopped book from some stopped slips.
        /// </summary>
        public DataTable getStopBooks(string ClientID)
        {
            // SlipStatus is 'Book' only when the stop covers exactly the issued book's range; a
            // stop with no matching issue row has null book columns, so the comparison is not true
            // and it shows as 'Slips'.
            return GetDataTable("StopSlip", @"SELECT T.CSLIPBOOK, S.NSTARTCHEQUENO, S.NENDCHEQUENO, S.CSTARTCHEQUENO,
                S.CENDCHEQUENO, S.DSTOPDATE, S.CREMARKS, S.CSLIPBOOKTAG, S.CSTATUS, S.CCLIENTBOID, S.CSERIALNOPFX,
                CASE WHEN S.NSTARTCHEQUENO = I.NSTARTCHEQUENO AND S.NENDCHEQUENO = I.NENDCHEQUENO THEN 'Book' ELSE 'Slips' END AS SlipStatus, I.CDISFORMAT
                FROM StopSlip S
                LEFT JOIN SlipBookIssue I ON I.NFIRMNUMBER = S.NFIRMNUMBER AND I.CCLIENTBOID = S.CCLIENTBOID AND I.CSLIPBOOKTAG = S.CSLIPBOOKTAG
                    AND I.CSERIALNOPFX = S.CSERIALNOPFX AND S.NSTARTCHEQUENO BETWEEN I.NSTARTCHEQUENO AND I.NENDCHEQUENO
                LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = S.CSLIPBOOKTAG
                WHERE S.NFIRMNUMBER = @p0 AND S.CCLIENTBOID = @p1 ORDER BY S.CSLIPBOOKTAG, S.NSTARTCHEQUENO", CurModUser.FirmNumber, (ClientID ?? "").Trim());
        }

        /// <summary>
        /// The books issued to the client.
        /// </summary>
        public DataTable getCheckNumber(string ClientID)
        {
            // Lists the client's issued books, grouped by tag and then in slip order.
            return GetDataTable("SlipBookIssue", @"SELECT CCLIENTBOID, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, CSLIPBOOKTAG, CSERIALNOPFX, CDISFORMAT
                FROM SlipBookIssue WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 ORDER BY CSLIPBOOKTAG, NSTARTCHEQUENO", CurModUser.FirmNumber, (ClientID ?? "").Trim());
        }

        public DataTable getDISReason()
        {
            // Only reasons of type 'DS' are offered, ordered by code.
            return GetDataTable("ReasonMaster", "SELECT NREASONCODE, CREASONDESCRIPTION FROM ReasonMaster WHERE CREASONTYPE = 'DS' ORDER BY NREASONCODE");
        }

        /// <summary>
        /// A new stop (IsSaved false) must lie in one book issued to the client, on slips not yet
        /// used by an instruction nor stopped; the book's NSTOP is recounted. A saved stop
        /// (IsSaved true) gets its date, reason and remarks changed.
        /// </summary>
        public string SaveStopCheque(modStopCheckBook objStop)
        {
            // The prefix is trimmed here and compared as given in the issue, instruction and stop
            // tables.
            string client = (objStop.ClientID ?? "").Trim(), tag = (objStop.CSLIPBOOKTAG ?? "").Trim(), prefix = (objStop.pfxSTARTCHEQUENO ?? "").Trim();
            long start = (long)objStop.NSTARTCHEQUENO, end = (long)objStop.NENDCHEQUENO;
            // No stop date means today.
            DateTime stopDate = objStop.DSTOPDATE ?? DateTime.Today;
            // Reason code 0 is stored as NULL rather than 0.
            object reason = objStop.NREASONCODE == 0 ? (object)null : objStop.NREASONCODE;
            // Editing a saved stop skips the range, usage and overlap checks, and changes only the
            // date, reason, remarks and operator.
            if (objStop.IsSaved)
            {
                // The stop row is found by firm, client, tag and its start slip.
                int updated = ExecuteNonQuery(@"UPDATE StopSlip SET DSTOPDATE = @p4, NREASONCODE = @p5, CREMARKS = @p6, COPERATOR = @p7
                    WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CSLIPBOOKTAG = @p2 AND NSTARTCHEQUENO = @p3",
                    CurModUser.FirmNumber, client, tag, start, stopDate, reason, objStop.CREMARKS, CurModUser.LoginName);
                return updated == 0 ? "05Stopped slips not found." : "99Stop details updated successfully.";
            }
            // A new stop needs a positive start and an end not before it; a single slip has start
            // equal to end.
            if (start <= 0 || end < start)
                return "01Enter a valid slip range.";
            return InTransaction((connection, transaction) =>
            {
                // The whole range must fit inside one issued book: book 51–75 accepts 60–70 but
                // not 70–80. FOR UPDATE holds that book's row so two stops on it are saved one
                // after the other.
                DataTable book = GetDataTable(connection, transaction, "SlipBookIssue", @"SELECT NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO FROM SlipBookIssue
                    WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CSLIPBOOKTAG = @p2 AND CSERIALNOPFX = @p3 AND NSTARTCHEQUENO <= @p4 AND NENDCHEQUENO >= @p5
                    FOR UPDATE", CurModUser.FirmNumber, client, tag, prefix, start, end);
                if (book.Rows.Count == 0)
                    return "02The slips are not in one book issued to the client.";
                // MIN over both tables returns exactly one row, null when no slip in the range is
                // used, so Rows[0][0] can be read without a row-count check. Pledge instructions
                // are searched only for tag 'P'.
                DataTable used = GetDataTable(connection, transaction, "ClientInstruction", @"SELECT MIN(NSERIALNO) FROM (
                    SELECT NSERIALNO FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND CSERIALNOPFX = @p2 AND NSERIALNO BETWEEN @p3 AND @p4
                    UNION ALL SELECT NSERIALNO FROM PledgeInstruction WHERE @p1 = 'P' AND NFIRMNUMBER = @p0 AND NSERIALNO BETWEEN @p3 AND @p4) U",
                    CurModUser.FirmNumber, tag, prefix, start, end);
                if (used.Rows[0][0] != DBNull.Value)
                    return string.Format("03Slip {0} is already used.", used.Rows[0][0]);
                // Overlap test against the client's existing stops: an earlier stop of 65–68
                // blocks a new 60–70.
                DataTable stopped = GetDataTable(connection, transaction, "StopSlip", @"SELECT NSTARTCHEQUENO FROM StopSlip WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1
                    AND CSLIPBOOKTAG = @p2 AND CSERIALNOPFX = @p3 AND NSTARTCHEQUENO <= @p5 AND NENDCHEQUENO >= @p4", CurModUser.FirmNumber, client, tag, prefix, start, end);
                if (stopped.Rows.Count > 0)
                    return "04Some of these slips are already stopped.";
                // Without a slip text the prefix is joined to the number in 10 digits: prefix "AB"
                // and slip 60 give "AB0000000060".
                string startText = string.IsNullOrWhiteSpace(objStop.cSTARTCHEQUENO) ? prefix + start.ToString("0000000000") : objStop.cSTARTCHEQUENO.Trim();
                string endText = string.IsNullOrWhiteSpace(objStop.cENDCHEQUENO) ? prefix + end.ToString("0000000000") : objStop.cENDCHEQUENO.Trim();
                // NOOFCHEQUES is worked out in SQL as end minus start plus one, so 60–70 gives 11;
                // a new stop starts with CSTATUS 'Pending' and CDISSTATUS 'Stopped'.
                Command(connection, transaction, @"INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, CSTARTCHEQUENO, CENDCHEQUENO,
                    CSERIALNOPFX, NOOFCHEQUES, DSTOPDATE, NREASONCODE, CREMARKS, CSTATUS, CDISSTATUS, COPERATOR)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p4 - @p3 + 1, @p8, @p9, @p10, 'Pending', 'Stopped', @p11)",
                    new object[] { CurModUser.FirmNumber, client, tag, start, end, startText, endText, prefix, stopDate, reason, objStop.CREMARKS, CurModUser.LoginName }).ExecuteNonQuery();
                // NSTOP is recomputed as the sum of every stop whose start slip lies in the book,
                // rather than increased by this stop, so it matches the StopSlip rows.
                Command(connection, transaction, @"UPDATE SlipBookIssue I SET NSTOP = (SELECT SUM(S.NOOFCHEQUES) FROM StopSlip S WHERE S.NFIRMNUMBER = I.NFIRMNUMBER
                    AND S.CCLIENTBOID = I.CCLIENTBOID AND S.CSLIPBOOKTAG = I.CSLIPBOOKTAG AND S.CSERIALNOPFX = I.CSERIALNOPFX
                    AND S.NSTARTCHEQUENO BETWEEN I.NSTARTCHEQUENO AND I.NENDCHEQUENO) WHERE I.CSLIPBOOKTAG = @p0 AND I.NBOOKNUMBER = @p1",
                    new object[] { tag, book.Rows[0]["NBOOKNUMBER"] }).ExecuteNonQuery();
                return "99Slips stopped successfully.";
            });
        }
    }
}
