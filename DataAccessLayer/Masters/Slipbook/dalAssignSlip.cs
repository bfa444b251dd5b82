/*
 * Issues stock slip books to clients or POAs and reports on them. Books and their state live in
 * SlipBook, issues in SlipBookIssue, and slip use is counted from ClientInstruction. In
 * SlipBook.CALLOTED, 'N' is read as free, 'Y' as issued and 'D' as destroyed. SaveAssignSlipBook
 * runs in one InTransaction call: it locks the stock row, checks the book and the account, writes
 * the issue row and marks the book 'Y'. The save returns a two-digit code with a message, and 99
 * means issued.
 */
using System;
using System.Data;
using Model.Masters.Slipbook;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters.Slipbook
{
    /// <summary>
    /// Slip books issued from stock to a client or a POA (SlipBookIssue), and the client's slips
    /// used by instructions.
    /// </summary>
    public class dalAssignSlip : dalBase
    {
        public dalAssignSlip(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Returns no row when the firm has no such client; the boid is trimmed first.
        /// </summary>
        public DataTable CheckfreezeAccount(string vClientBOID)
        {
            return GetDataTable("ClientMaster", @"SELECT CFREEZEACCOUNT, CCLIENTSTATUS AS CSTATUS, CBACKOFFICEFREEZE, CBACKOFFICEFREEZEREASON
                FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", CurModUser.FirmNumber, (vClientBOID ?? string.Empty).Trim());
        }

        /// <summary>
        /// The books issued to the client (or, with vIsPOA, to the POA), with their dispatch.
        /// </summary>
        public DataSet getClientSlipDetails(string vClientBOID, bool vIsPOA)
        {
            DataSet ds = new DataSet();
            // vIsPOA switches both the name column and the join. The inner join drops issues whose
            // client or POA has no master row, and the POA join matches on CPOAID alone.
            ds.Tables.Add(GetDataTable("SlipBookIssue", string.Format(@"SELECT I.CCLIENTBOID, I.COPERATOR, {0}, I.NTOTALCHEQUES, I.NSTARTCHEQUENO,
                    I.NENDCHEQUENO AS NENDSLIPNO, I.CSTATUS, I.CSTARTCHEQUENO, I.CENDCHEQUENO, I.CDISFORMAT, I.NBOOKNUMBER, I.CSLIPBOOKTAG,
                    I.DISSUEDON, I.CSLIPBOOKCODE, I.DDESPATCHDATE, I.CREFERENCE, I.NDESPATCHCODE, I.CCOURIERNAME
                FROM SlipBookIssue I {1}
                WHERE I.NFIRMNUMBER = @p0 AND I.CCLIENTBOID = @p1 ORDER BY I.DISSUEDON, I.NBOOKNUMBER",
                vIsPOA ? "P.CPOANAME" : "C.CCLIENTNAME",
                vIsPOA ? "JOIN POAMaster P ON P.CPOAID = I.CCLIENTBOID" : "JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID"),
                CurModUser.FirmNumber, (vClientBOID ?? string.Empty).Trim()));
            return ds;
        }

        // Slips of one slip-book tag that the client's instructions used.
        private DataTable UsedSlips(string vClientBOID, string vSlipBookTag)
        {
            // Counting distinct (prefix, serial) pairs counts a slip once however many instruction
            // lines carry it; with no lines the single row holds 0.
            return GetDataTable("ClientInstruction", @"SELECT COUNT(DISTINCT (CSERIALNOPFX, NSERIALNO)) AS NUSED FROM ClientInstruction
                WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CSLIPBOOKTAG = @p2", CurModUser.FirmNumber, (vClientBOID ?? string.Empty).Trim(), vSlipBookTag);
        }

        /// <summary>
        /// Each wrapper fixes the tag: S here, then T, N and SS in the next three.
        /// </summary>
        public DataTable getPayInTotal(string vClientBOID) { return UsedSlips(vClientBOID, "S"); }

        public DataTable PayOutTotal(string vClientBOID) { return UsedSlips(vClientBOID, "T"); }

        public DataTable InterdepositoryTotal(string vClientBOID) { return UsedSlips(vClientBOID, "N"); }

        public DataTable InterSettlementTotal(string vClientBOID) { return UsedSlips(vClientBOID, "SS"); }

        /// <summary>
        /// The book of the tag in stock, of the given format (any format when none is given).
        /// </summary>
        public DataTable getBookDetails(long vBookNo, string vSlipBookTag, string vDisFormat)
        {
            // A blank format compares CDISFORMAT with itself, which matches any non-null format,
            // so a book with a null format is never found. CALLOTED is returned rather than
            // filtered, so issued and destroyed books are found too.
            return GetDataTable("SlipBook", @"SELECT CALLOTED, NSTARTSLIPNO, NENDSLIPNO, CSTARTSLIPNO, CENDSLIPNO, NOOFSLIPS, NBOOKNUMBER, CDISFORMAT
                FROM SlipBook WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND NBOOKNUMBER = @p2 AND CDISFORMAT = COALESCE(NULLIF(TRIM(@p3), ''), CDISFORMAT)",
                CurModUser.FirmNumber, (vSlipBookTag ?? string.Empty).Trim(), vBookNo, vDisFormat ?? string.Empty);
        }

        /// <summary>
        /// The free books of the tag and format.
        /// </summary>
        public DataTable getBooknoHelp(string vSlipBookTag, string vDisFormat)
        {
            // Uses the same blank-format rule as getBookDetails, limited to books with CALLOTED
            // 'N'.
            return GetDataTable("SlipBook", @"SELECT NBOOKNUMBER, NSTARTSLIPNO, NENDSLIPNO FROM SlipBook
                WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND CALLOTED = 'N' AND CDISFORMAT = COALESCE(NULLIF(TRIM(@p2), ''), CDISFORMAT)
                ORDER BY NBOOKNUMBER", CurModUser.FirmNumber, (vSlipBookTag ?? string.Empty).Trim(), vDisFormat ?? string.Empty);
        }

        /// <summary>
        /// Issues the free book NSTARTBOOKNO of the tag to the client or POA CCLIENTBOID on
        /// DINWARDDATE (today when empty) and marks it allotted. Where the company does not verify
        /// slip books (CISVERIFYSLIPBOOK), the issuer is also its checker.
        /// </summary>
        public string SaveAssignSlipBook(modAssignSlip vAssign)
        {
            if (vAssign == null)
                return "01Nothing to save.";
            string tag = (vAssign.CSLIPBOOKTAG ?? string.Empty).Trim();
            string boid = (vAssign.CCLIENTBOID ?? string.Empty).Trim();
            long bookNo = vAssign.NSTARTBOOKNO;
            int firm = CurModUser.FirmNumber;
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    // FOR UPDATE OF B locks only the SlipBook row, so two issues of the same book
                    // run one after the other and the second sees 'Y'. Because of the inner join,
                    // a book whose tag has no SlipBookTagMaster row is reported as not found.
                    DataTable book = GetDataTable(connection, transaction, "SlipBook", @"SELECT B.*, T.CSLIPBOOKTAGCODE FROM SlipBook B
                        JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = B.CSLIPBOOKTAG
                        WHERE B.NFIRMNUMBER = @p0 AND B.CSLIPBOOKTAG = @p1 AND B.NBOOKNUMBER = @p2 FOR UPDATE OF B", firm, tag, bookNo);
                    if (book.Rows.Count == 0)
                        return string.Format("01Book {0} of tag {1} not found.", bookNo, tag);
                    DataRow dr = book.Rows[0];
                    if (Convert.ToString(dr["CALLOTED"]) == "Y")
                        return string.Format("02Book {0} is already issued.", bookNo);
                    if (Convert.ToString(dr["CALLOTED"]) == "D")
                        return string.Format("03Book {0} is already destroyed.", bookNo);
                    // The account may be a client of the firm or any POA; ExecuteScalar gives null
                    // only when neither part returns a row.
                    if (Command(connection, transaction, @"SELECT 1 FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1
                        UNION ALL SELECT 1 FROM POAMaster WHERE CPOAID = @p1", new object[] { firm, boid }).ExecuteScalar() == null)
                        return string.Format("04Account {0} not found.", boid);
                    // A missing CompanyParameter row or a null flag converts to an empty string,
                    // so verification is off and the issuer is stored as CCHECKER.
                    bool verify = Convert.ToString(Command(connection, transaction, "SELECT CISVERIFYSLIPBOOK FROM CompanyParameter WHERE NFIRMNUMBER = @p0",
                        new object[] { firm }).ExecuteScalar()) == "Y";

                    // Slip range, count, prefix and format are copied from the stock row, and
                    // NSTOP starts at 0. A blank book code falls back to the tag's code, and a
                    // CMODE of 0 stores a null dispatch code.
                    Command(connection, transaction, @"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, CSERIALNOPFX, NSTARTCHEQUENO,
                            NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON, NSTOP, COPERATOR, CSLIPBOOKCODE, CDISFORMAT, CSTARTCHEQUENO, CENDCHEQUENO, CCHECKER,
                            DDESPATCHDATE, NDESPATCHCODE, CREFERENCE, CCOURIERNAME)
                        VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, 0, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18)",
                        new object[] { firm, boid, tag, bookNo, dr["CSERIALNOPFX"], dr["NSTARTSLIPNO"], dr["NENDSLIPNO"], dr["NOOFSLIPS"],
                            (vAssign.DINWARDDATE ?? DateTime.Today).Date, CurModUser.LoginName,
                            string.IsNullOrWhiteSpace(vAssign.CSLIPBOOKCODE) ? dr["CSLIPBOOKTAGCODE"] : vAssign.CSLIPBOOKCODE.Trim(),
                            dr["CDISFORMAT"], dr["CSTARTSLIPNO"], dr["CENDSLIPNO"], verify ? null : CurModUser.LoginName,
                            vAssign.DDISPATCHDATE, vAssign.CMODE == 0 ? (object)null : vAssign.CMODE, DataAccessLayer.Transactions.dalPayInInstruction.Text(vAssign.CREFERENCE), DataAccessLayer.Transactions.dalPayInInstruction.Text(vAssign.Iccouriername) }).ExecuteNonQuery();
                    // Marking the book 'Y' makes a later issue of the same book stop at the check
                    // above and removes it from getBooknoHelp.
                    Command(connection, transaction, "UPDATE SlipBook SET CALLOTED = 'Y', DMODIFIEDDATE = CURRENT_DATE WHERE CSLIPBOOKTAG = @p0 AND NBOOKNUMBER = @p1",
                        new object[] { tag, bookNo }).ExecuteNonQuery();
                    return string.Format("99Book {0} issued to {1}.", bookNo, boid);
                });
            }
            catch (PostgresException ex)
            {
                // Only PostgreSQL errors become code 05 with the server's message; any other
                // exception reaches the caller.
                return string.Format("05Slip book not issued: {0}", ex.MessageText);
            }
        }
    }
}
