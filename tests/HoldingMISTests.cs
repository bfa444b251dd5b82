/*
 * Runs xUnit tests of the MIS report services against a database that is emptied and reseeded
 * before every test. The constructor loads three ISINs, closing rates on a few days and two
 * clients. The helpers insert rows under firm number 1; each test then adds holdings, transactions
 * or instructions, calls one business-layer report and opens its zipped result through Data.
 * Expected figures are quantity times a seeded closing rate, and each test also checks the fault
 * message or null payload the service gives when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.MISReports;
using Model.MISReports;
using Model.Settings;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// The MIS reports valued from holdings, transactions and instructions at the closing rates.
    /// </summary>
    public class HoldingMISTests
    {
        /// <summary>
        /// BoC and BoD get a ClientMaster row only in the tests that call Client for them.
        /// </summary>
        private const string BoA = "IN30999900000001", BoB = "IN30999900000002", BoC = "IN30999900000003", BoD = "IN30999900000004";
        private const string IsinX = "INE000X01011", IsinY = "INE000Y01011", IsinZ = "INE000Z01011";
        /// <summary>
        /// D2 has a rate only for IsinX (120), so reports valued on D2 show whether IsinY falls
        /// back to its D1 rate. D3 has no rate until a test adds one.
        /// </summary>
        private static readonly DateTime D1 = new DateTime(2025, 4, 1), D2 = new DateTime(2025, 4, 2), D3 = new DateTime(2025, 4, 3);

        /// <summary>
        /// xUnit builds a new instance for every test, so this reset and reseed runs before each
        /// one.
        /// </summary>
        public HoldingMISTests()
        {
            // CASCADE also empties rows in other tables that reference these, so no earlier test's
            // data leaks into the expected totals.
            TestDb.Exec(@"TRUNCATE Holding, ClientTransaction, ClosingRateMaster, ClientInstruction, PromoterDefinition, ISINMaster, ClientMaster CASCADE");
            // This is process-wide static state, so it is set here rather than relied on from
            // whatever ran before.
            CYLEDOR.Global.IsBranch = "N";
            Isin(IsinX, "Alpha Ltd", "01", "N");
            Isin(IsinY, "Beta Ltd", "01", "N");
            // IsinZ is the only debt security and the only one with status "02". The BSDA debt
            // split and the inactive-ISIN filter depend on it.
            Isin(IsinZ, "Gamma Bonds", "02", "Y");
            Rate(IsinX, D1, 100);
            Rate(IsinX, D2, 120);
            Rate(IsinY, D1, 50);
            Rate(IsinZ, D1, 10);
            Client(BoA, "Asha Rao");
            Client(BoB, "Bala Iyer");
        }

        /// <summary>
        /// The services return a modZipClass payload; this unpacks it into the list the test casts
        /// to. Some reports give null here instead of throwing when nothing matches.
        /// </summary>
        private static object Data(Model.Settings.modZipClass zip)
        {
            return Serialization.Client.Deserialize(zip);
        }

        private static void Isin(string isin, string name, string status, string debt)
        {
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME, CSECURITYSTATUS, CDEBTSECURITY) VALUES (@p0, @p1, @p2, @p3)", isin, name, status, debt);
        }

        private static void Rate(string isin, DateTime date, decimal rate)
        {
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p0, @p1, @p2)", isin, date, rate);
        }

        private static void Client(string boid, string name, int status = 1, string branch = "HO", string dpStatus = "01", string bsda = "N")
        {
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CGROUPCODE, CFAMILYCODE, NCUSTOMERSTATUSCODE, CCLIENTSTATUS, CBSDA)
                VALUES (1, @p0, @p1, @p2, 'G1', 'F1', @p3, @p4, @p5)", boid, name, branch, (short)status, dpStatus, bsda);
        }

        /// <summary>
        /// The ledger balance is set one above the free balance so a test can tell which column a
        /// report read. A zero quantity keeps both at zero.
        /// </summary>
        private static void Hold(string boid, string isin, DateTime date, decimal qty, short type = 11)
        {
            TestDb.Exec(@"INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE, NLEDBALANCE)
                VALUES (1, @p0, @p1, @p2, @p3, @p4, @p5)", boid, isin, type, date, qty, qty == 0 ? 0 : qty + 1);
        }

        /// <summary>
        /// The serial number is the transaction number plus 1000, and the counter code, market,
        /// settlement and CM BP ID are fixed. The NSDL report test reads them back from these
        /// values.
        /// </summary>
        private static void Txn(string boid, long no, string isin, DateTime date, string drcr, decimal qty, string description = "Off Market Transfer")
        {
            TestDb.Exec(@"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CNSDLDESCRIPTION, CDRCR,
                NQUANTITY, NSERIALNO, CCOUNTERCODE, CMARKETCODE, CSETTLEMENTNO, CCMBPID) VALUES (1, @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 'IN30888800000009', 'NR', '2025001', 'IN555555')",
                boid, no, isin, date, description, drcr, qty, (decimal)(no + 1000));
        }

        [Fact]
        public void HoldingTypesAreListed()
        {
            // 11 is the free-balance type, which Hold also uses as its default.
            var types = (List<modHoldingType>)Data(new bllClientWiseHoldingPattern(TestDb.User()).getHoldingType());
            Assert.Equal("Free Balance", types.Find(t => t.NHOLDINGTYPE == 11).CHOLDINGTYPEDESCRIPTION);
        }

        [Fact]
        public void ClientWisePatternValuesTheLatestHoldingsOfTheTypeAtTheRateOfTheDate()
        {
            // Only BoA's 10 and BoB's 20 at type 11 on or before D2 count. BoB's pledged type-14
            // row, BoA's D3 row after the date and BoC's zero row without a client master are left
            // out.
            Hold(BoA, IsinX, D1, 10);
            Hold(BoB, IsinY, D1, 20);
            Hold(BoB, IsinX, D1, 5, 14);
            Hold(BoA, IsinX, D3, 999);
            Hold(BoC, IsinX, D1, 0);

            var rows = (List<modClientWiseHolding>)Data(new bllClientWiseHoldingPattern(TestDb.User()).getClientWiseHoldingPattern(
                new modClientWiseHoldingPattern { ReportName = ReportName.ClientWiseHoldingPattern, DHOLDINGDATE = D2, NHOLDINGTYPE = 11 }));

            Assert.Equal(new[] { BoA, BoB }, rows.ConvertAll(r => r.CCLIENTBOID));
            Assert.Equal("Asha Rao", rows[0].CCLIENTNAME);
            Assert.Equal(10, rows[0].NFREEBAL);
            // 10 × 120, the IsinX rate of D2.
            Assert.Equal(1200, rows[0].NVAL);
            // BoB's 20 IsinY have no D2 rate and come to 20 × 50 = 1000. BoA's share is then 1200
            // / 2200 × 100 = 54.5454…, shown to four places.
            Assert.Equal(54.5455, rows[0].NPER);
        }

        [Fact]
        public void IsinWisePatternGroupsOnTheIsinAndNoHoldingIsRefused()
        {
            Hold(BoA, IsinX, D1, 10);
            Hold(BoB, IsinX, D1, 5, 14);
            Hold(BoB, IsinY, D1, 20);
            var pattern = new bllClientWiseHoldingPattern(TestDb.User());

            var rows = (List<modClientWiseHolding>)Data(pattern.getClientWiseHoldingPattern(
                new modClientWiseHoldingPattern { ReportName = ReportName.Holding, DHOLDINGDATE = D1 }));

            // In the ISIN-wise report, CCLIENTBOID and CCLIENTNAME carry the ISIN and its company.
            Assert.Equal(new[] { IsinX, IsinY }, rows.ConvertAll(r => r.CCLIENTBOID));
            Assert.Equal("Alpha Ltd", rows[0].CCLIENTNAME);
            // The pledged 5 count here with BoA's 10, since no holding type is given.
            Assert.Equal(15, rows[0].NFREEBAL);
            // 15 × 100 = 1500 of 1500 + 20 × 50 = 2500 gives 60.
            Assert.Equal(60, rows[0].NPER);
            // No holding exists on or before the day before D1, so the service throws instead of
            // returning an empty list.
            var refused = Assert.Throws<FaultException>(() => pattern.getClientWiseHoldingPattern(
                new modClientWiseHoldingPattern { ReportName = ReportName.ClientWiseHoldingPattern, DHOLDINGDATE = D1.AddDays(-1) }));
            Assert.Equal("Record Not found", refused.Message);
        }

        [Fact]
        public void TransactionValuationAddsEachTransactionAtTheRateOfItsDate()
        {
            Txn(BoA, 1, IsinX, D1, "C", 10);
            Txn(BoA, 2, IsinX, D2, "D", 5);
            // The Opening Balance row and the D3 row must not reach the valuation.
            Txn(BoA, 3, IsinX, D1, "C", 100, "Opening Balance");
            Txn(BoA, 4, IsinX, D3, "C", 7);
            var valuation = new bllTransactionValuation(TestDb.User());

            var row = Assert.Single((List<modTransactionValuation>)Data(valuation.getTransactionValuation(new TransactionValuationParam { DFROMDATE = D1, DTODATE = D2 })));

            Assert.Equal("Alpha Ltd", row.CCOMPANYNAME);
            // 10 × 100 on D1 plus 5 × 120 on D2 = 1600. The debit of 5 is added to the value, not
            // subtracted.
            Assert.Equal(1600, row.NQUANTITY_VALUE);
            var refused = Assert.Throws<FaultException>(() => valuation.getTransactionValuation(new TransactionValuationParam { DFROMDATE = D3.AddDays(1), DTODATE = D3.AddDays(2) }));
            Assert.Equal("Record Not found", refused.Message);
        }

        [Fact]
        public void DepositoryTransactionsComeByDateWithTheirMarketValue()
        {
            Txn(BoB, 7, IsinY, D2, "D", 4);
            Txn(BoA, 8, IsinX, D1, "C", 10);
            var report = new bllNSDLImplementation(TestDb.User());

            var rows = (List<modNSDLInstruction>)Data(report.getNSDLImplementation(new modNSDLImplementationParam { DFROMDATE = D1, DTODATE = D3 }));

            // Rows come ordered by date, so number 8 on D1 precedes number 7 on D2.
            Assert.Equal(new long[] { 8, 7 }, rows.ConvertAll(r => r.NNSDLDPMTRANSACTIONNO));
            // 8 + 1000, as Txn sets the serial number.
            Assert.Equal("1008", rows[0].CSERIALNO);
            Assert.Equal(D1, rows[0].DTRANSACTIONDATE);
            Assert.Equal("IN30888800000009", rows[0].CTRANSFEREDTO);
            Assert.Equal("IN555555", rows[0].CCMBPID);
            Assert.Equal(1000, rows[0].MARKETVALUE);
            // 4 × 50, using IsinY's D1 rate because D2 has none.
            Assert.Equal(200, rows[1].MARKETVALUE);
            var refused = Assert.Throws<FaultException>(() => report.getNSDLImplementation(new modNSDLImplementationParam { DFROMDATE = D3, DTODATE = D3 }));
            // This report's message differs in case from the others.
            Assert.Equal("Record Not Found", refused.Message);
        }

        [Fact]
        public void HighValueInstructionsReachTheValueAskedAndNoneGivesNull()
        {
            // Instruction 501 is verified, executes on D2 and has quantity 10. Instruction 502 is
            // only entered, executes on D1 and has quantity 5.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, CCLIENTBOID, CISINCODE, NQUANTITY, DEXECUTIONDATE,
                CMAKER, CCHECKER, CRECHECKER, CSTATUS) VALUES (1, 1, 501, 'L', @p0, @p1, 10, @p2, 'maker', 'checker', 'rechecker', 'Verified'),
                (1, 2, 502, 'L', @p0, @p1, 5, @p3, 'maker', NULL, NULL, 'Entered')", BoA, IsinX, D2, D1);
            var report = new bllHighValueTransaction(TestDb.User());

            // 501 is worth 10 × 120 = 1200, reaching 1000. 502 comes to only 5 × 100 = 500.
            var row = Assert.Single((List<modHighValueTransaction>)Data(report.getHighValueTxnReport(new modHighValueTxnCriteria { DFROMDATE = D1, DTODATE = D2, NVALUE = 1000 })));

            Assert.Equal(501, row.NSERIALNO);
            Assert.Equal(1200, row.NHIGHVALUE);
            Assert.Equal("Alpha Ltd", row.CCOMPANYNAME);
            Assert.Equal("rechecker", row.CRECHECKER);
            Assert.Equal(D2, row.DEXECUTIONDATE);
            // Nothing reaches 5000, and this report answers with a null payload rather than a
            // fault.
            Assert.Null(Data(report.getHighValueTxnReport(new modHighValueTxnCriteria { DFROMDATE = D1, DTODATE = D2, NVALUE = 5000 })));
        }

        [Fact]
        public void IsinHoldersAreValuedInDoubleAndFilteredOnTheIsinStatus()
        {
            // A rate with paise and a two-million quantity test that the product survives the
            // double arithmetic.
            Rate(IsinX, D3, 1234.55m);
            Hold(BoA, IsinX, D3, 2000000);
            Hold(BoB, IsinZ, D3, 30);
            Hold(BoB, IsinX, D3, 0);
            var report = new bllActiveInactiveISINHolder(TestDb.User());

            var active = Assert.Single((List<ActiceInactiveISINHolderDetails>)Data(report.getActiveInActiveISINHolderDetails(
                new modActiceInactiveISINHolder { DHOLDINGDATE = D3, CSTATUS = "A" })));
            // The inactive row is BoB's IsinZ, whose ISIN status is "02". BoB's zero IsinX row
            // does not appear.
            var inactive = Assert.Single((List<ActiceInactiveISINHolderDetails>)Data(report.getActiveInActiveISINHolderDetails(
                new modActiceInactiveISINHolder { DHOLDINGDATE = D3, CSTATUS = "I" })));

            Assert.Equal(1234.55, active.NMARKETRATE);
            // 2,000,000 × 1234.55 = 2,469,100,000, compared to two decimal places because the
            // value is a double.
            Assert.Equal(2469100000, active.NVALUATION, 2);
            // The ledger balance comes from Hold's quantity plus one.
            Assert.Equal(2000001, active.NLEDBALANCE);
            Assert.Equal("Active", active.CDPSTATUSDESCRIPTION);
            Assert.Equal(BoB, inactive.CCLIENTBOID);
            Assert.Equal("Suspended for Debit and Credit", inactive.CDPSTATUSDESCRIPTION);
            // With no CSTATUS and no holding on D2, the service throws.
            var refused = Assert.Throws<FaultException>(() => report.getActiveInActiveISINHolderDetails(new modActiceInactiveISINHolder { DHOLDINGDATE = D2 }));
            Assert.Equal("Active InActive ISIN Holder Details Not Found", refused.Message);
        }

        [Fact]
        public void NetworthSplitsClearingMembersPromotersAndBanksAndNoHoldingIsRefused()
        {
            // Status 6 makes BoC a clearing member and status 10 makes BoD a bank. The next line
            // makes BoB promoter of IsinX.
            Client(BoC, "Clearing Member", 6);
            Client(BoD, "Bank", 10);
            TestDb.Exec("INSERT INTO PromoterDefinition (CCLIENTBOID, CISINCODE) VALUES (@p0, @p1)", BoB, IsinX);
            Hold(BoC, IsinX, D1, 10);
            Hold(BoB, IsinX, D1, 20);
            Hold(BoD, IsinX, D1, 30);
            Hold(BoA, IsinX, D1, 40);

            var calculator = new bllNetworthCalculator(TestDb.User());
            var row = Assert.Single((List<NetworthCalculatorparam>)Data(calculator.getNetworthCalculator(
                new NetworthCalculatorparam { FinancialYear = "2025-2026", AsONDate = D1, NetworthofCompany = 100000, AllowedNetworth = 10000 })));

            Assert.Equal("2025-2026", row.FinancialYear);
            Assert.Equal(10000, row.AllowedNetworth);
            // At 100 each: BoC 10 → 1000, BoB 20 → 2000, BoD 30 → 3000, and All is the four
            // holdings, 10000. 9000 is All less the clearing member's 1000, 9 is 9000 of the
            // 100000 networth, and 4 matches BoA's 4000 of 100000.
            Assert.Equal(new double[] { 1000, 2000, 3000, 10000, 9000, 9, 4 },
                new[] { row.ClearingMembervalue, row.PromotorsHolding, row.BanksHolding, row.All, row.ValueofHolding, row.PercentHolding, row.PercentHoldingNetworth });
            // TestDb.Refused returns the message of the fault the call throws.
            Assert.Equal("Networth Calculator Details Not Found", TestDb.Refused(() => calculator.getNetworthCalculator(new NetworthCalculatorparam { AsONDate = D1.AddDays(-1) })));
        }

        [Fact]
        public void BSDAReportSplitsDebtValueForActiveClientsOfTheBranch()
        {
            // BoA becomes the BSDA client. BoC is added with DP status "04" so its holding should
            // drop out.
            TestDb.Exec("UPDATE ClientMaster SET CBSDA = 'Y' WHERE CCLIENTBOID = @p0", BoA);
            Client(BoC, "Closed Client", dpStatus: "04");
            Hold(BoA, IsinX, D1, 10);
            Hold(BoA, IsinZ, D1, 50);
            Hold(BoC, IsinX, D1, 10);
            var report = new bllBSDAReport(TestDb.User());

            var rows = (List<modBSDAReport>)Data(report.GetBSDAReportDetails(new BSDAReportParam { DHOLDINGDATE = D1, CBRANCHCODE = "HO" }));

            Assert.Equal(new[] { BoA, BoB }, rows.ConvertAll(r => r.CCLIENTBOID));
            // BoA holds 10 IsinX at 100 = 1000 non-debt and 50 IsinZ at 10 = 500 debt, for 1500 in
            // all.
            Assert.Equal(new[] { 1500m, 1000m, 500m }, new[] { rows[0].NVALUE, rows[0].NNONDEBTSECURITIESVALUATION, rows[0].NDEBTSECURITIESVALUATION });
            Assert.Equal(new[] { "Yes", "No" }, rows.ConvertAll(r => r.CBSDAFLAG));
            // BoB holds nothing on D1 but is still listed with a zero value as an active client of
            // branch HO.
            Assert.Equal(0m, rows[1].NVALUE);
            // A branch with no clients gives a null payload, not a fault.
            Assert.Null(Data(report.GetBSDAReportDetails(new BSDAReportParam { DHOLDINGDATE = D1, CBRANCHCODE = "XX" })));
        }

        [Fact]
        public void PMLAListsDaysWorthTheValueAskedWithIncomeAndAge()
        {
            // These lookup tables are not truncated, so the insert must tolerate an existing row.
            TestDb.Exec("INSERT INTO AnnualIncome (NAICODE, CAIDESCRIPTION) VALUES (91, 'Below 1 Lakh') ON CONFLICT DO NOTHING");
            TestDb.Exec("INSERT INTO CustomerOccupation (NCUSTOMEROCCUPATION, CCUSTOMEROCCUPATIONTYPE) VALUES (91, 'Student') ON CONFLICT DO NOTHING");
            TestDb.Exec(@"UPDATE ClientMaster SET NAICODE = 91, NCUSTOMEROCCUPATION = 91, CLIENTDOB = @p1, CCLIENTADDRESS1 = '1 MG Road', CCLIENTADDRESS4 = 'Pune'
                WHERE CCLIENTBOID = @p0", BoA, new DateTime(2000, 1, 15));
            Txn(BoA, 1, IsinX, D1, "C", 10);
            Txn(BoA, 2, IsinX, D1, "D", 4);
            Txn(BoA, 3, IsinX, D2, "C", 1);
            var report = new bllPMLAReport(TestDb.User());

            var row = Assert.Single((List<modPMLAIncomeValueTran>)Data(report.getPMLAReport(new modPMLAIncomeValueTranParam { DFROMDATE = D1, DTODATE = D2, NVALUE = 1000 })));

            Assert.Equal(D1, row.DTRANSACTIONDATE);
            Assert.Equal(new double?[] { 10, 4 }, new[] { row.NCREDITQTY, row.NDEBITQTY });
            // Only D1 qualifies: (10 + 4) × 100 = 1400 reaches 1000, while D2's 1 × 120 = 120 does
            // not.
            Assert.Equal(1400, row.NVAL);
            Assert.Equal("Below 1 Lakh", row.CAIDESCRIPTION);
            Assert.Equal("Student", row.CCUSTOMEROCCUPATIONTYPE);
            // The first and fourth address lines are joined with " ,".
            Assert.Equal("1 MG Road ,Pune", row.CCLIENTADDRESS);
            DateTime today = DateTime.Today;
            // Age in completed years: one less than the year difference until 15 January has
            // passed this year.
            Assert.Equal(today.Year - 2000 - (today < new DateTime(today.Year, 1, 15) ? 1 : 0), row.NAGENOW);
            var refused = Assert.Throws<FaultException>(() => report.getPMLAReport(new modPMLAIncomeValueTranParam { DFROMDATE = D1, DTODATE = D2, NVALUE = 5000 }));
            Assert.Equal("Records not found.", refused.Message);
        }
    }
}
