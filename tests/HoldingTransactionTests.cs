/*
 * Integration tests for the holding and transaction report logic, run against a real test database
 * through the TestDb helper. The constructor empties the report tables before every test.
 * SaveHoldings, SaveTransactions and SaveNotes then seed small fixtures; SaveTransactions calls
 * SaveHoldings first, so each test calls only the one it needs. Each test drives one
 * business-layer entry point and checks what comes back: the parts of the result container, the
 * values and masking in it, or the exact refusal text. The expected numbers can be worked out by
 * hand from the seed data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using BusinessLogicLayer.MainReports;
using BusinessLogicLayer.MainReports.Controls;
using Model;
using Model.MainReports;
using Model.MainReports.Controls;
using Model.Settings;
using Model.Utility;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// xUnit builds a new instance of this class for each test, so the constructor's cleanup runs
    /// before every Fact.
    /// </summary>
    public class HoldingTransactionTests
    {
        /// <summary>
        /// Account codes of the two seeded clients; the Asha code is also the ledger account code,
        /// so it is the only client with a money balance.
        /// </summary>
        private const string Asha = "1203320000000011", Ravi = "1203320000000022";
        /// <summary>
        /// ISIN codes of the two seeded securities, inserted into ISINMaster as Alpha Ltd and Beta
        /// Ltd.
        /// </summary>
        private const string Alpha = "INE000A01011", Beta = "INE000B01012";
        /// <summary>
        /// The holding date every statement uses as its FromDate; it is also the latest
        /// closing-rate date on or before itself for Alpha.
        /// </summary>
        private static readonly DateTime April30 = new DateTime(2026, 4, 30);

        public HoldingTransactionTests()
        {
            // HoldingTypeMaster and TransactionTypeMaster are not truncated here, which is why the
            // seed inserts for them use ON CONFLICT DO NOTHING; CASCADE also clears rows in tables
            // that reference the truncated ones.
            TestDb.Exec(@"TRUNCATE Holding, ClientTransaction, ClosingRateMaster, Ledger, ReportNotes, ClientMaster, ISINMaster, BranchMaster CASCADE");
            // The global branch flag is process-wide state, so each test resets it rather than
            // relying on test order.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Two clients of the head office; Asha holds Alpha (free) and Beta (pledged), Ravi some
        /// Alpha, on 30/04; Alpha also on 31/05; rates on a few days; Asha owes 400 (100 the year's opening).
        /// </summary>
        private static void SaveHoldings()
        {
            // Rates are deliberately sparse: Beta only has a rate on 28/04, so a report on 30/04
            // must fall back to the last earlier rate, and Alpha has none on 01/05 for the
            // missing-rate warning.
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office');
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CEMAILADDRESS, CITPANNUMBER, CCLIENTMOBILENO, CNOMINEENAME)
                    VALUES (1, @p0, 'Asha Shah', 'HO', 'asha.shah@mail.com', 'ABCDE1234F', '9876543210', 'Mira Shah'),
                    (1, @p1, 'Ravi Rao', 'HO', NULL, NULL, NULL, NULL);
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p2, 'Alpha Ltd'), (@p3, 'Beta Ltd');
                INSERT INTO HoldingTypeMaster VALUES (11, 'Free Balance'), (14, 'Pledged') ON CONFLICT DO NOTHING;
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES
                    (1, @p0, @p2, 11, '2026-04-30', 100), (1, @p0, @p3, 14, '2026-04-30', 50), (1, @p1, @p2, 11, '2026-04-30', 10),
                    (1, @p0, @p2, 11, '2026-05-31', 120);
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES
                    (@p2, '2026-04-29', 10.5), (@p2, '2026-04-30', 11), (@p3, '2026-04-28', 20), (@p2, '2026-05-29', 12);
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                    (1, @p0, '2026-04-10', 'B1', 500, 0), (1, @p0, '2026-04-20', 'R1', 0, 200)", Asha, Ravi, Alpha, Beta);
            // Saving the 100 opening through the business layer, not by SQL, lets the reports find
            // it the way they normally would; 100 + 500 debit − 200 credit gives the 400 balance
            // the tests expect.
            new BusinessLogicLayer.Masters.bllOpeningBalance(TestDb.User()).saveOpeningbal(new Model.Masters.modBranchwiseOpeningBalance { CBRANCHCODE = "HO" },
                new List<Model.Masters.modBranchwiseOpeningBalance> { new Model.Masters.modBranchwiseOpeningBalance { CACCOUNTCODE = Asha, NOPENING = 100 } });
        }

        /// <summary>
        /// Asha's Alpha: 80 in before April, 30 in and 10 out in April; Beta: 50 in in April.
        /// </summary>
        private static void SaveTransactions()
        {
            SaveHoldings();
            // These type rows supply the CTRANTYPEDESCRIPTION values and the description used when
            // CNSDLDESCRIPTION is null, as for transaction 1004.
            TestDb.Exec(@"INSERT INTO TransactionTypeMaster VALUES (1, 'Demat', 'Demat Credit'), (3, 'Delivery Out', 'Delivery Out (Pay-in)'),
                (4, 'Receipt In', 'Receipt In (Pay-out)') ON CONFLICT DO NOTHING");
            // Transaction 1001 on 15/03 falls before the April statements, so it appears only
            // inside Alpha's opening balance of 80.
            TestDb.Exec(@"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, NTRANSACTIONTYPE, DTRANSACTIONDATE,
                    CNSDLDESCRIPTION, CRNQUANTITY, DRNQUANTITY, NQUANTITY) VALUES
                    (1, @p0, 1001, @p1, 4, '2026-03-15', 'Receipt In', 80, 0, 80), (1, @p0, 1002, @p1, 4, '2026-04-05', 'Receipt In', 30, 0, 30),
                    (1, @p0, 1003, @p1, 3, '2026-04-12', 'Delivery Out', 0, 10, 10), (1, @p0, 1004, @p2, 1, '2026-04-08', NULL, 50, 0, 50)",
                Asha, Alpha, Beta);
        }

        /// <summary>
        /// Saves ten note rows through the business layer and checks its success message, so the
        /// note-formatting tests read stored notes.
        /// </summary>
        private static void SaveNotes()
        {
            var lines = new List<modReportNotes>();
            for (int i = 1; i <= 10; i++)
                lines.Add(new modReportNotes { Label = "Line " + ((i - 1) % 5 + 1), Note = (i <= 5 ? "Holding note " : "Transaction note ") + ((i - 1) % 5 + 1) });
            Assert.Equal("Report notes saved successfully.", new BusinessLogicLayer.Utility.bllReportNotes(TestDb.User()).UpdateReportNotes(lines));
        }

        /// <summary>
        /// Always starts from the seeded holding date; rateDate goes into ToDate, which the holding
        /// report treats as the date for closing rates.
        /// </summary>
        private static HoldingReportParam Statement(ReportType type, DateTime rateDate)
        {
            return new HoldingReportParam { ReportType = type, FromDate = April30, ToDate = rateDate };
        }

        [Fact]
        public void HoldingAndClosingDatesAreListedUnderTheirKeys()
        {
            SaveHoldings();
            var holding = new bllHolding(TestDb.User());

            // The result container is read by name: "From" holds the holding dates and "To" holds
            // the closing-rate dates in the range.
            var container = (ListContainer)holding.getHoldingFromToDate(new DateTime(2026, 4, 1), new DateTime(2026, 6, 30)).Data;

            Assert.Equal(new[] { April30, new DateTime(2026, 5, 31) }, ((List<modFromToDate>)container[container.Indexer["From"]]).ConvertAll(d => d.Date));
            // Four rate dates fall between 01/04 and 30/06: 28/04, 29/04, 30/04 and 29/05.
            Assert.Equal(4, ((List<modFromToDate>)container[container.Indexer["To"]]).Count);
            // The earliest rate date in April is Beta's 28/04, and it comes first in the list.
            Assert.Equal(new DateTime(2026, 4, 28), ((List<modFromToDate>)holding.getToDates(new DateTime(2026, 4, 1), April30).Data)[0].Date);
            // Both calls are expected to refuse a year with no data, but with different messages,
            // so the exact text of each is pinned.
            Assert.Equal("Transaction not found in Login year.", TestDb.Refused(() => holding.getFromDates(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31))));
            Assert.Equal("Record Not Found", TestDb.Refused(() => holding.GetDateTo(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31))));
        }

        [Fact]
        public void ClientwiseHoldingIsValuedAtTheLastClosingRateWithNotes()
        {
            SaveHoldings();
            SaveNotes();

            var container = (ListContainer)new bllHolding(TestDb.User()).GetClientwiseHolding(Statement(ReportType.Print, April30)).Data;

            var lines = (List<modHoldingXReport>)container[0];
            // Lines are expected sorted by client code and then ISIN.
            Assert.Equal(new[] { Asha + Alpha, Asha + Beta, Ravi + Alpha }, lines.ConvertAll(l => l.CCLIENTBOID + l.CISINCODE));
            // INDEX numbers clients, not lines: both of Asha's lines share 1 and Ravi's line gets
            // 2.
            Assert.Equal(new[] { 1, 1, 2 }, lines.ConvertAll(l => l.INDEX));
            // Beta has no rate on 30/04, so its 28/04 rate of 20 is used; value = quantity × rate,
            // e.g. 50 × 20 = 1000 and 100 × 11 = 1100.
            Assert.Equal(new[] { 11.0, 20.0, 11.0 }, lines.ConvertAll(l => l.RATE));
            Assert.Equal(new[] { 1100.0, 1000.0, 110.0 }, lines.ConvertAll(l => l.VALUE));
            Assert.Equal("Pledged", lines[1].HOLDINGDES);
            Assert.Equal("Alpha Ltd", lines[0].ISIN);
            // BAL is the money balance 100 + 500 − 200 = 400.
            Assert.Equal(400.0, lines[0].BAL);
            Assert.Equal("Head Office", lines[0].CBRANCHNAME);
            Assert.Equal("Mira Shah", lines[0].CNOMINEENAME);
            // Print output masks the PAN and the e-mail address; the XtraReport paths below return
            // them unmasked.
            Assert.Equal(bllHelper.MaskPANNumber("ABCDE1234F", 2, 3), lines[0].CITPANNUMBER);
            Assert.NotEqual("asha.shah@mail.com", lines[0].CEMAILADDRESS);
            // Print notes are joined with a single line break: two 14-character notes plus one
            // break is 28 + NewLine.Length characters.
            Assert.Equal("Holding note 1" + Environment.NewLine + "Holding note 2", ((string)container[1]).Substring(0, 28 + Environment.NewLine.Length));
        }

        [Fact]
        public void MobileStatementCarriesClientsHoldingsLedgerAndSpacedNotes()
        {
            SaveHoldings();
            SaveNotes();

            // The mobile layout returns four parts: clients, holding details, ledger balances and
            // notes, in that order.
            var container = (ListContainer)new bllHolding(TestDb.User()).GetClientwiseHolding(Statement(ReportType.MobilePDF, April30)).Data;

            var clients = (List<modReportClients>)container[0];
            Assert.Equal(new[] { "Asha Shah", "Ravi Rao" }, clients.ConvertAll(c => c.CCLIENTNAME));
            Assert.Equal(bllHelper.MaskEmailId("asha.shah@mail.com", 1, 1), clients[0].CEMAILADDRESS);
            Assert.Equal(3, ((List<modClientwiseHoldingDetails>)container[1]).Count);
            // Ravi has no ledger rows and still gets a balance line of 0.
            Assert.Equal(new[] { 400.0, 0.0 }, ((List<modHoldingLadger>)container[2]).ConvertAll(l => l.BAL));
            // Unlike print, mobile notes are separated by a blank line.
            Assert.StartsWith("Holding note 1" + Environment.NewLine + Environment.NewLine + "Holding note 2", (string)container[3]);
            // The older clientwise path is only checked for the number of parts it returns.
            Assert.Equal(3, ((ListContainer)new bllHolding(TestDb.User()).GetClientwiseHoldingOld(Statement(ReportType.Print, April30)).Data).Count);
        }

        [Fact]
        public void HoldingCheckRefusesAMissingHoldingDateAndWarnsOfMissingRates()
        {
            SaveHoldings();
            var holding = new bllHolding(TestDb.User());

            var noHolding = Statement(ReportType.Print, April30);
            noHolding.FromDate = new DateTime(2026, 4, 15);
            // There is no holding on 15/04, so both the report and the screen call refuse with
            // that date in the message.
            Assert.Equal("Holding not found for 15/04/2026.", TestDb.Refused(() => holding.GetClientwiseHolding(noHolding)));
            Assert.Equal("Holding not found for 15/04/2026.", TestDb.Refused(() => holding.GetClienScreenHolding(noHolding)));

            var noRates = Statement(ReportType.Print, new DateTime(2026, 5, 1));
            // A ToDate with no closing rates is refused with this exact warning text, prefix
            // included, even though holdings exist.
            Assert.Equal("~999~Closing rates not found for 01/05/2026; the last earlier rates are used.", TestDb.Refused(() => holding.GetClientwiseHolding(noRates)));

            // With NoHolding set, the same request returns data instead, and Alpha is valued at
            // the 30/04 rate of 11, the last one before 01/05.
            noRates.NoHolding = true;
            var lines = (List<modHoldingXReport>)((ListContainer)holding.GetClientwiseHolding(noRates).Data)[0];
            Assert.Equal(11.0, lines[0].RATE);

            noHolding.NoHolding = true;
            // With NoHolding set, a date without holdings gives a plain "Record not Found" instead
            // of the date-specific message.
            Assert.Equal("Record not Found", TestDb.Refused(() => holding.GetClientwiseHolding(noHolding)));
        }

        [Fact]
        public void ReportDesignerGetsTheHoldingDataSetOrListWithNotes()
        {
            SaveHoldings();
            SaveNotes();
            var holding = new bllHolding(TestDb.User());

            DataSet ds = holding.GetClientwiseHoldingXtraReport(Statement(ReportType.XtraReport, April30));
            // The DataSet's first table is named clientholding and has one row per holding line
            // (3); notes come in a separate Notes table.
            Assert.Equal("clientholding", ds.Tables[0].TableName);
            Assert.Equal(3, ds.Tables["clientholding"].Rows.Count);
            Assert.StartsWith("Holding note 1", Convert.ToString(ds.Tables["Notes"].Rows[0]["noteDetails"]));

            var report = holding.GetHoldingXtraReport(Statement(ReportType.XtraReport, April30));
            // The dictionary form keys its parts by "Holding" and "Notes".
            var lines = (List<modHoldingXReport>)report["Holding"];
            Assert.Equal("asha.shah@mail.com", lines[0].CEMAILADDRESS);
            Assert.Equal("ABCDE1234F", lines[0].CITPANNUMBER);
            Assert.StartsWith("Holding note 1", (string)report["Notes"]);
        }

        [Fact]
        public void HoldingScreenListsClientsWithTheFirstClientsHoldings()
        {
            SaveHoldings();
            var holding = new bllHolding(TestDb.User());

            var param = new HoldingReportParam { FromDate = April30 };
            var container = (ListContainer)holding.ClientwiseHoldingScreen(param).Data;
            var clients = ((List<modReportClients>)container[0]).ConvertAll(c => c.CCLIENTBOID);
            // Sorted before comparing, because the order of the client list is not what this test
            // checks.
            clients.Sort();
            Assert.Equal(new[] { Asha, Ravi }, clients);
            Assert.Equal(new[] { "Alpha Ltd", "Beta Ltd" }, ((List<modClientwiseHoldingDetails>)container[1]).ConvertAll(h => h.ISIN));
            // ClientwiseHoldingScreen writes the first client's code back into the caller's param,
            // and the holdings part holds only that client's two ISINs.
            Assert.Equal(Asha, param.ToClientCode);

            // With IsListFill and a ClientID, only that client's holdings come back, in a one-part
            // container; Ravi's 10 Alpha × 11 = 110.
            var single = (ListContainer)holding.getSingleClientHolding(new HoldingReportParam { FromDate = April30, IsListFill = true, ClientID = Ravi }).Data;
            var ravis = Assert.Single((List<modClientwiseHoldingDetails>)Assert.Single(single));
            Assert.Equal(110.0, ravis.VALUE);
            // The same one-client result comes from a From/To client range of a single code.
            var listed = (ListContainer)holding.ClientwiseHoldingScreen(new HoldingReportParam { FromDate = April30, IsListFill = true, FromClientCode = Ravi, ToClientCode = Ravi }).Data;
            Assert.Equal(110.0, Assert.Single((List<modClientwiseHoldingDetails>)Assert.Single(listed)).VALUE);
            var screen = (ListContainer)holding.GetClienScreenHolding(new HoldingReportParam { FromDate = April30, FromClientCode = Ravi, ToClientCode = Ravi }).Data;
            Assert.Equal(Ravi, Assert.Single((List<modClientwiseHoldingDetails>)Assert.Single(screen)).CCLIENTBOID);

            Assert.Equal(2, ((List<modReportClients>)((ListContainer)holding.getClientList(new HoldingReportParam { FromDate = April30 }).Data)[0]).Count);
            // "9" matches no client code, so the lookup is refused.
            Assert.Equal("Record Not Found", TestDb.Refused(() => holding.getClient(new HoldingReportParam { FromDate = April30, FromClientCode = "9" })));
        }

        [Fact]
        public void TransactionStatementStartsEachIsinWithItsOpeningBalance()
        {
            SaveTransactions();
            SaveNotes();

            var container = (ListContainer)new bllTransaction(TestDb.User()).GetTransactionRecords(new TransactionReportParam
            { ReportType = ReportType.Print, FromDate = new DateTime(2026, 4, 1), ToDate = April30 }).Data;

            // The key is spelled "Tranaction" in the container, and the lookup must use that
            // spelling.
            var lines = (List<modTransXMain>)container[container.Indexer["Tranaction"]];
            // Each ISIN opens with an "Opening Balance" line; Beta's null description is filled
            // from the type master as "Demat Credit". The descriptions are trimmed before
            // comparing, so padding is not checked.
            Assert.Equal(new[] { "Opening Balance", "Receipt In", "Delivery Out", "Opening Balance", "Demat Credit" }, lines.ConvertAll(l => l.CNSDLDESCRIPTION.Trim()));
            // NQUANTITY is a running balance to three decimals: 80 opening, +30 = 110, −10 = 100;
            // Beta had nothing before April, so its opening quantity is blank.
            Assert.Equal(new[] { "80.000", "110.000", "100.000", "", "50.000" }, lines.ConvertAll(l => l.NQUANTITY));
            Assert.Equal(new[] { "", "1002", "1003", "", "1004" }, lines.ConvertAll(l => l.NNSDLDPMTRANSACTIONNO));
            // An opening line is dated at the statement's FromDate, 01/04, not at any transaction
            // date.
            Assert.Equal(new DateTime(2026, 4, 1), lines[3].DTRANSACTIONDATE);
            // Zero quantities are printed blank on this list, so a receipt has no debit text.
            Assert.Equal("", lines[1].DRNQUANTITY);
            Assert.Equal("Delivery Out", lines[2].CTRANTYPEDESCRIPTION);
            // All lines belong to the one client with transactions, so every INDEX is 1.
            Assert.All(lines, l => Assert.Equal(1, l.INDEX));
            Assert.Equal(400.0, lines[0].NBAL);
            Assert.StartsWith("Transaction note 1" + Environment.NewLine + Environment.NewLine, (string)container[container.Indexer["Notes"]]);
        }

        [Fact]
        public void AllTransactionsComeAsClientAndLineListsWithNotes()
        {
            SaveTransactions();
            SaveNotes();

            var container = (ListContainer)new bllTransaction(TestDb.User()).GetTransactionRecords(new TransactionReportParam
            { ReportType = ReportType.All, FromDate = new DateTime(2026, 4, 1), ToDate = April30 }).Data;

            var client = Assert.Single((List<modReportClients>)container[0]);
            Assert.Equal(400.0, client.NBAL);
            Assert.Equal(bllHelper.MaskPANNumber("ABCDE1234F", 2, 3), client.CPANCARD);
            var lines = (List<modTransaction>)container[1];
            // In the All layout, zero quantities come as "0" and quantities carry no decimals,
            // unlike the print list.
            Assert.Equal(new[] { "80", "0", "0", "0" }, new[] { lines[0].NQUANTITY, lines[1].DRNQUANTITY, lines[3].NQUANTITY, lines[3].CRNQUANTITY });
            Assert.StartsWith("Transaction note 1", (string)container[2]);

            // Ravi has no transactions in the period, so restricting to him is refused.
            Assert.Equal("Record not Found", TestDb.Refused(() => new bllTransaction(TestDb.User()).GetTransactionRecords(new TransactionReportParam
            { ReportType = ReportType.All, FromDate = new DateTime(2026, 4, 1), ToDate = April30, FromClientCode = Ravi })));
        }

        [Fact]
        public void ReportDesignerGetsTheTransactionDataSetOrListWithNotes()
        {
            SaveTransactions();
            SaveNotes();
            var param = new TransactionReportParam { ReportType = ReportType.XtraReport, FromDate = new DateTime(2026, 4, 1), ToDate = April30 };

            DataSet ds = new bllTransaction(TestDb.User()).GetTransationXtraReport(param);
            // The DataSet holds three tables in this order; clienttransaction has the four April
            // transactions, while the list form below has five lines because it adds
            // opening-balance lines.
            Assert.Equal(new[] { "clientdetails", "clienttransaction", "Notes" }, new[] { ds.Tables[0].TableName, ds.Tables[1].TableName, ds.Tables[2].TableName });
            Assert.Equal(4, ds.Tables["clienttransaction"].Rows.Count);

            var report = new bllTransaction(TestDb.User()).getXtraTransactionReport(param);
            var lines = (List<modTransXMain>)report["Tranaction"];
            Assert.Equal(5, lines.Count);
            Assert.Equal("asha.shah@mail.com", lines[0].CEMAILADDRESS);
            Assert.StartsWith("Transaction note 1", (string)report["Notes"]);
        }

        [Fact]
        public void TransactionDatesAndClientPickListAreFoundOrRefused()
        {
            SaveTransactions();
            var transaction = new bllTransaction(TestDb.User());

            var dates = (List<modFromToDate>)transaction.GetTransactionDate(TestDb.User(), new DateTime(2026, 4, 1), April30).Data;
            // Only the distinct April transaction dates come back (5, 8, 12); 15/03 is outside the
            // range.
            Assert.Equal(new[] { 5, 8, 12 }, dates.ConvertAll(d => d.Date.Day));
            Assert.Equal("Record Not Found", TestDb.Refused(() => transaction.GetTransactionDate(TestDb.User(), new DateTime(2025, 1, 1), new DateTime(2025, 1, 31))));

            var clients = (List<modReportClients>)transaction.getClientRecords(new TransactionReportParam { FromClientCode = Ravi, ToClientCode = Ravi }).Data;
            // The branch name comes from BranchMaster through the client's CBRANCHCODE.
            Assert.Equal("Head Office", Assert.Single(clients).CBRANCHNAME);
            Assert.Equal("Record not Found", TestDb.Refused(() => transaction.getClientRecords(new TransactionReportParam { FromClientCode = "9" })));
        }

        [Fact]
        public void ReportNotesComeAsTextWithOrWithoutBlankLines()
        {
            var holding = new bllHolding(TestDb.User());
            // With no notes saved, the holding call returns an empty string but the transaction
            // call returns null.
            Assert.Equal(string.Empty, holding.getReportsNotes(1, 107));
            Assert.Null(new bllTransaction(TestDb.User()).GetNotes(2));

            SaveNotes();

            var n = Environment.NewLine;
            // Passing false gives single line breaks, with a break after the last note too; report
            // kind 1 reads the five holding notes.
            Assert.Equal("Holding note 1" + n + "Holding note 2" + n + "Holding note 3" + n + "Holding note 4" + n + "Holding note 5" + n, holding.getReportsNotes(1, 32, false));
            // By default notes are followed by a blank line, and kind 2 reads the transaction
            // notes.
            Assert.StartsWith("Transaction note 1" + n + n + "Transaction note 2" + n + n, holding.getReportsNotes(2, 130));
        }

        [Fact]
        public void NotesAndNamesAreWrappedAtTheChunkSize()
        {
            var n = Environment.NewLine;
            // Each word is followed by a space; "aa bbb cccc " is 12 characters, so it fits the
            // chunk of 12 without a break.
            Assert.Equal("aa bbb cccc ", bllHolding.FormateNotes("aa bbb cccc", 12));
            // "aaaa bbbb " fills the 10-character chunk, so "cccc" moves to a new line with a
            // two-space indent.
            Assert.Equal("aaaa bbbb " + n + "  cccc ", bllHolding.FormateNotes("aaaa bbbb cccc", 10));
            // FormateISIN wraps the same way but adds no indent to the next line.
            Assert.Equal("ABC DEFG " + n + "HIJ ", bllHolding.FormateISIN("ABC DEFG HIJ", 10));
        }

        [Fact]
        public void GlobalHoldingRowsAreKeyedByCaption()
        {
            SaveHoldings();
            var global = new bllGlobalHolding(TestDb.User());

            // Rows come as dictionaries keyed by column caption, so values are read by names like
            // "ISIN", "Value" and "Holding Date".
            var rows = (List<Dictionary<string, object>>)((ListContainer)global.getFilteredGlobalHoldingData(
                new modGlobalHolding { DHOLDINGDATE = April30, CCLIENTBOID = Asha }).Data)[0];

            Assert.Equal(new[] { Alpha, Beta }, rows.ConvertAll(r => (string)r["ISIN"]));
            // Value is a decimal, 100 × 11 = 1100.
            Assert.Equal(1100m, rows[0]["Value"]);
            Assert.Equal(April30, rows[0]["Holding Date"]);
            // With no filter, the first row expected is Asha's 120 Alpha from 31/05.
            Assert.Equal(120m, ((List<Dictionary<string, object>>)((ListContainer)global.getFilteredGlobalHoldingData(new modGlobalHolding()).Data)[0])[0]["Quantity"]);
            // An ISIN with no holdings is refused with this text.
            Assert.Equal("Client Query Record Not Found", TestDb.Refused(() => global.getFilteredGlobalHoldingData(new modGlobalHolding { CISINCODE = "INE999Z01019" })));
        }

        [Fact]
        public void BranchesAreListedForReportFilters()
        {
            var reports = new bllReportsControl(TestDb.User());
            // With BranchMaster empty, as the constructor leaves it, the branch list is refused.
            Assert.Equal("Record Not Found", TestDb.Refused(() => reports.GetBranches(TestDb.User())));

            TestDb.Exec("INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('PN', 'Pune')");

            var branches = (List<ReportBase>)reports.GetBranches(TestDb.User()).Data;
            // Branches come back in code order, each with its code and name.
            Assert.Equal(new[] { "HO:Head Office", "PN:Pune" }, branches.ConvertAll(b => b.BranchCode + ":" + b.BranchName));
        }

        [Fact]
        public void CompanyLogoIsWrittenAndReplaced()
        {
            TestDb.Exec("TRUNCATE CompanyMaster CASCADE");
            TestDb.Exec("INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME, PLOGO) VALUES (1, 'IN300001', 'Sample DP', @p0)", new byte[] { 1, 2, 3 });
            // The logo file name is built from the company's CDPID under a Logo folder in the base
            // directory.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logo", "IN300001.jpg");

            new bllReportHelper(TestDb.User()).getLogo();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));

            TestDb.Exec("UPDATE CompanyMaster SET PLOGO = @p0", new byte[] { 9 });
            // A second call with new logo bytes overwrites the same file.
            new bllReportHelper(TestDb.User()).getLogo();
            Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(file));
        }

        [Fact]
        public void DocumentFilesAreReadFromTheApplicationFolderOnly()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "form.pdf"), new byte[] { 7, 8 });
            var documents = new bllgetDocumentFile(TestDb.User());

            var files = TestDb.Unpack<List<byte[]>>(documents.getDocumentFile(new List<modgetDocumentFile> {
                new modgetDocumentFile { Folder = "Documents", FileName = "form.pdf" },
                new modgetDocumentFile { Folder = "Documents", FileName = "missing.pdf" } }, out string message));
            Assert.Equal(new byte[] { 7, 8 }, Assert.Single(files));
            Assert.Equal("missing.pdf File Not Found", message);

            var outside = TestDb.Unpack<List<byte[]>>(documents.getDocumentFile(new List<modgetDocumentFile> {
                new modgetDocumentFile { Folder = "..\\..\\..\\..\\..\\..\\..\\..\\etc", FileName = "hostname" } }, out message));
            Assert.Empty(outside);
            Assert.Equal("hostname File Not Found", message);
        }
    }
}
