/*
 * Imports journal vouchers from a text file in the user's output folder and deletes them in bulk,
 * using the VoucherSeries, JournalVoucher and Ledger tables in PostgreSQL. Both imports read the
 * file first. Then, inside one InTransaction call, they lock the series row, read the year and JV
 * lock date, and check every line before they number and post any voucher, so a bad line stops the
 * run before anything is written. Numbers follow on from the series' last number, one per voucher,
 * and SaveSeries stores the final number in the same transaction. The static helpers are shared
 * with dalInterestCalculationJV, and every result is a status string whose first two characters
 * are a code, 99 on success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Model.User;
using Model.Utility.Addon;
using Npgsql;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// Journal vouchers imported from a file in the user's output folder (debit/credit notes, or
    /// free journal lines), and their bulk delete. Each voucher takes the next number of its series
    /// (see VoucherNumber) and is posted to the ledger, one ledger line per voucher line.
    /// </summary>
    public class dalImportDrCrNote : dalBase
    {
        public dalImportDrCrNote(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// A line "date,account,D|C,amount,narration" (date dd/MM/yyyy) is a debit (D) or credit
        /// (C) note: one voucher that debits or credits the account and does the opposite to the
        /// contra account CACCOUNTCODE, in branch BranchCode. All lines or none are posted.
        /// </summary>
        public string setImportDrCrNote(ImportDrCrNoteParam vImportDrCrNoteParam)
        {
            string[] lines;
            string error = ReadFile(CurModUser, vImportDrCrNoteParam.CFILENAME, out lines);
            if (error != null)
                return error;
            // A null contra code is treated as empty, and a blank branch is stored as null on both
            // journal lines of every note.
            string contra = (vImportDrCrNoteParam.CACCOUNTCODE ?? string.Empty).Trim();
            string branch = string.IsNullOrWhiteSpace(vImportDrCrNoteParam.BranchCode) ? null : vImportDrCrNoteParam.BranchCode.Trim();
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    string tag;
                    int lastNo;
                    // Locking the series row first makes another import on the same series wait
                    // until this transaction ends, so two runs cannot hand out the same numbers.
                    error = LockSeries(connection, transaction, CurModUser, vImportDrCrNoteParam.CSERIESCODE, out tag, out lastNo);
                    if (error != null)
                        return error;
                    // The contra account is checked once, before any line; each line's own account
                    // is checked in CheckLine.
                    if (!AccountExists(connection, transaction, CurModUser, contra))
                        return string.Format("03Account {0} not found.", contra);
                    DateTime start, end;
                    DateTime? locked;
                    YearAndLock(connection, transaction, CurModUser, "DJVDATE", out start, out end, out locked);

                    List<object[]> notes = new List<object[]>();
                    for (int i = 0; i < lines.Length; i++)
                    {
                        // Blank lines are skipped but still counted, so the line numbers in
                        // messages match the file's own lines, counted from 1.
                        if (lines[i].Trim().Length == 0) continue;
                        string[] f = lines[i].Split(',');
                        DateTime date;
                        decimal amount;
                        // The length test comes first so f[2] is only read when the line has at
                        // least five fields.
                        string kind = f.Length < 5 ? string.Empty : f[2].Trim().ToUpper();
                        // A line is refused if it has fewer than five fields, a date not in
                        // dd/MM/yyyy, a kind other than D or C (either case), or an amount that is
                        // not a positive invariant-culture number; zero and negative amounts are
                        // refused.
                        if (f.Length < 5 || !DateTime.TryParseExact(f[0].Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                            || (kind != "D" && kind != "C") || !decimal.TryParse(f[3].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                            return string.Format("04Line {0}: expected date,account,D or C,amount,narration.", i + 1);
                        // Checks the date against the year and the lock date, and checks that the
                        // account exists; the first failing line ends the whole import.
                        error = CheckLine(connection, transaction, CurModUser, i + 1, date, f[1].Trim(), start, end, locked);
                        if (error != null)
                            return error;
                        // Each note is kept as date, account, kind, amount rounded to 2 places and
                        // narration; the fields from the fifth on are joined back with commas, so
                        // a narration may itself contain commas.
                        notes.Add(new object[] { date, f[1].Trim(), kind, Math.Round(amount, 2), string.Join(",", f.Skip(4)).Trim() });
                    }
                    // A file holding only blank lines posts nothing and gets status 05.
                    if (notes.Count == 0)
                        return string.Format("05No notes in {0}.", vImportDrCrNoteParam.CFILENAME);

                    foreach (object[] note in notes)
                    {
                        // Numbers follow on from the series' last number, one per note in file
                        // order.
                        string voucher = VoucherNumber(tag, vImportDrCrNoteParam.CSERIESCODE, ++lastNo);
                        decimal amount = (decimal)note[3];
                        bool debit = (string)note[2] == "D";
                        PostJournalLine(connection, transaction, CurModUser, vImportDrCrNoteParam.CSERIESCODE.Trim(), voucher, 1, (DateTime)note[0], branch,
                            (string)note[1], debit ? amount : 0, debit ? 0 : amount, (string)note[4]);
                        PostJournalLine(connection, transaction, CurModUser, vImportDrCrNoteParam.CSERIESCODE.Trim(), voucher, 2, (DateTime)note[0], branch,
                            contra, debit ? 0 : amount, debit ? amount : 0, (string)note[4]);
                    }
                    // Saving the last number in the same transaction keeps the series in step with
                    // the vouchers posted.
                    SaveSeries(connection, transaction, CurModUser, vImportDrCrNoteParam.CSERIESCODE, lastNo);
                    // The first number is worked back from the final one: from a last number of 10
                    // with 3 notes, lastNo ends at 13 and 13 - 3 + 1 = 11, so the message reads 11
                    // to 13.
                    return string.Format("99{0} debit/credit note(s) imported: {1} to {2}.", notes.Count,
                        VoucherNumber(tag, vImportDrCrNoteParam.CSERIESCODE, lastNo - notes.Count + 1), VoucherNumber(tag, vImportDrCrNoteParam.CSERIESCODE, lastNo));
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23505" || ex.SqlState == "23502" || ex.SqlState == "22001")
            {
                // Only PostgreSQL unique-key (23505), not-null (23502) and value-too-long (22001)
                // errors become a status here; any other exception reaches the caller.
                return string.Format("06Notes not imported: {0}", ex.Detail ?? ex.MessageText);
            }
        }

        /// <summary>
        /// Lines "branch,date,account,debit,credit,narration,reference": the lines of one reference
        /// and date make one voucher, whose debits must equal its credits. All vouchers or none
        /// are posted; the posted lines, with their voucher numbers, are written to
        /// ReportFileName.ldA in the user's output folder as
        /// "branch,date,account,debit,credit,narration,voucher" lines.
        /// </summary>
        public string setBulkJVImport(ImportDrCrNoteParam vImportDrCrNoteParam)
        {
            // The result file is named after ReportFileName with the .ldA extension, in the user's
            // output folder.
            string output = Path.Combine(CurModUser.COUTPUTFOLDERPATH ?? string.Empty, string.Format("{0}.ldA", vImportDrCrNoteParam.ReportFileName));
            // An earlier result file is removed first, so a run that fails before writing cannot
            // leave an old file that looks like its result.
            if (File.Exists(output))
                File.Delete(output);
            string[] lines;
            string error = ReadFile(CurModUser, vImportDrCrNoteParam.CFILENAME, out lines);
            if (error != null)
                return error;
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    string tag;
                    int lastNo;
                    error = LockSeries(connection, transaction, CurModUser, vImportDrCrNoteParam.CSERIESCODE, out tag, out lastNo);
                    if (error != null)
                        return error;
                    DateTime start, end;
                    DateTime? locked;
                    YearAndLock(connection, transaction, CurModUser, "DJVDATE", out start, out end, out locked);

                    // Voucher key (reference and date) -> its lines: branch, date, account, debit, credit, narration.
                    Dictionary<string, List<object[]>> vouchers = new Dictionary<string, List<object[]>>();
                    // Holds the keys in the order their first line appears in the file, which sets
                    // the order in which numbers are given; a Dictionary does not promise any
                    // enumeration order.
                    List<string> order = new List<string>();
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].Trim().Length == 0) continue;
                        string[] f = lines[i].Split(',');
                        DateTime date;
                        decimal debit = 0, credit = 0;
                        // Needs at least seven fields and a dd/MM/yyyy date; a blank debit or
                        // credit counts as 0, and exactly one of the two must be non-zero, so
                        // debit 100 with a blank credit passes, while both blank, both 100 or any
                        // negative amount fails.
                        if (f.Length < 7 || !DateTime.TryParseExact(f[1].Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                            || (f[3].Trim().Length > 0 && !decimal.TryParse(f[3].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out debit))
                            || (f[4].Trim().Length > 0 && !decimal.TryParse(f[4].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out credit))
                            || debit < 0 || credit < 0 || (debit == 0) == (credit == 0))
                            return string.Format("04Line {0}: expected branch,date,account,debit,credit,narration,reference with either a debit or a credit.", i + 1);
                        error = CheckLine(connection, transaction, CurModUser, i + 1, date, f[2].Trim(), start, end, locked);
                        if (error != null)
                            return error;
                        // The reference is the last field, and the key joins it with the date as
                        // yyyyMMdd, so one reference used on two dates makes two vouchers.
                        string key = f[f.Length - 1].Trim() + "\t" + date.ToString("yyyyMMdd");
                        if (!vouchers.ContainsKey(key))
                        {
                            // A key is added to order only the first time it is seen.
                            vouchers[key] = new List<object[]>();
                            order.Add(key);
                        }
                        // Amounts are rounded to 2 places before the balance check; the narration
                        // is f[5] through the second-last field joined with spaces, so commas
                        // inside a narration become spaces, and with exactly seven fields it is
                        // just f[5].
                        vouchers[key].Add(new object[] { f[0].Trim(), date, f[2].Trim(), Math.Round(debit, 2), Math.Round(credit, 2),
                            string.Join(" ", f.Skip(5).Take(f.Length - 6)).Trim() });
                    }
                    if (order.Count == 0)
                        return string.Format("05No journal lines in {0}.", vImportDrCrNoteParam.CFILENAME);
                    // Every voucher must balance before any is posted, so one unbalanced voucher
                    // stops the whole file; e.g. a 100 debit against credits of 60 and 40
                    // balances, while 100 against 60 does not.
                    foreach (string key in order)
                        if (vouchers[key].Sum(l => (decimal)l[3]) != vouchers[key].Sum(l => (decimal)l[4]))
                            return string.Format("05Voucher {0} of {1} does not balance.", key.Split('\t')[0], ((DateTime)vouchers[key][0][1]).ToString("dd/MM/yyyy"));

                    string series = vImportDrCrNoteParam.CSERIESCODE.Trim();
                    StringBuilder result = new StringBuilder();
                    foreach (string key in order)
                    {
                        // Each voucher takes the next number, and its lines are numbered from 1 in
                        // file order.
                        string voucher = VoucherNumber(tag, series, ++lastNo);
                        int lineNo = 0;
                        foreach (object[] l in vouchers[key])
                        {
                            // A blank branch is posted as null but written to the result file as
                            // an empty field.
                            string branch = ((string)l[0]).Length == 0 ? null : (string)l[0];
                            PostJournalLine(connection, transaction, CurModUser, series, voucher, ++lineNo, (DateTime)l[1], branch, (string)l[2], (decimal)l[3], (decimal)l[4], (string)l[5]);
                            // Result lines keep the input's field order, write the amounts as 0.00
                            // in the invariant culture and put the voucher number where the
                            // reference was.
                            result.Append(string.Join(",", l[0], ((DateTime)l[1]).ToString("dd/MM/yyyy"), l[2], ((decimal)l[3]).ToString("0.00", CultureInfo.InvariantCulture),
                                ((decimal)l[4]).ToString("0.00", CultureInfo.InvariantCulture), l[5], voucher)).Append(Environment.NewLine);
                        }
                    }
                    SaveSeries(connection, transaction, CurModUser, series, lastNo);
                    // The file is written only after every line is posted and the series is saved.
                    File.WriteAllText(output, result.ToString());
                    return string.Format("99{0} journal voucher(s) imported.", order.Count);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23505" || ex.SqlState == "23502" || ex.SqlState == "22001")
            {
                // Removes a result file written before the database error surfaced, so no file is
                // left behind when the import reports failure.
                if (File.Exists(output))
                    File.Delete(output);
                return string.Format("06Journal vouchers not imported: {0}", ex.Detail ?? ex.MessageText);
            }
        }

        /// <summary>
        /// Deletes the journal vouchers of series CSERIESCODE dated FromDate to ToDate in the
        /// user's year, with their ledger lines; none may be dated on or before the JV lock date.
        /// </summary>
        public string setBulkJVDelete(ImportDrCrNoteParam vImportDrCrNoteParam)
        {
            string series = (vImportDrCrNoteParam.CSERIESCODE ?? string.Empty).Trim();
            return InTransaction((connection, transaction) =>
            {
                // One row per voucher of the series and year that has a line dated in the range;
                // BETWEEN includes both ends, the time of day is dropped, and MIN gives the
                // voucher's earliest line date for the lock test.
                DataTable vouchers = GetDataTable(connection, transaction, "JournalVoucher", @"SELECT CJOURNALVOUCHER, MIN(DJOURNALDATE) AS DJOURNALDATE FROM JournalVoucher
                    WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2 AND DJOURNALDATE BETWEEN @p3 AND @p4 GROUP BY CJOURNALVOUCHER",
                    CurModUser.FirmNumber, CurModUser.FinancialYear, series, vImportDrCrNoteParam.FromDate.Date, vImportDrCrNoteParam.ToDate.Date);
                if (vouchers.Rows.Count == 0)
                    return string.Format("01No journal vouchers of series {0} from {1:dd/MM/yyyy} to {2:dd/MM/yyyy}.", series, vImportDrCrNoteParam.FromDate, vImportDrCrNoteParam.ToDate);
                DateTime start, end;
                DateTime? locked;
                YearAndLock(connection, transaction, CurModUser, "DJVDATE", out start, out end, out locked);
                // A voucher dated on the lock date counts as locked, and one locked voucher stops
                // the whole delete.
                if (locked.HasValue && vouchers.Rows.Cast<DataRow>().Any(dr => (DateTime)dr["DJOURNALDATE"] <= locked.Value))
                    return string.Format("02Journal vouchers up to {0:dd/MM/yyyy} are locked.", locked.Value);
                string[] numbers = vouchers.Rows.Cast<DataRow>().Select(dr => (string)dr["CJOURNALVOUCHER"]).ToArray();
                // The same four values key both deletes; the number array is matched with ANY, so
                // each table is cleared in one statement.
                object[] keys = { CurModUser.FirmNumber, CurModUser.FinancialYear, series, numbers };
                // Ledger lines are found by CLEDGERVOUCHERNUMBER, which PostJournalLine sets to
                // the journal voucher number, and are removed before the journal lines.
                Command(connection, transaction, @"DELETE FROM Ledger WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2
                    AND CLEDGERVOUCHERNUMBER = ANY(@p3)", keys).ExecuteNonQuery();
                Command(connection, transaction, @"DELETE FROM JournalVoucher WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2
                    AND CJOURNALVOUCHER = ANY(@p3)", keys).ExecuteNonQuery();
                return string.Format("99{0} journal voucher(s) deleted.", numbers.Length);
            });
        }

        /// <summary>
        /// The lines of a file in the user's output folder, or the error status.
        /// </summary>
        internal static string ReadFile(modUsers oUser, string vFileName, out string[] lines)
        {
            // A null output folder is combined as empty, so the file name is then taken relative
            // to the current directory.
            return ReadFile(oUser.COUTPUTFOLDERPATH ?? string.Empty, vFileName, out lines);
        }

        /// <summary>
        /// The lines of a file in the folder, or the error status.
        /// </summary>
        internal static string ReadFile(string vFolder, string vFileName, out string[] lines)
        {
            // lines stays null whenever an error status is returned.
            lines = null;
            string path = Path.Combine(vFolder, vFileName ?? string.Empty);
            // A blank name is refused before the existence test, and both cases give status 01.
            if (string.IsNullOrWhiteSpace(vFileName) || !File.Exists(path))
                return string.Format("01File {0} not found.", vFileName);
            lines = File.ReadAllLines(path);
            return null;
        }

        /// <summary>
        /// Locks the series of the user's year and gives its tag and last number, or the error status.
        /// </summary>
        internal static string LockSeries(NpgsqlConnection connection, NpgsqlTransaction transaction, modUsers oUser, string vSeriesCode, out string tag, out int lastNo)
        {
            // FOR UPDATE holds the row lock until the caller's transaction ends, so no other
            // transaction can take the number read here in the meantime.
            DataTable series = GetDataTable(connection, transaction, "VoucherSeries", @"SELECT CSERIESTAG, NLASTSERIESNO FROM VoucherSeries WHERE NFIRMNUMBER = @p0
                AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2 FOR UPDATE", oUser.FirmNumber, oUser.FinancialYear, (vSeriesCode ?? string.Empty).Trim());
            // With no series row, tag is null and lastNo is 0, returned with the 02 status.
            tag = series.Rows.Count == 0 ? null : Convert.ToString(series.Rows[0]["CSERIESTAG"]).Trim();
            lastNo = series.Rows.Count == 0 ? 0 : Convert.ToInt32(series.Rows[0]["NLASTSERIESNO"]);
            return series.Rows.Count == 0 ? string.Format("02Voucher series {0} not found.", vSeriesCode) : null;
        }

        /// <summary>
        /// A voucher number: the series tag, the series code padded to 6 and the number zero-padded to 6.
        /// </summary>
        internal static string VoucherNumber(string tag, string vSeriesCode, int number)
        {
            // E.g. tag JV, code AB and number 42 give "JVAB    000042"; neither padding cuts, so a
            // number over 999999 gives seven digits and a code longer than six characters is kept
            // whole.
            return string.Format("{0}{1}{2}", tag, vSeriesCode.Trim().PadRight(6, ' '), number.ToString().PadLeft(6, '0'));
        }

        /// <summary>
        /// Stores the last number used so the next run continues after it; call it in the same
        /// transaction as LockSeries, while the series lock is still held.
        /// </summary>
        internal static void SaveSeries(NpgsqlConnection connection, NpgsqlTransaction transaction, modUsers oUser, string vSeriesCode, int lastNo)
        {
            Command(connection, transaction, "UPDATE VoucherSeries SET NLASTSERIESNO = @p3 WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2",
                new object[] { oUser.FirmNumber, oUser.FinancialYear, vSeriesCode.Trim(), lastNo }).ExecuteNonQuery();
        }

        /// <summary>
        /// A ledger account or a client (whose account code is its BOID) of the company.
        /// </summary>
        internal static bool AccountExists(NpgsqlConnection connection, NpgsqlTransaction transaction, modUsers oUser, string vAccountCode)
        {
            // Matches either an AccountMaster code or a ClientMaster BOID of the firm;
            // ExecuteScalar returns null when neither query yields a row, so a match in either
            // table is enough.
            return Command(connection, transaction, @"SELECT 1 FROM AccountMaster WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1
                UNION ALL SELECT 1 FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", new object[] { oUser.FirmNumber, vAccountCode }).ExecuteScalar() != null;
        }

        /// <summary>
        /// The dates of the user's year and the company's lock date of the given DataLockDates column.
        /// </summary>
        internal static void YearAndLock(NpgsqlConnection connection, NpgsqlTransaction transaction, modUsers oUser, string vLockColumn, out DateTime start, out DateTime end, out DateTime? locked)
        {
            // The lock column name goes into the SQL text because an identifier cannot be a
            // parameter, and the callers shown pass only DJVDATE; the LEFT JOIN keeps the year row
            // when the firm has no DataLockDates row.
            DataTable year = GetDataTable(connection, transaction, "FinancialYear", string.Format(@"SELECT Y.DSTARTDATE, Y.DENDDATE, L.{0} AS DLOCKDATE
                FROM FinancialYear Y LEFT JOIN DataLockDates L ON L.NFIRMNUMBER = Y.NFIRMNUMBER WHERE Y.NFIRMNUMBER = @p0 AND Y.CFINANCIALYEAR = @p1", vLockColumn),
                oUser.FirmNumber, oUser.FinancialYear);
            // With no year row, start is MaxValue and end is MinValue, so CheckLine finds every
            // date outside the year and refuses every line.
            start = year.Rows.Count == 0 ? DateTime.MaxValue : (DateTime)year.Rows[0]["DSTARTDATE"];
            end = year.Rows.Count == 0 ? DateTime.MinValue : (DateTime)year.Rows[0]["DENDDATE"];
            // A null lock column or a missing lock row means no lock.
            locked = year.Rows.Count == 0 || year.Rows[0]["DLOCKDATE"] == DBNull.Value ? (DateTime?)null : (DateTime)year.Rows[0]["DLOCKDATE"];
        }

        /// <summary>
        /// A line's date must fall in the user's year after the lock date, and its account exist.
        /// </summary>
        internal static string CheckLine(NpgsqlConnection connection, NpgsqlTransaction transaction, modUsers oUser, int lineNo, DateTime date, string account,
            DateTime start, DateTime end, DateTime? locked)
        {
            // The checks run in the order year, lock, account, and the first failure is returned;
            // the year includes both its start and end dates.
            if (date < start || date > end)
                return string.Format("04Line {0}: {1:dd/MM/yyyy} is outside financial year {2}.", lineNo, date, oUser.FinancialYear);
            // The lock is inclusive: a date equal to the lock date is refused.
            if (locked.HasValue && date <= locked.Value)
                return string.Format("04Line {0}: entries up to {1:dd/MM/yyyy} are locked.", lineNo, locked.Value);
            if (!AccountExists(connection, transaction, oUser, account))
                return string.Format("04Line {0}: account {1} not found.", lineNo, account);
            return null;
        }

        /// <summary>
        /// One journal voucher line and its ledger line.
        /// </summary>
        internal static void PostJournalLine(NpgsqlConnection connection, NpgsqlTransaction transaction, modUsers oUser, string series, string voucher, int lineNo,
            DateTime date, string branch, string account, decimal debit, decimal credit, string narration)
        {
            // One value array feeds both inserts, so the journal and ledger lines share firm,
            // year, series, voucher, line number, date, branch, account and amounts; the side is D
            // when debit is positive, otherwise C.
            object[] values = { oUser.FirmNumber, oUser.FinancialYear, series, voucher, lineNo, date, branch, account, debit > 0 ? "D" : "C", debit, credit,
                narration, oUser.LoginName };
            Command(connection, transaction, @"INSERT INTO JournalVoucher (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CJOURNALVOUCHER, NLINENO, DJOURNALDATE, CBRANCHCODE,
                CACCOUNTCODE, CJOURNALDEBITCREDIT, NJOURNALDEBIT, NJOURNALCREDIT, CJOURNALDESCRIPTION, CMAKER)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)", values).ExecuteNonQuery();
            // NENTRYCODE takes the journal line number, and NAMOUNT is debit minus credit, so a
            // 100 debit gives 100 and a 100 credit gives -100; DFINSTARTDATE is read from the
            // user's year, and @p12, the maker, is used only in the journal insert.
            Command(connection, transaction, @"INSERT INTO Ledger (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CLEDGERVOUCHERNUMBER, NENTRYCODE, DLEDGERDATE, CBRANCHCODE,
                CACCOUNTCODE, CLEDGERDEBITCREDIT, NLEDGERDEBITAMT, NLEDGERCREDITAMT, CLEDGERNARRATION, NAMOUNT, DFINSTARTDATE)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p9 - @p10,
                    (SELECT DSTARTDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1))", values).ExecuteNonQuery();
        }
    }
}
