using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using BusinessLogicLayer.MainReports;
using BusinessLogicLayer.Transactions;
using BusinessLogicLayer.Transactions.BankReconciliation;
using Model;
using Model.Helper;
using Model.MainReports;
using Model.Settings;
using Model.Transactions;
using Model.Transactions.BankReconciliation;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class VoucherLedgerTests
    {
        private const string Client = "IN30000110000001";

        public VoucherLedgerTests()
        {
            // xUnit builds a new instance for every fact, so each test starts from these emptied
            // tables; CASCADE also clears rows in tables that reference them.
            TestDb.Exec(@"TRUNCATE Ledger, CashBankVoucher, CashBankVoucherDetail, JournalVoucher, BankStatement, VoucherSeries, OpeningBalance,
                DataLockDates, AccountMaster, ClientMaster, BranchMaster, FinancialYear CASCADE");
            // CompanyMaster is not truncated above, so its row survives between tests and ON
            // CONFLICT keeps the repeat insert from failing. Vouchers dated outside 2026-04-01 to
            // 2027-03-31 are refused.
            TestDb.Exec(@"INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Test DP') ON CONFLICT DO NOTHING;
                INSERT INTO FinancialYear VALUES (1, '2026-2027', '2026-04-01', '2027-03-31');
                INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('H.O.', 'Head Office'), ('PN', 'Pune')");
            var accounts = new bllGeneralAccounts(TestDb.User());
            accounts.ConfigurationGeneralAccounts("A", "HDFC01", "HDFC Bank", "BANK", "H.O.", "");
            accounts.ConfigurationGeneralAccounts("A", "CASH01", "Cash", "CASH", "H.O.", "");
            accounts.ConfigurationGeneralAccounts("A", "FEES", "DP Fees", "INC", "H.O.", "");
            // Series numbers start at 0, so the first voucher in each series is 000001. HB belongs
            // to H.O., HBP to PN and JV to H.O. with no bank.
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CEMAILADDRESS, CITPANNUMBER, CBANKACCOUNTNUMBER, NBANKACCOUNTTYPE, CBANKNAME, CIFSCCODE)
                    VALUES (1, '" + Client + @"', 'Asha Shah', 'PN', 'asha@example.com', 'ABCDE1234F', '001122', 10, 'SBI', 'SBIN0000001');
                INSERT INTO VoucherSeries (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CSERIESDESCRIPTION, CSERIESTAG, CSERIESTYPE, NLASTSERIESNO, CBRANCHCODE, CBANKCODE) VALUES
                    (1, '2026-2027', 'HB', 'HDFC receipts', 'BR', 'Yearly', 0, 'H.O.', 'HDFC01'), (1, '2026-2027', 'HBP', 'HDFC payments', 'BP', 'Yearly', 0, 'PN', 'HDFC01'),
                    (1, '2026-2027', 'JV', 'Journal', 'JV', 'Yearly', 0, 'H.O.', NULL)");
            // This is a static value, so it outlives the test instance and is set again for every
            // test.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// The header debits the bank account by the amount. The lines must credit the same total,
        /// or the save is refused as unbalanced.
        /// </summary>
        private static modPaymentEntry Receipt(DateTime date, double amount, params modPaymentDetaill[] lines)
        {
            // The header cheque 500100 never appears on a statement line, so auto reconciliation
            // can only match these receipts through a line cheque.
            return new modPaymentEntry { CMUACT = "I", CSERIESCODE = "HB", DVOUCHERDATE = date, CACCOUNTCODE = "HDFC01", CBRANCHCODE = "H.O.",
                NAMOUNT = amount, CCHEQUENUMBER = "500100", CDEBITCREDIT = "D", PAYMENTDETAILS = new List<modPaymentDetaill>(lines) };
        }

        private static modPaymentDetaill Line(string account, double debit, double credit, string narration = "Fees received", string cheque = null)
        {
            return new modPaymentDetaill { CACCOUNTCODE = account, NDEBITAMOUNT = debit, NCREDITAMOUNT = credit, CNARRATION = narration, CCHEQUE = cheque };
        }

        private static string SaveReceipt(DateTime date, double amount)
        {
            return new bllPaymentEntry(TestDb.User()).SavePaymentDetail(Receipt(date, amount, Line(Client, 0, amount)));
        }

        /// <summary>
        /// This reuses the receipt shape but credits the bank and debits FEES. The cheque is the
        /// one the statement lines match on.
        /// </summary>
        private static string SavePayment(DateTime date, int amount, string cheque)
        {
            var payment = Receipt(date, amount, Line("FEES", amount, 0, "Refund"));
            payment.CSERIESCODE = "HBP";
            payment.CDEBITCREDIT = "C";
            payment.CCHEQUENUMBER = cheque;
            return new bllPaymentEntry(TestDb.User()).SavePaymentDetail(payment);
        }

        [Fact]
        public void PaymentScreenSetupGivesSeriesBranchesAndCashBankAccountsAndABranchUserSeesHOAndItsBranches()
        {
            var container = (ListContainer)new bllPaymentEntry(TestDb.User()).getAllPaymentEntryDetail("").Unpacked();

            Assert.Equal(new[] { "HB", "HBP", "JV" }, ((List<modPaymentVoucherSeries>)container[0]).ConvertAll(s => s.CSERIESCODE));
            Assert.Equal(new[] { "H.O.", "PN" }, ((List<modPaymentBranchDetail>)container[1]).ConvertAll(b => b.CBRANCHCODE));
            Assert.Equal(new[] { "CASH01", "HDFC01" }, ((List<modPaymentGeneralAccounts>)container[2]).ConvertAll(a => a.CACCOUNTCODE));

            var branchUser = TestDb.User("pnuser");
            branchUser.IsBranchLogin = true;
            branchUser.UserBranchList = new List<string> { "PN" };
            TestDb.Exec("UPDATE VoucherSeries SET CBRANCHCODE = 'PN' WHERE CSERIESCODE = 'JV'");
            Assert.Equal(new[] { "HB", "HBP", "JV" }, new bllPaymentEntry(branchUser).getCBSeries("").ConvertAll(s => s.CSERIESCODE));
            TestDb.Exec("DELETE FROM VoucherSeries WHERE CBRANCHCODE = 'H.O.'");
            Assert.Equal(new[] { "HBP", "JV" }, new bllPaymentEntry(branchUser).getCBSeries("").ConvertAll(s => s.CSERIESCODE));
            Assert.Equal("No CBSeries found for this Financial Year", Assert.Throws<FaultException>(() => new bllPaymentEntry(branchUser).getCBSeries("CR")).Message);
        }

        [Fact]
        public void AReceiptTakesTheSeriesNumberPostsBothSidesAndLoadsBackForEdit()
        {
            // The document number is the series tag, the series code padded to six characters and
            // a six-digit number: "BR" + "HB    " + "000001".
            Assert.Equal("Voucher BRHB    000001 saved successfully.", SaveReceipt(new DateTime(2026, 5, 4), 1500));
            var entry = new bllPaymentEntry(TestDb.User());

            // "U" with an existing number loads that voucher for editing.
            var edit = (ListContainer)entry.getAllPaymentDetailEdit(new modPaymentEntry { CMUACT = "U", CSERIESCODE = "HB", NLASTSERIESNO = 1 }).Unpacked();
            var header = (modPaymentEntry)edit[0];
            Assert.Equal("BRHB    000001", header.CDOCUMENT);
            Assert.Equal(1500, header.NAMOUNT);
            Assert.Equal("HDFC Bank", header.CACCOUNTNAME);
            Assert.Equal("Head Office", header.CBRANCHNAME);
            var line = Assert.Single((List<modPaymentDetaill>)edit[1]);
            Assert.Equal("Asha Shah", line.CACCOUNTNAME);
            Assert.Equal(1500, line.NCREDITAMOUNT);

            Assert.Equal(1500, ((modPaymentLedger)entry.getLedgerDetail("HDFC01").Unpacked()).NCASHBANKBALANCEAMOUNT);
            Assert.Null(entry.getLedgerDetail("NOSUCH"));
            var preview = (List<modCashBankReceiptPreview>)entry.getCashBankReceiptPaymentPreview("HB").Unpacked();
            Assert.Equal("BRHB    000001", Assert.Single(preview).CDOCUMENT);

            // "I" with a number already in use is refused, while "I" with a free number returns an
            // empty container.
            Assert.Equal("Voucher Details already Exist",
                Assert.Throws<FaultException>(() => entry.getAllPaymentDetailEdit(new modPaymentEntry { CMUACT = "I", CSERIESCODE = "HB", NLASTSERIESNO = 1 })).Message);
            Assert.Empty((ListContainer)entry.getAllPaymentDetailEdit(new modPaymentEntry { CMUACT = "I", CSERIESCODE = "HB", NLASTSERIESNO = 2 }).Unpacked());
            // A fractional amount checks that paise survive the save and the reload.
            SaveReceipt(new DateTime(2026, 5, 5), 20.5);
            var paise = (ListContainer)entry.getAllPaymentDetailEdit(new modPaymentEntry { CMUACT = "U", CSERIESCODE = "HB", NLASTSERIESNO = 2 }).Unpacked();
            Assert.Equal(20.5, Assert.Single((List<modPaymentDetaill>)paise[1]).NCREDITAMOUNT);
        }

        [Fact]
        public void EditingAReceiptReplacesItsLinesAndPostings()
        {
            SaveReceipt(new DateTime(2026, 5, 4), 1500);
            var edited = Receipt(new DateTime(2026, 5, 6), 2000, Line(Client, 0, 1200), Line("FEES", 0, 800, "Fees"));
            edited.CMUACT = "U";
            edited.CDOCUMENT = "BRHB    000001";

            Assert.Equal("Voucher BRHB    000001 saved successfully.", new bllPaymentEntry(TestDb.User()).SavePaymentDetail(edited));

            var lines = new bllPaymentEntry(TestDb.User()).getPaymentEntryDetail(new modPaymentEntry { CSERIESCODE = "HB", CDOCUMENT = "BRHB    000001" });
            Assert.Equal(new[] { "IN30000110000001", "FEES" }, lines.ConvertAll(l => l.CACCOUNTCODE));
            // The balance is 2000, not 3500, so the edit replaced the old postings instead of
            // adding to them.
            Assert.Equal(2000, ((modPaymentLedger)new bllPaymentEntry(TestDb.User()).getLedgerDetail("HDFC01").Unpacked()).NCASHBANKBALANCEAMOUNT);
            // A credit balance comes back negative: FEES was credited 800.
            Assert.Equal(-800, ((modPaymentLedger)new bllPaymentEntry(TestDb.User()).getLedgerDetail("FEES").Unpacked()).NCASHBANKBALANCEAMOUNT);
        }

        [Fact]
        public void AVoucherIsRefusedWhenItDoesNotBalanceIsLockedOrNamesAnUnknownAccountAndKeepsItsNumber()
        {
            var entry = new bllPaymentEntry(TestDb.User());

            // Every refusal below is thrown before a series number is taken. The save at the end
            // therefore still gets 000001.
            Assert.Equal("Voucher does not balance: debits 1500.00, credits 1400.00.",
                Assert.Throws<FaultException>(() => entry.SavePaymentDetail(Receipt(new DateTime(2026, 5, 4), 1500, Line(Client, 0, 1400)))).Message);
            Assert.Equal("Account NOSUCH not found.",
                Assert.Throws<FaultException>(() => entry.SavePaymentDetail(Receipt(new DateTime(2026, 5, 4), 100, Line("NOSUCH", 0, 100)))).Message);
            Assert.Equal("Voucher date 04/05/2025 is outside the financial year 2026-2027.",
                Assert.Throws<FaultException>(() => entry.SavePaymentDetail(Receipt(new DateTime(2025, 5, 4), 100, Line(Client, 0, 100)))).Message);
            // DCBRECDATE locks cash and bank vouchers dated on or before it.
            TestDb.Exec("INSERT INTO DataLockDates (NFIRMNUMBER, DCBRECDATE) VALUES (1, '2026-05-31')");
            Assert.Equal("Data is locked up to 31/05/2026.",
                Assert.Throws<FaultException>(() => entry.SavePaymentDetail(Receipt(new DateTime(2026, 5, 4), 100, Line(Client, 0, 100)))).Message);

            // This date falls after the lock, and the number is 000001 even after four refused
            // attempts.
            Assert.Equal("Voucher BRHB    000001 saved successfully.", SaveReceipt(new DateTime(2026, 6, 1), 100));
        }

        [Fact]
        public void AnEditOfAVoucherDatedInALockedPeriodIsRefused()
        {
            SaveReceipt(new DateTime(2026, 5, 16), 1200);
            var entry = new bllPaymentEntry(TestDb.User());
            var jv = new modJournalVoucher { CMUACT = "I", CSERIESCODE = "JV", DJOURNALDATE = new DateTime(2026, 4, 20), JOURNALDETAILS = new List<modJournalVoucherDetails> {
                new modJournalVoucherDetails { CACCOUNTCODE = Client, NJOURNALDEBIT = 1180 }, new modJournalVoucherDetails { CACCOUNTCODE = "FEES", NJOURNALCREDIT = 1180 } } };
            entry.SaveJournalVoucher(jv);
            // The cash/bank lock and the journal lock are separate dates.
            TestDb.Exec("INSERT INTO DataLockDates (NFIRMNUMBER, DCBRECDATE, DJVDATE) VALUES (1, '2026-05-31', '2026-04-30')");
            jv.CMUACT = "U";
            jv.CJOURNALVOUCHER = "JVJV    000001";
            jv.DJOURNALDATE = new DateTime(2026, 5, 21);
            // The new date is after the journal lock, but the stored date of 20 April is inside
            // it, so the edit is refused.
            Assert.Equal("Data is locked up to 30/04/2026.", TestDb.Refused(() => entry.SaveJournalVoucher(jv)));
            var receipt = Receipt(new DateTime(2026, 6, 10), 1200, Line(Client, 0, 1200));
            receipt.CMUACT = "U";
            receipt.CDOCUMENT = "BRHB    000001";
            // The same rule applies to the receipt: it is stored on 16 May, inside the cash/bank
            // lock, although it is moved to 10 June.
            Assert.Equal("Data is locked up to 31/05/2026.", TestDb.Refused(() => entry.SavePaymentDetail(receipt)));
        }

        [Fact]
        public void AccountLookUpsFindLedgerAccountsClientsAndClientBanks()
        {
            var entry = new bllPaymentEntry(TestDb.User());

            // These are the three accounts configured in the constructor.
            Assert.Equal(3, ((List<modGeneralAcct>)entry.getGeneralAccount().Unpacked()).Count);
            var client = Assert.Single((List<modGeneralAcct>)entry.getParticularAccount(Client).Unpacked());
            Assert.Equal("Asha Shah", client.CACCOUNTNAME);
            Assert.Equal("Account Name not found", Assert.Throws<FaultException>(() => entry.getParticularAccount("NOSUCH")).Message);

            // Bank details come from the client's own ClientMaster row.
            var bank = Assert.Single((List<modReciptBankDetail>)entry.getReciptBankDetail(Client).Unpacked());
            Assert.Equal("SBIN0000001", bank.CIFSCCODE);
            Assert.Equal(10, bank.NBANKACCOUNTTYPE);
            Assert.Equal("Account Detail not found", Assert.Throws<FaultException>(() => entry.getReciptBankDetail("IN30000199999999")).Message);
        }

        [Fact]
        public void AJournalVoucherPostsBalancedLinesLoadsWithTotalsAndAnUnbalancedOneIsRefused()
        {
            var entry = new bllPaymentEntry(TestDb.User());
            var jv = new modJournalVoucher { CMUACT = "I", CSERIESCODE = "JV", DJOURNALDATE = new DateTime(2026, 7, 1), CBRANCHCODE = "H.O.",
                JOURNALDETAILS = new List<modJournalVoucherDetails> {
                    new modJournalVoucherDetails { CACCOUNTCODE = Client, NJOURNALDEBIT = 250.5, CJOURNALDESCRIPTION = "AMC" },
                    new modJournalVoucherDetails { CACCOUNTCODE = "FEES", NJOURNALCREDIT = 250.5, CJOURNALDESCRIPTION = "AMC" } } };

            Assert.Equal("Voucher JVJV    000001 saved successfully.", entry.SaveJournalVoucher(jv));

            var loaded = (ListContainer)entry.getJournalVoucherDetail(new modJournalVoucher { CMUACT = "U", CSERIESCODE = "JV", NLASTSERIESNO = 1 }).Unpacked();
            var header = (modJournalVoucher)loaded[0];
            Assert.Equal("JVJV    000001", header.CJOURNALVOUCHER);
            Assert.Equal(250.5, header.NDRAMOUNT);
            Assert.Equal(250.5, header.NCRAMOUNT);
            Assert.Equal(new[] { "D", "C" }, ((List<modJournalVoucherDetails>)loaded[1]).ConvertAll(l => l.CJOURNALDEBITCREDIT));
            // The preview returns one row per journal line, so one voucher gives 2 rows.
            Assert.Equal(2, ((List<modJournalVoucherPreview>)entry.getJournalVoucherPreview("Yearly", "JV").Unpacked()).Count);
            // FEES holds a credit balance, which is negative, so the sign is flipped to compare
            // with the credit.
            Assert.Equal(250.5, ((modPaymentLedger)entry.getLedgerDetail("FEES").Unpacked()).NCASHBANKBALANCEAMOUNT * -1);

            // CMUACT is still "I", so this is a second, unbalanced insert.
            jv.JOURNALDETAILS[1].NJOURNALCREDIT = 200;
            Assert.Equal("Voucher does not balance: debits 250.50, credits 200.00.", Assert.Throws<FaultException>(() => entry.SaveJournalVoucher(jv)).Message);
            // Number 2 does not exist, which shows the refused insert did not use up a series
            // number.
            Assert.Equal("No Data Found", Assert.Throws<FaultException>(() =>
                entry.getJournalVoucherDetail(new modJournalVoucher { CMUACT = "U", CSERIESCODE = "JV", NLASTSERIESNO = 2 })).Message);
        }

        [Fact]
        public void TheClientLedgerHasAnOpeningLineARunningBalanceAndNoEmailOrPanInItsClientTable()
        {
            SaveReceipt(new DateTime(2026, 5, 4), 1000);
            new bllPaymentEntry(TestDb.User()).SaveJournalVoucher(new modJournalVoucher { CMUACT = "I", CSERIESCODE = "JV", DJOURNALDATE = new DateTime(2026, 6, 1),
                JOURNALDETAILS = new List<modJournalVoucherDetails> {
                    new modJournalVoucherDetails { CACCOUNTCODE = Client, NJOURNALDEBIT = 300 }, new modJournalVoucherDetails { CACCOUNTCODE = "FEES", NJOURNALCREDIT = 300 } } });
            SaveReceipt(new DateTime(2026, 7, 1), 200);
            // The range starts on 1 June, so the 4 May receipt only reaches the report through the
            // opening line.
            var param = new FinanceReportParam { ReportType = ReportType.Ladger, FromDate = new DateTime(2026, 6, 1), ToDate = new DateTime(2027, 3, 31) };

            var report = (ListContainer)new bllFinacial(TestDb.User()).getFinancialRecord(param).Unpacked();

            var heading = Assert.Single((List<modReportClients>)report[0]);
            // The closing balance is -1000 + 300 - 200 = -900. Credits to the client show as
            // negative.
            Assert.Equal(-900, heading.NBAL);
            // The email is empty here even though ClientMaster holds one. PAN only shows up in the
            // Digital report below.
            Assert.Equal(string.Empty, heading.CEMAILADDRESS);
            var ledger = (List<modFinancialLadger>)report[1];
            Assert.Equal(new[] { "Opening Balance", "", "Fees received" }, ledger.ConvertAll(l => l.LNARRATION));
            // The balances run -1000 (opening), then -1000 + 300 = -700 after the JV debit, then
            // -700 - 200 = -900 after the 1 July receipt.
            Assert.Equal(new double?[] { -1000, -700, -900 }, ledger.ConvertAll(l => l.NBALANCE));
            Assert.Equal("JVJV    000001", ledger[1].LVOUCHERNUMBER);

            param.ReportType = ReportType.Digital;
            var digital = (List<modFinancialLadger>)((ListContainer)new bllFinacial(TestDb.User()).getLadger(param).Unpacked())[0];
            Assert.Equal("ABCDE1234F", digital[0].CITPANNUMBER);
            Assert.Equal("Asha Shah", Assert.Single((List<modReportClients>)new bllFinacial(TestDb.User()).getFinancialClientDetails(param).Unpacked()).CCLIENTNAME);
            // Dates come back newest first.
            Assert.Equal(new[] { new DateTime(2026, 7, 1), new DateTime(2026, 6, 1), new DateTime(2026, 5, 4) },
                ((List<modFromToDate>)new bllFinacial(TestDb.User()).GetFinancialDate(TestDb.User()).Unpacked()).ConvertAll(d => d.Date));

            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, 'IN30000110000002', 'Ravi Rao')");
            new bllPaymentEntry(TestDb.User()).SavePaymentDetail(Receipt(new DateTime(2026, 6, 15), 50, Line("IN30000110000002", 0, 50)));
            param.ReportType = ReportType.Ladger;
            var both = (List<modFinancialLadger>)((ListContainer)new bllFinacial(TestDb.User()).getFinancialRecord(param).Unpacked())[1];
            // The second client's rows follow the first client's. Its balance restarts from an
            // opening of 0, because it has nothing before 1 June, and then goes to -50.
            Assert.Equal(new double?[] { -1000, -700, -900, 0, -50 }, both.ConvertAll(l => l.NBALANCE));
        }

        [Fact]
        public void AnEmptyLedgerIsReported()
        {
            var finance = new bllFinacial(TestDb.User());
            // Each method throws its own message text, and the text is matched exactly.
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => finance.GetFinancialDate(TestDb.User())).Message);
            Assert.Equal("Record not Found", Assert.Throws<FaultException>(() => finance.getFinancialClientDetails(new FinanceReportParam())).Message);
            Assert.Equal("Record Not Found.", Assert.Throws<FaultException>(() => finance.getLadger(new FinanceReportParam { ReportType = ReportType.Ladger })).Message);
        }

        [Fact]
        public void AutoReconciliationProposesMatchesByTheLineOrHeaderChequeAndSavesThemOnBothSides()
        {
            new bllPaymentEntry(TestDb.User()).SavePaymentDetail(Receipt(new DateTime(2026, 5, 4), 1500, Line(Client, 0, 1500, cheque: "772202")));
            SavePayment(new DateTime(2026, 5, 5), 700, "000777");
            TestDb.Exec(@"INSERT INTO BankStatement (CBANKCODE, NENTRYNUMBER, DTRANDATE, CCHEQUENO, CPARTICULARS, NDEBITAMOUNT, NCREDITAMOUNT) VALUES
                ('HDFC01', 1, '2026-05-07', '772202', 'Clearing', 0, 1500), ('HDFC01', 2, '2026-05-08', '000777', 'Cheque paid', 700, 0),
                ('HDFC01', 3, '2026-05-09', '', 'Bank charges', 50, 0)");
            var reco = new bllAutoReconciliation(TestDb.User());

            var data = (ListContainer)reco.getAutoReconciliation("HDFC01", "C").Unpacked();
            var bank = (List<modBankStatementAutoReco>)data[0];
            Assert.Equal(new[] { "BRHB    000001", "BPHBP   000001", "" }, bank.ConvertAll(b => b.CVOUCHERNUMBER));
            var book = (List<modCashBankAutoReco>)data[1];
            Assert.Equal(new[] { "Y", "Y" }, book.ConvertAll(b => b.CUPD));
            Assert.Equal(1500, book[0].NCASHDEBITAMOUNT);

            // Pointing the 50.00 debit at a receipt is refused because the receipt is not an open
            // payment of that amount.
            bank[2].CVOUCHERNUMBER = "BRHB    000001";
            // Results start with a two-digit status, "02" on refusal and "99" on success. So "992
            // ..." reports 2 lines.
            Assert.Equal("02Voucher BRHB    000001 is not an open payment of 50.00 on this account.",
                reco.SaveReco(new modAutoReconciliation { CACCOUNTCODE = "HDFC01", BANKSTATEMENT = bank }));
            bank[2].CVOUCHERNUMBER = "";
            // Only 2 lines are reconciled, so the refused save above stored none of its three
            // lines.
            Assert.Equal("992 statement lines reconciled.", reco.SaveReco(new modAutoReconciliation { CACCOUNTCODE = "HDFC01", BANKSTATEMENT = bank }));

            // Only the unmatched statement line is left, and no book entries remain open.
            var after = (ListContainer)reco.getAutoReconciliation("HDFC01", "A").Unpacked();
            Assert.Equal(3, Assert.Single((List<modBankStatementAutoReco>)after[0]).NENTRYNUMBER);
            Assert.Empty((List<modCashBankAutoReco>)after[1]);
        }

        [Fact]
        public void ManualReconciliationListsVouchersWithBalancesAndSavesClearanceDatesFromTheFile()
        {
            // The opening balance is a 10000 debit on HDFC01 at H.O.
            TestDb.Exec("INSERT INTO OpeningBalance VALUES (1, '2026-2027', 'HDFC01', 'H.O.', 10000, 'Debit', 0)");
            SaveReceipt(new DateTime(2026, 5, 4), 1500);
            SavePayment(new DateTime(2026, 5, 5), 700, "000777");
            var user = TestDb.User();
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "vouchertests");
            Directory.CreateDirectory(user.COUTPUTFOLDERPATH);
            var reco = new bllManualReconcilation(user);
            Assert.Equal("HDFC01", Assert.Single((List<FillAllComboBox>)reco.getBankDetails().Unpacked()).StringValueMember);

            // Each file line holds a document number and a dd/MM/yyyy clearance date. The file is
            // read from the user's output folder.
            File.WriteAllLines(Path.Combine(user.COUTPUTFOLDERPATH, "reco.txt"), new[] { "BPHBP   000001,06/05/2026" });
            Assert.Equal("991 vouchers reconciled.", reco.saveManualReco("reco.txt"));

            double? opening, bankBalance;
            var rows = (List<modManualReco>)reco.getManualRecoDetails(new modManualReco { CACCOUNTCODE = "HDFC01", DCASHBANKDATE = new DateTime(2026, 5, 31) },
                out opening, out bankBalance).Unpacked();
            Assert.Equal(10000, opening);
            // The bank balance is 10000 - 700 = 9300. Only the cleared payment counts; the
            // uncleared 1500 receipt does not.
            Assert.Equal(9300, bankBalance);
            // NSELECT is 1 only for the cleared voucher.
            Assert.Equal(new int?[] { 0, 1 }, rows.ConvertAll(r => r.NSELECT));
            Assert.Equal("06/05/2026", rows[1].CCLEARANCEDATE);
            Assert.Equal("Asha Shah", rows[0].CACCOUNTNAME);

            File.WriteAllLines(Path.Combine(user.COUTPUTFOLDERPATH, "reco.txt"), new[] { "BRHB    000001,01/05/2026" });
            // A clearance date earlier than the voucher date is refused with the "02" status.
            Assert.Equal("02Clearance date 01/05/2026 of voucher BRHB    000001 is before its date.", reco.saveManualReco("reco.txt"));
            // CASH01 has no vouchers, so the lookup throws instead of returning an empty list.
            Assert.Equal("Reconcile details not found.", Assert.Throws<FaultException>(() =>
                reco.getManualRecoDetails(new modManualReco { CACCOUNTCODE = "CASH01" }, out opening, out bankBalance)).Message);
        }

        [Fact]
        public void AReconciledVoucherIsNotEditedAndUndoingItOnTheManualScreenFreesItsStatementLine()
        {
            SavePayment(new DateTime(2026, 6, 5), 500, "000777");
            TestDb.Exec("INSERT INTO BankStatement (CBANKCODE, NENTRYNUMBER, DTRANDATE, CCHEQUENO, CPARTICULARS, NDEBITAMOUNT) VALUES ('HDFC01', 3, '2026-06-08', '000777', 'CHQ Drawings', 500)");
            var auto = new bllAutoReconciliation(TestDb.User());
            var bank = (List<modBankStatementAutoReco>)((ListContainer)auto.getAutoReconciliation("HDFC01", "C").Unpacked())[0];
            Assert.Equal("991 statement lines reconciled.", auto.SaveReco(new modAutoReconciliation { CACCOUNTCODE = "HDFC01", BANKSTATEMENT = bank }));

            var payment = Receipt(new DateTime(2026, 6, 5), 550, Line("FEES", 550, 0));
            payment.CSERIESCODE = "HBP";
            payment.CDEBITCREDIT = "C";
            payment.CMUACT = "U";
            payment.CDOCUMENT = "BPHBP   000001";
            // An edit of a reconciled voucher is refused until it is unreconciled.
            Assert.Equal("1 voucher(s) are reconciled with the bank statement: unreconcile them first.", TestDb.Refused(() => new bllPaymentEntry(TestDb.User()).SavePaymentDetail(payment)));

            var user = TestDb.User();
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "vouchertests");
            Directory.CreateDirectory(user.COUTPUTFOLDERPATH);
            // An empty clearance date unreconciles the voucher.
            File.WriteAllLines(Path.Combine(user.COUTPUTFOLDERPATH, "undo.txt"), new[] { "BPHBP   000001," });
            Assert.Equal("991 vouchers reconciled.", new bllManualReconcilation(user).saveManualReco("undo.txt"));
            bank = (List<modBankStatementAutoReco>)((ListContainer)auto.getAutoReconciliation("HDFC01", "C").Unpacked())[0];
            Assert.Equal("BPHBP   000001", Assert.Single(bank).CVOUCHERNUMBER);
            Assert.Equal("991 statement lines reconciled.", auto.SaveReco(new modAutoReconciliation { CACCOUNTCODE = "HDFC01", BANKSTATEMENT = bank }));
        }

        [Fact]
        public void TheBankReconciliationStatementListsUnclearedVouchersDirectEntriesAndBothBalances()
        {
            SaveReceipt(new DateTime(2026, 5, 4), 1500);
            SavePayment(new DateTime(2026, 5, 5), 700, "000777");
            // NBANKRECO holds the clearance date as the number yyyyMMdd. Here it marks the receipt
            // as cleared on 6 May.
            TestDb.Exec(@"UPDATE CashBankVoucher SET NBANKRECO = 20260506 WHERE CSERIESCODE = 'HB';
                INSERT INTO BankStatement (CBANKCODE, NENTRYNUMBER, DTRANDATE, CPARTICULARS, NDEBITAMOUNT, NCREDITAMOUNT, CVOUCHERNUMBER, NBANKRECO) VALUES
                ('HDFC01', 1, '2026-05-06', 'Clearing', 0, 1500, 'BRHB    000001', 20260506), ('HDFC01', 2, '2026-05-09', 'Bank charges', 50, 0, NULL, 0),
                ('HDFC01', 3, '2026-05-10', 'Interest', 0, 20, NULL, 0)");
            var report = new bllBankReconciliation(TestDb.User());
            Assert.Equal(new[] { "CASH01", "HDFC01" }, ((List<FillAllComboBox>)((ListContainer)report.getBankCashAccName().Unpacked())[0]).ConvertAll(c => c.DISPLAYMEMBER));

            var result = (ListContainer)report.getBankRecoDetails(new modBankReconciliationparam { CACCOUNTCODE = "HDFC01", DASONDATE = new DateTime(2026, 5, 31) }).Unpacked();

            Assert.Empty((List<PaymentNotCleared>)result[0]);
            var payment = Assert.Single((List<PaymentNotCleared>)result[1]);
            Assert.Equal("BPHBP   000001", payment.CVOUCHERNO);
            Assert.Equal("FEES", payment.CACCOUNTCODE);
            Assert.Equal(20, Assert.Single((List<DirectBankDeposits>)result[2]).NCREDITAMOUNT);
            Assert.Equal(50, Assert.Single((List<DirectBankPayments>)result[3]).NDEBITAMOUNT);
            var balance = Assert.Single((List<modBankReconciliation>)result[4]);
            // The book balance is 1500 - 700 = 800, a debit.
            Assert.Equal(800, balance.NCLOSINGBALANCE);
            Assert.Equal("Dr", balance.ClosingCrDr);
            // The bank balance is 1500 - 50 + 20 = 1470. It leaves out the uncleared 700 payment.
            Assert.Equal(1470, balance.NBANKBALANCE);

            // As of 1 May there is nothing to report, and the call throws.
            Assert.Equal("Bank Reconciliation Details Not Found", Assert.Throws<FaultException>(() =>
                report.getBankRecoDetails(new modBankReconciliationparam { CACCOUNTCODE = "HDFC01", DASONDATE = new DateTime(2026, 5, 1) })).Message);
        }

        [Fact]
        public void TheBankStatementRunsItsBalanceFromTheFirstLine()
        {
            TestDb.Exec(@"INSERT INTO BankStatement (CBANKCODE, NENTRYNUMBER, DTRANDATE, CPARTICULARS, NDEBITAMOUNT, NCREDITAMOUNT) VALUES
                ('HDFC01', 1, '2026-05-01', 'Opening deposit', 0, 5000), ('HDFC01', 2, '2026-05-09', 'Charges', 50, 0), ('HDFC01', 3, '2026-06-10', 'Deposit', 0, 100)");
            var statement = new bllBankStatement(TestDb.User());

            var lines = (List<modBankStatement>)((ListContainer)statement.getBankStatement(new modBankStatement { CACCOUNTCODE = "HDFC01",
                FromDate = new DateTime(2026, 5, 2), ToDate = new DateTime(2026, 6, 30) }).Unpacked())[0];

            // The 5000 line is outside the range but still seeds the balance: 5000 - 50 = 4950,
            // then + 100 = 5050.
            Assert.Equal(new double?[] { 4950, 5050 }, lines.ConvertAll(l => l.RBALANCE));
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => statement.getBankStatement(new modBankStatement { CACCOUNTCODE = "CASH01" })).Message);
        }
    }

    internal static class VoucherLedgerZip
    {
        /// <summary>
        /// Services return a zipped payload, and this turns it back into the object the test casts.
        /// </summary>
        public static object Unpacked(this modZipClass zip)
        {
            return Serialization.Client.Deserialize(zip);
        }
    }
}
