/*
 * Reads and saves rejections of slips recorded in InternalRejection, each keyed by the current
 * user's firm, slip number and slip-book tag. The two lookups, getSlipDetail and chkSerialNo,
 * report which issued book holds a slip number and how many ClientInstruction rows the slip
 * already has. getRejectionDetail and getSearchDetails both build on the shared Columns query.
 * SaveIntenalRejection checks the required fields and then hands SaveByEntryCode both an insert
 * and an update that share one parameter list.
 */
using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Slips rejected at the DP (InternalRejection), looked up by slip number and book tag.
    /// </summary>
    public class dalInternalRejection : dalBase
    {
        public dalInternalRejection(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The LEFT JOINs keep a rejection even when its client, ISIN or reason code has no master
        /// row; only CREJECTIONREASON is then left null. ROWID is NTRANSACTION as text, which is
        /// the form SaveIntenalRejection parses back out of CROWID.
        /// </summary>
        private const string Columns = @"SELECT R.NSERIALNO, R.NINSTRUCTIONTYPE, R.CSLIPBOOKTAG, R.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, R.CISINCODE,
                R.NQUANTITY, COALESCE(I.CISINSHORTNAME, I.CCOMPANYNAME, '') AS CISINSHORTNAME, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, R.CREASONCODE,
                M.CREJECTIONREASON, R.DEXECUTIONDATE, R.CREMARKS, R.CSERIALNOPFX, CAST(R.NTRANSACTION AS TEXT) AS ROWID, R.CINSTRUCTIONTYPE, R.COPERATOR
            FROM InternalRejection R LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = R.NFIRMNUMBER AND C.CCLIENTBOID = R.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = R.CISINCODE
            LEFT JOIN RejectionMaster M ON M.CREJECTIONCODE = R.CREASONCODE";

        /// <summary>
        /// The issued book that holds the slip, with its client.
        /// </summary>
        public DataTable getSlipDetail(long? vSlipno, string vSlipbookTag)
        {
            // A book matches when the slip number lies inside its inclusive start–end range, so
            // several rows come back if the ranges of books with the same tag overlap. A null slip
            // number is searched as 0.
            return GetDataTable("SlipBookIssue", @"SELECT B.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, B.CSERIALNOPFX
                FROM SlipBookIssue B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
                WHERE B.NFIRMNUMBER = @p0 AND @p1 BETWEEN B.NSTARTCHEQUENO AND B.NENDCHEQUENO AND B.CSLIPBOOKTAG = @p2",
                CurModUser.FirmNumber, vSlipno ?? 0, (vSlipbookTag ?? string.Empty).Trim());
        }

        /// <summary>
        /// Count of the instructions already saved on the slip.
        /// </summary>
        public DataTable chkSerialNo(long? vSlipno, string vSlipbookTag)
        {
            // COUNT(*) always yields exactly one row, with 0 when nothing is saved. The slip
            // prefix is not part of the match.
            return GetDataTable("ClientInstruction", "SELECT COUNT(*) AS NCOUNT FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND NSERIALNO = @p1 AND CSLIPBOOKTAG = @p2",
                CurModUser.FirmNumber, vSlipno ?? 0, (vSlipbookTag ?? string.Empty).Trim());
        }

        public DataTable getRejectionDetail(long? vSlipno, string vSlipbookTag)
        {
            // Ordering by NTRANSACTION lists the rejections of the slip in the order they were
            // stored.
            return GetDataTable("InternalRejection", Columns + " WHERE R.NFIRMNUMBER = @p0 AND R.NSERIALNO = @p1 AND R.CSLIPBOOKTAG = @p2 ORDER BY R.NTRANSACTION",
                CurModUser.FirmNumber, vSlipno ?? 0, (vSlipbookTag ?? string.Empty).Trim());
        }

        /// <summary>
        /// Rejections executed between the dates, of one book tag (blank or "ALL" for every tag).
        /// </summary>
        public DataTable getSearchDetails(DateTime StartDate, DateTime EndDate, string vBookType)
        {
            string tag = (vBookType ?? string.Empty).Trim();
            // @p3 is the trimmed tag, with any casing of "all" turned into "ALL". For example, "
            // all " matches every tag, "" matches every tag and "S" keeps only tag S. Both dates
            // are cut to the day, and BETWEEN includes both ends.
            return GetDataTable("InternalRejection", Columns + @" WHERE R.NFIRMNUMBER = @p0 AND R.DEXECUTIONDATE BETWEEN @p1 AND @p2
                AND (@p3 = '' OR @p3 = 'ALL' OR R.CSLIPBOOKTAG = @p3) ORDER BY R.DEXECUTIONDATE, R.NSERIALNO, R.NTRANSACTION",
                CurModUser.FirmNumber, StartDate.Date, EndDate.Date, tag.ToUpper() == "ALL" ? "ALL" : tag);
        }

        /// <summary>
        /// Adds the rejection, or edits the one of CROWID.
        /// </summary>
        public string SaveIntenalRejection(modInternalRejection vmodInternalRejection)
        {
            modInternalRejection m = vmodInternalRejection;
            // The first two characters of the returned string are a status code, and "01" marks a
            // refused save.
            if (m.NSERIALNO == null || string.IsNullOrWhiteSpace(m.CCLIENTBOID)) return "01Slip number and client are required.";
            if (string.IsNullOrWhiteSpace(m.CREASONCODE)) return "01Rejection reason is required.";
            long rowid;
            // When CROWID is blank or not a number, TryParse leaves rowid at 0, and the entry is
            // then saved as new.
            long.TryParse((m.CROWID ?? string.Empty).Trim(), out rowid);
            // A blank slip-book tag falls back to the book type.
            string tag = string.IsNullOrWhiteSpace(m.CSLIPBOOKTAG) ? m.CBOOKTYPE : m.CSLIPBOOKTAG;
            // The entry code is "A" when rowid is 0 and "E" otherwise. The insert skips @p1, and
            // the update's WHERE uses only @p0 and @p1, so an edit never changes the slip number,
            // prefix, tag or client. A blank prefix is stored as two spaces, a blank ISIN as null,
            // and an unset execution date as today.
            return SaveByEntryCode(rowid == 0 ? "A" : "E",
                @"INSERT INTO InternalRejection (NFIRMNUMBER, NSERIALNO, CSERIALNOPFX, CSLIPBOOKTAG, NINSTRUCTIONTYPE, CINSTRUCTIONTYPE, CCLIENTBOID, CISINCODE,
                    NQUANTITY, CREASONCODE, CREMARKS, DEXECUTIONDATE, COPERATOR) VALUES (@p0, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)",
                @"UPDATE InternalRejection SET NINSTRUCTIONTYPE = @p5, CINSTRUCTIONTYPE = @p6, CISINCODE = @p8, NQUANTITY = @p9, CREASONCODE = @p10,
                    CREMARKS = @p11, DEXECUTIONDATE = @p12, COPERATOR = @p13 WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1",
                "Internal rejection",
                CurModUser.FirmNumber, rowid, m.NSERIALNO, string.IsNullOrWhiteSpace(m.CPREFIX) ? "  " : m.CPREFIX.Trim(), (tag ?? string.Empty).Trim(),
                m.NINSTRUCTIONTYPE, m.CINSTRUCTIONTYPE, m.CCLIENTBOID.Trim(), string.IsNullOrWhiteSpace(m.CISINCODE) ? null : m.CISINCODE.Trim(),
                m.NQUANTITY, m.CREASONCODE.Trim(), m.CREMARKS, m.DEXECUTIONDATE == DateTime.MinValue ? DateTime.Today : m.DEXECUTIONDATE.Date, CurModUser.LoginName);
        }
    }
}
