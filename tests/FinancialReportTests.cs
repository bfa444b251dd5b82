/*
 * Checks the accounting reports against one fixed set of books that the constructor rebuilds
 * before each test. It truncates the ledger, voucher, master and holding tables and then calls
 * Save. Because every report reads the same seeded vouchers, each expected figure can be traced by
 * hand from Save's summary. For example, the bank's balance on entering May is 10000 − 1500.50 =
 * 8499.50. Each test also checks that a filter matching nothing is refused with that report's own
 * message through TestDb.Refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessLogicLayer.MainReports;
using BusinessLogicLayer.MainReports.Masters;
using BusinessLogicLayer.MainReports.VoucherPrinting;
using BusinessLogicLayer.MISReports;
using Model;
using Model.Masters;
using Model.MainReports;
using Model.MainReports.VoucherPrinting;
using Model.MISReports;
using Model.Settings;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test sees exactly the books Save writes.
    /// </summary>
    public class FinancialReportTests
    {
        /// <summary>
        /// The two client BO IDs also serve as their ledger account codes, which is why they show
        /// up next to general account codes in the reports.
        /// </summary>
        private const string Asha = "1203320000000011", Ravi = "1203320000000022", Alpha = "INE000A01011";
        /// <summary>
        /// April1 is the start of the later financial year. May1 and May31 mark the one-month
        /// period that several tests use to check opening balances being carried forward.
        /// </summary>
        private static readonly DateTime April1 = new DateTime(2026, 4, 1), May1 = new DateTime(2026, 5, 1), May31 = new DateTime(2026, 5, 31);

        public FinancialReportTests()
        {
            TestDb.Exec(@"TRUNCATE Ledger, OpeningBalance, CashBankVoucher, CashBankVoucherDetail, JournalVoucher, VoucherSeries, DebitorsAgeing, Holding,
                ClosingRateMaster, ClientMaster, AccountMaster, FamilyMaster, BranchMaster CASCADE");
            // This global flag is static, so it is set on every construction rather than left to
            // an earlier test.
            CYLEDOR.Global.IsBranch = "N";
            Save();
        }

        /// <summary>
        /// Year 2026-2027 opens with capital 10000 (credit) in the HDFC bank (debit); the year before
        /// opened with 8000 and earned 100 of fees. In April rent of 1500.50 is paid from the bank
        /// (BP/1) and Asha is billed 500 (JV/1); in May she pays 200 by an SBI cheque (BR/1) and
        /// Ravi of Pune, frozen, is billed 300.75 (JV/2). Asha holds 100 Alpha worth 11 each. The
        /// accounts are saved through their screen under the shipped groups.
        /// </summary>
        private static void Save()
        {
            // The family is linked to branch HO. Only the first client joins it, which is why the
            // family-wise ageing also has an empty-code group.
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('PN', 'Pune');
                INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F1', 'Shah', 'HO')");
            // The four general accounts are saved through the accounts screen logic under group
            // codes CAP, BANK, EXP and INC. The group trial balance, balance sheet and profit and
            // loss group by these codes.
            var accounts = new bllGeneralAccounts(TestDb.User());
            accounts.ConfigurationGeneralAccounts("A", "CAPITAL", "Capital Account", "CAP", "HO", "");
            accounts.ConfigurationGeneralAccounts("A", "HDFC", "HDFC Bank", "BANK", "HO", "");
            accounts.ConfigurationGeneralAccounts("A", "RENT", "Office Rent", "EXP", "HO", "");
            accounts.ConfigurationGeneralAccounts("A", "FEES", "DP Fees", "INC", "HO", "");
            // Both clients are in group DEB. The first has a mobile number, a POA flag of "Y" and
            // the family. The second is in branch PN with no family and a freeze flag of "Y".
            // Every ledger voucher is posted as a balanced debit and credit pair, which keeps
            // total debits equal to total credits. The previous-year fees of 100 only touch the
            // earlier year's figures.
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CGROUPCODE, CCLIENTMOBILENO, CPOAFLAG, CFREEZEACCOUNT) VALUES
                    (1, @p0, 'Asha Shah', 'HO', 'F1', 'DEB', '9876543210', 'Y', 'N'), (1, @p1, 'Ravi Rao', 'PN', NULL, 'DEB', NULL, 'N', 'Y');
                INSERT INTO OpeningBalance (NFIRMNUMBER, CFINANCIALYEAR, CACCOUNTCODE, CBRANCHCODE, NOPENING, CDEBITCREDIT) VALUES
                    (1, '2026-2027', 'CAPITAL', 'HO', 10000, 'Credit'), (1, '2026-2027', 'HDFC', 'HO', 10000, 'Debit'),
                    (1, '2025-2026', 'CAPITAL', 'HO', 8000, 'Credit'), (1, '2025-2026', 'HDFC', 'HO', 8000, 'Debit');
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, CBRANCHCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NENTRYCODE, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                    (1, 'HDFC', 'HO', '2025-04-20', 'BR/9', 1, 100, 0), (1, 'FEES', 'HO', '2025-04-20', 'BR/9', 2, 0, 100),
                    (1, 'RENT', 'HO', '2026-04-10', 'BP/1', 1, 1500.50, 0), (1, 'HDFC', 'HO', '2026-04-10', 'BP/1', 2, 0, 1500.50),
                    (1, @p0, 'HO', '2026-04-15', 'JV/1', 1, 500, 0), (1, 'FEES', 'HO', '2026-04-15', 'JV/1', 2, 0, 500),
                    (1, 'HDFC', 'HO', '2026-05-05', 'BR/1', 1, 200, 0), (1, @p0, 'HO', '2026-05-05', 'BR/1', 2, 0, 200),
                    (1, @p1, 'PN', '2026-05-20', 'JV/2', 1, 300.75, 0), (1, 'FEES', 'PN', '2026-05-20', 'JV/2', 2, 0, 300.75);
                INSERT INTO CashBankVoucher (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CVOUCHERNUMBER, DCASHBANKDATE, CACCOUNTCODE, CBRANCHCODE, NVOUCHERAMOUNT,
                    CCHEQUENUMBER, CDEBITCREDIT, CLASTMODIFIEDBY, CIPADDRESS) VALUES
                    (1, '2026-2027', 'BP', 'BP/1', '2026-04-10', 'HDFC', 'HO', 1500.50, 'C001', 'C', 'tester', '10.0.0.1'),
                    (1, '2026-2027', 'BR', 'BR/1', '2026-05-05', 'HDFC', 'HO', 200, NULL, 'D', 'tester', '10.0.0.1');
                INSERT INTO CashBankVoucherDetail (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CVOUCHERNUMBER, NLINENO, CACCOUNTCODE, NDEBITAMOUNT, NCREDITAMOUNT,
                    CDEBITCREDIT, CRECEIPTCHEQUENO, CBANKNAME, CENTRYDESCRIPTION) VALUES
                    (1, '2026-2027', 'BP', 'BP/1', 1, 'RENT', 1500.50, 0, 'D', NULL, NULL, 'April rent'),
                    (1, '2026-2027', 'BR', 'BR/1', 1, @p0, 0, 200, 'C', '456789', 'SBI', 'Cheque received');
                INSERT INTO JournalVoucher (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CJOURNALVOUCHER, NLINENO, DJOURNALDATE, CBRANCHCODE, CACCOUNTCODE,
                    CJOURNALDEBITCREDIT, NJOURNALDEBIT, NJOURNALCREDIT, CJOURNALDESCRIPTION, CMAKER, CIPADDRESS) VALUES
                    (1, '2026-2027', 'JV', 'JV/1', 1, '2026-04-15', 'HO', @p0, 'D', 500, 0, 'April bill', 'tester', '10.0.0.1'),
                    (1, '2026-2027', 'JV', 'JV/1', 2, '2026-04-15', 'HO', 'FEES', 'C', 0, 500, 'April bill', 'tester', '10.0.0.1'),
                    (1, '2026-2027', 'JV', 'JV/2', 1, '2026-05-20', 'PN', @p1, 'D', 300.75, 0, 'May bill', 'tester', '10.0.0.2'),
                    (1, '2026-2027', 'JV', 'JV/2', 2, '2026-05-20', 'PN', 'FEES', 'C', 0, 300.75, 'May bill', 'tester', '10.0.0.2');
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p2, 11, '2026-05-31', 100);
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p2, '2026-05-29', 11)",
                Asha, Ravi, Alpha);
        }

        [Fact]
        public void TrialBalanceRollsTheOpeningToTheStartDateAndSumsGroupsOrBranches()
        {
            var report = new bllTrialBalance(TestDb.User());

            // With code order, the numeric client codes sort before the general account codes.
            var lines = (List<modTrialBalance>)((ListContainer)report.getTrialBalance(May1, May31, "", false, ReportSortOrder.Code, "Trial").Data)[0];
            Assert.Equal(new[] { Asha, Ravi, "CAPITAL", "FEES", "HDFC", "RENT" }, lines.Select(l => l.CACCOUNTCODE));
            var bank = lines.Single(l => l.CACCOUNTCODE == "HDFC");
            // The bank opening for May is 10000 − 1500.50 = 8499.50 debit. May receipts are 200,
            // giving a closing of 8499.50 + 200 = 8699.50.
            Assert.Equal(new[] { 8499.50, 0, 200, 0, 8699.50, 0 }, new[] { bank.NOPDEBIT, bank.NOPCREDIT, bank.NCURDRAMT, bank.NCURCRAMT, bank.NCLDEBIT, bank.NCLCREDIT });
            // The first client closes at 500 billed − 200 received = 300 debit.
            Assert.Equal(300, lines.Single(l => l.CACCOUNTCODE == Asha).NCLDEBIT);
            // The seeded pairs keep the totals equal; the comparison is to two decimal places.
            Assert.Equal(lines.Sum(l => l.NCLDEBIT), lines.Sum(l => l.NCLCREDIT), 2);
            Assert.Equal("Asha Shah", ((List<modTrialBalance>)((ListContainer)report.getTrialBalance(May1, May31, "", false, ReportSortOrder.Name, "Trial").Data)[0])[0].CACCOUNTNAME);

            // With the group flag set, accounts are summed under their group code. DEB is 300 +
            // 300.75 = 600.75.
            var groups = (List<modTrialBalance>)((ListContainer)report.getTrialBalance(April1, May31, "", true, ReportSortOrder.Code, "Trial").Data)[0];
            Assert.Equal(new[] { "BANK", "CAP", "DEB", "EXP", "INC" }, groups.Select(g => g.CACCOUNTCODE));
            Assert.Equal(600.75, groups.Single(g => g.CACCOUNTCODE == "DEB").NCLDEBIT);

            // The report variant returns a DataTable named tblTrialBalance. Branch PN holds only
            // the JV/2 pair, so only the second client and FEES appear.
            var pune = report.getTrialBalance4Report(April1, May31, "PN", false, "Trial");
            Assert.Equal("tblTrialBalance", pune.TableName);
            Assert.Equal(new[] { Ravi, "FEES" }, pune.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["CACCOUNTCODE"]));
            // An unknown branch code yields no lines and is refused.
            Assert.Equal("Trial Balance Details Does Not Exist.", TestDb.Refused(() => report.getTrialBalance(April1, May31, "XX", false, ReportSortOrder.Code, "Trial")));
        }

        [Fact]
        public void CashBankRegisterRunsTheBalanceOnFromTheOpening()
        {
            var report = new bllCashBankRegister(TestDb.User());

            // Starting from the April opening of 10000, BP/1 pays 1500.50 and leaves 8499.50. BR/1
            // then receives 200 and leaves 8699.50.
            var lines = TestDb.Unpack<List<modCashBankRegister>>(report.getCashBankRegister(
                new modCashBankRegisterParam { CACCOUNTCODE = "HDFC", CACCOUNTNAME = "HDFC Bank", FromDate = April1, ToDate = May31 }));
            Assert.Equal(new[] { "BP/1", "BR/1" }, lines.Select(l => l.CVOUCHERNUMBER));
            // The receipt column is null on the payment line rather than zero.
            Assert.Equal(new double?[] { 10000, null, 1500.50, 8499.50 }, new double?[] { lines[0].NOPENINGBALANCE, lines[0].CRECEIPTS, lines[0].PAYMENTS, lines[0].NBALANCE });
            // The receipt line takes its cheque number and counterparty name from the voucher
            // detail and ClientMaster.
            Assert.Equal(new object[] { "HDFC", "456789", "Asha Shah", 200.0, 8699.50 }, new object[] { lines[1].CBCODE, lines[1].CHEQUENUMBER, lines[1].CACCOUNTNAME, lines[1].CRECEIPTS, lines[1].NBALANCE });

            // A May start rolls the April payment into the opening, so one line remains with
            // opening 8499.50.
            var may = Assert.Single(TestDb.Unpack<List<modCashBankRegister>>(report.getCashBankRegister(
                new modCashBankRegisterParam { CACCOUNTCODE = "HDFC", CACCOUNTNAME = "HDFC Bank", FromDate = May1, ToDate = May31, ReportType = ReportType.Columnwise })));
            Assert.Equal(8499.50, may.NOPENINGBALANCE);
            // RENT has no cash-bank voucher of its own and is refused.
            Assert.Equal("Record Not Found", TestDb.Refused(() => report.getCashBankRegister(new modCashBankRegisterParam { CACCOUNTCODE = "RENT", FromDate = April1, ToDate = May31 })));
        }

        [Fact]
        public void TrialBalanceZoomListsTheClientsAndTheLedgerOfTheFirst()
        {
            var report = new bllTrialBalance(TestDb.User());

            var zoom = (ListContainer)report.getTrialBalanceZoom(new FinanceReportParam { FromDate = April1, ToDate = May31, FinancialYear = "2026-2027" }).Data;

            // The zoom lists both clients, and the first client's family name comes from
            // FamilyMaster.
            Assert.Equal(new[] { Asha, Ravi }, ((List<modReportClients>)zoom[0]).Select(c => c.CCLIENTBOID));
            Assert.Equal("Shah", ((List<modReportClients>)zoom[0])[0].CFAMILYNAME);
            var ledger = (List<modFinancialLadger>)zoom[1];
            Assert.All(ledger, l => Assert.Equal(Asha, l.CACCOUNTCODE));
            // Ledger lines with an empty voucher number are skipped. The first client's running
            // balance ends at 500 − 200 = 300.
            Assert.Equal(new[] { "JV/1", "BR/1" }, ledger.Where(l => l.LVOUCHERNUMBER != "").Select(l => l.LVOUCHERNUMBER));
            Assert.Equal(300, ledger.Last().NBALANCE);
            // Client code "9" matches no client and is rejected as invalid.
            Assert.Equal("Invalid Client Code.", TestDb.Refused(() => report.getTrialBalanceZoom(new FinanceReportParam { FromClientCode = "9", ToDate = May31 })));
        }

        [Fact]
        public void BalanceSheetSetsLiabilitiesBesideAssetsWithThePreviousYear()
        {
            var report = new bllBalanceSheet(TestDb.User());

            // Capital is 10000 now and 8000 for the previous year. The bank is 10000 − 1500.50 +
            // 200 = 8699.50 now and 8000 + 100 = 8100 previously.
            var lines = TestDb.Unpack<List<modBalanceSheet>>(report.getBalanceSheet(April1, new DateTime(2027, 3, 31)));

            Assert.Equal(2, lines.Count);
            Assert.Equal(new object[] { "CAP", 10000.0, 8000.0, "BANK", 8699.50, 8100.0 },
                new object[] { lines[0].cLibilityCode, lines[0].nLibilityAmt, lines[0].nLibilityPrvsAmt, lines[0].cAssetCode, lines[0].nAssetAmt, lines[0].nAssetPrvsAmt });
            // The debtors total of 600.75 has no liability beside it, so it comes back on a second
            // line with an empty liability code.
            Assert.Equal(new object[] { "", 0.0, "Sundry Debtors", 600.75, 0.0 },
                new object[] { lines[1].cLibilityCode, lines[1].nLibilityAmt, lines[1].cAssetName, lines[1].nAssetAmt, lines[1].nAssetPrvsAmt });
            // No openings exist for this earlier financial year, so the balance sheet is refused.
            var user = TestDb.User();
            user.FinancialYear = "2020-2021";
            Assert.Equal("Balance Sheet Details Does Not Exist.", TestDb.Refused(() => new bllBalanceSheet(user).getBalanceSheet(new DateTime(2020, 4, 1), new DateTime(2021, 3, 31))));
        }

        [Fact]
        public void ProfitAndLossSetsExpensesBesideIncomeOfThePeriod()
        {
            var report = new bllProfitLoss(TestDb.User());

            // Rent of 1500.50 sits beside fees of 500 + 300.75 = 800.75 on one line.
            var line = Assert.Single(TestDb.Unpack<List<modProfitLoss>>(report.getProfitLoss(April1, May31)));

            Assert.Equal(new object[] { "RENT", "Office Rent", 1500.50, "FEES", "DP Fees", 800.75 },
                new object[] { line.cExpencesCode, line.cExpencesName, line.nExpencesAmt, line.cIncomeCode, line.cIncomeName, line.nIncomeAmt });
            // Only the previous year's fee of 100 falls in this one-month range.
            Assert.Equal(100, Assert.Single(TestDb.Unpack<List<modProfitLoss>>(report.getProfitLoss(new DateTime(2025, 4, 1), new DateTime(2025, 4, 30)))).nIncomeAmt);
            // A month with no postings is refused.
            Assert.Equal("Profit And Loss Details Does Not Exist.", TestDb.Refused(() => report.getProfitLoss(new DateTime(2025, 1, 1), new DateTime(2025, 1, 31))));
        }

        [Fact]
        public void FinancialSummaryGivesClientTotalsAndTheHoldingCover()
        {
            var report = new bllFinancialSummary(TestDb.User());

            // For May, the first client opens at 500 debit, receives 200 and closes at 300 debit.
            // The free balance of 100 at rate 11 is worth 1100. NPER is 1100 / 300 × 100 =
            // 366.6667.
            var clients = TestDb.Unpack<List<modFinancialSummary>>(report.getFinancialSummary(new modFinancialSummaryParam { FromDate = May1, ToDate = May31 }));

            Assert.Equal(new[] { Asha, Ravi }, clients.Select(c => c.CACCOUNTCODE));
            var asha = clients[0];
            Assert.Equal(new double?[] { 500, null, null, 200, 300, null, 100, 1100, 366.6667 },
                new[] { asha.NOPENINGDEBIT, asha.NOPENINGCREDIT, asha.NCURRENTDEBIT, asha.NCURRENTCREDIT, asha.NCLOSINGDEBIT, asha.NCLOSINGCREDIT, asha.NFREEBAL, asha.NVAL, asha.NPER });
            // The mobile number is masked except for its first digit and last two digits.
            Assert.Equal("9*******10", asha.CCLIENTMOBILENO);
            Assert.Equal("F1", asha.CFAMILYCODE);
            // The second client holds nothing, so its cover percentage is null.
            Assert.Null(clients[1].NPER);
            Assert.Equal(Ravi, Assert.Single(TestDb.Unpack<List<modFinancialSummary>>(report.getFinancialSummary(
                new modFinancialSummaryParam { FromDate = May1, ToDate = May31, BranchCode = "PN" }))).CACCOUNTCODE);
            // Client code "9" matches nobody and is refused.
            Assert.Equal("Record Not Found", TestDb.Refused(() => report.getFinancialSummary(new modFinancialSummaryParam { FromDate = May1, ToDate = May31, FromClientCode = "9" })));
        }

        [Fact]
        public void GroupAccountClassificationNetsEachAccountOfTheGroup()
        {
            var report = new bllGroupAccountClassification(TestDb.User());

            var accounts = TestDb.Unpack<List<modGroupAccountClassification>>(report.getGroupAccountClassification(
                new GroupAccountClassificationParam { CGROUPCODE = "DEB", FromDate = April1, ToDate = May31 }));

            Assert.Equal(new[] { Asha, Ravi }, accounts.Select(a => a.CACCOUNTCODE));
            // The first client has debit 500 and credit 200, so the net is 300 on the debit side
            // and 0 on the credit side.
            Assert.Equal(new double[] { 500, 200, 300, 0 }, new[] { accounts[0].NDRAMOUNT, accounts[0].NCRAMOUNT, accounts[0].NNETTOTALDR, accounts[0].NNETTOTALCR });
            // INC contains only FEES, with a net credit of 500 + 300.75 = 800.75.
            Assert.Equal(800.75, Assert.Single(TestDb.Unpack<List<modGroupAccountClassification>>(report.getGroupAccountClassification(
                new GroupAccountClassificationParam { CGROUPCODE = "INC", FromDate = April1, ToDate = May31 }))).NNETTOTALCR);
            // Rent is posted in HO, so EXP has nothing in branch PN.
            Assert.Equal("Group Account Classificationc Details Does Not Exist.", TestDb.Refused(() => report.getGroupAccountClassification(
                new GroupAccountClassificationParam { CGROUPCODE = "EXP", FromDate = April1, ToDate = May31, BranchCode = "PN" })));
        }

        [Fact]
        public void JournalRegisterListsTheLinesOfTheVouchersAsked()
        {
            var report = new bllJournalRegister(TestDb.User());

            var lines = TestDb.Unpack<List<modJournalRegister>>(report.getJournalRegister(new modJournalRegisterCriteria { FromDate = April1, ToDate = May31 }));
            // Each journal voucher gives its two lines, in voucher order.
            Assert.Equal(new[] { "JV/1", "JV/1", "JV/2", "JV/2" }, lines.Select(l => l.CVOUCHER));
            // The credit amount is null on a debit line, and the IP address is carried from the
            // voucher.
            Assert.Equal(new object[] { "Ravi Rao", "D", 300.75, null, "10.0.0.2" }, new object[] { lines[2].CACCNAME, lines[2].CDC, lines[2].NDRAMT, lines[2].NCRAMT, lines[2].CIPADDRESS });
            Assert.Equal(2, TestDb.Unpack<List<modJournalRegister>>(report.getJournalRegister(new modJournalRegisterCriteria { FromDate = April1, ToDate = May31, JVCode = "JV/2" })).Count);
            // No journal voucher was posted in HO in May, and the result is an empty list rather
            // than a refusal.
            Assert.Empty(TestDb.Unpack<List<modJournalRegister>>(report.getJournalRegister(new modJournalRegisterCriteria { FromDate = May1, ToDate = May31, BranchCode = "HO" })));

            // Each journal voucher code is listed once even though each voucher has two lines.
            Assert.Equal(new[] { "JV/1", "JV/2" }, TestDb.Unpack<List<modJVCode>>(report.getJVCodes()).Select(c => c.JVCode));
        }

        [Fact]
        public void VouchersArePrintedByKindAndNumberedVoucherByVoucher()
        {
            var report = new bllCashBankRcptPymnt(TestDb.User());

            // The single receipt is BR/1, with the bank as account, the client as counterparty,
            // the cheque number, 200 credited and the branch name.
            var receipt = Assert.Single(TestDb.Unpack<List<modCashBankRcptPymnt>>(report.getCashBankReceiptPayment(
                new CashBankRcptPymntParam { IsReceiptPayment = ReportName.ReceiptRegister, FromDate = April1, ToDate = May31 })));
            Assert.Equal(new object[] { 1, "HDFC", "HDFC Bank", Asha, "Asha Shah", "456789", 200.0, "Head Office" },
                new object[] { receipt.INDEX, receipt.CACCCODE, receipt.CACCOUNTNAME, receipt.CCLIENTCODE, receipt.CCLIENTNAME, receipt.CRECEIPTCHEQUENO, receipt.NCREDITAMOUNT, receipt.CBRANCHNAME });

            var journal = TestDb.Unpack<List<modCashBankRcptPymnt>>(new bllCashBankRcptPymnt(TestDb.User()).getCashBankReceiptPayment(
                new CashBankRcptPymntParam { IsReceiptPayment = ReportName.JournalRegister, FromDate = April1, ToDate = May31 }));
            // INDEX numbers vouchers, not lines, so both lines of a voucher share one number.
            Assert.Equal(new[] { 1, 1, 2, 2 }, journal.Select(j => j.INDEX));
            Assert.Equal(new[] { 300.75, 0 }, new[] { journal[2].NDEBITAMOUNT, journal[2].NCREDITAMOUNT });

            // This variant returns a dictionary keyed "CashBankRcptPymnt". The payment's
            // counterparty, the rent account, shows in the client name field.
            var payment = new bllCashBankRcptPymnt(TestDb.User()).getCashBankReceiptPaymentXtraReport(
                new CashBankRcptPymntParam { IsReceiptPayment = ReportName.PaymentRegister, FromDate = April1, ToDate = May31, CACCOUNTCODE = "HDFC" });
            Assert.Equal("Office Rent", Assert.Single((List<modCashBankRcptPymnt>)payment["CashBankRcptPymnt"]).CCLIENTNAME);
            // The only payment falls in April, so a May range is refused.
            Assert.Equal("Cash Bank Payment Details Does Not Exist.", TestDb.Refused(() => report.getCashBankReceiptPayment(
                new CashBankRcptPymntParam { IsReceiptPayment = ReportName.PaymentRegister, FromDate = May1, ToDate = May31 })));
            // The report variant uses its own message, "Record not found", when the range holds no
            // receipt.
            Assert.Equal("Record not found", TestDb.Refused(() => report.getCashBankReceiptPaymentXtraReport(
                new CashBankRcptPymntParam { IsReceiptPayment = ReportName.ReceiptRegister, FromDate = April1, ToDate = April1 })));
        }

        [Fact]
        public void ChequeDepositSlipListsTheChequesReceivedIntoEachBank()
        {
            var report = new bllChequeDeposit(TestDb.User());

            // The slip pairs the detail's bank name and cheque number with the voucher's amount
            // and date.
            var cheque = Assert.Single(TestDb.Unpack<List<modChequeDeposit>>(report.getChequeDeposit(new ChequeDepositParam { FromDate = April1, ToDate = May31 })));

            Assert.Equal(new object[] { 1, "HDFC", "HDFC Bank", "SBI", "456789", 200.0, 200.0, new DateTime(2026, 5, 5) },
                new object[] { cheque.INDEX, cheque.CACCOUNTCODE, cheque.CACCOUNTNAME, cheque.CBANKNAME, cheque.CCHEQUENUMBER, cheque.NCREDITAMOUNT, cheque.NVOUCHERAMOUNT, cheque.DCASHBANKDATE });
            // The report variant returns a dictionary keyed "ChequeDeposit", and May still
            // contains the one cheque.
            Assert.Single((List<modChequeDeposit>)new bllChequeDeposit(TestDb.User()).getChequeDepositXtraReport(new ChequeDepositParam { FromDate = May1, ToDate = May31 })["ChequeDeposit"]);
            // RENT received no cheques and is refused.
            Assert.Equal("Cheque Deposit Details Does Not Exist.", TestDb.Refused(() => report.getChequeDeposit(new ChequeDepositParam { FromDate = April1, ToDate = May31, CACCOUNTCODE = "RENT" })));
        }

        [Fact]
        public void VoucherSeriesReportListsTheSeriesOrTheGeneralAccounts()
        {
            // BR is a monthly series for month 05 tied to the bank account. JV is a yearly series
            // with an empty month and no bank.
            TestDb.Exec(@"INSERT INTO VoucherSeries (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CSERIESDESCRIPTION, CSERIESTAG, CSERIESTYPE, CSERIESMONTH, NLASTSERIESNO,
                CBRANCHCODE, CBANKCODE, NCORRELATE) VALUES (1, '2026-2027', 'BR', 'Bank receipts', 'R', 'Monthly', '05', 1, 'HO', 'HDFC', 1),
                (1, '2026-2027', 'JV', 'Journal', 'J', 'Yearly', '', 2, 'HO', NULL, 0)");
            var report = new bllVoucherSeriesReport(TestDb.User());

            var series = TestDb.Unpack<List<modVoucherSeries>>(report.getVoucherReport(new ReportBase { ReportName = ReportName.VoucherSeriesReport }));
            // The month number is shown as its name. The bank code is resolved to the account name
            // and the branch code to the branch name.
            Assert.Equal(new object[] { "BR", "05", "May", "HDFC", "HDFC Bank", "Head Office", 1 },
                new object[] { series[0].CSERIESCODE, series[0].CSERIESMONTH, series[0].CSERIESMONTHNAME, series[0].CBANKCODE, series[0].CACCOUNTNAME, series[0].CBRANCHNAME, series[0].NLASTSERIESNO });
            // An empty month comes back as a single space, and a missing bank gives empty code and
            // name.
            Assert.Equal(new object[] { "JV", " ", "", "" }, new object[] { series[1].CSERIESCODE, series[1].CSERIESMONTH, series[1].CBANKCODE, series[1].CACCOUNTNAME });

            var accounts = TestDb.Unpack<List<modGeneralAccounts>>(report.getVoucherReport(new ReportBase { ReportName = ReportName.GeneralAccounts }));
            Assert.Equal(new[] { "CAPITAL", "FEES", "HDFC", "RENT" }, accounts.Select(a => a.CACCOUNTCODE));
            // The third account in code order is the bank, and its group is described as "Bank
            // Accounts".
            Assert.Equal("Bank Accounts", accounts[2].CACCOUNTGROUPTYPE);
            // No voucher series belongs to branch PN.
            Assert.Equal("Record Not Found", TestDb.Refused(() => report.getVoucherReport(new ReportBase { ReportName = ReportName.VoucherSeriesReport, BranchCode = "PN" })));
        }

        [Fact]
        public void LedgerRegisterGivesOneLinePerPostedVoucher()
        {
            var report = new bllLedgerRegister(TestDb.User());

            var vouchers = TestDb.Unpack<List<modLedgerRegister>>(report.getLedgerRegister(new LedgerRegisterParam { FromDate = April1, ToDate = May31 }));

            // There is one line per voucher in date order. The previous year's BR/9 falls outside
            // the range.
            Assert.Equal(new[] { "BP/1", "JV/1", "BR/1", "JV/2" }, vouchers.Select(v => v.CLEDGERVOUCHERNUMBER));
            Assert.Equal(new object[] { 1500.50, "HO", "Head Office", new DateTime(2026, 4, 10) },
                new object[] { vouchers[0].NAMOUNT, vouchers[0].CBRANCHCODE, vouchers[0].CBRANCHNAME, vouchers[0].DLEDGERDATE });
            // The test only expects this value to be within a day of the current time.
            Assert.InRange(vouchers[0].DTLEDGERDATETIME, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            // Only JV/2 was posted in branch PN.
            Assert.Equal("JV/2", Assert.Single(TestDb.Unpack<List<modLedgerRegister>>(report.getLedgerRegister(
                new LedgerRegisterParam { FromDate = April1, ToDate = May31, BranchCode = "PN" }))).CLEDGERVOUCHERNUMBER);
            // The month after the seeded postings is refused.
            Assert.Equal("Record Not found", TestDb.Refused(() => report.getLedgerRegister(new LedgerRegisterParam { FromDate = May31.AddDays(1), ToDate = May31.AddDays(30) })));
        }

        [Fact]
        public void DebtorsAreAgedClientOrFamilyWiseAndTheClientAgeingIsSaved()
        {
            var report = new bllDebitorsAgeing(TestDb.User());
            // Ageing is measured as on the end of May, with bucket limits of 30 and 60 days.
            var param = new modDebitorsAgeingParam { ReportName = ReportName.DebitorsAgeingClientWise, ISNORMAL = true, AsOnDate = May31, Days1 = 30, Days2 = 60 };

            var clients = TestDb.Unpack<List<modDebitorAgeingClientWise>>(report.getDebitorAgeingClientWise(param));
            Assert.Equal(new[] { Asha, Ravi }, clients.Select(c => c.CACCOUTCODE));
            var asha = clients[0];
            // The first client's balance is 300. The May receipt falls in the first bucket as −200
            // and the April bill in the second as 500. Its 100 free shares at 11 are worth 1100.
            Assert.Equal(new double[] { 300, -200, 500, 0, 100, 1100 }, new[] { asha.NCURRBALANCE, asha.NNETFINALDRCR1, asha.NNETFINALDRCR2, asha.NNETFINALDRCR3, asha.NHOLDING, asha.NCLOSINGVALUE });
            // Metadata is true only for the client whose freeze flag is "Y".
            Assert.Equal(new object[] { false, "Y", true }, new object[] { asha.Metadata, asha.CISPOAGIVEN, clients[1].Metadata });

            param.ISNORMAL = false;
            // With ISNORMAL false the first client's first bucket comes back as 0.
            Assert.Equal(0, TestDb.Unpack<List<modDebitorAgeingClientWise>>(report.getDebitorAgeingClientWise(param))[0].NNETFINALDRCR1);
            param.ReportName = ReportName.Familywiseholding;
            var families = TestDb.Unpack<List<modDebitorAgeingClientWise>>(report.getDebitorAgeingClientWise(param));
            // Clients without a family are grouped under an empty code. The family group is named
            // by its family name.
            Assert.Equal(new[] { "", "F1" }, families.Select(f => f.CACCOUTCODE));
            Assert.Equal("Shah", families[1].CLIENTNAME);

            report.SaveDebitorsAgeingClientWise(param);
            // Saving twice still reports two clients. The stored first buckets sum to −200 +
            // 300.75 = 100.75, one set of rows and not two.
            Assert.Equal("Debtors ageing of 2 clients saved.", report.SaveDebitorsAgeingClientWise(param));
            Assert.Equal(100.75m, TestDb.Scalar("SELECT SUM(NNETFINALDRCR1) FROM DebitorsAgeing WHERE DASONDATE = '2026-05-31'"));
            param.AsOnDate = new DateTime(2026, 3, 31);
            // An as-on date before every posting is refused.
            Assert.Equal("Record Not found", TestDb.Refused(() => report.getDebitorAgeingClientWise(param)));
        }
    }
}
