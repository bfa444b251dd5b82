/*
 * Reads what a voucher screen looks up (series, branches, accounts, client bank details, saved
 * vouchers and previews) and saves cash/bank and journal vouchers together with their Ledger
 * postings in one database transaction. Queries take the firm, and most also the financial year,
 * from CurModUser. The voucher lookups share VoucherMatch and VoucherKey, so a voucher can be
 * found by its full number or by its six-digit counter. A save first checks in memory that debits
 * equal credits. Inside InTransaction it then checks the date, lock date and accounts
 * (CheckVoucher), takes a number (NextNumber) or checks and clears the saved voucher for an edit,
 * and writes the rows and Ledger lines (Post). The two save methods return a message whose first
 * two characters are a status: 02 refused, 03 constraint violation, 04 locked date, 99 saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Transactions;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Cash/bank and journal vouchers. A saved voucher takes the next number of its series
    /// (VoucherSeries.NLASTSERIESNO: tag + code padded to 6 + number padded to 6) and posts one
    /// Ledger line per account in the same transaction; the cash/bank account's own line has
    /// NENTRYCODE 0, the other lines their line number.
    /// </summary>
    public class dalPaymentEntry : dalBase
    {
        public dalPaymentEntry(modUsers oUser) : base(oUser) { }

        private const string VoucherMatch = "(H.CVOUCHERNUMBER = @p3 OR (@p3 = '' AND RIGHT(H.CVOUCHERNUMBER, 6) = LPAD(@p4, 6, '0')))";

        /// <summary>
        /// The series of the year whose tag is the entry type (all series for a blank type).
        /// </summary>
        public DataTable getCBSeries(string vEntryType)
        {
            // A null type is trimmed to empty, which makes the tag test true for every row.
            // NLASTSERIESNO here is the counter that NextNumber increments.
            return GetDataTable("VoucherSeries", @"SELECT NFIRMNUMBER, CSERIESCODE, CSERIESDESCRIPTION, CSERIESTAG, CSERIESMONTH, CSERIESTYPE, DSERIESDATE,
                NLASTSERIESNO, CBRANCHCODE, NCORRELATE, CBANKCODE, CLDVERIFY, CFINANCIALYEAR
                FROM VoucherSeries WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND (@p2 = '' OR CSERIESTAG = @p2) ORDER BY CSERIESCODE",
                CurModUser.FirmNumber, CurModUser.FinancialYear, (vEntryType ?? string.Empty).Trim());
        }

        public DataTable getBranchDetail()
        {
            // The firm number is selected as a constant from @p0, and BranchMaster is not filtered
            // by firm, so every branch row comes back tagged with the current firm.
            return GetDataTable("BranchMaster", "SELECT @p0 AS NFIRMNUMBER, CBRANCHCODE, CBRANCHNAME FROM BranchMaster ORDER BY CBRANCHCODE", CurModUser.FirmNumber);
        }

        public DataTable getCashBankDetail()
        {
            // Only accounts flagged 'C' or 'B' in CCASHBANK are returned. getGeneralAccount
            // returns all accounts of the firm.
            return GetDataTable("AccountMaster", @"SELECT NFIRMNUMBER, CACCOUNTCODE, CACCOUNTNAME, CGROUPCODE, CBRANCHCODE, CDPACCOUNT FROM AccountMaster
                WHERE NFIRMNUMBER = @p0 AND CCASHBANK IN ('C', 'B') ORDER BY CACCOUNTCODE", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The voucher header of the series by its number (CDOCUMENT), or by the last six digits
        /// (NLASTSERIESNO) when no number is given.
        /// </summary>
        public DataTable getPaymentDetail(modPaymentEntry vmodPaymentEntry)
        {
            // The LEFT JOINs keep the header when its branch or account has no master row; the
            // names are then null. VoucherKey fills @p0 to @p4.
            return GetDataTable("CashBankVoucher", @"SELECT H.DCASHBANKDATE, H.CACCOUNTCODE, H.CBRANCHCODE, H.NVOUCHERAMOUNT, H.CCHEQUENUMBER, H.CDEBITCREDIT,
                H.CCONTRAENTRY, B.CBRANCHNAME, A.CACCOUNTNAME, H.CVOUCHERNUMBER
                FROM CashBankVoucher H LEFT JOIN BranchMaster B ON B.CBRANCHCODE = H.CBRANCHCODE LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = H.CACCOUNTCODE
                WHERE H.NFIRMNUMBER = @p0 AND H.CFINANCIALYEAR = @p1 AND H.CSERIESCODE = @p2 AND " + VoucherMatch,
                VoucherKey(vmodPaymentEntry.CSERIESCODE, vmodPaymentEntry.CDOCUMENT, vmodPaymentEntry.NLASTSERIESNO));
        }

        public DataTable getPaymentEntryDetail(modPaymentEntry vmodPaymentEntry)
        {
            // VoucherKey fills @p0 to @p4, and the trimmed contra flag added here becomes @p5. A
            // blank flag matches any voucher.
            List<object> values = VoucherKey(vmodPaymentEntry.CSERIESCODE, vmodPaymentEntry.CDOCUMENT, vmodPaymentEntry.NLASTSERIESNO).ToList();
            values.Add((vmodPaymentEntry.CCONTRAENTRY ?? string.Empty).Trim());
            // A line coded by a client BOID has no AccountMaster row, so the client name is used
            // instead. Ordering by NLINENO returns the lines in the 1, 2, … order that
            // SavePaymentDetail writes them.
            return GetDataTable("CashBankVoucherDetail", @"SELECT D.CACCOUNTCODE, COALESCE(A.CACCOUNTNAME, C.CCLIENTNAME) AS CACCOUNTNAME, D.NDEBITAMOUNT,
                D.NCREDITAMOUNT, D.CDEBITCREDIT, D.CBANKCODE, D.CRECEIPTCHEQUENO, D.CBANKACCOUNTNUMBER, D.CENTRYDESCRIPTION
                FROM CashBankVoucher H JOIN CashBankVoucherDetail D ON D.NFIRMNUMBER = H.NFIRMNUMBER AND D.CFINANCIALYEAR = H.CFINANCIALYEAR
                    AND D.CSERIESCODE = H.CSERIESCODE AND D.CVOUCHERNUMBER = H.CVOUCHERNUMBER
                LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = D.CACCOUNTCODE
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CACCOUNTCODE
                WHERE H.NFIRMNUMBER = @p0 AND H.CFINANCIALYEAR = @p1 AND H.CSERIESCODE = @p2 AND " + VoucherMatch + @"
                    AND (@p5 = '' OR H.CCONTRAENTRY = @p5) ORDER BY D.NLINENO", values.ToArray());
        }

        /// <summary>
        /// The balance of the account this year (opening plus postings); no row for an unknown
        /// account.
        /// </summary>
        public DataTable getLedgerDetail(string vAccountCode)
        {
            // @p0 (firm) and @p1 (year) are passed for the expression built by
            // dalFinancial.BalanceSql, and @p2 selects the account. The cut-off is PostgreSQL's
            // infinite date, which is later than any posting date.
            return GetDataTable("Ledger", "SELECT " + dalFinancial.BalanceSql("A.CACCOUNTCODE", "DATE 'infinity'") + @" AS NCASHBANKBALANCEAMOUNT
                FROM AccountMaster A WHERE A.CACCOUNTCODE = @p2", CurModUser.FirmNumber, CurModUser.FinancialYear, (vAccountCode ?? string.Empty).Trim());
        }

        public DataTable getGeneralAccount()
        {
            // Unlike getCashBankDetail, this returns every account of the firm whatever its
            // cash/bank flag.
            return GetDataTable("AccountMaster", @"SELECT NFIRMNUMBER, CACCOUNTCODE, CACCOUNTNAME, CGROUPCODE, CBRANCHCODE, CDPACCOUNT FROM AccountMaster
                WHERE NFIRMNUMBER = @p0 ORDER BY CACCOUNTCODE", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The ledger account of the code, or the client whose BOID it is (a DP account).
        /// </summary>
        public DataTable getParticularAccount(string caccountcode)
        {
            // The client half reports CDPACCOUNT as 'Y'. A code found in both tables gives two
            // rows, and a code found in neither gives an empty table.
            return GetDataTable("AccountMaster", @"SELECT CACCOUNTCODE, CACCOUNTNAME, CGROUPCODE, CDPACCOUNT, CBRANCHCODE FROM AccountMaster
                WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1
                UNION ALL
                SELECT CCLIENTBOID, CCLIENTNAME, CGROUPCODE, 'Y', CBRANCHCODE FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                CurModUser.FirmNumber, (caccountcode ?? string.Empty).Trim());
        }

        public DataTable getReciptBankDetail(string vBoid)
        {
            // COALESCE treats a null bank account number as blank, so a client without one returns
            // no row.
            return GetDataTable("ClientMaster", @"SELECT NFIRMNUMBER, CCLIENTBOID, CDPINTERNALREFERENCENO, CBANKACCOUNTNUMBER, NBANKACCOUNTTYPE, CBANKNAME,
                CBANKPINCODE, CBANKMICRCODE, CIFSCCODE FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND COALESCE(CBANKACCOUNTNUMBER, '') <> ''",
                CurModUser.FirmNumber, (vBoid ?? string.Empty).Trim());
        }

        /// <summary>
        /// Adds ("I") or replaces ("U", by CDOCUMENT) a cash/bank voucher with its lines and
        /// postings. Refused: a voucher whose debits (the account's side for a receipt, and the
        /// lines' debits) differ from its credits, an unknown account or series, a date outside
        /// the year or on or before the lock date of receipts/payments, an edit of a voucher so
        /// dated or reconciled with the bank statement.
        /// </summary>
        public string SavePaymentDetail(modPaymentEntry vmodPaymentEntry)
        {
            // A null line list becomes empty, so the count check below refuses it instead of
            // failing.
            List<modPaymentDetaill> lines = vmodPaymentEntry.PAYMENTDETAILS ?? new List<modPaymentDetaill>();
            // Zero amounts make the flag alone decide. A flag not starting with D or C (after
            // trimming and upper-casing) gives null and is refused.
            string side = DebitCredit(vmodPaymentEntry.CDEBITCREDIT, 0, 0);
            if (side == null)
                return "02Debit/credit of the voucher must be D or C.";
            if (lines.Count == 0 || vmodPaymentEntry.NAMOUNT <= 0)
                return "02The voucher has no amount or no lines.";
            // Each amount is rounded to two places before summing, so the comparison is exact on
            // cents. Example: a receipt ("D") of 100 with line credits 60 and 40 gives debits 100
            // and credits 100, so it passes.
            decimal amount = Math.Round((decimal)vmodPaymentEntry.NAMOUNT, 2);
            decimal debits = lines.Sum(l => Math.Round((decimal)l.NDEBITAMOUNT, 2)) + (side == "D" ? amount : 0);
            decimal credits = lines.Sum(l => Math.Round((decimal)l.NCREDITAMOUNT, 2)) + (side == "C" ? amount : 0);
            // A negative amount on any line is refused even if the totals balance.
            if (lines.Any(l => l.NDEBITAMOUNT < 0 || l.NCREDITAMOUNT < 0) || debits != credits)
                return string.Format("02Voucher does not balance: debits {0:0.00}, credits {1:0.00}.", debits, credits);
            try
            {
                // Every refusal below is returned before any row is written in that path; writes
                // happen only on the way to the success message.
                return InTransaction((connection, transaction) =>
                {
                    string account = (vmodPaymentEntry.CACCOUNTCODE ?? string.Empty).Trim();
                    // The lock column follows the side: a receipt ("D") is checked against
                    // DCBRECDATE, a payment against DCBPAYDATE. The header account is checked
                    // along with each line account.
                    string error = CheckVoucher(connection, transaction, vmodPaymentEntry.DVOUCHERDATE, side == "D" ? "DCBRECDATE" : "DCBPAYDATE",
                        new[] { account }.Concat(lines.Select(l => l.CACCOUNTCODE)));
                    if (error != null)
                        return error;
                    string series = (vmodPaymentEntry.CSERIESCODE ?? string.Empty).Trim();
                    // An edit keeps its CDOCUMENT number and uses no counter. A new voucher takes
                    // the next number, and null from NextNumber means the series is not there this
                    // year.
                    string voucher = vmodPaymentEntry.CMUACT == "U" ? (vmodPaymentEntry.CDOCUMENT ?? string.Empty).Trim() : NextNumber(connection, transaction, series);
                    if (voucher == null)
                        return string.Format("02Voucher series {0} not found.", series);
                    object[] key = { CurModUser.FirmNumber, CurModUser.FinancialYear, series, voucher };
                    // These header values bind as @p0–@p3 (the key), @p4 date, @p5 account, @p6
                    // branch, @p7 amount, @p8 cheque, @p9 side, @p10 contra ('N' when blank), @p11
                    // 'R' for a receipt or 'P' for a payment, and @p12 the login name.
                    object[] header = key.Concat(new object[] { vmodPaymentEntry.DVOUCHERDATE.Date, account, vmodPaymentEntry.CBRANCHCODE, amount,
                        vmodPaymentEntry.CCHEQUENUMBER, side, string.IsNullOrWhiteSpace(vmodPaymentEntry.CCONTRAENTRY) ? "N" : vmodPaymentEntry.CCONTRAENTRY.Trim(),
                        side == "D" ? "R" : "P", CurModUser.LoginName }).ToArray();
                    if (vmodPaymentEntry.CMUACT == "U")
                    {
                        // FOR UPDATE locks the saved header until the transaction ends, so a
                        // concurrent save of the same voucher waits.
                        DataTable saved = GetDataTable(connection, transaction, "CashBankVoucher", @"SELECT DCASHBANKDATE, CDEBITCREDIT, NBANKRECO FROM CashBankVoucher
                            WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2 AND CVOUCHERNUMBER = @p3 FOR UPDATE", key);
                        // If no row is saved, the error stays null and the UPDATE below reports
                        // the voucher as not found. A reconciled voucher (NBANKRECO not zero) is
                        // refused. Otherwise the saved date is checked against the lock column of
                        // the saved side, with no accounts, so both the old and the new date must
                        // be open.
                        error = saved.Rows.Count == 0 ? null : Convert.ToInt32(saved.Rows[0]["NBANKRECO"]) != 0
                            ? "021 voucher(s) are reconciled with the bank statement: unreconcile them first." : CheckVoucher(connection, transaction, (DateTime)saved.Rows[0]["DCASHBANKDATE"],
                            (string)saved.Rows[0]["CDEBITCREDIT"] == "D" ? "DCBRECDATE" : "DCBPAYDATE", new string[0]);
                        if (error != null)
                            return error;
                        if (Command(connection, transaction, @"UPDATE CashBankVoucher SET DCASHBANKDATE = @p4, CACCOUNTCODE = @p5, CBRANCHCODE = @p6, NVOUCHERAMOUNT = @p7,
                            CCHEQUENUMBER = @p8, CDEBITCREDIT = @p9, CCONTRAENTRY = @p10, CRECEIPTPAYMENT = @p11, CLASTMODIFIEDBY = @p12
                            WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2 AND CVOUCHERNUMBER = @p3", header).ExecuteNonQuery() == 0)
                            return string.Format("02Voucher {0} not found.", voucher);
                        // All detail lines and Ledger postings of the voucher are cleared and then
                        // rewritten below exactly as for a new voucher, so lines dropped in the
                        // edit leave nothing behind.
                        Command(connection, transaction, @"DELETE FROM CashBankVoucherDetail WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2
                            AND CVOUCHERNUMBER = @p3", key).ExecuteNonQuery();
                        DeletePostings(connection, transaction, key);
                    }
                    else
                        Command(connection, transaction, @"INSERT INTO CashBankVoucher (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CVOUCHERNUMBER, DCASHBANKDATE, CACCOUNTCODE,
                            CBRANCHCODE, NVOUCHERAMOUNT, CCHEQUENUMBER, CDEBITCREDIT, CCONTRAENTRY, CRECEIPTPAYMENT, CLASTMODIFIEDBY)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)", header).ExecuteNonQuery();
                    // The cash/bank account's own Ledger line carries the first non-blank line
                    // narration, or null if every line narration is blank.
                    string narration = lines.Select(l => l.CNARRATION).FirstOrDefault(n => !string.IsNullOrWhiteSpace(n));
                    // Entry code 0 marks the cash/bank account's own line. A receipt debits it and
                    // a payment credits it, mirroring the lines.
                    Post(connection, transaction, key, vmodPaymentEntry.DVOUCHERDATE, vmodPaymentEntry.CBRANCHCODE, 0, account,
                        side == "D" ? amount : 0, side == "C" ? amount : 0, narration, null, vmodPaymentEntry.CCHEQUENUMBER);
                    for (int i = 0; i < lines.Count; i++)
                    {
                        modPaymentDetaill line = lines[i];
                        decimal debit = Math.Round((decimal)line.NDEBITAMOUNT, 2), credit = Math.Round((decimal)line.NCREDITAMOUNT, 2);
                        // A line's flag wins; without one, its amounts decide. A line with no flag
                        // and two zero amounts gets a null side.
                        string lineSide = DebitCredit(line.CDEBITCREDIT, debit, credit);
                        // The line number is i + 1 (@p4); CCHEQUE is stored as CRECEIPTCHEQUENO
                        // and CACCOUNT as CBANKACCOUNTNUMBER.
                        Command(connection, transaction, @"INSERT INTO CashBankVoucherDetail (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CVOUCHERNUMBER, NLINENO,
                            CACCOUNTCODE, NDEBITAMOUNT, NCREDITAMOUNT, CDEBITCREDIT, CBANKCODE, CRECEIPTCHEQUENO, CBANKACCOUNTNUMBER, CENTRYDESCRIPTION)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)", key.Concat(new object[] { i + 1,
                            line.CACCOUNTCODE.Trim(), debit, credit, lineSide, line.CBANKCODE, line.CCHEQUE, line.CACCOUNT, line.CNARRATION }).ToArray())
                            .ExecuteNonQuery();
                        // Each line posting names the cash/bank account as its bank code. It uses
                        // the line's cheque, or the header cheque when the line's is blank.
                        Post(connection, transaction, key, vmodPaymentEntry.DVOUCHERDATE, vmodPaymentEntry.CBRANCHCODE, i + 1, line.CACCOUNTCODE.Trim(),
                            debit, credit, line.CNARRATION, account, string.IsNullOrWhiteSpace(line.CCHEQUE) ? vmodPaymentEntry.CCHEQUENUMBER : line.CCHEQUE);
                    }
                    return string.Format("99Voucher {0} saved successfully.", voucher);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23505" || ex.SqlState == "23503" || ex.SqlState == "23502")
            {
                // The listed PostgreSQL codes are unique, foreign-key and not-null violations, and
                // they become a "03" message. Any other exception propagates to the caller.
                return string.Format("03Voucher not saved: {0}", ex.MessageText);
            }
        }

        /// <summary>
        /// Adds ("I") or replaces ("U", by CJOURNALVOUCHER) a journal voucher and its postings.
        /// Refused: lines whose debits differ from their credits, an unknown account or series, a
        /// date outside the year or on or before the JV lock date, an edit of a voucher so dated.
        /// </summary>
        public string SaveJournalVoucher(modJournalVoucher vmodJournalVoucher)
        {
            // A journal voucher has no header row: each line is one JournalVoucher row, and a null
            // list counts as empty.
            List<modJournalVoucherDetails> lines = vmodJournalVoucher.JOURNALDETAILS ?? new List<modJournalVoucherDetails>();
            decimal debits = lines.Sum(l => Math.Round((decimal)l.NJOURNALDEBIT, 2));
            decimal credits = lines.Sum(l => Math.Round((decimal)l.NJOURNALCREDIT, 2));
            // Example: one debit of 250 against credits of 100 and 150 passes. A single line, or
            // lines that are all zero, are refused.
            if (lines.Count < 2 || debits == 0)
                return "02A journal voucher needs at least two lines and an amount.";
            if (lines.Any(l => l.NJOURNALDEBIT < 0 || l.NJOURNALCREDIT < 0) || debits != credits)
                return string.Format("02Voucher does not balance: debits {0:0.00}, credits {1:0.00}.", debits, credits);
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    // The lock column is DJVDATE, and only the line accounts are checked because
                    // there is no header account.
                    string error = CheckVoucher(connection, transaction, vmodJournalVoucher.DJOURNALDATE, "DJVDATE", lines.Select(l => l.CACCOUNTCODE));
                    if (error != null)
                        return error;
                    string series = (vmodJournalVoucher.CSERIESCODE ?? string.Empty).Trim();
                    string voucher = vmodJournalVoucher.CMUACT == "U" ? (vmodJournalVoucher.CJOURNALVOUCHER ?? string.Empty).Trim() : NextNumber(connection, transaction, series);
                    if (voucher == null)
                        return string.Format("02Voucher series {0} not found.", series);
                    object[] key = { CurModUser.FirmNumber, CurModUser.FinancialYear, series, voucher };
                    if (vmodJournalVoucher.CMUACT == "U")
                    {
                        // MIN over the lines gives the saved date. With no lines the result is not
                        // a DateTime, so the check is skipped and the DELETE below reports the
                        // voucher as not found.
                        object saved = Command(connection, transaction, @"SELECT MIN(DJOURNALDATE) FROM JournalVoucher WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1
                            AND CSERIESCODE = @p2 AND CJOURNALVOUCHER = @p3", key).ExecuteScalar();
                        error = saved is DateTime ? CheckVoucher(connection, transaction, (DateTime)saved, "DJVDATE", new string[0]) : null;
                        if (error != null)
                            return error;
                        // All lines of the voucher are deleted, and a count of zero means it did
                        // not exist. Its postings are removed next so that the loop rebuilds both.
                        if (Command(connection, transaction, @"DELETE FROM JournalVoucher WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2
                            AND CJOURNALVOUCHER = @p3", key).ExecuteNonQuery() == 0)
                            return string.Format("02Voucher {0} not found.", voucher);
                        DeletePostings(connection, transaction, key);
                    }
                    for (int i = 0; i < lines.Count; i++)
                    {
                        modJournalVoucherDetails line = lines[i];
                        decimal debit = Math.Round((decimal)line.NJOURNALDEBIT, 2), credit = Math.Round((decimal)line.NJOURNALCREDIT, 2);
                        // Every line repeats the voucher date, branch and maker. Its side comes
                        // from DebitCredit, with the flag first and the amounts second.
                        Command(connection, transaction, @"INSERT INTO JournalVoucher (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CJOURNALVOUCHER, NLINENO, DJOURNALDATE,
                            CBRANCHCODE, CACCOUNTCODE, CJOURNALDEBITCREDIT, NJOURNALDEBIT, NJOURNALCREDIT, CJOURNALDESCRIPTION, CMAKER)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)", key.Concat(new object[] { i + 1,
                            vmodJournalVoucher.DJOURNALDATE.Date, vmodJournalVoucher.CBRANCHCODE, line.CACCOUNTCODE.Trim(),
                            DebitCredit(line.CJOURNALDEBITCREDIT, debit, credit), debit, credit, line.CJOURNALDESCRIPTION, CurModUser.LoginName }).ToArray())
                            .ExecuteNonQuery();
                        Post(connection, transaction, key, vmodJournalVoucher.DJOURNALDATE, vmodJournalVoucher.CBRANCHCODE, i + 1, line.CACCOUNTCODE.Trim(),
                            debit, credit, line.CJOURNALDESCRIPTION, null, null);
                    }
                    return string.Format("99Voucher {0} saved successfully.", voucher);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23505" || ex.SqlState == "23503" || ex.SqlState == "23502")
            {
                return string.Format("03Voucher not saved: {0}", ex.MessageText);
            }
        }

        public DataTable getJournalVoucherDetail(modJournalVoucher vmodJournalVoucher)
        {
            // The subquery exposes CJOURNALVOUCHER as CVOUCHERNUMBER so that the shared
            // VoucherMatch text, which tests H.CVOUCHERNUMBER, works on journal rows.
            return GetDataTable("JournalVoucher", @"SELECT H.CACCOUNTCODE, COALESCE(A.CACCOUNTNAME, C.CCLIENTNAME) AS CACCOUNTNAME, H.NJOURNALDEBIT, H.NJOURNALCREDIT,
                H.CJOURNALDEBITCREDIT, H.CJOURNALDESCRIPTION, H.DJOURNALDATE, H.CBRANCHCODE, H.CJOURNALVOUCHER
                FROM (SELECT J.*, J.CJOURNALVOUCHER AS CVOUCHERNUMBER FROM JournalVoucher J) H
                LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = H.CACCOUNTCODE
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CACCOUNTCODE
                WHERE H.NFIRMNUMBER = @p0 AND H.CFINANCIALYEAR = @p1 AND H.CSERIESCODE = @p2 AND " + VoucherMatch + " ORDER BY H.NLINENO",
                VoucherKey(vmodJournalVoucher.CSERIESCODE, vmodJournalVoucher.CJOURNALVOUCHER, vmodJournalVoucher.NLASTSERIESNO));
        }

        /// <summary>
        /// The lines of the journal vouchers of the series (of that series type, unless blank).
        /// </summary>
        public DataTable getJournalVoucherPreview(string CSeriesType, string CSeriesCode)
        {
            // The series code binds as @p2 and the type as @p3, the reverse of the argument order.
            // A blank type keeps every series type.
            return GetDataTable("JournalVoucher", @"SELECT J.CACCOUNTCODE, COALESCE(A.CACCOUNTNAME, C.CCLIENTNAME) AS CACCOUNTNAME, J.CJOURNALVOUCHER, J.DJOURNALDATE
                FROM JournalVoucher J JOIN VoucherSeries V ON V.NFIRMNUMBER = J.NFIRMNUMBER AND V.CFINANCIALYEAR = J.CFINANCIALYEAR AND V.CSERIESCODE = J.CSERIESCODE
                LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = J.CACCOUNTCODE
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = J.NFIRMNUMBER AND C.CCLIENTBOID = J.CACCOUNTCODE
                WHERE J.NFIRMNUMBER = @p0 AND J.CFINANCIALYEAR = @p1 AND J.CSERIESCODE = @p2 AND (@p3 = '' OR V.CSERIESTYPE = @p3)
                ORDER BY J.DJOURNALDATE, J.CJOURNALVOUCHER, J.NLINENO",
                CurModUser.FirmNumber, CurModUser.FinancialYear, (CSeriesCode ?? string.Empty).Trim(), (CSeriesType ?? string.Empty).Trim());
        }

        /// <summary>
        /// The vouchers of the series with their cash/bank account.
        /// </summary>
        public DataTable getCashBankReceiptPaymentPreview(string vSeries)
        {
            // The rows are ordered by date, then voucher number. A voucher whose account has no
            // master row still appears, with a null name.
            return GetDataTable("CashBankVoucher", @"SELECT H.CACCOUNTCODE, A.CACCOUNTNAME, H.CVOUCHERNUMBER, H.DCASHBANKDATE
                FROM CashBankVoucher H LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = H.CACCOUNTCODE
                WHERE H.NFIRMNUMBER = @p0 AND H.CFINANCIALYEAR = @p1 AND H.CSERIESCODE = @p2 ORDER BY H.DCASHBANKDATE, H.CVOUCHERNUMBER",
                CurModUser.FirmNumber, CurModUser.FinancialYear, (vSeries ?? string.Empty).Trim());
        }

        private object[] VoucherKey(string series, string voucher, int number)
        {
            // The counter is passed as text so that VoucherMatch can compare LPAD(@p4, …) with a
            // substring. All five values are needed by every query that uses VoucherMatch.
            return new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear, (series ?? string.Empty).Trim(), (voucher ?? string.Empty).Trim(), number.ToString() };
        }

        /// <summary>
        /// "D" or "C" from the given flag (its first letter), else from the amounts; null when
        /// neither tells.
        /// </summary>
        private static string DebitCredit(string flag, decimal debit, decimal credit)
        {
            // A flag that is not blank keeps at least one character after Trim, so Substring(0, 1)
            // cannot run past its end.
            string first = string.IsNullOrWhiteSpace(flag) ? string.Empty : flag.Trim().Substring(0, 1).ToUpper();
            if (first == "D" || first == "C")
                return first;
            // Example: flag " debit" gives "D"; flag "X" with debit 0 and credit 5 gives "C"; a
            // blank flag with both amounts zero gives null.
            return debit > 0 ? "D" : credit > 0 ? "C" : null;
        }

        /// <summary>
        /// Null when the date and accounts may be posted, else the refusal.
        /// </summary>
        private string CheckVoucher(NpgsqlConnection connection, NpgsqlTransaction transaction, DateTime date, string lockColumn, IEnumerable<string> accounts)
        {
            // If the firm has no FinancialYear row for the year, the range test is skipped.
            DataTable year = GetDataTable(connection, transaction, "FinancialYear", "SELECT DSTARTDATE, DENDDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1",
                CurModUser.FirmNumber, CurModUser.FinancialYear);
            if (year.Rows.Count > 0 && (date.Date < (DateTime)year.Rows[0]["DSTARTDATE"] || date.Date > (DateTime)year.Rows[0]["DENDDATE"]))
                return string.Format("02Voucher date {0:dd/MM/yyyy} is outside the financial year {1}.", date, CurModUser.FinancialYear);
            // lockColumn is spliced into the SQL text rather than bound, so it must be a column
            // name; the callers here pass only DCBRECDATE, DCBPAYDATE or DJVDATE.
            object locked = Command(connection, transaction, "SELECT " + lockColumn + " FROM DataLockDates WHERE NFIRMNUMBER = @p0",
                new object[] { CurModUser.FirmNumber }).ExecuteScalar();
            // No DataLockDates row, or a null column, means no lock. A date equal to the lock date
            // is refused, as well as earlier ones.
            if (locked is DateTime && date.Date <= (DateTime)locked)
                return string.Format("04Data is locked up to {0:dd/MM/yyyy}.", locked);
            foreach (string account in accounts)
            {
                string code = (account ?? string.Empty).Trim();
                // AccountMaster is matched on the code alone and ClientMaster on firm and BOID.
                // The first code found in neither table stops the check.
                if (Command(connection, transaction, @"SELECT 1 FROM AccountMaster WHERE CACCOUNTCODE = @p1
                    UNION ALL SELECT 1 FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", new object[] { CurModUser.FirmNumber, code }).ExecuteScalar() == null)
                    return string.Format("02Account {0} not found.", code);
            }
            return null;
        }

        /// <summary>
        /// Takes the next number of the series; null when there is no such series this year.
        /// </summary>
        private string NextNumber(NpgsqlConnection connection, NpgsqlTransaction transaction, string series)
        {
            // UPDATE … RETURNING increments the counter and reads it in one statement. The row
            // stays locked until the transaction ends, so concurrent saves in the same series get
            // different numbers.
            DataTable next = GetDataTable(connection, transaction, "VoucherSeries", @"UPDATE VoucherSeries SET NLASTSERIESNO = NLASTSERIESNO + 1
                WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2 RETURNING CSERIESTAG, CSERIESCODE, NLASTSERIESNO",
                CurModUser.FirmNumber, CurModUser.FinancialYear, series);
            if (next.Rows.Count == 0)
                return null;
            DataRow row = next.Rows[0];
            // Example: tag "R", code "C1" and a counter moved from 41 to 42 give "R" + "C1    " +
            // "000042", that is "RC1    000042".
            return string.Format("{0}{1}{2}", Convert.ToString(row["CSERIESTAG"]).Trim(), Convert.ToString(row["CSERIESCODE"]).Trim().PadRight(6, ' '),
                Convert.ToString(row["NLASTSERIESNO"]).PadLeft(6, '0'));
        }

        private static void DeletePostings(NpgsqlConnection connection, NpgsqlTransaction transaction, object[] key)
        {
            // Removes every Ledger line with this firm, year, series and voucher number, both the
            // entry-0 line and the numbered lines.
            Command(connection, transaction, @"DELETE FROM Ledger WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2
                AND CLEDGERVOUCHERNUMBER = @p3", key).ExecuteNonQuery();
        }

        /// <summary>
        /// One Ledger line of the voucher; BCODE is the cash/bank account of a cash/bank voucher.
        /// </summary>
        private void Post(NpgsqlConnection connection, NpgsqlTransaction transaction, object[] key, DateTime date, string branch, int entry, string account,
            decimal debit, decimal credit, string narration, string bankCode, string cheque)
        {
            // NAMOUNT is stored signed as debit minus credit (@p9 − @p10). The side is "D" only
            // for a positive debit, otherwise "C". DFINSTARTDATE is looked up from the financial
            // year and is null if that row is missing.
            Command(connection, transaction, @"INSERT INTO Ledger (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CLEDGERVOUCHERNUMBER, NENTRYCODE, DLEDGERDATE, CBRANCHCODE,
                CACCOUNTCODE, CLEDGERDEBITCREDIT, NLEDGERDEBITAMT, NLEDGERCREDITAMT, NAMOUNT, CLEDGERNARRATION, BCODE, CBANKCHEQUENO, DFINSTARTDATE)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p9 - @p10, @p11, @p12, @p13,
                    (SELECT DSTARTDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1))",
                key.Concat(new object[] { entry, date.Date, branch, account, debit > 0 ? "D" : "C", debit, credit, narration, bankCode, cheque }).ToArray())
                .ExecuteNonQuery();
        }
    }
}
