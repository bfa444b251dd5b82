/*
 * Moves the user's-year balances of DP clients into an LD firm's books. getJVDetails,
 * getAccountCode and getLDAccountCode supply the screen with voucher series and account lookups.
 * SaveFinancialTransfer posts a DP journal voucher inside InTransaction, and a matching LD journal
 * voucher through its own LD connection and transaction. LD commits only after both vouchers, both
 * series counters and the CSV report have been written. Each result string starts with a
 * two-character code, "01" to "07" for a refusal and "99" for success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DataAccessLayer.Utility.Addon;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The financial transfer of DP client balances into the books of the LD back office (the
    /// database of the user's CLDCONNECTIONSTRING).
    /// </summary>
    public class dalFinancialTransferToLD : dalBase
    {
        public dalFinancialTransferToLD(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Table 0: the DP's JV series of the user's year; table 1: the JV series of the LD
        /// database the connection string names (empty without one).
        /// </summary>
        public DataSet getJVDetails(string vLDConnectionString)
        {
            DataSet ds = new DataSet();
            // The DP series are filtered by the user's firm, the user's financial year and the tag
            // 'JV'.
            ds.Tables.Add(GetDataTable("VoucherSeries", @"SELECT CSERIESCODE, NLASTSERIESNO FROM VoucherSeries
                WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESTAG = 'JV' ORDER BY CSERIESCODE", CurModUser.FirmNumber, CurModUser.FinancialYear));
            // With no LD connection, an empty JVSeries table still fills index 1, so the DataSet
            // always holds two tables.
            if (string.IsNullOrWhiteSpace(vLDConnectionString))
                ds.Tables.Add(new DataTable("JVSeries"));
            else
                using (NpgsqlConnection connection = new NpgsqlConnection(vLDConnectionString))
                {
                    connection.Open();
                    // LD series of every firm are returned, ordered by firm and then series, for
                    // the caller to pick from.
                    ds.Tables.Add(GetDataTable(connection, null, "JVSeries", "SELECT FIRMNUMBER, SERIESCODE, LASTSERIESNO FROM JVSeries ORDER BY FIRMNUMBER, SERIESCODE"));
                }
            return ds;
        }

        public DataTable getAccountCode(string vAccountCode)
        {
            // A null code is sent as an empty string, and the code is trimmed; an unknown code
            // gives an empty table.
            return GetDataTable("AccountMaster", "SELECT CACCOUNTCODE, CACCOUNTNAME FROM AccountMaster WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1",
                CurModUser.FirmNumber, (vAccountCode ?? string.Empty).Trim());
        }

        /// <summary>
        /// An account of an LD firm.
        /// </summary>
        public DataTable getLDAccountCode(string vLDCode, string vLDFirmNumber)
        {
            // With no LD connection string, the method returns an empty table instead of opening a
            // connection.
            if (string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
                return new DataTable("ClientMaster");
            using (NpgsqlConnection connection = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
            {
                connection.Open();
                // Both firm and code are trimmed, with null treated as empty; FIBSACCT comes back
                // alongside the code.
                return GetDataTable(connection, null, "ClientMaster", "SELECT OOWNCODE, FIBSACCT, FIRMNUMBER FROM ClientMaster WHERE FIRMNUMBER = @p0 AND OOWNCODE = @p1",
                    (vLDFirmNumber ?? string.Empty).Trim(), (vLDCode ?? string.Empty).Trim());
            }
        }

        /// <summary>
        /// Transfers the balance (opening and postings) of the user's year of every client marked for the transfer
        /// (CFINANCETRANSFER 'Y') whose LD code is an account of the LD firm: one DP journal
        /// voucher clears the clients' balances against the DP account, and one LD journal voucher
        /// carries them to the clients' LD accounts against the LD account. Both are dated today
        /// (the year's last day once it is over). The clients are listed in a file of the user's
        /// output folder (BOID, LD code, name, amount + debit, DP voucher, LD voucher); clients whose
        /// LD code LD does not know are listed there as not transferred. "99" and the file name.
        /// </summary>
        public string SaveFinancialTransfer(modFinancialTransferToLD vmodParam)
        {
            // Checked before any database work, so nothing is locked or written when LD is
            // unreachable by configuration.
            if (string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
                return "01The LD connection is not set.";
            // Every input is trimmed and null becomes empty, so blank input fails the lookups
            // below with a coded message.
            string series = (vmodParam.CSERIESCODE ?? string.Empty).Trim(), account = (vmodParam.CACCOUNTCODE ?? string.Empty).Trim();
            string ldFirm = (vmodParam.LDFIRMNUMBER ?? string.Empty).Trim(), ldSeries = (vmodParam.LDSERIESCODE ?? string.Empty).Trim();
            string ldAccount = (vmodParam.LDCACCOUNTCODE ?? string.Empty).Trim();
            try
            {
                // The lambda's string is the method's result. An early return leaves the LD
                // transaction uncommitted, and disposing it discards any LD writes.
                return InTransaction((connection, transaction) =>
                {
                    string tag;
                    int lastNo;
                    // Supplies the series tag and last number used for the DP voucher number; a
                    // non-null error string is passed back unchanged.
                    string error = dalImportDrCrNote.LockSeries(connection, transaction, CurModUser, series, out tag, out lastNo);
                    if (error != null)
                        return error;
                    DataTable dpAccount = GetDataTable(connection, transaction, "AccountMaster", "SELECT CBRANCHCODE FROM AccountMaster WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1",
                        CurModUser.FirmNumber, account);
                    // "03" when the DP contra account is missing; its branch code is used on the
                    // DP contra line.
                    if (dpAccount.Rows.Count == 0)
                        return string.Format("03Account {0} not found.", account);
                    // Picks marked clients with a non-blank LD code, with balances from
                    // dalFinancial.BalanceSql up to the year's end date. The outer WHERE drops
                    // zero balances, and ordering by BOID fixes both the line numbers and the CSV
                    // order.
                    DataTable clients = GetDataTable(connection, transaction, "ClientMaster", @"SELECT * FROM (SELECT C.CCLIENTBOID, C.CLDCLIENTCODE, C.CCLIENTNAME, C.CBRANCHCODE,
                        " + dalFinancial.BalanceSql("C.CCLIENTBOID", "Y.DENDDATE") + @" AS NBALANCE
                        FROM ClientMaster C JOIN FinancialYear Y ON Y.NFIRMNUMBER = C.NFIRMNUMBER AND Y.CFINANCIALYEAR = @p1
                        WHERE C.NFIRMNUMBER = @p0 AND C.CFINANCETRANSFER = 'Y' AND TRIM(COALESCE(C.CLDCLIENTCODE, '')) <> '') X WHERE NBALANCE <> 0
                        ORDER BY CCLIENTBOID", CurModUser.FirmNumber, CurModUser.FinancialYear);
                    // LEAST picks the current date during the year and the year's end date once
                    // the run is after it.
                    object today = Command(connection, transaction, "SELECT LEAST(CURRENT_DATE, DENDDATE) FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1",
                        new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear }).ExecuteScalar();
                    // ExecuteScalar gives null when the firm has no row for the financial year.
                    if (today == null)
                        return string.Format("02Financial year {0} not found.", CurModUser.FinancialYear);
                    DateTime date = (DateTime)today;

                    // LD writes go through a separate connection and transaction, committed only
                    // at the end of this block.
                    using (NpgsqlConnection ld = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
                    {
                        ld.Open();
                        using (NpgsqlTransaction ldTransaction = ld.BeginTransaction())
                        {
                            // FOR UPDATE holds the LD series row for this transaction, so a second
                            // transfer on the same series waits for the number. A missing row
                            // gives null and "04".
                            object ldLast = Command(ld, ldTransaction, "SELECT LASTSERIESNO FROM JVSeries WHERE FIRMNUMBER = @p0 AND SERIESCODE = @p1 FOR UPDATE",
                                new object[] { ldFirm, ldSeries }).ExecuteScalar();
                            if (ldLast == null)
                                return string.Format("04LD JV series {0} of firm {1} not found.", ldSeries, ldFirm);
                            // All LD codes of the firm are loaded once and used both to check the
                            // LD contra account and to choose which clients transfer.
                            HashSet<string> ldCodes = new HashSet<string>(GetDataTable(ld, ldTransaction, "ClientMaster", "SELECT OOWNCODE FROM ClientMaster WHERE FIRMNUMBER = @p0",
                                ldFirm).Rows.Cast<DataRow>().Select(dr => (string)dr["OOWNCODE"]));
                            if (!ldCodes.Contains(ldAccount))
                                return string.Format("05LD account {0} of firm {1} not found.", ldAccount, ldFirm);
                            // Only clients whose trimmed LD code exists in the LD firm are posted;
                            // the rest stay in clients and are reported as not transferred.
                            List<DataRow> transfer = clients.Rows.Cast<DataRow>().Where(dr => ldCodes.Contains(((string)dr["CLDCLIENTCODE"]).Trim())).ToList();
                            // "06" is returned even when clients had balances, if none of their LD
                            // codes matched.
                            if (transfer.Count == 0)
                                return "06No client balance to transfer.";

                            // Both voucher numbers are the last number plus one; for example, an
                            // LD LASTSERIESNO of 41 gives LD voucher 42, which is written back
                            // below.
                            string voucher = dalImportDrCrNote.VoucherNumber(tag, series, lastNo + 1);
                            int ldVoucher = Convert.ToInt32(ldLast) + 1;
                            // One narration is shared by every DP line and names the LD voucher.
                            string narration = string.Format("Financial transfer to LD firm {0} JV {1}/{2}", ldFirm, ldSeries, ldVoucher);
                            int lineNo = 0;
                            decimal total = 0;
                            // Each client gives one DP line and one LD line with the same line
                            // number. A balance of 250 goes in the DP call's second amount and the
                            // LD DEBIT column. A balance of -80 becomes 80 in the DP call's first
                            // amount and the LD CREDIT column.
                            foreach (DataRow dr in transfer)
                            {
                                decimal balance = (decimal)dr["NBALANCE"];
                                // The running total is the signed sum that the two contra lines
                                // balance.
                                total += balance;
                                lineNo++;
                                // The client's branch code may be null, since `as` does not throw.
                                dalImportDrCrNote.PostJournalLine(connection, transaction, CurModUser, series, voucher, lineNo, date, dr["CBRANCHCODE"] as string,
                                    (string)dr["CCLIENTBOID"], balance < 0 ? -balance : 0, balance > 0 ? balance : 0, narration);
                                // The LD line uses the trimmed LD code; its narration points back
                                // to the DP id, the BOID and the DP voucher.
                                Command(ld, ldTransaction, @"INSERT INTO JournalVoucher (FIRMNUMBER, SERIESCODE, VOUCHERNO, LINENO, VOUCHERDATE, OOWNCODE, DEBIT, CREDIT, NARRATION)
                                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", new object[] { ldFirm, ldSeries, ldVoucher, lineNo, date,
                                    ((string)dr["CLDCLIENTCODE"]).Trim(), balance > 0 ? balance : 0, balance < 0 ? -balance : 0,
                                    string.Format("DP {0} {1} JV {2}", CurModUser.DPID, dr["CCLIENTBOID"], voucher) }).ExecuteNonQuery();
                            }
                            // The contra line takes the next number after the last client line, in
                            // both vouchers.
                            lineNo++;
                            // The contra amount sits on the opposite side from the client lines.
                            // Clients of 250 and -80 give a total of 170 in the first amount, so
                            // both sides sum to 250.
                            dalImportDrCrNote.PostJournalLine(connection, transaction, CurModUser, series, voucher, lineNo, date, dpAccount.Rows[0]["CBRANCHCODE"] as string,
                                account, total > 0 ? total : 0, total < 0 ? -total : 0, narration);
                            // The LD contra mirrors this: 170 goes to CREDIT, balancing the debit
                            // of 250 against credits of 80 and 170.
                            Command(ld, ldTransaction, @"INSERT INTO JournalVoucher (FIRMNUMBER, SERIESCODE, VOUCHERNO, LINENO, VOUCHERDATE, OOWNCODE, DEBIT, CREDIT, NARRATION)
                                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", new object[] { ldFirm, ldSeries, ldVoucher, lineNo, date, ldAccount,
                                total < 0 ? -total : 0, total > 0 ? total : 0, string.Format("DP {0} JV {1}", CurModUser.DPID, voucher) }).ExecuteNonQuery();
                            // The DP series advances by exactly one voucher, whatever the number
                            // of lines.
                            dalImportDrCrNote.SaveSeries(connection, transaction, CurModUser, series, lastNo + 1);
                            // The LD counter is set to the voucher just used, in the same LD
                            // transaction as its lines.
                            Command(ld, ldTransaction, "UPDATE JVSeries SET LASTSERIESNO = @p2 WHERE FIRMNUMBER = @p0 AND SERIESCODE = @p1",
                                new object[] { ldFirm, ldSeries, ldVoucher }).ExecuteNonQuery();

                            // The CSV covers every client with a balance, transferred or not, with
                            // no header. Commas in names become spaces to keep six fields, and
                            // amounts use two decimals in invariant culture.
                            StringBuilder lines = new StringBuilder();
                            foreach (DataRow dr in clients.Rows)
                            {
                                // Contains compares row references, which works because transfer
                                // holds rows of this same table.
                                bool done = transfer.Contains(dr);
                                lines.Append(string.Join(",", dr["CCLIENTBOID"], ((string)dr["CLDCLIENTCODE"]).Trim(), Convert.ToString(dr["CCLIENTNAME"]).Replace(",", " "),
                                    ((decimal)dr["NBALANCE"]).ToString("0.00", CultureInfo.InvariantCulture),
                                    done ? voucher : "Not transferred: LD code not found", done ? string.Format("{0}/{1}", ldSeries, ldVoucher) : string.Empty))
                                    .Append(Environment.NewLine);
                            }
                            // Without a configured output folder, a Downloads folder under the
                            // application's base directory is used.
                            string folder = string.IsNullOrWhiteSpace(CurModUser.COUTPUTFOLDERPATH) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads") : CurModUser.COUTPUTFOLDERPATH;
                            // A timestamp to the millisecond keeps runs from overwriting each
                            // other's files.
                            string fileName = string.Format("FinancialTransferToLD{0:yyyyMMddHHmmssfff}.csv", DateTime.Now);
                            // CreateDirectory does nothing when the folder already exists.
                            Directory.CreateDirectory(folder);
                            // The file is written before the LD commit, so a write failure throws
                            // and leaves the LD voucher uncommitted.
                            File.WriteAllText(Path.Combine(folder, fileName), lines.ToString());
                            ldTransaction.Commit();
                            // Only the file name is returned, not the full path.
                            return "99" + fileName;
                        }
                    }
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23505" || ex.SqlState == "23502" || ex.SqlState == "22001")
            {
                // Duplicate-key, not-null and value-too-long errors become "07" with the server's
                // detail; other exceptions propagate.
                return string.Format("07Financial transfer not saved: {0}", ex.Detail ?? ex.MessageText);
            }
        }
    }
}
