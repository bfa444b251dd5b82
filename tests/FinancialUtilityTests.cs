/*
 * Tests the finance utilities against two PostgreSQL databases: the DP database, written through
 * TestDb and read through DP(), and the LD database, reached through LDConnectionString. The
 * utilities covered are year-end carry forward, transfer of client balances into LD, bulk
 * cash/bank and journal imports and deletes, and unmarking of transfer flags. Every test starts
 * from the constructor's reset, seeds its own masters and ledger rows, calls one business class,
 * and then checks both the returned text and the rows left in the tables. Many return strings
 * carry a two-character status in front: "99" for success (so "992 …" means code 99 and count 2),
 * and "01" to "06" for refusals.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using BusinessLogicLayer.MainReports;
using BusinessLogicLayer.Utility;
using BusinessLogicLayer.Utility.Addon;
using Model;
using Model.Helper;
using Model.MainReports;
using Model.Settings;
using Model.Transactions;
using Model.User;
using Model.Utility;
using Model.Utility.Addon;
using Npgsql;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every [Fact], so the constructor's reset runs before each
    /// test and no test sees rows, files or global settings left by another.
    /// </summary>
    public class FinancialUtilityTests
    {
        /// <summary>
        /// Each BOID is 16 characters. AddClient takes Substring(15), so a client's name is "Client
        /// " plus the final digit, e.g. "Client 1".
        /// </summary>
        private const string Client1 = "1000000000000001", Client2 = "1000000000000002", Client3 = "1000000000000003", Client4 = "1000000000000004";
        /// <summary>
        /// The same folder becomes the user's output folder in User(). Import calls therefore find
        /// files from WriteFile by bare name, and the transfer report named in
        /// saveFinancialDetails' reply can be read back from here.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "FinancialUtilityTests");
        private static readonly string LDConnectionString = ConfigurationManager.AppSettings["LDConnectionString"];

        /// <summary>
        /// CASCADE also empties tables that reference the listed ones. CompanyMaster is not
        /// truncated, so its insert uses ON CONFLICT DO NOTHING to stay repeatable. Only the
        /// 2026-2027 year is seeded; tests that need a following year insert it themselves.
        /// </summary>
        public FinancialUtilityTests()
        {
            TestDb.Exec(@"TRUNCATE Ledger, OpeningBalance, JournalVoucher, CashBankVoucher, CashBankVoucherDetail, VoucherSeries, AccountMaster, ClientMaster,
                FamilyMaster, BranchMaster, DataLockDates, FinancialYear CASCADE");
            TestDb.Exec("INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Sample DP') ON CONFLICT DO NOTHING");
            TestDb.Exec("INSERT INTO FinancialYear VALUES (1, '2026-2027', '2026-04-01', '2027-03-31')");
            TestDb.Exec("INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('PN', 'Pune')");
            TestDb.Exec("INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F1', 'Shah', 'HO')");
            // The LD side is reset here too; FirmMaster is left alone, which is why SetUpTransfer
            // inserts into it with ON CONFLICT DO NOTHING.
            LD("TRUNCATE ClientMaster, JVSeries, JournalVoucher");
            // Global.IsBranch is static state shared by every test, so it is set back to a known
            // value before each one.
            CYLEDOR.Global.IsBranch = "N";
            // The folder is deleted recursively and then recreated, so a file such as receipts.csv
            // written by one test is absent in the next; the "File receipts.csv not found." check
            // depends on this.
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// Starts from TestDb's user and points its output folder and LD connection at this test's
        /// folder and database, so the classes under test read and write where the asserts look.
        /// </summary>
        private static modUsers User()
        {
            modUsers user = TestDb.User();
            user.COUTPUTFOLDERPATH = Folder;
            user.CLDCONNECTIONSTRING = LDConnectionString;
            return user;
        }

        /// <summary>
        /// Opens a fresh connection for each call and runs the text without parameters, so only
        /// fixed SQL is passed here.
        /// </summary>
        private static void LD(string sql)
        {
            using (var connection = new NpgsqlConnection(LDConnectionString))
            {
                connection.Open();
                new NpgsqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row; the connection is disposed when the using
        /// block ends, after the value has been read.
        /// </summary>
        private static object Scalar(string connectionString, string sql)
        {
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                return new NpgsqlCommand(sql, connection).ExecuteScalar();
            }
        }

        /// <summary>
        /// Npgsql returns bigint as long and numeric as decimal, which is why the asserts compare
        /// COUNT results with 0L or 4L and SUM results with decimals such as 0m.
        /// </summary>
        private static object DP(string sql)
        {
            return Scalar(ConfigurationManager.AppSettings["ConnectionString"], sql);
        }

        private static void WriteFile(string name, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Folder, name), lines);
        }

        /// <summary>
        /// Every client belongs to firm 1 and family F1. The transfer flag is "Y" or "N", and only
        /// "Y" clients are picked up by the LD transfer and the unmark listing, as Client3 shows
        /// below.
        /// </summary>
        private static void AddClient(string boid, string ldCode, string transfer, string branch = "HO")
        {
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CLDCLIENTCODE, CFINANCETRANSFER) VALUES (1, @p0, @p1, @p2, 'F1', @p3, @p4)",
                boid, "Client " + boid.Substring(15), branch, ldCode, transfer);
        }

        /// <summary>
        /// The voucher number is 'OLD/' plus the current row count plus one, so successive inserts
        /// get OLD/1, OLD/2 and so on on an empty Ledger. Callers pass a zero on one side.
        /// </summary>
        private static void AddLedger(string account, string branch, DateTime date, decimal debit, decimal credit)
        {
            TestDb.Exec(@"INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, CBRANCHCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT)
                VALUES (1, @p0, @p1, @p2, 'OLD/' || (SELECT COUNT(*) + 1 FROM Ledger), @p3, @p4)", account, branch, date, debit, credit);
        }

        /// <summary>
        /// Worked figures for 2026-2027: BANK 1000 Dr opening + 500 = 1500 Dr; CAP 1000 Cr; Client1
        /// 180 Dr; Client2 200.25 Dr in PN. FEES earns 500 + 180 = 680 in HO and 200.25 in PN. The
        /// BANK 999 dated 2027-04-05 lies in the next year, which is why BANK shows 1500, not 2499.
        /// </summary>
        [Fact]
        public void ClientAndBalanceSheetBalancesCarryIntoTheNextYearAndIncomeClosesIntoTheChosenAccount()
        {
            TestDb.Exec("INSERT INTO FinancialYear VALUES (1, '2027-2028', '2027-04-01', '2028-03-31')");
            var accounts = new bllGeneralAccounts(User());
            accounts.ConfigurationGeneralAccounts("A", "BANK", "HDFC Bank", "BANK", "HO", "");
            accounts.ConfigurationGeneralAccounts("A", "FEES", "DP Fees", "INC", "HO", "");
            accounts.ConfigurationGeneralAccounts("A", "CAP", "Capital", "CAP", "HO", "");
            AddClient(Client1, "L1", "N");
            AddClient(Client2, "L2", "N", "PN");
            TestDb.Exec("INSERT INTO OpeningBalance (NFIRMNUMBER, CFINANCIALYEAR, CACCOUNTCODE, CBRANCHCODE, NOPENING, CDEBITCREDIT) VALUES (1, '2026-2027', 'BANK', 'HO', 1000, 'Debit'), (1, '2026-2027', 'CAP', 'HO', 1000, 'Credit')");
            AddLedger("BANK", "HO", new DateTime(2026, 5, 1), 500, 0);
            AddLedger("FEES", "HO", new DateTime(2026, 5, 1), 0, 500);
            AddLedger(Client1, "HO", new DateTime(2026, 6, 1), 180, 0);
            AddLedger("FEES", "HO", new DateTime(2026, 6, 1), 0, 180);
            AddLedger(Client2, "PN", new DateTime(2026, 6, 1), 200.25m, 0);
            AddLedger("FEES", "PN", new DateTime(2026, 6, 1), 0, 200.25m);
            AddLedger("BANK", "HO", new DateTime(2027, 4, 5), 999, 0);
            var export = new bllExportClosingBalToNewYear(User());

            var balances = TestDb.Unpack<List<modExportClosingBalToNewYear>>(export.getbllExportClosingDetails());
            // Rows come ordered by branch then account, and the income account FEES is absent. The
            // zero side prints as empty, hence the trailing space on debit rows and the double
            // space in "HO CAP  1000".
            Assert.Equal(new[] { "HO " + Client1 + " 180 ", "HO BANK 1500 ", "HO CAP  1000", "PN " + Client2 + " 200.25 " },
                balances.Select(b => string.Format("{0} {1} {2} {3}", b.CBRANCHCODE, b.CACCOUNTCODE, b.Debit, b.Credit)));
            // The name of a client row comes from ClientMaster, here "Client " plus the BOID's
            // last digit.
            Assert.Equal("Client 1", balances[0].CACCOUNTNAME);
            // The first list holds the AccountMaster accounts sorted by code, with client BOIDs
            // excluded. The second holds the years after 2026-2027, of which only 2027-2028
            // exists.
            var lists = TestDb.Unpack<ListContainer>(export.getAllAccountDetails("2026-2027"));
            Assert.Equal(new[] { "BANK", "CAP", "FEES" }, ((List<modExportClientDetails>)lists[0]).Select(a => a.CAccountCode));
            Assert.Equal(new[] { "2027-2028" }, (List<string>)lists[1]);

            // Five account/branch rows are carried: HO Client1, HO BANK, HO CAP (1000 + 680 =
            // 1680), PN Client2, and PN CAP (200.25). CAP is the closing account named in the
            // request.
            Assert.Equal("99Closing balances of 5 account(s) carried to 2027-2028.", export.saveClosingBal(new modExportClientDetails { CAccountCode = "CAP", CAccountName = "Capital" }));
            var next = User();
            next.FinancialYear = "2027-2028";
            // The trial balance of the new year's first day, with an empty branch, shows the
            // carried openings. CAP sums to 1680 + 200.25 = 1880.25 across both branches.
            var openings = (List<modTrialBalance>)((ListContainer)new bllTrialBalance(next).getTrialBalance(new DateTime(2027, 4, 1), new DateTime(2027, 4, 1), "", false, ReportSortOrder.Code, "Trial").Data)[0];
            // The fees (880.25) do not carry: they close into the capital, 680 in HO and 200.25 in Pune.
            Assert.Equal(new[] { Client1 + " 180 0", Client2 + " 200.25 0", "BANK 1500 0", "CAP 0 1880.25" },
                openings.Select(o => string.Format("{0} {1} {2}", o.CACCOUNTCODE, o.NOPDEBIT, o.NOPCREDIT)));
        }

        [Fact]
        public void CarryingForwardNeedsBalancesTheNextYearAndAKnownAccount()
        {
            var export = new bllExportClosingBalToNewYear(User());
            // With no ledger or opening rows the listing is refused rather than returning an empty
            // list.
            Assert.Equal("Record Not Found", TestDb.Refused(() => export.getbllExportClosingDetails()));
            // 2026-2027 is the only year seeded, so no following year is found and null comes
            // back.
            Assert.Null(export.getfinancialYear("2026-2027"));
            TestDb.Exec("INSERT INTO AccountMaster (CACCOUNTCODE, CACCOUNTNAME) VALUES ('CAP', 'Capital')");
            // CAP exists at this point, so the refusal is due to the missing following year (code
            // 01).
            Assert.StartsWith("01Financial year after 2026-2027 not found", export.saveClosingBal(new modExportClientDetails { CAccountCode = "CAP" }));
            TestDb.Exec("INSERT INTO FinancialYear VALUES (1, '2027-2028', '2027-04-01', '2028-03-31')");
            // With the next year present, an account code absent from AccountMaster gets code 02.
            Assert.Equal("02Account XYZ not found.", export.saveClosingBal(new modExportClientDetails { CAccountCode = "XYZ" }));
        }

        /// <summary>
        /// The JV series stands at 4, so its next voucher is 5; CB1 has a different tag and is not
        /// offered. The four clients give the transfer each case: Client1 and Client2 are flagged
        /// with LD codes; Client3 is not flagged; Client4 is flagged but its LD code L9 is missing
        /// from LD's ClientMaster. The LD series LJV stands at 10.
        /// </summary>
        private static void SetUpTransfer()
        {
            TestDb.Exec("INSERT INTO VoucherSeries (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CSERIESTAG, NLASTSERIESNO) VALUES (1, '2026-2027', 'JV', 'JV', 4), (1, '2026-2027', 'CB1', 'CB', 0)");
            TestDb.Exec("INSERT INTO AccountMaster (CACCOUNTCODE, CACCOUNTNAME, CBRANCHCODE) VALUES ('LDCTRL', 'LD control', 'HO')");
            AddClient(Client1, "L1", "Y");
            AddClient(Client2, "L2", "Y", "PN");
            AddClient(Client3, "L3", "N");
            AddClient(Client4, "L9", "Y");
            AddLedger(Client1, "HO", new DateTime(2026, 6, 30), 300, 0);
            AddLedger(Client2, "PN", new DateTime(2026, 6, 30), 0, 50);
            AddLedger(Client3, "HO", new DateTime(2026, 6, 30), 100, 0);
            AddLedger(Client4, "HO", new DateTime(2026, 6, 30), 70, 0);
            LD("INSERT INTO FirmMaster VALUES ('1') ON CONFLICT DO NOTHING");
            LD("INSERT INTO ClientMaster VALUES ('1', 'L1', 'Asha'), ('1', 'L2', 'Ravi'), ('1', 'L3', 'Mehta'), ('1', 'DPACC', 'DP charges')");
            LD("INSERT INTO JVSeries VALUES ('1', 'LJV', 10)");
        }

        [Fact]
        public void ClientBalancesAreTransferredIntoLDAndClearedInTheDP()
        {
            // Client2 in PN ends the year 25 + 50 = 75 Cr; this opening is saved through the
            // opening-balance screen rather than inserted directly.
            SetUpTransfer();
            // Client 2's year: 25 Cr opening and the 50 Cr posted.
            new Masters.bllOpeningBalance(User()).saveOpeningbal(new Model.Masters.modBranchwiseOpeningBalance { CBRANCHCODE = "PN" }, new List<Model.Masters.modBranchwiseOpeningBalance>
                { new Model.Masters.modBranchwiseOpeningBalance { CACCOUNTCODE = Client2, NOPENING = 25, CDEBITCREDIT = "Credit" } });
            var transfer = new bllFinancialTransferToLD(User());

            // The screen data offers the next numbers, not the stored ones: JV 4 + 1 = 5 and LJV
            // 10 + 1 = 11.
            var screen = TestDb.Unpack<ListContainer>(transfer.getJVDetails(LDConnectionString));
            var series = Assert.Single((List<modFinancialTransferToLD>)screen[0]);
            Assert.Equal(("JV", 5), (series.CSERIESCODE, series.NLASTSERIESNO));
            var ldSeries = Assert.Single((List<modFinancialTransferToLD>)screen[1]);
            Assert.Equal(("1", "LJV", 11), (ldSeries.LDFIRMNUMBER, ldSeries.LDSERIESCODE, ldSeries.LDLASTSERIESNO));
            Assert.Contains("1", ((List<FillAllComboBox>)screen[2]).Select(f => f.StringValueMember));
            var dpAccount = transfer.getAccountCode("LDCTRL");
            var ldAccount = transfer.getLDAccountCodeDetails("DPACC", "1");
            Assert.Equal(("LD control", "DP charges"), (dpAccount.CACCOUNTNAME, ldAccount.LDCACCOUNTNAME));

            var request = new modFinancialTransferToLD
            {
                CSERIESCODE = "JV", NLASTSERIESNO = 5, CACCOUNTCODE = dpAccount.CACCOUNTCODE, LDFIRMNUMBER = "1", LDSERIESCODE = "LJV", LDLASTSERIESNO = 11,
                LDCACCOUNTCODE = ldAccount.LDCACCOUNTCODE
            };
            // The reply is "99" followed by a report file name under Folder, which is why
            // Substring(2) is read back below.
            string saved = transfer.saveFinancialDetails(request);
            Assert.StartsWith("99FinancialTransferToLD", saved);
            // Report columns are BOID, LD code, name, signed balance (debit positive, credit
            // negative), DP voucher and LD voucher. Client3 is absent because it is not flagged,
            // and Client4 is listed with a reason and no vouchers. In these asserts a DP voucher
            // number is the series tag, the series code padded to six characters, then a six-digit
            // number.
            Assert.Equal(new[] { Client1 + ",L1,Client 1,300.00,JVJV    000005,LJV/11", Client2 + ",L2,Client 2,-75.00,JVJV    000005,LJV/11", Client4 + ",L9,Client 4,70.00,Not transferred: LD code not found," },
                File.ReadAllLines(Path.Combine(Folder, saved.Substring(2))));
            // The DP journal clears each client by reversing its balance and posts the net to
            // LDCTRL. Client1 is credited 300 and Client2 is debited 75, so LDCTRL is debited 300
            // − 75 = 225. Client4's 70 is left out because it was not transferred.
            Assert.Equal("1000000000000001 0.00 300.00|1000000000000002 75.00 0.00|LDCTRL 225.00 0.00", DP(@"SELECT STRING_AGG(CACCOUNTCODE || ' ' || NJOURNALDEBIT || ' ' || NJOURNALCREDIT, '|' ORDER BY NLINENO)
                FROM JournalVoucher WHERE CJOURNALVOUCHER = 'JVJV    000005'"));
            Assert.Equal(0m, DP("SELECT SUM(NLEDGERDEBITAMT - NLEDGERCREDITAMT) FROM Ledger WHERE CACCOUNTCODE = '" + Client1 + "'"));
            // The LD voucher mirrors the DP one under the LD client codes, with the net 225
            // credited to DPACC.
            Assert.Equal("L1 300.00 0.00|L2 0.00 75.00|DPACC 0.00 225.00", Scalar(LDConnectionString, "SELECT STRING_AGG(OOWNCODE || ' ' || DEBIT || ' ' || CREDIT, '|' ORDER BY LINENO) FROM JournalVoucher WHERE VOUCHERNO = 11"));
            // The stored last numbers now equal the offered ones, so both series advanced by
            // exactly one voucher.
            Assert.Equal((5, 11), ((int)DP("SELECT NLASTSERIESNO FROM VoucherSeries WHERE CSERIESCODE = 'JV'"), (int)Scalar(LDConnectionString, "SELECT LASTSERIESNO FROM JVSeries")));

            // The cleared balances are not transferred twice.
            Assert.Equal("06No client balance to transfer.", transfer.saveFinancialDetails(request));
        }

        [Fact]
        public void TheTransferNeedsItsSeriesAndAccountsOnBothSides()
        {
            var transfer = new bllFinancialTransferToLD(User());
            // Before SetUpTransfer there is no JV series, and the screen data is refused.
            Assert.Equal("NSDL JV Series Details Does Not Exist.", TestDb.Refused(() => transfer.getJVDetails(LDConnectionString)));
            SetUpTransfer();
            Assert.Equal("Account Details Not Found.", TestDb.Refused(() => transfer.getAccountCode("NONE")));
            // DPACC exists only under firm 1 in LD, so asking for firm 2 is refused.
            Assert.Equal("LD Account details not found.", TestDb.Refused(() => transfer.getLDAccountCodeDetails("DPACC", "2")));
            var request = new modFinancialTransferToLD { CSERIESCODE = "JV", CACCOUNTCODE = "LDCTRL", LDFIRMNUMBER = "1", LDSERIESCODE = "XX", LDCACCOUNTCODE = "DPACC" };
            Assert.Equal("04LD JV series XX of firm 1 not found.", transfer.saveFinancialDetails(request));
            request.LDSERIESCODE = "LJV";
            request.LDCACCOUNTCODE = "NONE";
            Assert.Equal("05LD account NONE of firm 1 not found.", transfer.saveFinancialDetails(request));
            // The failed saves (codes 04 and 05) leave the JV series at 4, so no voucher number
            // was used.
            Assert.Equal(4, (int)DP("SELECT NLASTSERIESNO FROM VoucherSeries WHERE CSERIESCODE = 'JV'"));
        }

        /// <summary>
        /// CB1 is tied to branch HO and bank account HDFC and starts at 0, so imports number from
        /// 000001.
        /// </summary>
        private static void SetUpCashBank()
        {
            var accounts = new bllGeneralAccounts(User());
            accounts.ConfigurationGeneralAccounts("A", "HDFC", "HDFC Bank", "BANK", "HO", "");
            accounts.ConfigurationGeneralAccounts("A", "RENT", "Rent", "EXP", "HO", "");
            TestDb.Exec("INSERT INTO VoucherSeries (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CSERIESTAG, NLASTSERIESNO, CBRANCHCODE, CBANKCODE) VALUES (1, '2026-2027', 'CB1', 'CB', 0, 'HO', 'HDFC')");
            AddClient(Client1, "L1", "Y");
        }

        [Fact]
        public void CashBankVouchersAreImportedFromAFileAndDeletedInBulk()
        {
            SetUpCashBank();
            // Receipt lines are date, account, amount, cheque, narration, and a comma inside the
            // narration stays part of it ("May bills, cheque"). Payment lines start with a branch,
            // here PN.
            WriteFile("receipts.csv", "05/05/2026," + Client1 + ",1500.50,123456,May bills, cheque", "06/05/2026,RENT,200,,Refund");
            WriteFile("payments.csv", "PN,07/05/2026,RENT,300,777,Rent");
            var import = new bllBulkCashBankImport(User());

            // "R" and "Payment" are both accepted as entry types; vouchers continue the CB1
            // numbering across files.
            Assert.Equal("992 receipt voucher(s) imported: CBCB1   000001 to CBCB1   000002.", import.setBulkCashBankImport("receipts.csv", "CB1", 1, "R"));
            Assert.Equal("991 payment voucher(s) imported: CBCB1   000003 to CBCB1   000003.", import.setBulkCashBankImport("payments.csv", "CB1", 2, "Payment"));
            // Receipts are stored as D and payments as C. The payment keeps the branch from its
            // file line.
            Assert.Equal("CBCB1   000001 D 1500.50 HO|CBCB1   000002 D 200.00 HO|CBCB1   000003 C 300.00 PN", DP("SELECT STRING_AGG(CVOUCHERNUMBER || ' ' || CDEBITCREDIT || ' ' || NVOUCHERAMOUNT || ' ' || CBRANCHCODE, '|' ORDER BY CVOUCHERNUMBER) FROM CashBankVoucher"));
            Assert.Equal("May bills, cheque", DP("SELECT CENTRYDESCRIPTION FROM CashBankVoucherDetail WHERE CVOUCHERNUMBER = 'CBCB1   000001'"));
            Assert.Equal(-1500.50m, DP("SELECT SUM(NAMOUNT) FROM Ledger WHERE CACCOUNTCODE = '" + Client1 + "'"));
            // HDFC nets 1500.50 + 200 − 300 = 1400.50, while Client1 is credited its receipt of
            // 1500.50.
            Assert.Equal(1400.50m, DP("SELECT SUM(NLEDGERDEBITAMT - NLEDGERCREDITAMT) FROM Ledger WHERE CACCOUNTCODE = 'HDFC'"));

            var delete = new bllBulkCashBankEntriesDelete(User());
            // The range 6 to 31 May takes vouchers 000002 and 000003, leaving 000001 of 5 May with
            // its ledger and detail rows.
            Assert.Equal("992 cash/bank voucher(s) deleted.", delete.DeleteCashBankEntries(new modBulkCashBankEntriesDelete { CSERIESCODE = "CB1", FromDate = new DateTime(2026, 5, 6), ToDate = new DateTime(2026, 5, 31) }));
            Assert.Equal("CBCB1   000001", DP("SELECT STRING_AGG(DISTINCT CLEDGERVOUCHERNUMBER, '|') FROM Ledger"));
            Assert.Equal(0L, DP("SELECT COUNT(*) FROM CashBankVoucherDetail WHERE CVOUCHERNUMBER <> 'CBCB1   000001'"));
        }

        [Fact]
        public void ACashBankImportIsAllOrNothingAndLockedOrReconciledVouchersStay()
        {
            SetUpCashBank();
            var import = new bllBulkCashBankImport(User());
            // The entry type is checked before the file is looked for.
            Assert.Equal("Entry type must be R (receipt) or P (payment).", TestDb.Refused(() => import.setBulkCashBankImport("receipts.csv", "CB1", 1, "X")));
            Assert.Equal("File receipts.csv not found.", TestDb.Refused(() => import.setBulkCashBankImport("receipts.csv", "CB1", 1, "R")));
            WriteFile("receipts.csv", "05/05/2026,RENT,100,,Refund", "06/05/2026,NOBODY,200,,Refund");
            Assert.Equal("Line 2: account NOBODY not found.", TestDb.Refused(() => import.setBulkCashBankImport("receipts.csv", "CB1", 1, "R")));
            Assert.Equal(0L, DP("SELECT COUNT(*) FROM CashBankVoucher"));
            TestDb.Exec("INSERT INTO DataLockDates (NFIRMNUMBER, DCBRECDATE) VALUES (1, '2026-05-05')");
            // The lock date is inclusive: a line dated 05/05/2026 is refused when the cash/bank
            // lock is 2026-05-05.
            Assert.Equal("Line 1: entries up to 05/05/2026 are locked.", TestDb.Refused(() => import.setBulkCashBankImport("receipts.csv", "CB1", 1, "R")));

            WriteFile("receipts.csv", "10/05/2026,RENT,100,,Refund");
            import.setBulkCashBankImport("receipts.csv", "CB1", 1, "R");
            TestDb.Exec("UPDATE CashBankVoucher SET NBANKRECO = 20260512");
            var delete = new bllBulkCashBankEntriesDelete(User());
            var request = new modBulkCashBankEntriesDelete { CSERIESCODE = "CB1", FromDate = new DateTime(2026, 5, 1), ToDate = new DateTime(2026, 5, 31) };
            // A voucher with a non-zero NBANKRECO blocks the delete; the lock at 5 May does not
            // yet cover the 10 May voucher.
            Assert.Equal("1 voucher(s) are reconciled with the bank statement: unreconcile them first.", TestDb.Refused(() => delete.DeleteCashBankEntries(request)));
            TestDb.Exec("UPDATE CashBankVoucher SET NBANKRECO = 0; UPDATE DataLockDates SET DCBRECDATE = '2026-05-10'");
            // With the lock moved to 10 May, the voucher dated 10/05/2026 falls inside it.
            Assert.Equal("Cash/bank entries of the period are locked.", TestDb.Refused(() => delete.DeleteCashBankEntries(request)));
            request.FromDate = request.ToDate = new DateTime(2026, 6, 1);
            Assert.Equal("No cash/bank vouchers of series CB1 from 01/06/2026 to 01/06/2026.", TestDb.Refused(() => delete.DeleteCashBankEntries(request)));
        }

        private static void SetUpJournal()
        {
            // FEES is the counter account for notes, and JV belongs to HO and starts at 0.
            TestDb.Exec("INSERT INTO AccountMaster (CACCOUNTCODE, CACCOUNTNAME, CBRANCHCODE) VALUES ('FEES', 'DP Fees', 'HO')");
            TestDb.Exec("INSERT INTO VoucherSeries (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CSERIESTAG, NLASTSERIESNO, CBRANCHCODE) VALUES (1, '2026-2027', 'JV', 'JV', 0, 'HO')");
            AddClient(Client1, "L1", "Y");
        }

        [Fact]
        public void NotesAndJournalLinesAreImportedAsVouchersAndDeletedInBulk()
        {
            SetUpJournal();
            var import = new bllImportDrCrNote(User());
            // getCBSeries filters by tag, so "JV" returns the JV series alone.
            Assert.Equal("JV", Assert.Single(TestDb.Unpack<List<modPaymentVoucherSeries>>(import.getCBSeries("JV"))).CSERIESCODE);

            // Note lines are date, account, D or C, amount, narration. Each note becomes one
            // voucher against the counter account in the request: D debits the client 118 and
            // credits FEES.
            WriteFile("notes.csv", "10/05/2026," + Client1 + ",D,118,Annual maintenance", "11/05/2026," + Client1 + ",C,18,Waiver, GST");
            Assert.Equal("2 debit/credit note(s) imported: JVJV    000001 to JVJV    000002.",
                import.setImportDrCrNote(new ImportDrCrNoteParam { CFILENAME = "notes.csv", CSERIESCODE = "JV", CACCOUNTCODE = "FEES", BranchCode = "HO" }));
            Assert.Equal(Client1 + " 118.00 0.00|FEES 0.00 118.00", DP("SELECT STRING_AGG(CACCOUNTCODE || ' ' || NLEDGERDEBITAMT || ' ' || NLEDGERCREDITAMT, '|' ORDER BY NENTRYCODE) FROM Ledger WHERE CLEDGERVOUCHERNUMBER = 'JVJV    000001'"));

            // Bulk lines are branch, date, account, debit, credit, narration, reference. Lines
            // sharing the last column form one voucher, so R1 and R2 become vouchers 3 and 4.
            WriteFile("bulk.csv", "HO,12/05/2026," + Client1 + ",50,,Charges, May,R1", "HO,12/05/2026,FEES,,50,Charges,R1", "HO,13/05/2026,FEES,20,,Reversal,R2", "HO,13/05/2026," + Client1 + ",,20,Reversal,R2");
            string error;
            var lines = TestDb.Unpack<List<modImportDrCrNote>>(import.setBulkJVImport(new ImportDrCrNoteParam { CFILENAME = "bulk.csv", CSERIESCODE = "JV", ReportFileName = "JV01" }, out error));
            Assert.Equal("992 journal voucher(s) imported.", error);
            Assert.Equal(new[] { "JVJV    000003", "JVJV    000003", "JVJV    000004", "JVJV    000004" }, lines.Select(l => l.CVOUCHERNUMBER));
            // The comma inside the narration comes back as a space, giving "Charges  May"; the
            // debit is a double.
            Assert.Equal(("12/05/2026", 50.0, "Charges  May"), (lines[0].DDATE, lines[0].NDEBITAMOUNT, lines[0].CNARRATION));
            // Client1 nets 118 − 18 from the notes, plus 50 − 20 from the bulk file: 100 + 30 =
            // 130.
            Assert.Equal(130m, DP("SELECT SUM(NAMOUNT) FROM Ledger WHERE CACCOUNTCODE = '" + Client1 + "'"));

            // This reply carries no status prefix. The range from 12 May removes vouchers 3 and 4
            // only, so Client1 returns to 100.
            Assert.Equal("2 journal voucher(s) deleted.", import.setBulkJVDelete(new ImportDrCrNoteParam { CSERIESCODE = "JV", FromDate = new DateTime(2026, 5, 12), ToDate = new DateTime(2026, 5, 31) }));
            Assert.Equal(100m, DP("SELECT SUM(NAMOUNT) FROM Ledger WHERE CACCOUNTCODE = '" + Client1 + "'"));
            // The two notes remain at two lines each, giving four rows.
            Assert.Equal(4L, DP("SELECT COUNT(*) FROM JournalVoucher"));
        }

        [Fact]
        public void JournalImportsRefuseBadOrUnbalancedFilesAndLockedVouchersStay()
        {
            SetUpJournal();
            var import = new bllImportDrCrNote(User());
            WriteFile("notes.csv", "10/05/2026," + Client1 + ",X,118,Annual maintenance");
            // An unknown series is refused before the file's bad D/C column is reached.
            Assert.Equal("Voucher series XX not found.", TestDb.Refused(() => import.setImportDrCrNote(new ImportDrCrNoteParam { CFILENAME = "notes.csv", CSERIESCODE = "XX", CACCOUNTCODE = "FEES" })));
            Assert.Equal("Line 1: expected date,account,D or C,amount,narration.",
                TestDb.Refused(() => import.setImportDrCrNote(new ImportDrCrNoteParam { CFILENAME = "notes.csv", CSERIESCODE = "JV", CACCOUNTCODE = "FEES" })));

            string error;
            var param = new ImportDrCrNoteParam { CFILENAME = "bulk.csv", CSERIESCODE = "JV", ReportFileName = "JV01" };
            WriteFile("bulk.csv", "HO,12/05/2026,FEES,50,,Charges,R1", "HO,12/05/2026," + Client1 + ",,50,Charges,R1");
            import.setBulkJVImport(param, out error);
            // An unbalanced file posts nothing, and the previous result file is not read back as its result.
            WriteFile("bulk.csv", "HO,14/05/2026,FEES,50,,Charges,R1", "HO,14/05/2026," + Client1 + ",,40,Charges,R1");
            // Debits of 50 against credits of 40 are refused, and only the first file's voucher
            // stays, as counted next.
            Assert.Equal("Error While downloading File.", TestDb.Refused(() => import.setBulkJVImport(param, out error)));
            Assert.Equal(1L, DP("SELECT COUNT(DISTINCT CJOURNALVOUCHER) FROM JournalVoucher"));

            TestDb.Exec("INSERT INTO DataLockDates (NFIRMNUMBER, DJVDATE) VALUES (1, '2026-05-12')");
            var delete = new ImportDrCrNoteParam { CSERIESCODE = "JV", FromDate = new DateTime(2026, 5, 1), ToDate = new DateTime(2026, 5, 31) };
            // The lock on 12 May covers voucher 000001 dated 12/05 inside the requested range.
            Assert.Equal("Journal vouchers up to 12/05/2026 are locked.", TestDb.Refused(() => import.setBulkJVDelete(delete)));
            delete.FromDate = new DateTime(2026, 6, 1);
            delete.ToDate = new DateTime(2026, 6, 30);
            Assert.Equal("No journal vouchers of series JV from 01/06/2026 to 30/06/2026.", TestDb.Refused(() => import.setBulkJVDelete(delete)));
        }

        [Fact]
        public void MarkedClientsAreListedByBranchAndUnmarked()
        {
            AddClient(Client1, "L1", "Y");
            AddClient(Client2, "L2", "Y", "PN");
            AddClient(Client3, "L3", "N");
            var unmark = new bllUnmarkFinTransferFlag(User());

            // Only flagged clients of the branch are listed, so HO gives Client1 and not the
            // unflagged Client3. Branch and family names are joined in, and NTRANSFER is 1.
            var marked = Assert.Single(TestDb.Unpack<List<modUnmarkFinTransferFlag>>(unmark.getUnmarkFinTransferFlag(new UnmarkFinTransferFlagParam { CBRANCHCODE = "HO" })));
            Assert.Equal((Client1, "L1", "Head Office", "Shah", 1), (marked.CCLIENTBOID, marked.CLDCLIENTCODE, marked.CBRANCHNAME, marked.CFAMILYNAME, marked.NTRANSFER));
            Assert.Equal("99Financial transfer flag removed from 1 client(s).", unmark.setUnmarkFinTransferFlag(new UnmarkFinTransferFlagParam { UnmarkList = new List<modUnmarkFinTransferFlag> { marked } }));

            // After unmarking, a listing with no branch returns only Client2 from PN.
            Assert.Equal(Client2, Assert.Single(unmark.getUnmarkFinTransferFlagList(new UnmarkFinTransferFlagParam())).CCLIENTBOID);
            Assert.Equal("Financial Transfer Flag Details Does Not Exist.", TestDb.Refused(() => unmark.getUnmarkFinTransferFlagList(new UnmarkFinTransferFlagParam { CBRANCHCODE = "HO" })));
            // A client that is already unmarked gets code 02; an empty selection gets 01.
            Assert.StartsWith("02", unmark.setUnmarkFinTransferFlag(new UnmarkFinTransferFlagParam { UnmarkList = new List<modUnmarkFinTransferFlag> { marked } }));
            Assert.Equal("01No client selected.", unmark.setUnmarkFinTransferFlag(new UnmarkFinTransferFlagParam()));
        }
    }
}
