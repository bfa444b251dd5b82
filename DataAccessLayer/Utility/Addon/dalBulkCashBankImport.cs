/*
 * Imports cash/bank vouchers from a text file inside one transaction. It first checks the entry
 * type and format and reads the file, then locks the series to get its tag and last number. Every
 * line is parsed and checked before anything is written, so a bad line returns its error with
 * nothing inserted yet. Each entry then takes the next number and writes a CashBankVoucher header,
 * one detail line and two ledger lines; the series' last number is saved after the loop.
 * PostgreSQL key, foreign key, not-null and length violations come back as a 06 message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// Cash/bank vouchers imported from a file in the user's output folder into a cash/bank
    /// series, one voucher per line, numbered from the series and posted to the ledger.
    /// </summary>
    public class dalBulkCashBankImport : dalBase
    {
        public dalBulkCashBankImport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Format 1 lines are "date,account,amount,cheque,narration", format 2 lines
        /// "branch,date,account,amount,cheque,narration" (date dd/MM/yyyy; without a branch the
        /// series' branch). Entry type R (receipt) debits the series' cash/bank account and credits
        /// the line's account; P (payment) the other way. All lines or none are posted.
        /// </summary>
        public string setBulkCashBankImport(string vFileName, string vCbSeries, int vFormat, string vEntryType)
        {
            string type = (vEntryType ?? string.Empty).Trim().ToUpper();
            // Only the first letter counts, so "Receipt" and "pay" pass as R and P.
            type = type.Length == 0 ? type : type.Substring(0, 1);
            if (type != "R" && type != "P")
                return "01Entry type must be R (receipt) or P (payment).";
            if (vFormat != 1 && vFormat != 2)
                return string.Format("01Unknown file format {0}.", vFormat);
            string[] lines;
            // A non-null result is the error message to return; otherwise lines holds the file's
            // lines.
            string error = dalImportDrCrNote.ReadFile(CurModUser, vFileName, out lines);
            if (error != null)
                return error;
            bool receipt = type == "R";
            string series = (vCbSeries ?? string.Empty).Trim();
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    string tag;
                    int lastNo;
                    // Runs inside the transaction; tag and lastNo feed VoucherNumber below, and
                    // lastNo is advanced once per entry.
                    error = dalImportDrCrNote.LockSeries(connection, transaction, CurModUser, series, out tag, out lastNo);
                    if (error != null)
                        return error;
                    // Read after LockSeries has accepted the series; CBANKCODE becomes the
                    // cash/bank side of every voucher and CBRANCHCODE the default branch.
                    var seriesRow = GetDataTable(connection, transaction, "VoucherSeries", @"SELECT CBANKCODE, CBRANCHCODE FROM VoucherSeries
                        WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2", CurModUser.FirmNumber, CurModUser.FinancialYear, series).Rows[0];
                    if (seriesRow["CBANKCODE"] == DBNull.Value)
                        return string.Format("02Voucher series {0} has no cash/bank account.", series);
                    string bank = (string)seriesRow["CBANKCODE"];
                    DateTime start, end;
                    DateTime? locked;
                    // Takes the receipt or payment lock date column, and start, end and locked are
                    // passed to CheckLine for each line.
                    dalImportDrCrNote.YearAndLock(connection, transaction, CurModUser, receipt ? "DCBRECDATE" : "DCBPAYDATE", out start, out end, out locked);

                    // branch, date, account, amount, cheque, narration
                    List<object[]> entries = new List<object[]>();
                    // Format 2 has a leading branch field, so every later field index shifts by
                    // skip.
                    int skip = vFormat == 2 ? 1 : 0;
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].Trim().Length == 0) continue;
                        string[] f = lines[i].Split(',');
                        DateTime date;
                        decimal amount;
                        // A line needs at least 5 fields (6 with a branch), a dd/MM/yyyy date and
                        // a positive amount in invariant culture. An amount of 0 or -5 is refused,
                        // while 1,234.50 parses because NumberStyles.Number allows thousands
                        // separators. Reported line numbers are 1-based and count blank lines too.
                        if (f.Length < 5 + skip || !DateTime.TryParseExact(f[skip].Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                            || !decimal.TryParse(f[skip + 2].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                            return string.Format("04Line {0}: expected {1}date,account,amount,cheque,narration.", i + 1, skip == 1 ? "branch," : string.Empty);
                        error = dalImportDrCrNote.CheckLine(connection, transaction, CurModUser, i + 1, date, f[skip + 1].Trim(), start, end, locked);
                        if (error != null)
                            return error;
                        // An empty branch field also falls back to the series' branch, which may
                        // be null.
                        string branch = skip == 1 && f[0].Trim().Length > 0 ? f[0].Trim() : seriesRow["CBRANCHCODE"] as string;
                        // The narration is everything after the cheque field re-joined with
                        // commas, so it may itself contain commas. Amounts are rounded to two
                        // places with banker's rounding, so 10.005 becomes 10.00 and 10.015
                        // becomes 10.02.
                        entries.Add(new object[] { branch, date, f[skip + 1].Trim(), Math.Round(amount, 2), f[skip + 3].Trim(), string.Join(",", f.Skip(skip + 4)).Trim() });
                    }
                    if (entries.Count == 0)
                        return string.Format("05No entries in {0}.", vFileName);

                    foreach (object[] e in entries)
                    {
                        // Numbers run on consecutively from the series' last number; lastNo ends
                        // at the last number used, which SaveSeries stores.
                        string voucher = dalImportDrCrNote.VoucherNumber(tag, series, ++lastNo);
                        decimal amount = (decimal)e[3];
                        Command(connection, transaction, @"INSERT INTO CashBankVoucher (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CVOUCHERNUMBER, DCASHBANKDATE, CACCOUNTCODE,
                            CBRANCHCODE, NVOUCHERAMOUNT, CCHEQUENUMBER, CDEBITCREDIT, CRECEIPTPAYMENT, CLASTMODIFIEDBY)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, NULLIF(@p8, ''), @p9, @p10, @p11)",
                            new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear, series, voucher, e[1], bank, e[0], amount, e[4],
                                receipt ? "D" : "C", type, CurModUser.LoginName }).ExecuteNonQuery();
                        // The detail line holds the party account on the side opposite the header:
                        // a receipt credits it and a payment debits it.
                        Command(connection, transaction, @"INSERT INTO CashBankVoucherDetail (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CVOUCHERNUMBER, NLINENO, CACCOUNTCODE,
                            NDEBITAMOUNT, NCREDITAMOUNT, CDEBITCREDIT, CRECEIPTCHEQUENO, CENTRYDESCRIPTION)
                            VALUES (@p0, @p1, @p2, @p3, 1, @p4, @p5, @p6, @p7, NULLIF(@p8, ''), @p9)",
                            new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear, series, voucher, e[2], receipt ? 0 : amount, receipt ? amount : 0,
                                receipt ? "C" : "D", e[4], e[5] }).ExecuteNonQuery();
                        // The cash/bank account's line (entry 0), then the party's.
                        for (int line = 0; line <= 1; line++)
                        {
                            bool debit = (line == 0) == receipt;
                            Command(connection, transaction, @"INSERT INTO Ledger (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CLEDGERVOUCHERNUMBER, NENTRYCODE, DLEDGERDATE,
                                CBRANCHCODE, CACCOUNTCODE, CLEDGERNARRATION, CLEDGERDEBITCREDIT, NLEDGERDEBITAMT, NLEDGERCREDITAMT, NAMOUNT, BCODE, CBANKCHEQUENO, DFINSTARTDATE)
                                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p10 - @p11, @p12, NULLIF(@p13, ''),
                                    (SELECT DSTARTDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1))",
                                new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear, series, voucher, line, e[1], e[0], line == 0 ? bank : e[2], e[5],
                                    debit ? "D" : "C", debit ? amount : 0, debit ? 0 : amount, bank, e[4] }).ExecuteNonQuery();
                        }
                    }
                    dalImportDrCrNote.SaveSeries(connection, transaction, CurModUser, series, lastNo);
                    // The first number is recovered from lastNo, so 3 entries ending at 42 are
                    // reported as 40 to 42.
                    return string.Format("99{0} {1} voucher(s) imported: {2} to {3}.", entries.Count, receipt ? "receipt" : "payment",
                        dalImportDrCrNote.VoucherNumber(tag, series, lastNo - entries.Count + 1), dalImportDrCrNote.VoucherNumber(tag, series, lastNo));
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23505" || ex.SqlState == "23503" || ex.SqlState == "23502" || ex.SqlState == "22001")
            {
                // Detail is used when the server sent one, else MessageText.
                return string.Format("06Entries not imported: {0}", ex.Detail ?? ex.MessageText);
            }
        }
    }
}
