/*
 * Lists issued slip books that have no checker yet and lets a second user verify one.
 * SaveVerifyBook finds the book by its book type and number, refuses a book already verified or
 * issued by the same user, and then sets the current user as checker. Results are strings whose
 * first two characters are a code, "99" on success.
 */
using System;
using System.Data;
using Model.Masters.Slipbook;
using Model.User;

namespace DataAccessLayer.Masters.Slipbook
{
    /// <summary>
    /// Issued slip books waiting for a checker (SlipBookIssue.CCHECKER empty).
    /// </summary>
    public class dalVerifySlipBook : dalBase
    {
        public dalVerifySlipBook(modUsers oUser) : base(oUser) { }

        public DataTable getVerifyBooks(DateTime vFromDate, DateTime vToDate)
        {
            // Both dates are cut to midnight and BETWEEN includes both ends; the name comes from
            // ClientMaster or, for a POA id, from POAMaster.
            return GetDataTable("SlipBookIssue", @"SELECT I.CCLIENTBOID, COALESCE(C.CCLIENTNAME, P.CPOANAME) AS CCLIENTNAME, T.CSLIPBOOK, I.NBOOKNUMBER,
                    I.CSTARTCHEQUENO, I.CENDCHEQUENO, I.NTOTALCHEQUES, I.DISSUEDON, I.COPERATOR
                FROM SlipBookIssue I JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN POAMaster P ON P.CPOAID = I.CCLIENTBOID
                WHERE I.NFIRMNUMBER = @p0 AND I.DISSUEDON BETWEEN @p1 AND @p2 AND I.CCHECKER IS NULL
                ORDER BY I.DISSUEDON, T.CSLIPBOOK, I.NBOOKNUMBER", CurModUser.FirmNumber, vFromDate.Date, vToDate.Date);
        }

        /// <summary>
        /// The user becomes the checker of book NBOOKNUMBER of the book type CSLIPBOOK; the user
        /// who issued it cannot verify it.
        /// </summary>
        public string SaveVerifyBook(modVerifySlipBook vVerify)
        {
            if (vVerify == null)
                return "01Nothing to save.";
            // The book is matched by its type name in SlipBookTagMaster rather than its tag, and
            // only the first row found is used.
            DataTable book = GetDataTable("SlipBookIssue", @"SELECT I.CSLIPBOOKTAG, I.COPERATOR, I.CCHECKER FROM SlipBookIssue I
                JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                WHERE I.NFIRMNUMBER = @p0 AND T.CSLIPBOOK = @p1 AND I.NBOOKNUMBER = @p2",
                CurModUser.FirmNumber, (vVerify.CSLIPBOOK ?? string.Empty).Trim(), vVerify.NBOOKNUMBER);
            if (book.Rows.Count == 0)
                return string.Format("02Issued book {0} not found.", vVerify.NBOOKNUMBER);
            // A checker already set means the book is not verified again.
            if (book.Rows[0]["CCHECKER"] != DBNull.Value)
                return string.Format("03Book {0} is already verified.", vVerify.NBOOKNUMBER);
            // Maker and checker must differ; the login names are compared ignoring case.
            if (string.Equals(Convert.ToString(book.Rows[0]["COPERATOR"]), CurModUser.LoginName, StringComparison.OrdinalIgnoreCase))
                return "04The user who issued the book cannot verify it.";
            // The CCHECKER IS NULL condition leaves a checker set by another user after the read
            // above unchanged.
            ExecuteNonQuery("UPDATE SlipBookIssue SET CCHECKER = @p0 WHERE CSLIPBOOKTAG = @p1 AND NBOOKNUMBER = @p2 AND CCHECKER IS NULL",
                CurModUser.LoginName, book.Rows[0]["CSLIPBOOKTAG"], vVerify.NBOOKNUMBER);
            return string.Format("99Book {0} verified.", vVerify.NBOOKNUMBER);
        }
    }
}
