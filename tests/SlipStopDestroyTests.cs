/*
 * Tests stopping slips of issued books, destroying books in stock, the two reports on them, client
 * validation, stop reasons and the slip book information lookup. All of these run through the
 * business classes against the database. The constructor clears the slip and instruction tables
 * and seeds a client with status 01, a second client with status 04, three slip book tags and two
 * stop reasons. IssueBook, StockBooks and Instruction add the rows each test needs, and Stop and
 * Destroy each wrap one save. Results are checked by message text or by lists read from a
 * ListContainer by position.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.Masters.Chequebook;
using BusinessLogicLayer.Masters.Slipbook;
using Model;
using Model.Helper;
using Model.MainReports.Masters.Chequebook;
using Model.Masters.Slipbook;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class SlipStopDestroyTests
    {
        public SlipStopDestroyTests()
        {
            // CASCADE also empties tables that reference these. The tag and reason tables are not
            // truncated, so their inserts use ON CONFLICT DO NOTHING.
            TestDb.Exec("TRUNCATE ClientMaster, SlipBookInward, SlipBook, SlipBookIssue, StopSlip, ClientInstruction, PledgeInstruction CASCADE");
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS) VALUES (1, 'IN30000110000001', 'Asha Rao', '01'),
                (1, 'IN30000110000002', 'Closed Client', '04')");
            TestDb.Exec(@"INSERT INTO SlipBookTagMaster (CSLIPBOOKTAG, CSLIPBOOKTAGCODE, CSLIPBOOK) VALUES ('L', 'DIS', 'Account Transfer'),
                ('LN', 'CDIS', 'Client Combined Instruction'), ('N', 'IDT', 'Inter Depository') ON CONFLICT DO NOTHING");
            TestDb.Exec(@"INSERT INTO ReasonMaster (CREASONTYPE, NFILETYPE, NREASONCODE, CREASONDESCRIPTION) VALUES ('DS', 0, 1, 'Lost'), ('DS', 0, 2, 'Stolen')
                ON CONFLICT DO NOTHING");
            CYLEDOR.Global.IsBranch = "N";
        }

        private const string Client = "IN30000110000001";

        /// <summary>
        /// Book 1 of tag L (slips 101 to 150) issued to the client.
        /// </summary>
        private static void IssueBook(string tag = "L", long book = 1, long start = 101)
        {
            // The end slip is the start plus 49, so the defaults give 101 to 150, fifty slips.
            // LPAD zero-pads the text forms to ten digits. Book 3 of tag LN from 201 gives 201 to
            // 250.
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES,
                CSTARTCHEQUENO, CENDCHEQUENO, DISSUEDON, COPERATOR, CDISFORMAT) VALUES (1, @p0, @p1, @p2, @p3, @p3 + 49, 50, LPAD(@p3::text, 10, '0'),
                LPAD((@p3 + 49)::text, 10, '0'), DATE '2026-05-04', 'issuer', 'Y')", Client, tag, book, start);
        }

        /// <summary>
        /// Books 1 to 4 of tag L in stock, book 4 issued.
        /// </summary>
        private static void StockBooks()
        {
            TestDb.Exec(@"INSERT INTO SlipBookInward (NTRANSACTIONNO, NFIRMNUMBER, DINWARDDATE, CSLIPBOOKTAG, NOOFBOOKS, NSTARTSLIPNO, NENDSLIPNO, NSTARTBOOKNO,
                NENDBOOKNO, NNOOFSLIPSPERBOOK) VALUES (1, 1, DATE '2026-04-10', 'L', 4, 101, 140, 1, 4, 10)");
            // Book B holds slips 91 + 10B to 100 + 10B, so book 1 covers 101 to 110 and book 4
            // covers 131 to 140. Only book 4 has CALLOTED set to Y.
            TestDb.Exec(@"INSERT INTO SlipBook (NFIRMNUMBER, NTRANSACTIONNO, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTSLIPNO, NENDSLIPNO, CSTARTSLIPNO, CENDSLIPNO, NOOFSLIPS, CALLOTED)
                SELECT 1, 1, 'L', B, 91 + B * 10, 100 + B * 10, LPAD((91 + B * 10)::text, 10, '0'), LPAD((100 + B * 10)::text, 10, '0'), 10,
                CASE WHEN B = 4 THEN 'Y' ELSE 'N' END FROM generate_series(1, 4) B");
        }

        private static void Instruction(long transaction, string tag, long slip, int fileType)
        {
            // Every line gets quantity 25, consideration 1500.50 and fixed other-client and target
            // ids. Only the transaction, tag, slip and file type vary.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, NQUANTITY, DDATEOFISSUE,
                DEXECUTIONDATE, COTHERCLIENTBOID, CTARGETCLIENTID, NCONSIDERATION, CMAKER) VALUES (1, @p0, @p1, @p2, @p3, @p4, 25, DATE '2026-05-10',
                DATE '2026-05-11', 'IN30000110000009', '1201090000000001', 1500.50, 'maker')", transaction, slip, tag, fileType, Client);
        }

        private static string Stop(long start, long end, bool saved = false, string remarks = "Lost in transit")
        {
            // IsSaved false asks for a new stop and true for an edit of an existing one. The stop
            // date falls in the month the report test queries.
            return new bllStopCheckBook(TestDb.User()).SaveStopCheque(new modStopCheckBook
            {
                ClientID = Client, CSLIPBOOKTAG = "L", NSTARTCHEQUENO = start, NENDCHEQUENO = end, DSTOPDATE = new DateTime(2026, 6, 1),
                NREASONCODE = 1, CREMARKS = remarks, IsSaved = saved
            });
        }

        private static string Destroy(long start, long end)
        {
            // Destroys books start to end of tag L, both ends included, so 1 to 2 is two books.
            return new bllDestroySlips(TestDb.User()).SaveDestroySlip(new modDestroySlips { CSLIPBOOKTAG = "L", NSTARTBOOKNO = start, NENDBOOKNO = end });
        }

        [Fact]
        public void StoppedSlipsAreListedWithTheClientsBooksAndCountedOnTheBook()
        {
            IssueBook();
            // Stopping 105 to 109 covers five slips, so NSTOP on the issue row reads 5.
            Assert.Equal("Slips stopped successfully.", Stop(105, 109));

            // Position 0 holds the client's stops and position 1 the books issued to the client.
            var container = (ListContainer)new bllStopCheckBook(TestDb.User()).getStopBooks(Client).Data;

            var stop = Assert.Single((List<modStopCheckBook>)container[0]);
            Assert.Equal(105, stop.NSTARTCHEQUENO);
            // The text form of the slip number is the ten-digit zero-padded number with two
            // leading spaces.
            Assert.Equal("  0000000105", stop.cSTARTCHEQUENO);
            Assert.Equal("Account Transfer", stop.CSLIPBOOK);
            Assert.Equal("Slips", stop.CSLIPSTATUS);
            Assert.Equal(new DateTime(2026, 6, 1), stop.DSTOPDATE);
            Assert.True(stop.IsSaved);
            Assert.Equal(50, Assert.Single((List<modCheques>)container[1]).NTOTALCHEQUES);
            Assert.Equal(5, Convert.ToInt32(TestDb.Scalar("SELECT NSTOP FROM SlipBookIssue WHERE CSLIPBOOKTAG = 'L' AND NBOOKNUMBER = 1")));

            // For the status 04 client, who has no books, the stop list is empty and the book list
            // is null.
            var none = (ListContainer)new bllStopCheckBook(TestDb.User()).getStopBooks("IN30000110000002").Data;
            Assert.Empty((List<modStopCheckBook>)none[0]);
            Assert.Null(none[1]);
        }

        [Fact]
        public void OnlyUnusedUnstoppedSlipsOfAnIssuedBookCanBeStoppedAndASavedStopIsEdited()
        {
            IssueBook();
            // Slip 120 is used and slips 105 to 109 are stopped before the refused cases below.
            Instruction(1, "L", 120, 904);
            Stop(105, 109);

            // 145 to 155 runs past the book end at 150. 118 to 122 includes used slip 120. 109 to
            // 112 overlaps the stop at 109. An edit updates the remarks of 105 to 109, but an edit
            // of 130 to 131, which was never stopped, faults.
            Assert.Equal("The slips are not in one book issued to the client.", Assert.Throws<FaultException>(() => Stop(145, 155)).Message);
            Assert.Equal("Slip 120 is already used.", Assert.Throws<FaultException>(() => Stop(118, 122)).Message);
            Assert.Equal("Some of these slips are already stopped.", Assert.Throws<FaultException>(() => Stop(109, 112)).Message);
            Assert.Equal("Stop details updated successfully.", Stop(105, 109, true, "Found stolen"));
            Assert.Equal("Stopped slips not found.", Assert.Throws<FaultException>(() => Stop(130, 131, true)).Message);

            Assert.Equal("Found stolen", Assert.Single((List<modStopCheckBook>)((ListContainer)new bllStopCheckBook(TestDb.User()).getStopBooks(Client).Data)[0]).CREMARKS);
        }

        [Fact]
        public void ClientsAreValidatedAndStopReasonsListed()
        {
            var stops = new bllStopCheckBook(TestDb.User());
            // The result is a two-character code followed by text: 99 with the client name, 01 for
            // an unknown client, and 02 for the status 04 client.
            Assert.Equal("99Asha Rao", stops.ValidateClient(Client));
            Assert.Equal("01Client does not exist.", stops.ValidateClient("IN30000199999999"));
            Assert.StartsWith("02", stops.ValidateClient("IN30000110000002"));

            // Each reason shows as code-description, with the code as its value. With no DS
            // reasons left, the call faults.
            var reasons = TestDb.Unpack<List<FillAllComboBox>>(stops.getDISReason());
            Assert.Equal("1-Lost", reasons[0].DISPLAYMEMBER);
            Assert.Equal(2, reasons[1].VALUEMEMBER);

            TestDb.Exec("DELETE FROM ReasonMaster WHERE CREASONTYPE = 'DS'");
            Assert.Equal("DIS Reason details not found.", Assert.Throws<FaultException>(() => stops.getDISReason()).Message);
        }

        [Fact]
        public void FreeBooksAreDestroyedAndListedApartFromTheFreeOnes()
        {
            StockBooks();
            // Destroying books 1 and 2 leaves book 3 as the only free book, because book 4 is
            // issued. The destroyed books record the current user and today's date.
            Assert.Equal("2 book(s) Destoryed successfully.", Destroy(1, 2));

            var container = (ListContainer)new bllDestroySlips(TestDb.User()).getDestroySlips(new modDestroySlips { CSLIPBOOKTAG = "L" }).Data;

            var free = Assert.Single((List<modDestroyIssueSlips>)container[0]);
            Assert.Equal(3, free.NBOOKNUMBER);
            Assert.Equal(new DateTime(2026, 4, 10), free.DINWARDDATE);
            Assert.Equal("  0000000121", free.CSTARTSLIPNO);
            var destroyed = (List<modBeforeDestroySlips>)container[1];
            Assert.Equal(new long[] { 1, 2 }, destroyed.ConvertAll(b => b.NBOOKNUMBER));
            Assert.Equal("tester", destroyed[0].CDESTROYEDBY);
            Assert.Equal(DateTime.Today, destroyed[0].DMODIFIEDDATE);
        }

        [Fact]
        public void IssuedMissingOrDestroyedBooksAreNotDestroyedAndNothingIsHalfDone()
        {
            StockBooks();
            // These refusals come back as returned text, not faults. Book 3 comes before the
            // issued book 4 in the refused range, yet it still has CALLOTED N afterwards.
            Destroy(1, 1);

            Assert.Equal("Book 4 is issued and cannot be destroyed.", Destroy(3, 4));
            Assert.Equal("Book 1 is already destroyed.", Destroy(1, 1));
            Assert.Equal("Book 9 is not in stock.", Destroy(9, 9));
            Assert.Equal("N", TestDb.Scalar("SELECT CALLOTED FROM SlipBook WHERE NBOOKNUMBER = 3"));
        }

        [Fact]
        public void DestroyedBooksReportIsNumberedAndAnEmptyPeriodIsRefused()
        {
            StockBooks();
            Destroy(1, 2);
            var report = new bllDestroySlipDetails(TestDb.User());

            // Report rows are numbered from 1, and book 2 starts at slip 111. A period in which
            // nothing was destroyed faults.
            var rows = TestDb.Unpack<List<modDestroySlipDetails>>(report.getDestroySlipDetails(new DestroySlipDetailsParam { FromDate = DateTime.Today, ToDate = DateTime.Today }));

            Assert.Equal(new[] { 1, 2 }, rows.ConvertAll(r => r.Serialno));
            Assert.Equal(2, rows[1].Bookno);
            Assert.Equal(111, rows[1].StartSlipno);
            Assert.Equal("New", rows[1].CDISFORMAT);
            Assert.Equal("Cheque Book Destroy Slip Details Not Found.", Assert.Throws<FaultException>(() =>
                report.getDestroySlipDetails(new DestroySlipDetailsParam { FromDate = DateTime.Today.AddDays(-9), ToDate = DateTime.Today.AddDays(-1) })).Message);
        }

        [Fact]
        public void StoppedSlipsReportShowsReasonCountAndStatusAndBothFormsRefuseAnEmptyPeriod()
        {
            IssueBook();
            Stop(105, 109);
            var report = new bllStopCheque(TestDb.User());
            var june = new StopChequeParam { FromDate = new DateTime(2026, 6, 1), ToDate = new DateTime(2026, 6, 30) };

            // The five slips 105 to 109 show as NTOTALCHEQUES, reason 1 shows as Lost, and the
            // export is Pending. The earlier month, before the stop date, faults in both report
            // forms with different messages.
            var stop = Assert.Single((List<modStopCheque>)report.getStopChequeDetails(june).Data);
            Assert.Equal("Account Transfer", stop.CBOOKTYPE);
            Assert.Equal("Asha Rao", stop.CCLIENTNAME);
            Assert.Equal(5, stop.NTOTALCHEQUES);
            Assert.Equal("Lost", stop.CREASONDESCRIPTION);
            Assert.Equal("Pending", stop.CEXPORTSTATUS);
            Assert.Equal("New", stop.CDISFORMAT);
            Assert.Equal(109, Assert.Single(report.getStopChequeDetailsXtraReport(june)).NENDCHEQUENO);

            var may = new StopChequeParam { FromDate = new DateTime(2026, 5, 1), ToDate = new DateTime(2026, 5, 31) };
            Assert.Equal("Stop Cheque Details Does Not Exist.", Assert.Throws<FaultException>(() => report.getStopChequeDetails(may)).Message);
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => report.getStopChequeDetailsXtraReport(may)).Message);
        }

        [Fact]
        public void BookInfoGivesTheBookItsStoppedSlipsAndTheInstructionsOnItsSlips()
        {
            IssueBook();
            // Book 1 has stops at 140 and 141 and an instruction on slip 102. Slip 151 lies past
            // the book end at 150, so that instruction is not listed.
            Stop(140, 141);
            Instruction(1, "L", 102, 904);
            Instruction(2, "L", 151, 904);
            var request = new modSlipBookInfo { CSLIPBOOK = "Account Transfer", NBOOKNO = 1 };

            // For book 1 the lookup also sets request.NENDSLIP to 150. The positions hold the
            // book, the stopped slips and the used slips.
            var container = (ListContainer)new bllSlipBookInfo(TestDb.User()).getAllDetails(request).Data;

            Assert.Equal(3, container.Count);
            var book = Assert.Single((List<modSlipDetails>)container[0]);
            Assert.Equal("Asha Rao", book.CLIENTNAME);
            Assert.Equal(50, book.NOOFSLIP);
            Assert.Equal(150, request.NENDSLIP);
            Assert.Equal("  0000000140", Assert.Single((List<modStoppedSlipDetails>)container[1]).CSTARTSLIPNO);
            var used = Assert.Single((List<modAccountTransferSlips>)container[2]);
            Assert.Equal(102, used.NSERIALNO);
            Assert.Equal("11/05/2026", used.DEXECUTIONDATE);
            Assert.Equal(1500.50m, used.NCONSIDERATIONAMT);

            // An unknown book number gives a container holding a single null.
            Assert.Null(Assert.Single((ListContainer)new bllSlipBookInfo(TestDb.User()).getAllDetails(new modSlipBookInfo { CSLIPBOOK = "Account Transfer", NBOOKNO = 7 }).Data));
        }

        [Fact]
        public void ACombinedBookListsItsInterDepositoryLinesApartAndIsFoundBySlip()
        {
            // Book 3 of tag LN covers 201 to 250, and this request gives a slip range instead of a
            // book number.
            IssueBook("LN", 3, 201);
            Instruction(1, "LN", 203, 904);
            Instruction(2, "LN", 204, 925);
            var request = new modSlipBookInfo { CSLIPBOOK = "Client Combined Instruction", NSTARTSLIP = 202, NENDSLIP = 206 };

            // For the combined tag a fourth list appears. The 904 line sits at position 2 and the
            // 925 line at position 3. Position 1 is null because nothing is stopped.
            var container = (ListContainer)new bllSlipBookInfo(TestDb.User()).getAllDetails(request).Data;

            Assert.Equal(3, Assert.Single((List<modSlipDetails>)container[0]).NBOOKNO);
            Assert.Null(container[1]);
            Assert.Equal(203, Assert.Single((List<modClientCombinedSlips>)container[2]).NSERIALNO);
            var interDepository = Assert.Single((List<modInterDepSlips>)container[3]);
            Assert.Equal(204, interDepository.NSERIALNO);
            Assert.Equal("1201090000000001", interDepository.CTARGETCLIENTID);
        }
    }
}
