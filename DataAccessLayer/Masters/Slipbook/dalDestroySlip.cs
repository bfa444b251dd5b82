/*
 * Lists slip books still in stock or already destroyed, and destroys a range of stock books. Both
 * lists treat a blank tag as every tag. The save locks the range's rows and checks each book
 * number in order. Only then does it mark the whole range destroyed with one update, recording the
 * user in CDESTROYEDBY.
 */
using System;
using System.Data;
using System.Linq;
using Model.Masters.Slipbook;
using Model.User;

namespace DataAccessLayer.Masters.Slipbook
{
    /// <summary>
    /// Destroying slip books still in stock (SlipBook.CALLOTED 'N' becomes 'D').
    /// </summary>
    public class dalDestroySlip : dalBase
    {
        public dalDestroySlip(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The free books of the tag (all tags when it is blank), which may be destroyed.
        /// </summary>
        public DataTable getIssuedBooks(modDestroySlips objDestroySlip)
        {
            // Despite the method name, only free books are listed. The LEFT JOIN keeps a book that
            // has no inward row, leaving DINWARDDATE null.
            return GetDataTable("SlipBook", @"SELECT W.DINWARDDATE, B.NBOOKNUMBER, B.CSTARTSLIPNO, B.CENDSLIPNO, B.NSTARTSLIPNO, B.NENDSLIPNO,
                B.NOOFSLIPS AS NNOOFSLIPSPERBOOK FROM SlipBook B LEFT JOIN SlipBookInward W ON W.NTRANSACTIONNO = B.NTRANSACTIONNO
                WHERE B.NFIRMNUMBER = @p0 AND B.CALLOTED = 'N' AND (@p1 = '' OR B.CSLIPBOOKTAG = @p1) ORDER BY B.CSLIPBOOKTAG, B.NBOOKNUMBER",
                CurModUser.FirmNumber, (objDestroySlip.CSLIPBOOKTAG ?? "").Trim());
        }

        /// <summary>
        /// The destroyed books of the tag (all tags when it is blank).
        /// </summary>
        public DataTable getDestroyBooks(modDestroySlips objDestroySlip)
        {
            return GetDataTable("SlipBook", @"SELECT NBOOKNUMBER, CSTARTSLIPNO, CENDSLIPNO, NSTARTSLIPNO, NENDSLIPNO, CDESTROYEDBY, DMODIFIEDDATE
                FROM SlipBook WHERE NFIRMNUMBER = @p0 AND CALLOTED = 'D' AND (@p1 = '' OR CSLIPBOOKTAG = @p1) ORDER BY CSLIPBOOKTAG, NBOOKNUMBER",
                CurModUser.FirmNumber, (objDestroySlip.CSLIPBOOKTAG ?? "").Trim());
        }

        /// <summary>
        /// Destroys the books NSTARTBOOKNO to NENDBOOKNO of the tag, all or none: each must be in
        /// stock and neither issued nor destroyed.
        /// </summary>
        public string SaveDestroySlip(modDestroySlips objDestroySlip)
        {
            string tag = (objDestroySlip.CSLIPBOOKTAG ?? "").Trim();
            if (tag == "" || objDestroySlip.NSTARTBOOKNO == null)
                return "01Select the slip-book tag and the books to destroy.";
            // Without NENDBOOKNO the range is the start book alone.
            long start = objDestroySlip.NSTARTBOOKNO.Value, end = objDestroySlip.NENDBOOKNO ?? start;
            if (end < start)
                return "01Enter a valid book range.";
            return InTransaction((connection, transaction) =>
            {
                // Locking the rows makes a concurrent issue or destruction of these books wait
                // until this transaction ends.
                DataTable books = GetDataTable(connection, transaction, "SlipBook", @"SELECT NBOOKNUMBER, CALLOTED FROM SlipBook
                    WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND NBOOKNUMBER BETWEEN @p2 AND @p3 ORDER BY NBOOKNUMBER FOR UPDATE",
                    CurModUser.FirmNumber, tag, start, end);
                // Every number in the range needs a row. For books 5 to 7 with no row for 6, the
                // save stops at "Book 6 is not in stock." before anything is updated. The first
                // failing book in number order is the one reported.
                for (long book = start; book <= end; book++)
                {
                    DataRow row = books.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt64(r["NBOOKNUMBER"]) == book);
                    if (row == null)
                        return string.Format("02Book {0} is not in stock.", book);
                    if (Convert.ToString(row["CALLOTED"]) == "Y")
                        return string.Format("03Book {0} is issued and cannot be destroyed.", book);
                    if (Convert.ToString(row["CALLOTED"]) == "D")
                        return string.Format("04Book {0} is already destroyed.", book);
                }
                // Reached only when every book in the range passed the checks.
                Command(connection, transaction, @"UPDATE SlipBook SET CALLOTED = 'D', CDESTROYEDBY = @p4, DMODIFIEDDATE = CURRENT_DATE
                    WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND NBOOKNUMBER BETWEEN @p2 AND @p3",
                    new object[] { CurModUser.FirmNumber, tag, start, end, CurModUser.LoginName }).ExecuteNonQuery();
                // The count is the size of the range: books 5 to 7 give "3 book(s)".
                return string.Format("99{0} book(s) Updated successfully.", end - start + 1);
            });
        }
    }
}
