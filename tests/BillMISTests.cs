/*
 * Integration tests of the MIS and GST reports built from stored bills, run against the TestDb
 * database. The constructor empties the bill, charge and master tables and seeds a fixed set: two
 * clients in two branches, one ISIN, tariff T1 with three fee codes, two bills dated 30 April
 * 2025, one dated 30 June, and five charge lines. Each test then checks a report's totals against
 * those rows. The process-wide IsBranch flag is reset to N before every test.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.MainReports;
using BusinessLogicLayer.MISReports;
using Model;
using Model.MainReports;
using Model.MISReports;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// The MIS and GST reports totalled from the stored bills and their charge lines.
    /// </summary>
    public class BillMISTests
    {
        /// <summary>
        /// BoA is Asha Rao at HO with a GSTIN, and BoB is Bala Iyer at BR1 without one; every
        /// charge line uses IsinX.
        /// </summary>
        private const string BoA = "IN30999900000011", BoB = "IN30999900000012", IsinX = "INE000X01011";
        /// <summary>
        /// From and To bound April 2025, which holds bills 1 and 2; June is the bill date of bill
        /// 3, which the April ranges must leave out.
        /// </summary>
        private static readonly DateTime From = new DateTime(2025, 4, 1), To = new DateTime(2025, 4, 30), June = new DateTime(2025, 6, 30);

        public BillMISTests()
        {
            // CASCADE clears dependent rows too, so every test starts from the same seed.
            TestDb.Exec("TRUNCATE BillDetail, BillMaster, ChargesMaster, FeesCodeMaster, ClientMaster, BranchMaster, ISINMaster CASCADE");
            CYLEDOR.Global.IsBranch = "N";
            TestDb.Exec("INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('BR1', 'Pune')");
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CCLIENTGSTNO, CITPANNUMBER)
                VALUES (1, @p0, 'Asha Rao', 'HO', '27AAAPR1234A1Z5', 'AAAPR1234A'), (1, @p1, 'Bala Iyer', 'BR1', NULL, 'AAAPI5678B')", BoA, BoB);
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p0, 'Alpha Ltd')", IsinX);
            TestDb.Exec("INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION) VALUES ('T1', 'Tariff')");
            TestDb.Exec(@"INSERT INTO ChargesMaster (CFEESMAINCODE, NFEESCODE, CFEESDESCRIPTION, DCHARGESTARTDATE) VALUES
                ('T1', 1, 'Debit Transaction', '2020-01-01'), ('T1', 2, 'AMC Charges', '2020-01-01'), ('T1', 3, 'Stamp Duty', '2020-01-01')");
            // Bill 1 is BoA's: 150, with 100 taxable and 9 each of CGST and SGST. Bill 2 is BoB's:
            // 650, with 500 taxable and 90 IGST, served from Karnataka. Bill 3 is BoA's June bill
            // of 999 with no tax.
            Bill(1, BoA, To, 150, 100, 9, 0, "Maharashtra");
            Bill(2, BoB, To, 650, 500, 0, 90, "Karnataka");
            Bill(3, BoA, June, 999, 0, 0, 0, "Maharashtra");
            // All lines are dated 10 April 2025 whatever their bill's date, so bill 3's line of
            // 999 would count if a report went by the line's date; the expected totals leave it
            // out.
            Line(1, BoA, 1, 30, 10, 20, 1000);
            Line(1, BoA, 2, 100, 0, 0, 0);
            Line(2, BoB, 1, 50, 20, 30, 4000);
            Line(2, BoB, 3, 5, 0, 0, 0);
            Line(3, BoA, 1, 999, 0, 0, 0);
        }

        private static void Bill(long no, string boid, DateTime billDate, decimal amount, decimal taxable, decimal cgst, decimal igst, string corpState)
        {
            // @p2, the bill date, fills both DBILLDATE and DENDTRANSACTIONDATE, and @p3 starts the
            // period on the first of that month. @p7 and @p8 fill CGST and SGST alike, so a bill
            // with 9 CGST also carries 9 SGST. The invoice number is the bill number plus 1000,
            // and the client's service state is always Maharashtra.
            TestDb.Exec(@"INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE, NBILLAMOUNT,
                NGSTINVOICENUMBER, NTAXABLEAMT, NCGSTPERCENT, NCGSTVALUE, NSGSTPERCENT, NSGSTVALUE, NIGSTPERCENT, NIGSTVALUE, CGSTNUMBER, CCLBRSERVICESTATE, CCORPERSERVICESTATE)
                VALUES (1, @p0, @p1, @p2, @p3, @p2, @p4, @p5, @p6, @p7, @p8, @p7, @p8, @p9, @p10, 'GSTIN1', 'Maharashtra', @p11)",
                no, boid, billDate, new DateTime(billDate.Year, billDate.Month, 1), amount, no + 1000, taxable,
                cgst > 0 ? 9m : 0m, cgst, igst > 0 ? 18m : 0m, igst, corpState);
        }

        private static void Line(long bill, string boid, int fee, decimal charges, decimal nsdl, decimal gain, decimal value)
        {
            // Each line is a debit of 10 units of IsinX; its value, fee code and three charge
            // columns come from the arguments.
            TestDb.Exec(@"INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, CISINCODE, CDRCR, NQUANTITY, NVALUE, NFEESCODE, NCHARGES, NSDLCHARGE, NGAINLOSS)
                VALUES (1, @p0, @p1, '2025-04-10', @p2, 'D', 10, @p3, @p4, @p5, @p6, @p7)", bill, boid, IsinX, value, fee, charges, nsdl, gain);
        }

        [Fact]
        public void BillAnalysisCountsBillsPerAmountBandAndZoomsIntoABand()
        {
            var analysis = new bllBillAnalysis(TestDb.User());
            var criteria = new modBillAnalysisCriteria { DFROMDATE = From, DTODATE = To, NBANDAMOUNT = 500 };

            // With a band of 500, the April bills of 150 and 650 fall in band 1 (up to 500) and
            // band 2 (500 to 1000). Each band holds one of two bills, 50 percent, and band 2
            // carries 650 of 800, 81.25 percent.
            var bands = TestDb.Unpack<List<modBillAnalysis>>(analysis.getBillAnalysis(criteria));

            Assert.Equal(new[] { 1, 2 }, bands.ConvertAll(b => b.NORDER));
            Assert.Null(bands[0].NEXCEEDING);
            Assert.Equal(500, bands[1].NEXCEEDING);
            Assert.Equal("1000", bands[1].NOTEXCEEDING);
            Assert.Equal(50, bands[1].NBILLINGPERCENTAGE);
            Assert.Equal(81.25, bands[1].NBILLAMTPERCENTAGE);
            var bills = TestDb.Unpack<List<modBillAnlysisZoom>>(analysis.getBillAnalysisZoom(bands[1], criteria));
            Assert.Equal("Bala Iyer", Assert.Single(bills).CCLIENTNAME);
            Assert.Equal(650, bills[0].NAMOUNT);
            // A range with no bills unpacks to null rather than to an empty list.
            Assert.Null(TestDb.Unpack<List<modBillAnalysis>>(analysis.getBillAnalysis(new modBillAnalysisCriteria { DFROMDATE = To.AddDays(1), DTODATE = To.AddDays(2), NBANDAMOUNT = 500 })));
        }

        [Fact]
        public void TransactionBreakupTotalsFeeCodesZoomsPerClientAndListsABill()
        {
            var breakup = new bllTransactionBreakup(TestDb.User());
            var param = new TransactionBreakupParam { DFROMDATE = From, DTODATE = To };

            var fees = TestDb.Unpack<List<modTransactionBreakup>>(breakup.getTransactionBreakup(param));

            // For fee 1 in April, bills 1 and 2 give a volume of 2, DP charges of 30 + 50 = 80,
            // NSDL charges of 10 + 20 = 30 and gain of 20 + 30 = 50; the June bill's 999 is not in
            // it.
            var debit = fees.Find(f => f.NFEESCODE == 1);
            Assert.Equal("Debit Transaction", debit.CFEESDESCRIPTION);
            Assert.Equal(2, debit.NVOLUME);
            Assert.Equal(80, debit.NDPCHARGES);
            Assert.Equal(30, debit.NNSDLCAHRGES);
            Assert.Equal(50, debit.NGAINLOSS);
            var clients = TestDb.Unpack<List<modTransactionBreakup>>(breakup.getTransactionBreakupZoom(param, 1));
            Assert.Equal(new[] { BoA, BoB }, clients.ConvertAll(c => c.CBOID));
            Assert.Equal(2, clients[1].NBILLNUMBER);
            // The summary lists bill 1's two lines in fee-code order and takes the scrip name from
            // ISINMaster.
            var lines = TestDb.Unpack<List<modClientWiseBillSummary>>(breakup.getClientWiseBillSummary(new modTransactionBreakup { CBOID = BoA, NBILLNUMBER = 1 }));
            Assert.Equal(new[] { "Debit Transaction", "AMC Charges" }, lines.ConvertAll(l => l.CCHARGENAME));
            Assert.Equal("Alpha Ltd", lines[0].CSCRIPNAME);
            Assert.Equal(10, lines[0].NNSDLCHARGES);
            // A fee code with no lines throws a FaultException, whose message is compared exactly.
            var none = Assert.Throws<FaultException>(() => breakup.getTransactionBreakupZoom(param, 9));
            Assert.Equal("Record Not found", none.Message);
        }

        [Fact]
        public void ChargesBifurcationSplitsChargeLinesByHeadPerClientAndFiltersTheBranch()
        {
            var bifurcation = new bllClientChargesBifurcation(TestDb.User());

            var rows = TestDb.Unpack<List<modClientChargesBifurcation>>(bifurcation.getClientChargesBifurcation(
                new ClientChargesBifurcationParam { DFROMDATE = From, DTODATE = To }));

            // There is one row per client, BoA first, with its branch name from BranchMaster.
            // BoA's fee 1 line goes to DP charges and fee 2 to AMC, and the count of 2 matches
            // bill 1's two lines.
            Assert.Equal(new[] { BoA, BoB }, rows.ConvertAll(r => r.CCLIENTBOID));
            Assert.Equal("Head Office", rows[0].CBRANCHNAME);
            Assert.Equal(150, rows[0].NBILLAMT);
            Assert.Equal(30, rows[0].NDPCHARGES);
            Assert.Equal(100, rows[0].NAMCCHG);
            Assert.Equal(2, rows[0].NTOTALTRAN);
            Assert.Equal(9, rows[0].NCGSTVALUE);
            // BoB's fee 3 line is the stamp charge, and its tax is IGST only.
            Assert.Equal(5, rows[1].NSTAMPCHARGES);
            Assert.Equal(90, rows[1].NIGSTVALUE);
            var branch = TestDb.Unpack<List<modClientChargesBifurcation>>(bifurcation.getClientChargesBifurcation(
                new ClientChargesBifurcationParam { DFROMDATE = From, DTODATE = To, CBRANCHCODE = "BR1" }));
            Assert.Equal(BoB, Assert.Single(branch).CCLIENTBOID);
            // A branch with no clients throws rather than returning an empty list.
            Assert.Throws<FaultException>(() => bifurcation.getClientChargesBifurcation(
                new ClientChargesBifurcationParam { DFROMDATE = From, DTODATE = To, CBRANCHCODE = "XX" }));
        }

        [Fact]
        public void DPIncomeTotalsEachChargeHeadAndIsEmptyOutsideTheBills()
        {
            var income = new bllDPIncomeReport(TestDb.User());

            var heads = TestDb.Unpack<List<modDPIncomeReport>>(income.getDPIncomeReport(new modDPIncomeReportCriteria { DFROMDATE = From, DTODATE = To }));

            // Heads come sorted by name. For Debit Transaction, two accounts and two lines bill 80
            // on a transaction value of 1000 + 4000 = 5000.
            Assert.Equal(new[] { "AMC Charges", "Debit Transaction", "Stamp Duty" }, heads.ConvertAll(h => h.CCHARGESHEADER));
            Assert.Equal(2m, heads[1].NNOOFACCOUNTS);
            Assert.Equal(80m, heads[1].NBILLEDAMOUNT);
            Assert.Equal(2m, heads[1].NNOOFSLIPSREQUESTS);
            Assert.Equal(5000m, heads[1].NTRANSACTIONVALUE);
            // A range after every bill gives an empty list, not null and not a fault, unlike the
            // bill analysis and the breakup zoom.
            Assert.Empty(TestDb.Unpack<List<modDPIncomeReport>>(income.getDPIncomeReport(new modDPIncomeReportCriteria { DFROMDATE = June.AddDays(1), DTODATE = June.AddDays(9) })));
        }

        [Fact]
        public void ServiceTaxRegisterSummarisesPeriodsAndAddsTheFirstPeriodsDetailOnScreen()
        {
            var register = new bllServiceTaxRegister(TestDb.User());

            // Type S with the flag false puts the summary per period in item 0 and the detail of
            // the first period in item 1; with the flag true only the summary comes back.
            var screen = TestDb.Unpack<ListContainer>(register.getServiceTaxRegister(From, June, "S", false));

            var summary = (List<modServiceTaxRegister>)screen[0];
            // Periods are keyed by the transaction start date, the first of the bill's month.
            // April's row adds bills 1 and 2: 150 + 650 = 800, with 100 + 500 = 600 taxable.
            Assert.Equal(new[] { From, new DateTime(2025, 6, 1) }, summary.ConvertAll(s => s.DSTARTTRANSACTIONDATE));
            Assert.Equal(800, summary[0].NSMRYBILLAMT);
            Assert.Equal(600, summary[0].NTAXABLE);
            Assert.Equal(90, summary[0].IGSTVALUE);
            var detail = (List<modServiceTaxRegister>)screen[1];
            Assert.Equal(new double?[] { 1, 2 }, detail.ConvertAll(d => d.NBILLNUMBER));
            Assert.Equal("Asha Rao", detail[0].CCLIENTNAME);
            // Bill 1's SGST is 9 because the seed fills SGST with the CGST value.
            Assert.Equal(9, detail[0].SGSTVALUE);
            Assert.Single(TestDb.Unpack<ListContainer>(register.getServiceTaxRegister(From, June, "S", true)));
            // Type D for the print report lists all three bills from April to June.
            Assert.Equal(3, register.getServiceTaxRegister4XtraReport(From, June, "D").Count);
            var none = Assert.Throws<FaultException>(() => register.getServiceTaxRegister4XtraReport(From, From, "D"));
            Assert.Equal("Record Not found", none.Message);
        }

        [Fact]
        public void GSTTaxPayableListsInvoicesAndTotalsPerRegistrationAndForIntegratedTax()
        {
            var payable = new bllGSTTaxPayable(TestDb.User());

            var result = TestDb.Unpack<ListContainer>(payable.getGSTTaxPayableDetails(new modGSTTaxPayableParam { DFROMDATE = From, DTODATE = To }));

            // The result is keyed by name: DetailsList per invoice, SummaryList per registration
            // and IGSTSummaryList per integrated-tax state.
            var details = result.GetSourceOfKey<List<modGSTTaxPayable>>("DetailsList");
            Assert.Equal(new[] { "1001", "1002" }, details.ConvertAll(d => d.NGSTINVOICENUMBER));
            Assert.Equal("27AAAPR1234A1Z5", details[0].CCLIENTGSTNUMBER);
            Assert.Equal("BR1", details[1].CBRANCHCODE);
            // The one registration, GSTIN1, totals both April bills: 800, with CGST 9 from bill 1.
            // No UGST is seeded, so that value stays null.
            var summary = Assert.Single(result.GetSourceOfKey<List<modGSTTaxPayable>>("SummaryList"));
            Assert.Equal(800, summary.NBILLVALUE);
            Assert.Equal(9, summary.NCGSTVALUE);
            Assert.Null(summary.NUGSTVALUE);
            var igst = Assert.Single(result.GetSourceOfKey<List<modGSTTaxPayable>>("IGSTSummaryList"));
            // Only bill 2 carries IGST, at 18 percent from Karnataka.
            Assert.Equal("Karnataka", igst.CCORPERSERVICESTATE);
            Assert.Equal(18, igst.NIGSTPERCENT);
            // A range of 30 April alone finds nothing, although bills 1 and 2 carry that bill
            // date; this message's wording differs from the other reports'.
            var none = Assert.Throws<FaultException>(() => payable.getGSTTaxPayableDetails(new modGSTTaxPayableParam { DFROMDATE = To, DTODATE = To }));
            Assert.Equal("Records not found.", none.Message);
        }
    }
}
