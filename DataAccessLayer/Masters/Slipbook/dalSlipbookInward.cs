/*
 * Records the receipt of a numbered range of blank slips as a series in SlipBookInward, splits it
 * into books in SlipBook, and reads series, books and book counts back for the current user's
 * firm. InsertUpdateSlipbookInward first validates the range. It then works in one transaction: it
 * checks the tag, clears the books of an existing series that has none issued or destroyed,
 * rejects slip or book numbers already taken, writes the series and generates all its books with a
 * single INSERT ... SELECT. The save returns a string whose first two characters are a code, "99"
 * on success. Prefixes are stored padded to two characters and compared trimmed.
 */
using System;
using System.Data;
using Model.Masters.Slipbook;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters.Slipbook
{
    /// <summary>
    /// Series of blank slip books received into stock (SlipBookInward) and the books each one
    /// makes (SlipBook).
    /// </summary>
    public class dalSlipbookInward : dalBase
    {
        public dalSlipbookInward(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Columns shared by the two series queries so both return the same shape;
        /// getSelectedSilpDetails appends CDISFORMAT.
        /// </summary>
        private const string SeriesColumns = @"NTRANSACTIONNO, CSLIPBOOKTAG, DINWARDDATE, NSTARTSLIPNO, NENDSLIPNO, NSTARTBOOKNO,
            NNOOFSLIPSPERBOOK, NENDBOOKNO, CSERIALNOPFX";

        public DataTable getAllSlipBookRecords()
        {
            // Only the current firm's series, oldest inward date first, with the transaction
            // number breaking ties within a day.
            return GetDataTable("SlipBookInward", "SELECT " + SeriesColumns + " FROM SlipBookInward WHERE NFIRMNUMBER = @p0 ORDER BY DINWARDDATE, NTRANSACTIONNO",
                CurModUser.FirmNumber);
        }

        /// <summary>
        /// The series of the tag and prefix that holds the slip (any series of them when no slip
        /// is given).
        /// </summary>
        public DataTable getSelectedSilpDetails(string vSlipBookTag, long? vStartSlipNo, string vPrefix)
        {
            // When vStartSlipNo is null, the CAST(@p2) IS NULL test is true and every series of
            // the tag and prefix is returned; otherwise only the series whose range holds the
            // slip, e.g. slip 150 matches 101–200. The prefix is compared trimmed because it is
            // saved padded to two characters.
            return GetDataTable("SlipBookInward", "SELECT " + SeriesColumns + @", CDISFORMAT FROM SlipBookInward
                WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND TRIM(CSERIALNOPFX) = @p3
                AND (CAST(@p2 AS BIGINT) IS NULL OR CAST(@p2 AS BIGINT) BETWEEN NSTARTSLIPNO AND NENDSLIPNO)
                ORDER BY NSTARTSLIPNO", CurModUser.FirmNumber, Trim(vSlipBookTag), vStartSlipNo, Trim(vPrefix));
        }

        /// <summary>
        /// The books of the tag and prefix from the one that holds the start slip to the end slip,
        /// with the account each issued book went to.
        /// </summary>
        public DataTable getSelectedSlipBookList(string vSlipBookTag, long? vStartSlipNo, long vEndSlipNo, string vPrefix)
        {
            // A book is listed when its slip range overlaps the requested one; a null start
            // becomes 0, so all books up to the end slip are listed. Books never issued keep the
            // book columns and null issue columns. The name comes from ClientMaster, or from
            // POAMaster when the account is a POA id.
            return GetDataTable("SlipBook", @"SELECT B.NBOOKNUMBER, B.NSTARTSLIPNO, B.NENDSLIPNO, B.NOOFSLIPS, B.CALLOTED AS ALLOTED,
                    I.CCLIENTBOID, COALESCE(C.CCLIENTNAME, P.CPOANAME) AS CCLIENTNAME, I.DISSUEDON, I.CSTATUS
                FROM SlipBook B
                LEFT JOIN SlipBookIssue I ON I.CSLIPBOOKTAG = B.CSLIPBOOKTAG AND I.NBOOKNUMBER = B.NBOOKNUMBER
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN POAMaster P ON P.CPOAID = I.CCLIENTBOID
                WHERE B.NFIRMNUMBER = @p0 AND B.CSLIPBOOKTAG = @p1 AND TRIM(B.CSERIALNOPFX) = @p4
                AND B.NENDSLIPNO >= COALESCE(CAST(@p2 AS BIGINT), 0) AND B.NSTARTSLIPNO <= @p3
                ORDER BY B.NBOOKNUMBER", CurModUser.FirmNumber, Trim(vSlipBookTag), vStartSlipNo, vEndSlipNo, Trim(vPrefix));
        }

        /// <summary>
        /// Books of the tag in the slip range: received, issued (allotted) and destroyed.
        /// </summary>
        public DataTable getSlipBookTotal(string vSlipBookTag, long? vStartSlipNo, long vEndSlipNo)
        {
            // One row of counts: TOTAL is every book of the tag overlapping the range, ALTOTAL
            // those with CALLOTED 'Y' and DTOTAL those with 'D'; a null start slip counts from 0.
            // Books of any prefix of the tag are counted.
            return GetDataTable("SlipBookTotal", @"SELECT COUNT(*) AS TOTAL, COUNT(*) FILTER (WHERE CALLOTED = 'Y') AS ALTOTAL,
                    COUNT(*) FILTER (WHERE CALLOTED = 'D') AS DTOTAL
                FROM SlipBook WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1
                AND NENDSLIPNO >= COALESCE(CAST(@p2 AS BIGINT), 0) AND NSTARTSLIPNO <= @p3",
                CurModUser.FirmNumber, Trim(vSlipBookTag), vStartSlipNo, vEndSlipNo);
        }

        /// <summary>
        /// Saves the series (NTRANSACTIONNO 0 adds it) and makes its books, numbered from
        /// NSTARTBOOKNO or, where the company numbers books itself (CAUTOGENERATESLIPBOOKNO),
        /// after the tag's last book. A series whose books are issued or destroyed stays as it is.
        /// </summary>
        public string InsertUpdateSlipbookInward(modSlipbookInward vInward)
        {
            // Codes 01 to 08 are refusals made before anything is written; the caller reads the
            // first two characters.
            if (vInward == null)
                return "01Nothing to save.";
            string tag = Trim(vInward.CSLIPBOOKTAG);
            // PadRight(2) stores "A" as "A " and a blank prefix as two spaces; lookups compare it
            // trimmed.
            string prefix = Trim(vInward.CSLIPPERFIX).PadRight(2);
            // A blank display format falls back to "Y".
            string format = string.IsNullOrWhiteSpace(vInward.CDISFORMAT) ? "Y" : vInward.CDISFORMAT.Trim();
            long start = vInward.NSTARTSLIPNO, end = vInward.NENDSLIPNO;
            int perBook = vInward.NNOOFSLIPSPERBOOK;
            // The end slip is limited to 10 digits because slip texts are written as 10
            // zero-padded digits.
            if (start <= 0 || end < start || end > 9999999999L || perBook <= 0)
                return "02Enter a slip range of up to 10 digits and the slips per book.";
            // The range must split into whole books: slips 1 to 100 with 25 per book pass, 1 to 90
            // leaves 15 over and is refused.
            if ((end - start + 1) % perBook != 0)
                return string.Format("03Slips {0} to {1} do not make whole books of {2} slips.", start, end, perBook);
            // 1 to 100 at 25 per book gives 4 books.
            long books = (end - start + 1) / perBook;
            // An unset date (DateTime's default) means today; a set date has its time cut off.
            DateTime inwardDate = vInward.DINWARDDATE == default(DateTime) ? DateTime.Today : vInward.DINWARDDATE.Date;
            int firm = CurModUser.FirmNumber;
            try
            {
                return SaveInTransaction((connection, transaction) =>
                {
                    // The tag must exist in SlipBookTagMaster; its CSLIPBOOK value is copied to
                    // each book as BOOKTYPE.
                    object bookType = Command(connection, transaction, "SELECT CSLIPBOOK FROM SlipBookTagMaster WHERE CSLIPBOOKTAG = @p0", new object[] { tag }).ExecuteScalar();
                    if (bookType == null)
                        return string.Format("01Slip book tag {0} not found.", tag);
                    long transactionNo = vInward.NTRANSACTIONNO;
                    // A non-zero transaction number edits an existing series; 0 adds a new one.
                    if (transactionNo != 0)
                    {
                        // FOR UPDATE locks the series row until the transaction ends, so two saves
                        // of the same series run one after the other.
                        if (Command(connection, transaction, "SELECT 1 FROM SlipBookInward WHERE NFIRMNUMBER = @p0 AND NTRANSACTIONNO = @p1 FOR UPDATE",
                            new object[] { firm, transactionNo }).ExecuteScalar() == null)
                            return string.Format("04Inward {0} not found.", transactionNo);
                        // Any book with CALLOTED other than 'N' (issued or destroyed) freezes the
                        // whole series.
                        if (Command(connection, transaction, "SELECT 1 FROM SlipBook WHERE NTRANSACTIONNO = @p0 AND CALLOTED <> 'N' LIMIT 1",
                            new object[] { transactionNo }).ExecuteScalar() != null)
                            return "05Books of this inward are already issued or destroyed: it cannot be changed.";
                        // The series' own books are deleted before the overlap checks below, so an
                        // edited series is not rejected for clashing with itself; they are
                        // regenerated at the end.
                        ExecuteNonQuery(connection, transaction, "DELETE FROM SlipBook WHERE NTRANSACTIONNO = @p0", transactionNo);
                    }
                    // Two ranges overlap when each starts no later than the other ends; slips
                    // 51–75 clash with a request for 60–120, and the lowest clashing book number
                    // is reported.
                    object used = Command(connection, transaction, @"SELECT NBOOKNUMBER FROM SlipBook WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1
                        AND TRIM(CSERIALNOPFX) = @p2 AND NSTARTSLIPNO <= @p4 AND NENDSLIPNO >= @p3 ORDER BY NBOOKNUMBER LIMIT 1",
                        new object[] { firm, tag, prefix.Trim(), start, end }).ExecuteScalar();
                    if (used != null)
                        return string.Format("06Slips of {0} to {1} are already received in book {2}.", start, end, used);

                    long startBook = vInward.NSTARTBOOKNO;
                    // When the firm's parameter is "Y", the start book entered is ignored and
                    // numbering continues after the tag's highest book: a highest book of 40 gives
                    // 41, a tag with no books gives 1.
                    if (Convert.ToString(Command(connection, transaction, "SELECT CAUTOGENERATESLIPBOOKNO FROM CompanyParameter WHERE NFIRMNUMBER = @p0",
                        new object[] { firm }).ExecuteScalar()) == "Y")
                        startBook = Convert.ToInt64(Command(connection, transaction, "SELECT COALESCE(MAX(NBOOKNUMBER), 0) + 1 FROM SlipBook WHERE CSLIPBOOKTAG = @p0",
                            new object[] { tag }).ExecuteScalar());
                    // Only a start book entered by hand can reach zero or below here, since the
                    // generated number is at least 1.
                    if (startBook <= 0)
                        return "07Enter the start book number.";
                    // Start book 11 with 4 books gives books 11 to 14.
                    long endBook = startBook + books - 1;
                    // Book numbers are unique per tag, across prefixes, so any existing book in
                    // the new block refuses the save.
                    if (Command(connection, transaction, "SELECT 1 FROM SlipBook WHERE CSLIPBOOKTAG = @p0 AND NBOOKNUMBER BETWEEN @p1 AND @p2 LIMIT 1",
                        new object[] { tag, startBook, endBook }).ExecuteScalar() != null)
                        return string.Format("08Books {0} to {1} of tag {2} already exist.", startBook, endBook, tag);

                    // One value array serves both statements: the INSERT uses @p0 to @p12 and the
                    // UPDATE also uses @p13, the transaction number, as its key.
                    object[] values = { firm, inwardDate, tag, bookType, books, start, end, startBook, endBook, perBook, prefix, format, CurModUser.LoginName, transactionNo };
                    // A new series takes the number the database generates through RETURNING; the
                    // books below are tied to that number.
                    if (transactionNo == 0)
                        transactionNo = Convert.ToInt64(Command(connection, transaction, @"INSERT INTO SlipBookInward (NFIRMNUMBER, DINWARDDATE, CSLIPBOOKTAG, BOOKTYPE,
                                NOOFBOOKS, NSTARTSLIPNO, NENDSLIPNO, NSTARTBOOKNO, NENDBOOKNO, NNOOFSLIPSPERBOOK, CSERIALNOPFX, CDISFORMAT, COPERATOR)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12) RETURNING NTRANSACTIONNO", values).ExecuteScalar());
                    else
                        Command(connection, transaction, @"UPDATE SlipBookInward SET DINWARDDATE = @p1, CSLIPBOOKTAG = @p2, BOOKTYPE = @p3, NOOFBOOKS = @p4,
                                NSTARTSLIPNO = @p5, NENDSLIPNO = @p6, NSTARTBOOKNO = @p7, NENDBOOKNO = @p8, NNOOFSLIPSPERBOOK = @p9, CSERIALNOPFX = @p10,
                                CDISFORMAT = @p11, COPERATOR = @p12 WHERE NFIRMNUMBER = @p0 AND NTRANSACTIONNO = @p13", values).ExecuteNonQuery();

                    // One book per NNOOFSLIPSPERBOOK slips; a slip's text is the prefix (if any) and its number in 10 digits.
                    Command(connection, transaction, @"INSERT INTO SlipBook (NFIRMNUMBER, NTRANSACTIONNO, CSLIPBOOKTAG, NBOOKNUMBER, BOOKTYPE, NSTARTSLIPNO, NENDSLIPNO,
                            CSTARTSLIPNO, CENDSLIPNO, NOOFSLIPS, CSERIALNOPFX, CDISFORMAT, CALLOTED, DMODIFIEDDATE)
                        SELECT @p0, @p1, @p2, @p3 + G, @p4, @p5 + G * @p6, @p5 + G * @p6 + @p6 - 1,
                            @p11 || LPAD(CAST(@p5 + G * @p6 AS TEXT), 10, '0'), @p11 || LPAD(CAST(@p5 + G * @p6 + @p6 - 1 AS TEXT), 10, '0'),
                            @p6, @p7, @p8, 'N', @p9
                        FROM generate_series(0, @p10 - 1) G",
                        new object[] { firm, transactionNo, tag, startBook, bookType, start, (long)perBook, prefix, format, inwardDate, books, prefix.Trim() == string.Empty ? string.Empty : prefix }).ExecuteNonQuery();
                    // Reached only after the series and all its books are written inside the
                    // transaction.
                    return string.Format("99Inward {0} saved: books {1} to {2} of tag {3}.", transactionNo, startBook, endBook, tag);
                });
            }
            catch (PostgresException ex)
            {
                // Only database errors are turned into a "09" message with the server text; any
                // other exception reaches the caller.
                return string.Format("09Slip book inward not saved: {0}", ex.MessageText);
            }
        }

        /// <summary>
        /// Turns null into an empty string, so a missing tag or prefix matches nothing.
        /// </summary>
        private static string Trim(string vValue)
        {
            return (vValue ?? string.Empty).Trim();
        }
    }
}
