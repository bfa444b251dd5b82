/*
 * Integration tests against a real database for the bill summary, client-wise bill, interest,
 * interest journal voucher and obligation bill reports. Each report's business object is driven
 * with fixed seed data, and the test checks the rows it returns, the totals it derives and the
 * FaultException messages it raises when nothing matches. The constructor rebuilds a shared seed
 * before every test: two clients in one branch and family on different tariffs, and three bills.
 * Some tests layer extra ledger, voucher or transaction rows on top of that seed through the
 * JvUser and Obligations helpers. Results come back wrapped, so each one is read through
 * TestDb.Unpack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Model;
using Model.MainReports.BillSummary;
using Model.MainReports.ClientWiseDetails;
using Model.Masters;
using Model.Helper;
using Model.Settings;
using Model.Transactions.BillDataGeneration;
using Model.Utility.Addon;
using Xunit;
using ClientWise = BusinessLogicLayer.MainReports.ClientWiseDetails;
using Summary = BusinessLogicLayer.MainReports.BillSummary;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// Client codes are constants because they are spliced into the seed SQL and compared against
    /// report output in the assertions.
    /// </summary>
    public class BillSummaryTests
    {
        private const string ClientA = "IN30000110000011";
        private const string ClientB = "IN30000110000012";

        public BillSummaryTests()
        {
            // The tables are truncated with CASCADE before each test so every fact starts from the
            // same bills and clients. Masters that are not truncated are inserted with ON
            // CONFLICT, which lets a rerun succeed; the family row is upserted so its name is
            // always "Shah family".
            TestDb.Exec(@"TRUNCATE BillMaster, BillDetail, Ledger, FeesClientDetails, ClientMaster, FinancialYear CASCADE");
            // Bill 3 gets no BillDetail rows, so its NSDL charge totals nothing. Bill 1 has two
            // detail lines whose NSDL charges add to 30 + 20 = 50.
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('PN', 'Pune') ON CONFLICT DO NOTHING;
                INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F1', 'Shah family', 'PN') ON CONFLICT (CFAMILYCODE) DO UPDATE SET CFAMILYNAME = EXCLUDED.CFAMILYNAME, CBRANCHCODE = EXCLUDED.CBRANCHCODE;
                INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION) VALUES ('GOLD', 'Gold'), ('BASIC', 'Basic') ON CONFLICT DO NOTHING;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CBSDA, NRATEOFINTEREST) VALUES
                    (1, '" + ClientA + @"', 'Asha Shah', 'PN', 'F1', 'Y', 18), (1, '" + ClientB + @"', 'Bina Rao', 'PN', 'F1', 'N', 0);
                INSERT INTO FeesClientDetails VALUES ('" + ClientA + @"', 'GOLD', '2026-01-01', NULL), ('" + ClientB + @"', 'BASIC', '2026-01-01', NULL);
                INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE, NBILLAMOUNT) VALUES
                    (1, 1, '" + ClientA + @"', '2026-04-30', '2026-04-01', '2026-04-30', 120),
                    (1, 2, '" + ClientB + @"', '2026-04-30', '2026-04-01', '2026-04-30', 50),
                    (1, 3, '" + ClientA + @"', '2026-05-31', '2026-05-01', '2026-05-31', 80);
                INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, NCHARGES, NSDLCHARGE) VALUES
                    (1, 1, '" + ClientA + @"', 70, 30), (1, 1, '" + ClientA + @"', 50, 20), (1, 2, '" + ClientB + @"', 50, 45)");
            // This static global is set on every construction so no earlier test's value carries
            // over into this one.
            CYLEDOR.Global.IsBranch = "N";
        }

        [Fact]
        public void BillDatesAndSummaryListTheBillsOfThePeriod()
        {
            var bll = new Summary.bllBillSummary(TestDb.User());
            var dates = TestDb.Unpack<List<modBillDates>>(bll.getBillDates(new DateTime(2026, 4, 1), new DateTime(2026, 5, 31)));
            // Both April bills share the date 2026-04-30, yet it is listed once, so the bill dates
            // are distinct.
            Assert.Equal(new DateTime?[] { new DateTime(2026, 4, 30), new DateTime(2026, 5, 31) }, dates.ConvertAll(d => d.BillDate).ToArray());

            var rows = TestDb.Unpack<List<modBillSummaryRpt>>(bll.getBillSummary(new modBillSummaryCriteria { FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30) }));
            // April alone covers bills 1 and 2, while the May bill 3 falls outside the period.
            Assert.Equal(2, rows.Count);
            Assert.Equal("Pune", rows[0].CBRANCHNAME);
            Assert.Equal("Shah family", rows[0].CFAMILYNAME);
            Assert.Equal("Asha Shah", rows[0].CCLIENTNAME);
            Assert.Equal("Y", rows[0].CISBSDA);
            Assert.Equal(120, rows[0].DTOTAL);
        }

        [Fact]
        public void AnalysisComparesBilledAmountWithNsdlCharge()
        {
            var rows = TestDb.Unpack<List<modBillSummaryRpt>>(new Summary.bllBillSummary(TestDb.User()).getBillSummary(new modBillSummaryCriteria
            { ReportNameProp = ReportName.Analysis_of_BillSummary, FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30) }));
            // The billed amounts are compared with the summed NSDL charges: bill 1 has 120 against
            // 30 + 20, and bill 2 has 50 against 45.
            Assert.Equal(new double?[] { 120, 50 }, rows.ConvertAll(r => r.DBILLAMOUNT).ToArray());
            Assert.Equal(new double?[] { 50, 45 }, rows.ConvertAll(r => r.DNSDLAMOUNT).ToArray());
            // DDIFF is billed minus NSDL: 120 - 50 = 70 and 50 - 45 = 5.
            Assert.Equal(new double?[] { 70, 5 }, rows.ConvertAll(r => r.DDIFF).ToArray());
            Assert.Equal("Asha Shah", rows[0].CCLIENTNAME);
        }

        [Fact]
        public void SchemeWiseSummaryGroupsBillsByTheClientsTariff()
        {
            var bll = new Summary.bllSchemeWiseBillSummary(TestDb.User());
            var rows = TestDb.Unpack<List<modSchemeWiseBillSummary>>(bll.getSchemeBillSummary(new SchemeWiseBillSummaryParam { FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 5, 31) }));
            // Rows come ordered by tariff code, and the seed gives ClientB BASIC and ClientA GOLD.
            Assert.Equal(new[] { "BASIC", "GOLD", "GOLD" }, rows.ConvertAll(r => r.CFEESMAINCODE).ToArray());
            // Bill 3 has no detail lines, so its difference is the whole 80.
            Assert.Equal(new[] { 5.0, 70, 80 }, rows.ConvertAll(r => r.NDIFF).ToArray());

            // Narrowing to GOLD and to April leaves only ClientA's bill 1.
            var gold = TestDb.Unpack<List<modSchemeWiseBillSummary>>(bll.getSchemeBillSummary(new SchemeWiseBillSummaryParam { FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30), FeesMainCode = "GOLD" }));
            Assert.Equal(1L, Assert.Single(gold).NBILLNUMBER);
        }

        [Fact]
        public void ClientWiseSummaryGivesClientsBillsAndMonthlyTotals()
        {
            var param = new BillSummaryParam { IsClientList = true, ReportType = ReportType.BillSummary, FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 5, 31) };
            var container = TestDb.Unpack<ListContainer>(new ClientWise.bllBillSummary(TestDb.User()).getBillSummaryClientlistWithDetails(param));
            // The container holds three lists in fixed positions: the clients, their bills, and
            // the monthly totals.
            var clients = (List<modCustomerBOID>)container[0];
            var bills = (List<modBillSummary>)container[1];
            var months = (List<modBillSummary>)container[2];
            Assert.Equal(new[] { "Asha Shah", "Bina Rao" }, clients.ConvertAll(c => c.CCLIENTNAME).ToArray());
            // The call writes into the parameter object, clearing IsClientList and setting
            // ToClientCode. Callers holding the same object see these changes.
            Assert.False(param.IsClientList);
            // For the BillSummary report type, ToClientCode ends up as the last client by name.
            Assert.Equal(ClientB, param.ToClientCode);
            // Bills are grouped by client name and then by bill: Asha's bills 1 and 3 come before
            // Bina's bill 2.
            Assert.Equal(new[] { 1, 3, 2 }, bills.ConvertAll(b => b.NBILLNO).ToArray());
            Assert.Equal(new[] { "Apr", "May", "Apr" }, months.ConvertAll(m => m.CMONTH).ToArray());
            // The May row belongs to Asha and holds only bill 3, whose amount is 80.
            Assert.Equal(80, months[1].NTOTAL);
        }

        [Fact]
        public void ClientWiseSummaryOfAnotherReportTypeTakesTheFirstClientByName()
        {
            var param = new BillSummaryParam { IsClientList = true, ReportType = ReportType.Print, FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 5, 31) };
            var container = TestDb.Unpack<ListContainer>(new ClientWise.bllBillSummary(TestDb.User()).getBillSummaryClientlistWithDetails(param));
            // For other report types, the first client by name is taken instead, and only that
            // client's bills are returned.
            Assert.Equal(ClientA, param.ToClientCode);
            Assert.All((List<modBillSummary>)container[1], b => Assert.Equal(ClientA, b.CCLIENTBOID));
        }

        [Fact]
        public void ClientWiseSummaryWithoutBillsIsRefused()
        {
            var bll = new ClientWise.bllBillSummary(TestDb.User());
            // The 2025 period contains no bills.
            var param = new BillSummaryParam { IsClientList = true, FromDate = new DateTime(2025, 4, 1), ToDate = new DateTime(2025, 4, 30) };
            // The list call raises a FaultException, while the XtraReport call below returns the
            // same text with a "Message:" prefix through its out parameter and an empty list.
            var fault = Assert.Throws<FaultException>(() => bll.getBillSummaryClientlistWithDetails(param));
            Assert.Contains("Bill Summary Details Not Found.", fault.Message);

            string error;
            var report = bll.getBillSummary4XtraReport(new BillSummaryParam { FromDate = new DateTime(2025, 4, 1), ToDate = new DateTime(2025, 4, 30) }, out error);
            Assert.Equal("Message:Bill Summary Details Not Found.", error);
            Assert.Empty(report);
        }

        [Fact]
        public void InterestIsChargedOnDebitBalancesForTheDaysTheyStand()
        {
            // ClientB's rate is raised from the seeded 0 to 12 so that its untouched balance also
            // earns interest.
            TestDb.Exec(@"INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                (1, '" + ClientA + @"', '2026-03-31', 'OP1', 1000, 0), (1, '" + ClientA + @"', '2026-04-10', 'JV1', 0, 400), (1, '" + ClientA + @"', '2026-04-21', 'JV2', 0, 1000),
                (1, '" + ClientB + @"', '2026-03-20', 'OP2', 3000, 0); UPDATE ClientMaster SET NRATEOFINTEREST = 12 WHERE CCLIENTBOID = '" + ClientB + "'");
            var rows = TestDb.Unpack<List<modInterestCalculation>>(new ClientWise.bllInterestCalculation(TestDb.User()).getInterestCalculationDetails(
                new modInterestCalculationParam { FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30) }));
            // ClientA gives three rows, one for the opening balance and one for each entry in the
            // period, and ClientB gives one.
            Assert.Equal(4, rows.Count);
            // the 1000 brought in at 18% a year for the 9 days from the from-date, then 600 for the 11 days to the next entry.
            Assert.Equal(new object[] { new DateTime(2026, 4, 1), 1000.0, null, Math.Round(1000 * 18 / 36500.0 * 9, 2) }, new object[] { rows[0].DLEDGERDATE, rows[0].NOPENING, rows[0].NDEBITAMT, rows[0].NINTAMOUNT });
            Assert.Equal(1000, rows[1].NOPENING);
            Assert.Equal(600, rows[1].NBALANCE);
            Assert.Equal(Math.Round(600 * 18 / 36500.0 * 11, 2), rows[1].NINTAMOUNT);
            // The 1000 credit turns the balance to -400. A credit balance earns no interest, so
            // NINTAMOUNT is null rather than zero.
            Assert.Equal(-400, rows[2].NBALANCE);
            Assert.Null(rows[2].NINTAMOUNT);
            // a client with no entry in the period: 3000 at 12% for the 30 days.
            Assert.Equal(new object[] { ClientB, 29.59 }, new object[] { rows[3].CACCOUNTCODE, rows[3].NINTAMOUNT });
        }

        [Fact]
        public void InterestWithoutLedgerRowsIsRefused()
        {
            var fault = Assert.Throws<FaultException>(() => new ClientWise.bllInterestCalculation(TestDb.User()).getInterestCalculationDetails(
                new modInterestCalculationParam { FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30) }));
            // The constructor truncated Ledger and this test adds no entries, so nothing is found.
            Assert.Contains("Records not found.", fault.Message);
        }
        /// <summary>
        /// Builds the voucher test data. ClientA stands at a 36500 debit from 2026-04-01 and
        /// ClientB at a 500 credit. The JV series has last number 4, the HB series carries the tag
        /// BR, and the user's output folder points at a temp directory.
        /// </summary>
        private static Model.User.modUsers JvUser()
        {
            // The truncation clears vouchers and series left by earlier tests, so the next voucher
            // number is always 5.
            TestDb.Exec(@"TRUNCATE JournalVoucher, VoucherSeries, AccountMaster, FinancialYear, DataLockDates CASCADE;
                INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Test DP') ON CONFLICT DO NOTHING;
                INSERT INTO FinancialYear VALUES (1, '2026-2027', '2026-04-01', '2027-03-31');
                INSERT INTO AccountMaster (NFIRMNUMBER, CACCOUNTCODE, CACCOUNTNAME, CBRANCHCODE) VALUES (1, 'INTINC', 'Interest Income', 'PN');
                INSERT INTO VoucherSeries (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CSERIESTAG, NLASTSERIESNO) VALUES (1, '2026-2027', 'JV', 'JV', 4), (1, '2026-2027', 'HB', 'BR', 0);
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                    (1, '" + ClientA + @"', '2026-04-01', 'OP1', 36500, 0), (1, '" + ClientB + @"', '2026-04-01', 'OP2', 0, 500)");
            var user = TestDb.User();
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "BillSummaryTests");
            return user;
        }

        [Fact]
        public void JournalVoucherScreenListsJvSeriesWithNextNumberAndAccounts()
        {
            var container = TestDb.Unpack<ListContainer>(new Utility.Addon.bllInterestCalculationJV(JvUser()).getJournalVoucher());
            var series = Assert.Single((List<FillAllComboBox>)container[0]);
            // The next number is one past NLASTSERIESNO 4, placed after the series code and tag.
            // Only the JV series is listed; HB is left out.
            Assert.Equal("JVJV    000005", series.StringValueMember);
            Assert.Equal("Interest Income", Assert.Single((List<modInterestCalculationJV>)container[1]).CACCOUNTNAME);
        }

        [Fact]
        public void InterestJvPostsOneVoucherPerClientInDebit()
        {
            var jv = new modInterestCalculationJV { CACCOUNTCODE = "INTINC", CSERIESCODE = "JV", DFROMDATE = new DateTime(2026, 4, 1), DTODATE = new DateTime(2026, 4, 10),
                DJVDATE = new DateTime(2026, 4, 10), NINTERESTRATE = 10 };
            var rows = TestDb.Unpack<List<modInterestCal>>(new Utility.Addon.bllInterestCalculationJV(JvUser()).saveIntrest(jv));
            // ClientB's credit balance produces no voucher, so only ClientA's row comes back.
            var row = Assert.Single(rows);
            // 36500 at 10% a year for 10 days.
            Assert.Equal(new[] { ClientA, "Asha Shah", "10/04/2026", "JVJV    000005", "100.00" }, new[] { row.CACCOUNTCODE, row.CACCOUNTNAME, row.DJVDATE, row.CVOUCHERNUMBER, row.CINTEREST });
            // Reading the ledger for the JV date alone proves the voucher was posted as a 100
            // debit to the client.
            var ledger = new ClientWise.bllInterestCalculation(TestDb.User()).getInterestCalculationDetails(new modInterestCalculationParam { FromDate = new DateTime(2026, 4, 10), ToDate = new DateTime(2026, 4, 10), FromClientCode = ClientA, ToClientCode = ClientA });
            Assert.Equal(100, Assert.Single(TestDb.Unpack<List<modInterestCalculation>>(ledger)).NDEBITAMT);
        }

        [Fact]
        public void InterestJvIsRefusedOnAWrongSeriesOrNothingToPost()
        {
            var bll = new Utility.Addon.bllInterestCalculationJV(JvUser());
            var jv = new modInterestCalculationJV { CACCOUNTCODE = "INTINC", CSERIESCODE = "HB", DFROMDATE = new DateTime(2026, 4, 1), DTODATE = new DateTime(2026, 4, 10),
                DJVDATE = new DateTime(2026, 4, 10), NINTERESTRATE = 10 };
            // HB is refused because its series tag is BR and not JV.
            Assert.Contains("not a JV series", Assert.Throws<FaultException>(() => bll.saveIntrest(jv)).Message);
            jv.CSERIESCODE = "JV";
            // Both dates are moved before the 2026-04-01 opening entries, so no balance stands and
            // there is nothing to post.
            jv.DFROMDATE = jv.DTODATE = new DateTime(2026, 3, 1);
            Assert.Contains("No interest to post", Assert.Throws<FaultException>(() => bll.saveIntrest(jv)).Message);
        }
        /// <summary>
        /// Seeds a default state at 9% CGST plus 9% SGST, a GOLD debit charge of 0.04% with a
        /// minimum of 25, and a closing rate of 100. It also adds one debit and one credit
        /// transaction for ClientA, a manual additional charge of 15, and a report note, then
        /// returns the April period.
        /// </summary>
        private static BillPreparationParam Obligations()
        {
            TestDb.Exec(@"TRUNCATE ClientTransaction, ChargesMaster, ClosingRateMaster, AdditionalCharges, ReportNotes CASCADE;
                UPDATE StateMaster SET CSETASDEFAULT = 'N';
                INSERT INTO StateMaster (NSTATECODE, CSTATENAME, NCGSTPERCENT, NSGSTPERCENT, CSETASDEFAULT) VALUES (27, 'Maharashtra', 9, 9, 'Y')
                    ON CONFLICT (NSTATECODE) DO UPDATE SET NCGSTPERCENT = 9, NSGSTPERCENT = 9, CSETASDEFAULT = 'Y';
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000A00011', 'Alpha Ltd') ON CONFLICT DO NOTHING;
                INSERT INTO ChargesMaster (CFEESMAINCODE, NFEESCODE, CFEESDESCRIPTION, CNEWFEESDESCRIPTION, NPERCENTAGE, NMINIMUM, DCHARGESTARTDATE) VALUES
                    ('GOLD', 1, 'Debit', 'Debit charges', 0.04, 25, '2026-01-01');
                INSERT INTO ClosingRateMaster VALUES ('INE000A00011', '2026-04-10', 100);
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CDRCR, DRNQUANTITY, NQUANTITY) VALUES
                    (1, '" + ClientA + @"', 5001, 'INE000A00011', '2026-04-10', 'D', 1000, 1000), (1, '" + ClientA + @"', 5002, 'INE000A00011', '2026-04-10', 'C', 0, 1000);
                INSERT INTO AdditionalCharges (CCLIENTBOID, DTRANSACTIONDATE, NFEESCODE, NMANUALRATE, CNSDLDESCRIPTION) VALUES ('" + ClientA + @"', '2026-04-12', 950, 15, 'Courier');
                INSERT INTO ReportNotes (NFIRMNUMBER, NCODE, CNOTE1) VALUES (1, 3, 'Pay within 7 days')");
            return new BillPreparationParam { FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30) };
        }

        [Fact]
        public void ObligationBillChargesDebitsAndAdditionalChargesWithGst()
        {
            var bll = new ClientWise.bllObligationBill(TestDb.User());
            var param = Obligations();
            // Only ClientA has chargeable activity, and its credit transaction 5002 produces no
            // charge line.
            var client = Assert.Single(TestDb.Unpack<List<modObligationBill>>(bll.getObligationBillDetails(param)));
            // 0.04% of 1000 x 100 = 40, and 15 additional, each with 9% + 9% GST: 47.20 + 17.70.
            Assert.Equal(64.9, client.NOBLIGATEDBILL, 2);
            // 64.90 is rounded to the whole rupee, and the 0.10 gap between the two is reported as
            // NDIFF.
            Assert.Equal(65, client.NROUNDEDBILLAMT);
            Assert.Equal(0.1, client.NDIFF, 2);

            var lines = TestDb.Unpack<List<modObligationBill>>(bll.getObligationBillDetailsZoom(param, ClientA));
            Assert.Equal(new[] { "Debit charges", "Courier" }, lines.ConvertAll(l => l.CNEWFEESDESCRIPTION).ToArray());
            Assert.Equal("Alpha Ltd", lines[0].CCOMPANYNAME);
            // 9% of the 40 debit charge is 3.6.
            Assert.Equal(3.6, lines[0].NCGSTAMT);
        }

        [Fact]
        public void ObligationReportGivesLinesWithBalancesAndNotes()
        {
            // The 200 debit before the from-date becomes the previous balance, and the 150 credit
            // inside April becomes the payment received.
            TestDb.Exec(@"INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                (1, '" + ClientA + @"', '2026-03-31', 'OP1', 200, 0), (1, '" + ClientA + @"', '2026-04-15', 'RC1', 0, 150)");
            var container = TestDb.Unpack<ListContainer>(new ClientWise.bllObligationBill(TestDb.User()).getObligationReport(Obligations()));
            var lines = (List<modObligationBill>)container[0];
            Assert.Equal(2, lines.Count);
            Assert.Equal("5001", lines[0].NNSDLDPMTRANSACTIONNO);
            Assert.Equal(200, lines[0].NPREVIOUSBAL);
            Assert.Equal(150, lines[0].NPAYMENTRECEIVED);
            Assert.Equal(47, lines[0].NGSTAMT);
            // The second container entry is the report note text seeded by Obligations.
            Assert.Contains("Pay within 7 days", (string)container[1]);
        }

        [Fact]
        public void ObligationBillWithoutChargesIsRefused()
        {
            var bll = new ClientWise.bllObligationBill(TestDb.User());
            var param = Obligations();
            // No transactions or additional charges fall on 2026-03-01, so all three calls refuse.
            param.FromDate = param.ToDate = new DateTime(2026, 3, 1);
            Assert.Contains("Obligation Bill Details not found.", Assert.Throws<FaultException>(() => bll.getObligationBillDetails(param)).Message);
            Assert.Contains("Details not found.", Assert.Throws<FaultException>(() => bll.getObligationBillDetailsZoom(param, ClientA)).Message);
            Assert.Contains("Obligation Bill Details not found.", Assert.Throws<FaultException>(() => bll.getObligationReport(param)).Message);
        }
    }
}
