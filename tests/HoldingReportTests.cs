/*
 * Runs xUnit tests of the main holding, transaction, ISIN, IPO, combined and PAN-wise statements
 * against one fixed data set that Save writes before every test. The data has two snapshot dates,
 * closing rates on scattered days and transactions on both sides of 1 April. The expected values
 * therefore show which snapshot and which rate a report picks for a date, and how balances brought
 * forward and running balances are formed. Results arrive as a ListContainer in Data, as a zipped
 * payload opened with TestDb.Unpack, as a DataTable, or as a dictionary keyed by section name.
 * Each test also checks the fault message given when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BusinessLogicLayer.MainReports.ClientWiseDetails;
using BusinessLogicLayer.MainReports.HoldingStatment;
using BusinessLogicLayer.MainReports.IsinWiseDetails;
using Model;
using Model.MainReports.ClientWiseDetails;
using Model.MainReports.HoldingStatment;
using Model.MainReports.IsinWiseDetails;
using Model.MainReports.XtraReports;
using Model.Settings;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class HoldingReportTests
    {
        private const string Asha = "1203320000000011", AshaHuf = "1203320000000012", Ravi = "1203320000000022";
        private const string Alpha = "INE000A01011", Beta = "INE000B01012";
        /// <summary>
        /// May15 falls after the 30/04 snapshot but before the 31/05 snapshot and the 29/05 rate.
        /// Reports on that date therefore see the April holdings at Alpha 11 and Beta 20. April1
        /// precedes every holding.
        /// </summary>
        private static readonly DateTime May15 = new DateTime(2026, 5, 15), April1 = new DateTime(2026, 4, 1), April30 = new DateTime(2026, 4, 30);

        /// <summary>
        /// xUnit creates a fresh instance per test, so the truncate and Save run before each test.
        /// </summary>
        public HoldingReportTests()
        {
            // HoldingTypeMaster and TransactionTypeMaster are not in this list, which is why Save
            // inserts into them with ON CONFLICT DO NOTHING.
            TestDb.Exec(@"TRUNCATE Holding, ClientTransaction, ClosingRateMaster, Ledger, ReportNotes, PromoterDefinition, MarketTypeMaster, ClientMaster,
                ISINMaster, CustomerStatusMaster, FamilyMaster, BranchMaster CASCADE");
            // Static process-wide flag, set here rather than relied on from an earlier test.
            CYLEDOR.Global.IsBranch = "N";
            Save();
        }

        /// <summary>
        /// Asha (two accounts on one PAN, the second closed) and Ravi, a clearing member and
        /// promoter of Beta. Holdings on 30/04: Asha 100 Alpha free and 50 Beta pledged, Ravi 10
        /// Alpha and 40 Beta in a pool; on 31/05 only Asha's 120 Alpha. Asha's Alpha: 80 in
        /// March, 30 in and 10 out in April; Beta 50 in. IPO of Beta on 20/04: Ravi 40, the HUF 15.
        /// Asha owes 100 as the year's opening balance, 500 billed and 200 paid in April.
        /// </summary>
        private static void Save()
        {
            // Beyond the summary above: the HUF's PAN is stored in lower case, and its only
            // holding is a zero Alpha row. Alpha's 10.5 on 29/04 sits before the 11 of 30/04, so a
            // report taking the latest rate up to the date must choose 11. Ravi has no family and
            // is in branch PN. Only the pool row has a market code and settlement number. Report
            // notes 1 and 2 are the holding and transaction notes.
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('PN', 'Pune');
                INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F1', 'Shah', 'HO');
                INSERT INTO CustomerStatusMaster VALUES (1, 'Individual'), (6, 'Clearing Member');
                INSERT INTO HoldingTypeMaster VALUES (11, 'Free Balance'), (14, 'Pledged'), (20, 'Pool Account') ON CONFLICT DO NOTHING;
                INSERT INTO TransactionTypeMaster VALUES (9, 'IPO Allotment', 'IPO Allotment') ON CONFLICT DO NOTHING;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, NCUSTOMERSTATUSCODE, CITPANNUMBER, CCLIENTSTATUS,
                    CLDCLIENTCODE, CLIENTDOB) VALUES
                    (1, @p0, 'Asha Shah', 'HO', 'F1', 1, 'ABCDE1234F', '01', 'LD11', '1980-02-01'),
                    (1, @p1, 'Asha Shah HUF', 'HO', 'F1', 1, 'abcde1234f', '04', 'LD12', NULL),
                    (1, @p2, 'Ravi Rao', 'PN', NULL, 6, 'PQRST9876K', '01', 'LD22', NULL);
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p3, 'Alpha Ltd'), (@p4, 'Beta Ltd');
                INSERT INTO PromoterDefinition (CCLIENTBOID, CISINCODE) VALUES (@p2, @p4);
                INSERT INTO MarketTypeMaster (CCCID, CMARKETCODE, CMARKETTYPEDESC) VALUES ('IN001', 'NR', 'Normal Rolling');
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE, CMARKETCODE, CSETTLEMENTNO) VALUES
                    (1, @p0, @p3, 11, '2026-04-30', 100, NULL, NULL), (1, @p0, @p4, 14, '2026-04-30', 50, NULL, NULL),
                    (1, @p2, @p3, 11, '2026-04-30', 10, NULL, NULL), (1, @p2, @p4, 20, '2026-04-30', 40, 'NR', '2026081'),
                    (1, @p1, @p3, 11, '2026-04-30', 0, NULL, NULL), (1, @p0, @p3, 11, '2026-05-31', 120, NULL, NULL);
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES
                    (@p3, '2026-04-29', 10.5), (@p3, '2026-04-30', 11), (@p4, '2026-04-28', 20), (@p3, '2026-05-29', 12);
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, NTRANSACTIONTYPE, DTRANSACTIONDATE,
                    CNSDLDESCRIPTION, CRNQUANTITY, DRNQUANTITY, NQUANTITY) VALUES
                    (1, @p0, 1001, @p3, 4, '2026-03-15', 'Receipt In', 80, 0, 80), (1, @p0, 1002, @p3, 4, '2026-04-05', 'Receipt In', 30, 0, 30),
                    (1, @p0, 1003, @p3, 3, '2026-04-12', 'Delivery Out', 0, 10, 10), (1, @p0, 1004, @p4, 1, '2026-04-08', 'Demat', 50, 0, 50),
                    (1, @p2, 2001, @p4, 9, '2026-04-20', 'IPO', 40, 0, 40), (1, @p1, 3001, @p4, 9, '2026-04-20', 'IPO', 15, 0, 15);
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT, CLEDGERNARRATION) VALUES
                    (1, @p0, '2026-04-10', 'B1', 500, 0, 'Bill'), (1, @p0, '2026-04-20', 'R1', 0, 200, 'Receipt');
                INSERT INTO ReportNotes (NFIRMNUMBER, NCODE, CNOTE1) VALUES (1, 1, 'Holding note'), (1, 2, 'Transaction note')",
                Asha, AshaHuf, Ravi, Alpha, Beta);
            // Asha's opening balance of 100 goes in through the opening-balance service for branch
            // HO, after her client row exists.
            new BusinessLogicLayer.Masters.bllOpeningBalance(TestDb.User()).saveOpeningbal(new Model.Masters.modBranchwiseOpeningBalance { CBRANCHCODE = "HO" },
                new List<Model.Masters.modBranchwiseOpeningBalance> { new Model.Masters.modBranchwiseOpeningBalance { CACCOUNTCODE = Asha, NOPENING = 100 } });
        }

        [Fact]
        public void CategoriesArePromotersThenCustomerTypes()
        {
            var categories = TestDb.Unpack<List<modFillCategory>>(new bllCategoryWiseHolding(TestDb.User()).getCategory());

            // The pseudo-category 0 for promoters comes first, then the CustomerStatusMaster rows
            // in code order.
            Assert.Equal(new[] { "0 Promotor", "1 Individual", "6 Clearing Member" }, categories.Select(c => c.CustStatusCode + " " + c.Category));
            Assert.All(categories, c => Assert.Equal("N", c.PassChar));
        }

        [Fact]
        public void CategoryWiseHoldingIsValuedAtTheLastRateAndPromotersArePerIsin()
        {
            var category = new bllCategoryWiseHolding(TestDb.User());

            // Status 1 covers Asha and the HUF. The HUF's zero holding yields no row, and Ravi has
            // status 6.
            var individuals = (List<modCategoryWiseHolding>)((ListContainer)category.getCategorywiseHldng(
                new modCategoryWiseHoldingparam { CustStatusCode = 1, HoldingDate = May15 }).Data)[0];
            // Alpha 100 × 11 (the 30/04 rate, latest on or before May15) = 1100. Beta 50 × 20 (the
            // 28/04 rate) = 1000.
            Assert.Equal(new[] { Alpha + " 100 11 1100", Beta + " 50 20 1000" }, individuals.Select(h => h.CISINCODE + " " + h.NQTY + " " + h.NCLOSINGRATE + " " + h.NHOLDINGVALUE));
            Assert.Equal("Pledged", individuals[1].CHOLDINGTYPEDESCRIPTION);

            // Code 0 selects holdings in ISINs the client is declared promoter of: Ravi's Beta,
            // but not his Alpha.
            var promoters = TestDb.Unpack<List<modCategoryWiseHolding>>(category.getReportCategorywiseHldng(new modCategoryWiseHoldingparam { CustStatusCode = 0, HoldingDate = May15 }));
            var promoter = Assert.Single(promoters);
            Assert.Equal(Ravi + " " + Beta + " 20 Pool Account", promoter.CCLIENTBOID + " " + promoter.CISINCODE + " " + promoter.NHOLDINGTYPE + " " + promoter.CHOLDINGTYPEDESCRIPTION);

            // April1 precedes every holding snapshot.
            Assert.Equal("Categorywise Holding Details Not Found", TestDb.Refused(() => category.getCategorywiseHldng(new modCategoryWiseHoldingparam { CustStatusCode = 1, HoldingDate = April1 })));
        }

        [Fact]
        public void LaterSnapshotReplacesTheHoldingOfTheMonthBefore()
        {
            // On 1 June the family's Asha rows come from her 31/05 snapshot, 120 Alpha. Her
            // pledged Beta exists only in the 30/04 snapshot and gives no row.
            var ashas = new bllHoldingStatment(TestDb.User()).getHoldingStatementBrFm4Report(
                new HoldingStatementParam { ReportName = ReportName.Familywiseholding, FamilyCode = "F1", HoldingDate = new DateTime(2026, 6, 1) });

            DataRow alpha = Assert.Single(ashas.Rows.Cast<DataRow>());
            Assert.Equal("tblHolding", ashas.TableName);
            Assert.Equal(120m, alpha["NFREEBALANCE"]);
            // 120 × 12, the 29/05 rate.
            Assert.Equal(1440m, alpha["HOLDINGVALUE"]);
        }

        [Fact]
        public void BranchHoldingIsTotalledPerIsinAndAnotherReportNameIsRefused()
        {
            var statement = new bllHoldingStatment(TestDb.User());
            var param = new HoldingStatementParam { ReportName = ReportName.Branchwiseholding, BranchCode = "PN", HoldingDate = May15 };

            // Branch PN has only Ravi.
            var pune = (List<modHoldingStatement>)statement.getHoldingStatementBrFm(param).Data;

            // Alpha 10 × 11 = 110 and Beta pool 40 × 20 = 800, one line per ISIN.
            Assert.Equal(new[] { Alpha + " Free Balance 10 110", Beta + " Pool Account 40 800" }, pune.Select(h => h.CISINCODE + " " + h.CHOLDINGDES + " " + h.NFREEBALANCE + " " + h.NHOLDINGVALUE));
            Assert.Equal("Alpha Ltd", pune[0].CISINNAME);
            // The same parameters under a report name other than Branchwiseholding are refused.
            param.ReportName = ReportName.Holding;
            Assert.Equal("Record Not Found", TestDb.Refused(() => statement.getHoldingStatementBrFm(param)));
            param.ReportName = ReportName.Branchwiseholding;
            // A branch with no clients is refused by the report variant as well.
            param.BranchCode = "XX";
            Assert.Equal("Record Not Found", TestDb.Refused(() => statement.getHoldingStatementBrFm4Report(param)));
        }

        [Fact]
        public void HoldingTypeSearchListsClientsIsinsAndTypes()
        {
            var typeWise = new bllHoldingTypeWise(TestDb.User());

            var panel = (ListContainer)typeWise.getSearchPanelDetails().Data;
            // All three clients are listed, including the closed HUF account.
            Assert.Equal(3, TestDb.Unpack<List<HoldingTypeWiseParam>>((modZipClass)panel[panel.Indexer["BOID"]]).Count);
            Assert.Equal(new[] { Alpha, Beta }, TestDb.Unpack<List<modHoldingTypeWise>>((modZipClass)panel[panel.Indexer["ISIN"]]).Select(i => i.CISINCODE));
            // A leading space and lower case still find Beta.
            Assert.Equal("Beta Ltd", Assert.Single(TestDb.Unpack<List<modHoldingTypeWise>>(typeWise.getParticularISIN(" ine000b01012"))).CISINNAME);
            Assert.Equal("Ravi Rao", Assert.Single(TestDb.Unpack<List<HoldingTypeWiseParam>>(typeWise.getParticularBOID(Ravi))).CBONAME);
            Assert.Contains(TestDb.Unpack<List<HoldingTypeWiseParam>>(typeWise.getHoldingType()), t => t.CHOLDINGTYPE == 14 && t.CHOLDINGTYPEDESC == "Pledged");
            Assert.Equal("Client BOID not Found", TestDb.Refused(() => typeWise.getParticularBOID("1203320000009999")));
            Assert.Equal("ISIN not Found", TestDb.Refused(() => typeWise.getParticularISIN("INE999Z01019")));
        }

        [Fact]
        public void HoldingTypeDetailsFilterOnTypeClientAndIsin()
        {
            var typeWise = new bllHoldingTypeWise(TestDb.User());

            // Type 11 on May15 lists Asha's 100 and Ravi's 10 but not the HUF's zero. Quantity and
            // amount come back as text with three and two decimals.
            var free = TestDb.Unpack<List<modHoldingTypeWise>>(typeWise.getHoldingTypeDetails(new HoldingTypeWiseParam { CHOLDINGTYPE = 11, HoldingDate = May15 }));
            Assert.Equal(new[] { Asha + " 100.000 1100.00", Ravi + " 10.000 110.00" }, free.Select(h => h.CBOID + " " + h.CHOLDINGQTY + " " + h.CHOLDINGAMT));
            Assert.Equal("Individual", free[0].CSTATUS);
            // CCLIENTSTATUS "01" shows as Active.
            Assert.Equal("Active", free[0].CCLIENTSTATUS);

            // With no holding type given, Asha's Beta is found by client and ISIN alone, whatever
            // its type.
            var ashaBeta = TestDb.Unpack<List<modHoldingTypeWise>>(typeWise.getHoldingTypeDetails(new HoldingTypeWiseParam { CBOID = Asha, CISINCODE = Beta, HoldingDate = May15 }));
            Assert.Equal("Pledged", Assert.Single(ashaBeta).CHOLDINGTYPEDESC);
            // No holding has type 15.
            Assert.Equal("Details not Found", TestDb.Refused(() => typeWise.getHoldingTypeDetails(new HoldingTypeWiseParam { CHOLDINGTYPE = 15, HoldingDate = May15 })));
        }

        [Fact]
        public void SettlementWiseHoldingIsThePoolWithItsMarketAndTheNotes()
        {
            var settlement = new bllSettlementwiseHolding(TestDb.User());

            // The unpacked container holds the pool rows at index 0 and the holding note at index
            // 1.
            var container = TestDb.Unpack<ListContainer>(settlement.getSettlementwiseHolding(new modSettlementwiseholdingParam { HoldingDate = May15 }));

            var pool = Assert.Single((List<modSettlementwiseholding>)container[0]);
            // Only Ravi's Beta is a type-20 pool row. Its market description joins from
            // MarketTypeMaster by market code, and its value is 40 × 20 = 800.
            Assert.Equal(Ravi + " NR Normal Rolling 2026081 40 800", pool.CCLIENTBOID + " " + pool.CMARKETCODE + " " + pool.CMARKETTYPEDESC + " " + pool.CSETTLEMENTNO + " " + pool.NFREEBALANCE + " " + pool.HOLDINGVALUE);
            Assert.StartsWith("Holding note", (string)container[1]);
            // The range from Asha to AshaHuf leaves out Ravi, the only pool holder.
            Assert.Equal("No Records found.", TestDb.Refused(() => settlement.getSettlementwiseHolding(new modSettlementwiseholdingParam { FromClientCode = Asha, ToClientCode = AshaHuf, HoldingDate = May15 })));
        }

        [Fact]
        public void IsinLookupComesWithTheHoldersOfTheFirstIsinNumberedByClient()
        {
            var isinWise = new bllIsinWiseHolding(TestDb.User());
            var param = new IsinWiseParam { HoldingDate = May15, bGetWithDetails = true };

            // With bGetWithDetails, index 0 holds the ISIN list and index 1 the holders of its
            // first ISIN, Alpha.
            var container = (ListContainer)isinWise.getIsinDetails(param).Data;

            Assert.Equal(new[] { "Alpha Ltd", "Beta Ltd" }, ((List<modIsinForTransaction>)container[0]).Select(i => i.CCOMPANYNAME));
            var holders = (List<modIsinWiseHolding>)container[1];
            // NINDEX numbers the holders from 1 in client order. The HUF's zero row is not
            // counted.
            Assert.Equal(new[] { Asha + " 1 1100", Ravi + " 2 110" }, holders.Select(h => h.CCLIENTBOID + " " + h.NINDEX + " " + h.NHOLDINGVALUE));
            // The call writes the first ISIN back into ToClientCode.
            Assert.Equal(Alpha, param.ToClientCode);
            // No holding exists on or before April1.
            Assert.Equal("Isin Details Not Found.", TestDb.Refused(() => isinWise.getIsinDetails(new IsinWiseParam { HoldingDate = April1 })));
        }

        [Fact]
        public void IsinWiseHoldersForTheScreenAndTheReport()
        {
            var param = new IsinWiseParam { FromClientCode = Beta, ToClientCode = Beta, HoldingDate = May15 };

            // The screen call wraps the list in a ListContainer. The report call returns a
            // dictionary keyed by section name.
            var holders = (List<modIsinWiseHolding>)((ListContainer)new bllIsinWiseHolding(TestDb.User()).getIsinWiseHoldingDetails(param).Data)[0];
            var report = (List<modIsinWiseHolding>)new bllIsinWiseHolding(TestDb.User()).getIsinWiseHoldingXtraReport(param)["IsinWiseHolding"];

            // Holding type descriptions show Asha's Beta as pledged and Ravi's as pool.
            Assert.Equal(new[] { Asha + " Pledged", Ravi + " Pool Account" }, holders.Select(h => h.CCLIENTBOID + " " + h.CHOLDINGDES));
            // LD22 is Ravi's CLDCLIENTCODE.
            Assert.Equal("LD22", report[1].CLDCLIENTCODE);
            Assert.Equal("Isin Wise Holding Details Not Found.", TestDb.Refused(() => new bllIsinWiseHolding(TestDb.User()).getIsinWiseHolding(new IsinWiseParam { FromClientCode = "INE999Z01019", ToClientCode = "INE999Z01019", HoldingDate = May15 })));
        }

        [Fact]
        public void IsinWiseTransactionsOpenWithTheBalanceBroughtForwardAndRunTheBalance()
        {
            var transactions = new bllIsinWiseTransaction(TestDb.User());
            var param = new IsinWiseParam { FromDate = April1, ToDate = April30, bGetWithDetails = true };

            // Index 0 lists the ISINs with April transactions. Index 1 holds the rows of the
            // first, Alpha.
            var container = (ListContainer)transactions.getIsinForTransaction(param).Data;

            Assert.Equal(new[] { Alpha, Beta }, ((List<modIsinForTransaction>)container[0]).Select(i => i.CISINCODE));
            var alpha = (List<modIsinWiseTransaction>)container[1];
            // The 80 received in March is brought forward as an opening row. Then 80 + 30 = 110
            // and 110 − 10 = 100.
            Assert.Equal(new[] { "Opening Balance 0 0 80", "Receipt In 30 0 110", "Delivery Out 0 10 100" },
                alpha.Select(t => t.CNSDLDESCRIPTION + " " + t.NCREDITQTY + " " + t.NDEBITQTY + " " + t.NCLOSINGBAL));
            // The family name joins from Asha's family code F1.
            Assert.Equal("Shah", alpha[0].CFAMILYNAME);
            // The second Beta row takes its description from TransactionTypeMaster type 9.
            Assert.Equal("IPO Allotment", ((List<modIsinWiseTransaction>)transactions.getIsinWiseTransactionXtraReport(
                new IsinWiseParam { FromClientCode = Beta, ToClientCode = Beta, FromDate = April1, ToDate = April30 })["IsinWiseTransaction"])[1].CTRANTYPEDESCRIPTION);
            Assert.Equal("Isin Wise Transaction Details Not Found.", TestDb.Refused(() => transactions.getIsinWiseTransactionDetails(
                new IsinWiseParam { FromClientCode = "INE999Z01019", ToClientCode = "INE999Z01019", FromDate = April1, ToDate = April30 })));
        }

        [Fact]
        public void IpoAllotmentsListTheIsinThenItsAllottees()
        {
            var ipo = new bllIPOAllotmentDetails(TestDb.User());
            var param = new modIPOAllotmentDetailsParam { FromDate = April1, ToDate = April30 };

            // Only Beta has type-9 transactions in April, both dated 20/04.
            var isin = Assert.Single(TestDb.Unpack<List<modIPOAllotmentDetailsParam>>(ipo.bllgetISINIPOAllotmentDetails(param)));
            Assert.Equal(Beta + " Beta Ltd 20/04/2026", isin.CISINCODE + " " + isin.CISINNAME + " " + isin.DTRANSACTIONDATE.ToString("dd/MM/yyyy"));

            param.CISINCODE = isin.CISINCODE;
            var allottees = TestDb.Unpack<List<modIPOAllotmentDetails>>(ipo.bllgetIPOAllotmentDetails(param));
            // The closed HUF account is included. Branch names join through each client's branch
            // code, and LD codes come from CLDCLIENTCODE.
            Assert.Equal(new[] { AshaHuf + " 15 3001 Head Office LD12", Ravi + " 40 2001 Pune LD22" },
                allottees.Select(a => a.CCLIENTBOID + " " + a.NQUANTITY + " " + a.NNSDLDPMTRANSACTIONNO + " " + a.CBRANCHNAME + " " + a.CLDCODE));

            param.CISINCODE = Alpha;
            // Alpha has no type-9 transaction.
            Assert.Equal("Records not found for selected ISIN.", TestDb.Refused(() => ipo.bllgetIPOAllotmentDetails(param)));
            // No type-9 transaction falls on May15.
            Assert.Equal("ISIN not found for selected Criteria.", TestDb.Refused(() => ipo.bllgetISINIPOAllotmentDetails(new modIPOAllotmentDetailsParam { FromDate = May15, ToDate = May15 })));
        }

        [Fact]
        public void DpStatusesAreListedForTheStatementFilter()
        {
            var statuses = TestDb.Unpack<List<modDPStatus>>(new bllTransactionHoldingFinance(TestDb.User()).getDPStatus());

            // Save seeds no DP status rows, so this list comes from a table the truncate leaves in
            // place.
            Assert.Contains(statuses, s => s.CDPSTATUS == "04" && s.CDPSTAUTSDESC == "Closed");
        }

        [Fact]
        public void CombinedStatementHasHoldingTransactionsAndTheLedgerWithItsRunningBalance()
        {
            // Holding, transaction and ledger sections are asked for; the NSDL section is not.
            var param = new modTransactionHoldingFinanceParam { FromDate = April1, ToDate = April30, BISHOLDING = true, BISTRANSACTION = true, BISFINANCE = true };

            var report = new bllTransactionHoldingFinance(TestDb.User()).getTransactionHoldingFinanceRecordsXtraReport(param);

            var clients = (List<modTransactionHoldingFinance>)report["CombinedTransationsHoldingFinance"];
            // Every client appears, in code order.
            Assert.Equal(new[] { Asha, AshaHuf, Ravi }, clients.Select(c => c.CCLIENTBOID));
            var asha = clients[0];
            // Valued at the 30/04 rates: 100 × 11 and 50 × 20.
            Assert.Equal(new[] { Alpha + " 100 1100", Beta + " 50 1000" }, asha.HoldingList.Select(h => h.CISINCODE + " " + h.QTY + " " + h.VALUE));
            // NQUANTITY carries the running balance per ISIN: Alpha 80 brought forward, then 110
            // and 100; Beta 50.
            Assert.Equal(new[] { 80d, 110, 100, 50 }, asha.TransactionList.Select(t => t.NQUANTITY.Value));
            // BISNSDL is not set, so the NSDL list stays null.
            Assert.Null(asha.NSDLTransactionList);
            // The opening debit is 100, then + 500 = 600 Dr, then the receipt of 200 leaves 400
            // Dr. The receipt's debit field is empty.
            Assert.Equal(new[] { "Opening Balance 100 100.00 Dr", "Bill 500 600.00 Dr", "Receipt  400.00 Dr" },
                asha.FinancialList.Select(f => f.LNARRATION + " " + f.DEBIT + " " + f.NBALANCE));
            Assert.Equal("Asha Shah", asha.FinancialList[0].CACCOUNTNAME);
            // The HUF's only holding is zero, so its holding list is null rather than empty.
            Assert.Null(clients[1].HoldingList);
            Assert.StartsWith("Transaction note", (string)report["TransactionNotes"]);
            // The user name comes from TestDb.User().
            Assert.Equal("tester", report["UserName"]);
        }

        [Fact]
        public void CombinedStatementKeepsOnlyTheMarkedStatusesAndRefusesWhenNoneRemains()
        {
            var statement = new bllTransactionHoldingFinance(TestDb.User());
            // Metadata true marks a status to keep. Only "04" is marked here.
            var param = new modTransactionHoldingFinanceParam { FromDate = April1, ToDate = April30, BISNSDL = true,
                StatusList = new List<modDPStatus> { new modDPStatus { CDPSTATUS = "01", Metadata = false }, new modDPStatus { CDPSTATUS = "04", Metadata = true } } };

            var report = TestDb.Unpack<ListContainer>(statement.getTransactionHoldingFinanceRecords(param));

            var huf = Assert.Single((List<modTransactionHoldingFinance>)((Dictionary<string, object>)report[0])["CombinedTransationsHoldingFinance"]);
            // Only the closed HUF is kept. Its NSDL list holds the IPO credit of 15.
            Assert.Equal(AshaHuf + " Closed 15", huf.CCLIENTBOID + " " + huf.CDPSTATUSDESCRIPTION + " " + Assert.Single(huf.NSDLTransactionList).CRNQUANTITY);
            // "04" is unmarked and "02", which no client has, is marked instead, leaving no
            // client.
            param.StatusList[1].Metadata = false;
            param.StatusList.Add(new modDPStatus { CDPSTATUS = "02", Metadata = true });
            Assert.Equal("Records not found for selected criteria.", TestDb.Refused(() => statement.getTransactionHoldingFinanceRecords(param)));
            // An empty client range gives a different message from an empty status filter.
            Assert.Equal("Record not Found for given Client", TestDb.Refused(() => statement.getTransactionHoldingFinanceRecords(
                new modTransactionHoldingFinanceParam { FromClientCode = "9", ToClientCode = "9" })));
        }

        [Fact]
        public void PanWiseStatementJoinsEveryAccountOfThePan()
        {
            var pan = new bllPANwiseHoldingTransStatement(TestDb.User());

            var holding = TestDb.Unpack<ListContainer>(pan.getPanwiseDetails(new modPANwiseHoldingCriteria { ReportName = ReportName.DP595, CITPANNUMBER = "ABCDE1234F", HoldingDate = May15 }));
            // Alpha 100 × 11 and Beta 50 × 20. The HUF shares the PAN but holds zero.
            Assert.Equal(new[] { Alpha + " 100 11 1100", Beta + " 50 20 1000" }, ((List<modPANwiseHoldingTrans>)holding[0]).Select(h => h.CISINCODE + " " + h.QTY + " " + h.RATE + " " + h.VALUE));
            Assert.StartsWith("Holding note", (string)holding[1]);

            // The lower-case PAN still matches both accounts.
            var transactions = (List<modPANwiseHoldingTrans>)TestDb.Unpack<ListContainer>(pan.getPanwiseDetails(
                new modPANwiseHoldingCriteria { ReportName = ReportName.DP420, CITPANNUMBER = "abcde1234f", FromDate = April1, ToDate = April30 }))[0];
            // Asha's four rows come before the HUF's IPO row.
            Assert.Equal(new[] { Asha, Asha, Asha, Asha, AshaHuf }, transactions.Select(t => t.CCLIENTBOID));
            // 400 equals Asha's ledger balance: 100 + 500 − 200.
            Assert.Equal(400d, transactions[0].BAL);
            Assert.Equal(new DateTime(1980, 2, 1), transactions[0].DDATEOFBIRTH);
            // Asha has three April transactions. Her first row, the one extra row, alone has ORD
            // 0.
            Assert.Equal(new[] { 0d, 1, 1, 1, 1 }, transactions.Select(t => t.ORD));
            // No client has this PAN.
            Assert.Equal("Record Not Found", TestDb.Refused(() => pan.getPanwiseDetails(new modPANwiseHoldingCriteria { ReportName = ReportName.DP595, CITPANNUMBER = "ZZZZZ0000Z", HoldingDate = May15 })));
        }
    }
}
