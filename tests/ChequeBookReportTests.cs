/*
 * Checks the slip-book reports against the test database. The constructor empties the stock, issue
 * and instruction tables and upserts the tag, dispatch and client masters. Each test then builds
 * stock with Inward and Issue and asks one report class for a period built by Period. xUnit makes
 * a new instance per test, so every test starts from the same empty stock. CYLEDOR.Global.IsBranch
 * is static, process-wide state and is reset here before any report runs. An empty result is
 * expected as a FaultException, and its message differs per report and between the grid call and
 * the XtraReport call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.Masters.Chequebook;
using Model.MainReports.Masters.Chequebook;
using Model.Settings;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class ChequeBookReportTests
    {
        private const string ClientA = "IN300001C0000001";
        private const string ClientB = "IN300001C0000002";
        private static readonly DateTime April1 = new DateTime(2026, 4, 1), April2 = new DateTime(2026, 4, 2), April3 = new DateTime(2026, 4, 3);

        public ChequeBookReportTests()
        {
            // TRUNCATE with CASCADE clears the movement tables and whatever references them. The
            // master rows use ON CONFLICT upserts because those tables are not truncated and may
            // already hold the keys. Every tag is seeded with 10 leaves, matching the 10-slip
            // books the helpers create, and dispatch code 77 is the one Issue writes.
            TestDb.Exec(@"TRUNCATE SlipBookInward, SlipBook, SlipBookIssue, ClientInstruction CASCADE;
                INSERT INTO SlipBookTagMaster (CSLIPBOOKTAG, CSLIPBOOKTAGCODE, CSLIPBOOK, NNOLEAVES) VALUES
                    ('L', 'DIS', 'Account Transfer', 10), ('S', 'PAYIN', 'CM Delivery Out', 10), ('T', 'PAYOUT', 'CM Pay Out to Client', 10)
                    ON CONFLICT (CSLIPBOOKTAG) DO UPDATE SET CSLIPBOOKTAGCODE = EXCLUDED.CSLIPBOOKTAGCODE, CSLIPBOOK = EXCLUDED.CSLIPBOOK;
                INSERT INTO DispatchMaster (NDISPATCHCODE, CDESPATCHDESC) VALUES (77, 'By Courier')
                    ON CONFLICT (NDISPATCHCODE) DO UPDATE SET CDESPATCHDESC = EXCLUDED.CDESPATCHDESC;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE) VALUES (1, @p0, 'Asha Shah', 'HO'), (1, @p1, 'Bala Rao', 'PN')
                    ON CONFLICT (NFIRMNUMBER, CCLIENTBOID) DO UPDATE SET CCLIENTNAME = EXCLUDED.CCLIENTNAME, CBRANCHCODE = EXCLUDED.CBRANCHCODE",
                ClientA, ClientB);
            // Set on each construction because it is static and shared across tests; every report
            // call here runs with it at N.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// An inward batch of books of 10 slips: book b holds slips b*10+1 to b*10+10.
        /// </summary>
        private static void Inward(long id, DateTime date, string tag, int books, int firstBook, string format = "Y")
        {
            // Writes the batch header and one SlipBook row per book in the same command. For
            // Inward(2, April1, "L", 3, 5) the batch covers slips 51 to 80 and books 5 to 7, and
            // generate_series(5, 7) gives rows 5 (51–60), 6 (61–70) and 7 (71–80).
            TestDb.Exec(@"INSERT INTO SlipBookInward (NTRANSACTIONNO, NFIRMNUMBER, DINWARDDATE, CSLIPBOOKTAG, NOOFBOOKS, NSTARTSLIPNO, NENDSLIPNO,
                    NSTARTBOOKNO, NENDBOOKNO, NNOOFSLIPSPERBOOK, CDISFORMAT, COPERATOR)
                VALUES (@p0, 1, @p1, @p2, @p3, @p4 * 10 + 1, (@p4 + @p3) * 10, @p4, @p4 + @p3 - 1, 10, @p5, 'tester');
                INSERT INTO SlipBook (NFIRMNUMBER, NTRANSACTIONNO, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTSLIPNO, NENDSLIPNO, NOOFSLIPS, CDISFORMAT)
                SELECT 1, @p0, @p2, b, b * 10 + 1, b * 10 + 10, 10, @p5 FROM generate_series(@p4, @p4 + @p3 - 1) b",
                id, date, tag, books, firstBook, format);
        }

        /// <summary>
        /// Records one issued book with cheques book*10+1 to book*10+10, so book 5 gets 51 to 60,
        /// and marks its SlipBook row allotted. The format is copied from the SlipBook row and
        /// falls back to Y when the book was never inwarded, as with T 99, whose UPDATE then
        /// changes no row.
        /// </summary>
        private static void Issue(string tag, int book, string client, DateTime date)
        {
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON,
                    CDISFORMAT, NDESPATCHCODE, CCOURIERNAME, COPERATOR)
                VALUES (1, @p0, @p1, @p2, @p2 * 10 + 1, @p2 * 10 + 10, 10, @p3, COALESCE((SELECT CDISFORMAT FROM SlipBook WHERE CSLIPBOOKTAG = @p1 AND NBOOKNUMBER = @p2), 'Y'),
                    77, 'Blue Dart', 'tester');
                UPDATE SlipBook SET CALLOTED = 'Y' WHERE CSLIPBOOKTAG = @p1 AND NBOOKNUMBER = @p2", client, tag, book, date);
        }

        /// <summary>
        /// Before the period: 4 L books in. 1 April: 3 L books and 2 T books in. 2 April: L books 1
        /// and 5 issued, L book 2 destroyed, T book 99 (never in stock) issued.
        /// </summary>
        private static void SaveStockMovements()
        {
            // Four L books (1 to 4) enter before 1 April, so they form the opening stock of any
            // period starting on 1 April.
            Inward(1, new DateTime(2026, 3, 25), "L", 4, 1);
            Inward(2, April1, "L", 3, 5);
            Inward(3, April1, "T", 2, 1);
            Issue("L", 1, ClientA, April2);
            Issue("L", 5, ClientA, April2);
            Issue("T", 99, ClientB, April2);
            // Book 2 is destroyed rather than issued: CALLOTED D with DMODIFIEDDATE on 2 April is
            // counted as that day's destroy in the reports below, and no client is attached to it.
            TestDb.Exec("UPDATE SlipBook SET CALLOTED = 'D', DMODIFIEDDATE = @p0 WHERE CSLIPBOOKTAG = 'L' AND NBOOKNUMBER = 2", April2);
        }

        private static T Period<T>(DateTime from, DateTime to) where T : Model.MainReports.ReportBase, new()
        {
            // Blank client and branch codes leave those filters open; tests narrow them by setting
            // the properties on the returned object.
            return new T { FromDate = from, ToDate = to, FromClientCode = "", ToClientCode = "", BranchCode = "" };
        }

        [Fact]
        public void ChequeBookSummaryAddsUpTheBooksReceivedInThePeriod()
        {
            // Two L batches on the same day are summed into one row, 5 + 3 = 8; format N is
            // reported as Old and Y as New.
            Inward(1, April1, "L", 5, 1, "N");
            Inward(2, April1, "L", 3, 6, "N");
            Inward(3, April3, "T", 2, 1);
            // Nine L books inwarded on 1 March fall outside the period and must not add to the L
            // row.
            Inward(4, new DateTime(2026, 3, 1), "L", 9, 20);
            var summary = new bllChequeBookSummary(TestDb.User());

            var rows = TestDb.Unpack<List<modChequeBookSummary>>(summary.getChequeBookSummary(Period<ChequeBookSummaryParam>(April1, April3)));

            // One row per tag and inward date: L on 1 April with 8 books, then T on 3 April with
            // 2.
            Assert.Equal(new[] { 8, 2 }, rows.ConvertAll(r => r.NNOOFBOOKS));
            Assert.Equal("Account Transfer", rows[0].CBOOKTYPE);
            Assert.Equal(April1, rows[0].DINWARDDATE);
            Assert.Equal(10, rows[0].NNOOFSLIPSPERBOOK);
            Assert.Equal(new[] { "Old", "New" }, rows.ConvertAll(r => r.CDISFORMAT));
            Assert.Equal(2, summary.getChequeBookSummaryXtraReport(Period<ChequeBookSummaryParam>(April1, April3)).Count);

            // No batch arrives on 2 April, so both calls fail, each with its own message.
            var none = Period<ChequeBookSummaryParam>(April2, April2);
            Assert.Equal("Cheque Book Summary Details Does Not Exist.", Assert.Throws<FaultException>(() => summary.getChequeBookSummary(none)).Message);
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => summary.getChequeBookSummaryXtraReport(none)).Message);
        }

        [Fact]
        public void ChequeIssueInfoNumbersTheIssuedBooksPerClient()
        {
            // Books 1 to 3 exist as format N; T 9 is issued on 1 May, outside the period, and has
            // no SlipBook row.
            Inward(1, April1, "L", 3, 1, "N");
            Issue("L", 1, ClientA, April2);
            Issue("L", 2, ClientB, April2);
            Issue("L", 3, ClientA, April3);
            Issue("T", 9, ClientB, new DateTime(2026, 5, 1));
            var period = Period<ChequeIssueInfoParam>(April1, April3);

            var rows = TestDb.Unpack<List<modChequeIssueInfo>>(new bllChequeIssueInfo(TestDb.User()).getChequeIssueInfoDetails(period));

            // Rows come grouped by client: ClientA's books 1 and 3, then ClientB's book 2. NINDEX
            // numbers clients, not books, so both of ClientA's rows get 1 and ClientB's gets 2.
            Assert.Equal(new long[] { 1, 3, 2 }, rows.ConvertAll(r => r.NBOOKNUMBER));
            Assert.Equal(new[] { 1, 1, 2 }, rows.ConvertAll(r => r.NINDEX));
            // The issue date comes back as dd/MM/yyyy text, book 1 starts at cheque 11, tag L
            // shows its code DIS and the dispatch code column carries the DispatchMaster
            // description.
            Assert.Equal("02/04/2026", rows[0].CISSUEDON);
            Assert.Equal("Asha Shah", rows[0].CCLIENTNAME);
            Assert.Equal("HO", rows[0].CBRANCHCODE);
            Assert.Equal(11, rows[0].NSTARTCHEQUENO);
            Assert.Equal(10, rows[0].NTOTALCHEQUES);
            Assert.Equal("DIS", rows[0].CSLIPBOOKTAGCODE);
            Assert.Equal("By Courier", rows[0].NDESPATCHCODE);
            Assert.Equal("Blue Dart", rows[0].CCOURIERNAME);
            // A freshly issued book is reported as Pending export, and its format follows its
            // SlipBook row (N, shown as Old).
            Assert.Equal("Pending", rows[0].CEXPORTSTATUS);
            Assert.Equal("Old", rows[0].CDISFORMAT);

            // Only FromClientCode is set, with ToClientCode still blank, and the result holds
            // ClientB alone; its NINDEX restarts at 1 because the numbering runs over the returned
            // clients.
            period.FromClientCode = ClientB;
            var report = new bllChequeIssueInfo(TestDb.User()).getChequeIssueInfoXtraReport(period);
            var onlyB = Assert.Single((List<modChequeIssueInfo>)report["ChequeIssueInfo"]);
            Assert.Equal(1, onlyB.NINDEX);

            // Branch HO belongs to ClientA while the client filter still picks ClientB, so no row
            // satisfies both.
            period.BranchCode = "HO";
            Assert.Equal("Cheque Issuance Information Details Does Not Exist.",
                Assert.Throws<FaultException>(() => new bllChequeIssueInfo(TestDb.User()).getChequeIssueInfoDetails(period)).Message);
        }

        [Fact]
        public void DISInwardOutwardSumCountsEachTagsBooksPerDayWithTheBalanceCarriedIn()
        {
            // One row per tag per day of movement. L: 4 opening + 3 in = 7 on 1 April; on 2 April
            // 2 issued and 1 destroyed leave 4. T: 2 in, then on 2 April one issue (book 99, never
            // inwarded) leaves 1. 3 April has no movement, hence no row.
            SaveStockMovements();
            var sum = new bllDISInwardOutwardSum(TestDb.User());

            var rows = TestDb.Unpack<List<modDISInwardOutward>>(sum.getDISInOutSumDetails(Period<modDISInwardOutwardParam>(April1, April3)));

            Assert.Equal(new[] { "L", "T", "L", "T" }, rows.ConvertAll(r => r.CSLIPBOOKTAG));
            Assert.Equal(new[] { April1, April1, April2, April2 }, rows.ConvertAll(r => r.DINWARDDATE));
            Assert.Equal(new long[] { 3, 2, 0, 0 }, rows.ConvertAll(r => r.TOTALINWARD));
            Assert.Equal(new long[] { 0, 0, 2, 1 }, rows.ConvertAll(r => r.TOTALOUTWARD));
            Assert.Equal(new long[] { 0, 0, 1, 0 }, rows.ConvertAll(r => r.TOTALDESTROY));
            Assert.Equal(new long[] { 7, 2, 4, 1 }, rows.ConvertAll(r => r.BALANCE));

            // A period made only of a day with no movement yields no rows and the fault.
            Assert.Equal("DIS Inward/Outward Summary Details Does Not Exist.",
                Assert.Throws<FaultException>(() => sum.getDISInOutSumDetails(Period<modDISInwardOutwardParam>(April3, April3))).Message);
        }

        [Fact]
        public void InventoryMaintenanceKeepsTheDailyStockRegisterNumberedByDate()
        {
            // All tags add into one daily line. 1 April opens at the 4 earlier L books, takes 5 in
            // (3 L, 2 T) and closes at 9. 2 April opens at 9, sends 4 out (three issues and the
            // destroy) and closes at 5. NINDEX numbers the dates.
            SaveStockMovements();
            var maintenance = new bllInventoryMaintenance(TestDb.User());

            var rows = TestDb.Unpack<List<modInventoryMaintenance>>(maintenance.getInventoryMaintenance(Period<InventoryMaintenanceParam>(April1, April3)));

            Assert.Equal(new[] { 1, 2 }, rows.ConvertAll(r => r.NINDEX));
            Assert.Equal(new[] { April1, April2 }, rows.ConvertAll(r => r.DINWARDDATE));
            Assert.Equal(new long[] { 4, 9 }, rows.ConvertAll(r => r.NOPENING));
            Assert.Equal(new long[] { 5, 0 }, rows.ConvertAll(r => r.NTIN));
            Assert.Equal(new long[] { 0, 4 }, rows.ConvertAll(r => r.NTOUT));
            Assert.Equal(new long[] { 9, 5 }, rows.ConvertAll(r => r.NBALANCE));
            // A period of 2 April alone still closes at 5, so the opening is built from the
            // movements before the period.
            var report = (List<modInventoryMaintenance>)new bllInventoryMaintenance(TestDb.User()).getInventoryMaintenanceXtraReport(Period<InventoryMaintenanceParam>(April2, April2))["InventoryMaintenance"];
            Assert.Equal(5, Assert.Single(report).NBALANCE);

            Assert.Equal("Cheque Inventory Maintenance Details Does Not Exist.",
                Assert.Throws<FaultException>(() => maintenance.getInventoryMaintenance(Period<InventoryMaintenanceParam>(April3, April3))).Message);
        }

        [Fact]
        public void InventoryMaintenanceZoomListsTheBooksThatMovedWithTheirClient()
        {
            SaveStockMovements();
            var maintenance = new bllInventoryMaintenance(TestDb.User());

            // Each book moving on 2 April is listed with its status, Y for issued and D for
            // destroyed, and the destroyed book has an empty client. L1 ends at cheque 20 (slips
            // 11 to 20).
            var rows = TestDb.Unpack<List<modInventoryMaintenanceZoom>>(maintenance.getInventoryMaintenanceZoom(Period<InventoryMaintenanceParam>(April2, April2)));

            Assert.Equal(new[] { "L1", "L2", "L5", "T99" }, rows.ConvertAll(r => r.CSLIPBOOKTAG + r.NBOOKNUMBER));
            Assert.Equal(new[] { "Y", "D", "Y", "Y" }, rows.ConvertAll(r => r.CALLOTED));
            Assert.Equal(new[] { ClientA, "", ClientA, ClientB }, rows.ConvertAll(r => r.CCLIENTBOID));
            Assert.Equal("Asha Shah", rows[0].CCLIENTNAME);
            Assert.Equal(20, rows[0].NENDCHEQNO);

            Assert.Equal("Cheque Inventory Maintenance Zoom Details Does Not Exist.",
                Assert.Throws<FaultException>(() => maintenance.getInventoryMaintenanceZoom(Period<InventoryMaintenanceParam>(April3, April3))).Message);
        }

        [Fact]
        public void InventoryControlListsThePendingBooksOrTheWholeStock()
        {
            SaveStockMovements();
            var control = new bllInventoryControl(TestDb.User());

            // Pending means SlipBook rows not yet allotted: T 1 and 2, then L 3, 4, 6 and 7, since
            // L 1 and 5 are issued and L 2 is destroyed. pending[2] is L 3, slips 31 to 40.
            var pending = TestDb.Unpack<List<modInventoryControl>>(control.getInventoryControlDetails(FormType.CPS_CHQ_BOOK_PENDING_SUMMARY));

            Assert.Equal(new long[] { 1, 2, 3, 4, 6, 7 }, pending.ConvertAll(r => r.NBOOKNUMBER));
            Assert.Equal(new[] { "CM Pay Out to Client", "CM Pay Out to Client", "Account Transfer", "Account Transfer", "Account Transfer", "Account Transfer" },
                pending.ConvertAll(r => r.CBOOKTYPE));
            Assert.Equal(31, pending[2].NSTARTSLIPNO);
            Assert.Equal(10, pending[2].NNOOFSLIPS);
            // LockIn lists the whole stock: 4 + 3 + 2 = 9 SlipBook rows whatever their status, and
            // T 99 has no SlipBook row.
            Assert.Equal(9, control.getInventoryControlXtraReport(FormType.LockIn).Count);

            // Marking every book allotted empties the pending list, which the grid call and the
            // XtraReport call each report as a fault.
            TestDb.Exec("UPDATE SlipBook SET CALLOTED = 'Y'");
            Assert.Equal("Inventory Control",
                Assert.Throws<FaultException>(() => control.getInventoryControlDetails(FormType.CPS_CHQ_BOOK_PENDING_SUMMARY)).Message);
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => control.getInventoryControlXtraReport(FormType.CPS_CHQ_BOOK_PENDING_SUMMARY)).Message);
        }

        [Fact]
        public void DailySlipUsageListsEachSlipUsedWithItsInstructionTypeAndBookFormat()
        {
            // One L book in format N, issued to ClientA on 1 April, holds slips 11 to 20 that
            // ClientA's instructions use.
            Inward(1, April1, "L", 1, 1, "N");
            Issue("L", 1, ClientA, April1);
            // Serial 12 appears in two subtransactions yet is listed once. Serial 500 on tag S has
            // a NULL file type, read back as 0, and its description is the S tag's master
            // description. Serial 14 was executed on 1 March, outside the period.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSUBTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, DEXECUTIONDATE) VALUES
                (1, 1, 1, 12, 'L', 904, @p0, @p2), (1, 1, 2, 12, 'L', 904, @p0, @p2), (1, 2, 1, 13, 'L', 925, @p0, @p3),
                (1, 3, 1, 500, 'S', NULL, @p1, @p3), (1, 4, 1, 14, 'L', 904, @p0, @p4)", ClientA, ClientB, April2, April3, new DateTime(2026, 3, 1));
            var usage = new bllDailySlipUsage(TestDb.User());

            var rows = TestDb.Unpack<List<modDailySlipUsage>>(usage.getDailySlipUsageDetails(Period<DailySlipUsageParam>(April1, April3)));

            Assert.Equal(new long[] { 12, 13, 500 }, rows.ConvertAll(r => r.NSERIALNO));
            Assert.Equal(new[] { "Off Market", "Inter Depository", "CM Delivery Out" }, rows.ConvertAll(r => r.CDESCRIPTION));
            Assert.Equal(new long[] { 904, 925, 0 }, rows.ConvertAll(r => r.NFILETYPE));
            // Slips of the N book show Old, while slip 500, which lies in no issued book, shows
            // New.
            Assert.Equal(new[] { "Old", "Old", "New" }, rows.ConvertAll(r => r.CDISFORMAT));
            Assert.Equal(new[] { "Asha Shah", "Asha Shah", "Bala Rao" }, rows.ConvertAll(r => r.CCLIENTNAME));
            Assert.Equal(3, usage.getDailySlipUsageXtraReport(Period<DailySlipUsageParam>(April1, April3)).Count);

            // Instructions execute only on 2 and 3 April, so 1 April alone finds none.
            var none = Period<DailySlipUsageParam>(April1, April1);
            Assert.Equal("Cheque Book Daily Usage Slips Details Not Found.", Assert.Throws<FaultException>(() => usage.getDailySlipUsageDetails(none)).Message);
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => usage.getDailySlipUsageXtraReport(none)).Message);
        }
    }
}
