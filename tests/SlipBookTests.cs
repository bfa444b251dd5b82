/*
 * Tests the slip book flow through inward, issue, verification and automatic issue, where each
 * step reads the rows written by the step before. The constructor runs before every test under
 * xUnit. It empties the slip tables and upserts tag, company, client and POA rows, so each test
 * starts from the same state. The SaveInward and Assign helpers then create series and issue books
 * through the business classes. Switching a CompanyParameter flag inside a test, for automatic
 * book numbers or for verification, changes what later calls in the same test do.
 */
using System;
using System.Collections.Generic;
using BusinessLogicLayer.Masters.Slipbook;
using Model;
using Model.Helper;
using Model.Masters;
using Model.Masters.Slipbook;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class SlipBookTests
    {
        /// <summary>
        /// The constructor inserts both client BOIDs and the POA id, and the POA id is also
        /// accepted as the account when a book is issued.
        /// </summary>
        private const string ClientA = "IN300001S0000001";
        private const string ClientB = "IN300001S0000002";
        private const string Poa = "2000000000000009";
        /// <summary>
        /// April1 is the inward date and April2 the issue date, and getVerifyBooks is queried over
        /// this range. Opened is the account opening date that getNewAccounts searches on.
        /// </summary>
        private static readonly DateTime April1 = new DateTime(2026, 4, 1), April2 = new DateTime(2026, 4, 2);
        private static readonly DateTime Opened = new DateTime(2011, 3, 17);

        public SlipBookTests()
        {
            // Books are made only under tag L, while S and N mark client instructions as payin and
            // inter-depository slips; each tag has 10 leaves. The upserts restore the same values
            // on every run. The company starts with manual book numbers and with verification on.
            TestDb.Exec(@"TRUNCATE SlipBookInward, SlipBook, SlipBookIssue, StopSlip, ClientInstruction CASCADE;
                INSERT INTO SlipBookTagMaster (CSLIPBOOKTAG, CSLIPBOOKTAGCODE, CSLIPBOOK, NNOLEAVES) VALUES
                    ('L', 'DIS', 'Account Transfer', 10), ('S', 'PAYIN', 'CM Delivery Out', 10), ('N', 'IDT', 'Inter Depository', 10)
                    ON CONFLICT (CSLIPBOOKTAG) DO UPDATE SET CSLIPBOOKTAGCODE = EXCLUDED.CSLIPBOOKTAGCODE, CSLIPBOOK = EXCLUDED.CSLIPBOOK, NNOLEAVES = EXCLUDED.NNOLEAVES;
                INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Sample DP') ON CONFLICT DO NOTHING;
                INSERT INTO CompanyParameter (NFIRMNUMBER, CAUTOGENERATESLIPBOOKNO, CISVERIFYSLIPBOOK) VALUES (1, 'N', 'Y')
                    ON CONFLICT (NFIRMNUMBER) DO UPDATE SET CAUTOGENERATESLIPBOOKNO = 'N', CISVERIFYSLIPBOOK = 'Y';
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, DACCOUNTOPENINGDATE, CCLIENTSTATUS, CFREEZEACCOUNT, CBACKOFFICEFREEZE)
                    VALUES (1, @p0, 'Asha Shah', @p2, '01', 'N', 'N'), (1, @p1, 'Bala Rao', @p2, '01', 'N', 'N')
                    ON CONFLICT (NFIRMNUMBER, CCLIENTBOID) DO UPDATE SET CCLIENTNAME = EXCLUDED.CCLIENTNAME, DACCOUNTOPENINGDATE = EXCLUDED.DACCOUNTOPENINGDATE,
                        CCLIENTSTATUS = '01', CFREEZEACCOUNT = 'N', CBACKOFFICEFREEZE = 'N';
                INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES (@p3, 'Slip POA') ON CONFLICT (CPOAID) DO UPDATE SET CPOANAME = EXCLUDED.CPOANAME",
                ClientA, ClientB, Opened, Poa);
            // IsBranch is static state shared by the whole process, so it is set again for every
            // test.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// A transaction number of 0 saves a new inward, while the number returned by an earlier
        /// save edits that inward. A startBook of 0 is used once the company numbers books itself.
        /// </summary>
        private static string SaveInward(long start, long end, long startBook, long transactionNo = 0, int perBook = 10)
        {
            return new bllSlipbookInward(TestDb.User()).InsertUpdateSlipbookInward(new modSlipbookInward
            {
                NTRANSACTIONNO = transactionNo, CSLIPBOOKTAG = "L", DINWARDDATE = April1, NSTARTSLIPNO = start, NENDSLIPNO = end,
                NNOOFSLIPSPERBOOK = perBook, NSTARTBOOKNO = startBook, CSLIPPERFIX = ""
            });
        }

        /// <summary>
        /// The user name given here becomes the issuing operator, which the verify test depends on.
        /// </summary>
        private static string Assign(long book, string boid, string user = "tester")
        {
            return new bllAssignSlip(TestDb.User(user)).SaveAssignSlipBook(new modAssignSlip
            {
                CSLIPBOOKTAG = "L", NSTARTBOOKNO = book, CCLIENTBOID = boid, DINWARDDATE = April2, CMODE = 0, CREFERENCE = "R1", Iccouriername = " "
            });
        }

        [Fact]
        public void InwardMakesTheBooksOfTheSeriesAndShowsTheirIssueAndTotals()
        {
            // Slips 1001 to 1030 at 10 per book make 30 slips, so three books numbered from 11
            // give books 11 to 13.
            Assert.EndsWith("saved: books 11 to 13 of tag L.", SaveInward(1001, 1030, 11));
            Assert.StartsWith("Book 12 issued", Assign(12, ClientA));
            TestDb.Exec("UPDATE SlipBook SET CALLOTED = 'D' WHERE CSLIPBOOKTAG = 'L' AND NBOOKNUMBER = 13");
            var inward = new bllSlipbookInward(TestDb.User());

            var series = Assert.Single(TestDb.Unpack<List<modSlipBase>>(inward.getAllSlipBookRecords()));
            Assert.Equal(13, series.NENDBOOKNO);
            Assert.Equal(April1, series.DINWARDDATE);

            // Asked from slip 1011, the details list only books 12 and 13, with start slips padded
            // to 12 characters. The totals count those two books: 2 received, one issued and one
            // destroyed. A slip outside any series gives an empty container.
            var container = (ListContainer)inward.getSlipbookDetails("L", 1011, "").Data;
            var books = (List<modSlipbookInward>)container[container.Indexer["SlipBookList"]];
            Assert.Equal(new long[] { 12, 13 }, books.ConvertAll(b => b.NSTARTBOOKNO));
            Assert.Equal("        1011", books[0].CSTARTSLIPNO);
            Assert.Equal(new[] { "Y", "D" }, books.ConvertAll(b => b.Alloted));
            Assert.Equal("Asha Shah", books[0].CCLIENTNAME);
            var details = (modSlipbookInward)container[container.Indexer["SlipDetails"]];
            Assert.Equal(1030, details.NENDSLIPNO);
            Assert.Equal(new long[] { 2, 1, 1 }, new[] { details.NRECEVIED, details.NALLOTED, details.NDESTROYED });

            Assert.Empty((ListContainer)inward.getSlipbookDetails("L", 5000, "").Data);
        }

        [Fact]
        public void InwardRefusesSlipsOrBooksAlreadyInStockAndKeepsASeriesWithIssuedBooks()
        {
            string saved = SaveInward(1001, 1020, 11);
            // The second word of the save message is parsed as the inward's transaction number,
            // which is used later to edit that inward.
            long first = long.Parse(saved.Split(' ')[1]);

            // Three refusals are checked in turn. Slips 1011 to 1020 already sit in book 12.
            // Fifteen slips do not divide into books of 10. A 20-slip series from book 12 needs
            // books 12 and 13, and book 12 already exists.
            Assert.Equal("Slips of 1011 to 1030 are already received in book 12.", TestDb.Refused(() => SaveInward(1011, 1030, 21)));
            Assert.Equal("Slips 2001 to 2015 do not make whole books of 10 slips.", TestDb.Refused(() => SaveInward(2001, 2015, 21)));
            Assert.Equal("Books 12 to 13 of tag L already exist.", TestDb.Refused(() => SaveInward(2001, 2020, 12)));

            // With automatic numbering the given start book is ignored and numbering carries on
            // after the highest book, 12, giving books 13 and 14.
            TestDb.Exec("UPDATE CompanyParameter SET CAUTOGENERATESLIPBOOKNO = 'Y' WHERE NFIRMNUMBER = 1");
            saved = SaveInward(2001, 2020, 0);
            Assert.EndsWith("books 13 to 14 of tag L.", saved);
            long second = long.Parse(saved.Split(' ')[1]);
            // Editing that inward to 5 slips per book replaces its two books with four, 13 to 16,
            // so the table holds 2 + 4 = 6 books. Moving the edited inward onto slips of the first
            // inward is still refused.
            Assert.EndsWith("books 13 to 16 of tag L.", SaveInward(2001, 2020, 0, second, 5));
            Assert.Equal("Slips of 1011 to 1030 are already received in book 12.", TestDb.Refused(() => SaveInward(1011, 1030, 0, second, 5)));
            Assert.Equal(6L, TestDb.Scalar("SELECT COUNT(*) FROM SlipBook"));

            Assign(11, ClientA);
            // Once any book of the first inward is issued, that inward can no longer be edited.
            Assert.Equal("Books of this inward are already issued or destroyed: it cannot be changed.", TestDb.Refused(() => SaveInward(1001, 1020, 11, first, 5)));
        }

        [Fact]
        public void AssignIssuesAFreeBookAndListsTheAccountsBooksWithItsUsedSlips()
        {
            SaveInward(1001, 1030, 11);
            var assign = new bllAssignSlip(TestDb.User());
            // The "Y" calls ask for free books. Before any issue all three books are free, and
            // book 11 starts at slip 1001, zero-padded to 10 digits.
            var free = TestDb.Unpack<List<modAssignSlip>>(assign.getBooknoHelp("L", "Y"));
            Assert.Equal(new long[] { 11, 12, 13 }, free.ConvertAll(b => b.NSTARTBOOKNO));
            var book = TestDb.Unpack<modAssignSlip>(assign.getBookDetails(11, "L", "Y"));
            Assert.Equal("0000001001", book.CSTARTSLIPNO);
            Assert.Equal(10, book.NNOOFSLIPSPERBOOK);

            Assert.Equal("Book 11 issued to " + ClientA + ".", Assign(11, ClientA));
            Assert.StartsWith("Book 12 issued", Assign(12, Poa));
            // ClientA has two transactions on payin slip 5001, one on 5002 and one
            // inter-depository slip, 1001, while the row for ClientB must not count. The expected
            // counts are 2 payin, 1 inter-depository and 3 used, so the repeated serial 5001
            // counts only once.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, CCLIENTBOID) VALUES
                (1, 1, 5001, 'S', @p0), (1, 2, 5001, 'S', @p0), (1, 3, 5002, 'S', @p0), (1, 4, 1001, 'N', @p0), (1, 5, 5003, 'S', @p1)", ClientA, ClientB);
            // The back-office freeze does not stop the listing; it only fills the out status with
            // the freeze reason.
            TestDb.Exec("UPDATE ClientMaster SET CBACKOFFICEFREEZE = 'Y', CBACKOFFICEFREEZEREASON = 'Dues' WHERE CCLIENTBOID = @p0", ClientA);

            string status;
            var issued = (ListContainer)assign.getClientSlipDetails(ClientA, "Client", out status).Data;
            Assert.Equal("This account is freezed for Dues", status);
            var row = Assert.Single((List<modAssignSlip>)issued[0]);
            Assert.Equal(new[] { 2, 1, 3 }, new[] { row.NPAYIN, row.NINTERDEPOSITORY, row.NUSEDSLIP });
            // In this listing the start slip is padded to 12 characters, and the row carries the
            // issue date and the reference that Assign set.
            Assert.Equal("  0000001001", row.CSTARTSLIPNO);
            Assert.Equal(1010, row.NENDSLIPNO);
            Assert.Equal(April2, row.DINWARDDATE);
            Assert.Equal("R1", row.CREFERENCE);
            Assert.Equal("Pending", row.CSTATUS);
            // A POA is looked up by its id with the "POA" type, and the POA name shows as the
            // client name. An account without books gives an empty container and an empty status.
            Assert.Equal("Slip POA", Assert.Single((List<modAssignSlip>)((ListContainer)assign.getClientSlipDetails(Poa, "POA", out status).Data)[0]).CCLIENTNAME);
            Assert.Empty((ListContainer)assign.getClientSlipDetails(ClientB, "Client", out status).Data);
            Assert.Equal("", status);
        }

        [Fact]
        public void AssignRefusesIssuedDestroyedAndUnknownBooksAndUnknownClients()
        {
            SaveInward(1001, 1020, 11);
            Assign(11, ClientA);
            TestDb.Exec("UPDATE SlipBook SET CALLOTED = 'D' WHERE CSLIPBOOKTAG = 'L' AND NBOOKNUMBER = 12");
            var assign = new bllAssignSlip(TestDb.User());
            string status;

            // With "Y", getBookDetails refuses the issued and the destroyed book, and with "N" the
            // issued book 11 is not found either. With book 11 issued and book 12 destroyed, no
            // free book is left, so the help list is refused.
            Assert.Equal("This Book is Already Issued", TestDb.Refused(() => assign.getBookDetails(11, "L", "Y")));
            Assert.Equal("This Book is Already Destroyed", TestDb.Refused(() => assign.getBookDetails(12, "L", "Y")));
            Assert.Equal("No Record found for the Book No.", TestDb.Refused(() => assign.getBookDetails(11, "L", "N")));
            Assert.Equal("Records not found.", TestDb.Refused(() => assign.getBooknoHelp("L", "Y")));
            Assert.Equal("Book 11 is already issued.", TestDb.Refused(() => Assign(11, ClientB)));
            Assert.Equal("Book 12 is already destroyed.", TestDb.Refused(() => Assign(12, ClientB)));
            // Book 12 is made free again so that the next refusal comes from the unknown account
            // and not from the book.
            TestDb.Exec("UPDATE SlipBook SET CALLOTED = 'N' WHERE CSLIPBOOKTAG = 'L' AND NBOOKNUMBER = 12");
            Assert.Equal("Account IN300001S0000099 not found.", TestDb.Refused(() => Assign(12, "IN300001S0000099")));
            Assert.Equal("No Record Found", TestDb.Refused(() => assign.getClientSlipDetails("IN300001S0000099", "Client", out status)));
        }

        [Fact]
        public void VerifyListsUncheckedBooksAndTheIssuerCannotVerifyHisOwn()
        {
            SaveInward(1001, 1030, 11);
            Assign(11, ClientA, "maker");
            // Verification is on when book 11 is issued and off when book 12 is issued, so only
            // book 11 waits for a checker.
            TestDb.Exec("UPDATE CompanyParameter SET CISVERIFYSLIPBOOK = 'N' WHERE NFIRMNUMBER = 1");
            Assign(12, ClientB, "maker");
            var verify = new bllVerifySlipBook(TestDb.User("checker"));

            // The entry shows the tag's book name, the start slip padded to 12 characters, the
            // client name and the issuing operator.
            var book = Assert.Single(TestDb.Unpack<List<modVerifySlipBook>>(verify.getVerifyBooks(April1, April2)));
            Assert.Equal(11, book.NBOOKNUMBER);
            Assert.Equal("Account Transfer", book.CSLIPBOOK);
            Assert.Equal("  0000001001", book.NSTARTCHEQUENO);
            Assert.Equal("Asha Shah", book.CCLIENTNAME);
            Assert.Equal("maker", book.COPERATOR);

            // The issuing user is refused and a second verify is also refused. A verified book
            // leaves the list, so the following query is refused.
            Assert.Equal("The user who issued the book cannot verify it.", TestDb.Refused(() => new bllVerifySlipBook(TestDb.User("maker")).SaveVerifyBook(book)));
            Assert.Equal("Book 11 verified.", verify.SaveVerifyBook(book));
            Assert.Equal("Book 11 is already verified.", TestDb.Refused(() => verify.SaveVerifyBook(book)));
            Assert.Equal("No Records found.", TestDb.Refused(() => verify.getVerifyBooks(April1, April2)));
            // Clearing the checker puts the book back in the list, and a start number that
            // contains a letter comes back exactly as stored.
            TestDb.Exec("UPDATE SlipBookIssue SET CCHECKER = NULL, CSTARTCHEQUENO = 'A0000001001' WHERE NBOOKNUMBER = 11");
            Assert.Equal("A0000001001", Assert.Single(TestDb.Unpack<List<modVerifySlipBook>>(verify.getVerifyBooks(April1, April2))).NSTARTCHEQUENO);
        }

        [Fact]
        public void AutoIssueGivesFreeBooksToNewAccountsWithoutOne()
        {
            SaveInward(1001, 1030, 11);
            Assign(13, ClientB);
            var auto = new bllAutoDISIssuence(TestDb.User());

            // The leaves offered for tag L come back as the single value 10, the size of this
            // series' books.
            Assert.Equal(new[] { 10 }, TestDb.Unpack<List<FillAllComboBox>>(auto.getLeavesDetails("L")).ConvertAll(l => l.VALUEMEMBER));
            // ClientB already holds book 13, so of the two accounts opened on that date only
            // ClientA is listed. The free 10-leaf books are 11 and 12, and their start slips are
            // padded to 6 characters here.
            var accounts = TestDb.Unpack<List<modCustomerBOID>>(auto.getNewAccounts(Opened));
            Assert.Equal(ClientA, Assert.Single(accounts).CCLIENTBOID);
            var books = TestDb.Unpack<List<modAssignSlip>>(auto.getBookDetails(10, "L"));
            Assert.Equal(new long[] { 11, 12 }, books.ConvertAll(b => b.NSTARTBOOKNO));
            Assert.Equal("  1001", books[0].CSTARTSLIPNO);

            // The account and the tag are set on the chosen book before it is saved through a
            // one-list container.
            books[0].CCLIENTBOID = ClientA;
            books[0].CSLIPBOOKTAG = "L";
            Assert.Equal("99Book 11 issued to " + ClientA + ".", auto.SaveAutoDISIssuence(new ListContainer { new List<modAssignSlip> { books[0] } }));

            // After ClientA is served, every account opened that day has a book. No accounts were
            // opened the next day, and no free books have 5 leaves.
            Assert.Equal("Slip Book(s) Already Issued to Clients opened on given date.", TestDb.Refused(() => auto.getNewAccounts(Opened)));
            Assert.Equal("New Account details not found.", TestDb.Refused(() => auto.getNewAccounts(Opened.AddDays(1))));
            Assert.Equal("Book details not found.", TestDb.Refused(() => auto.getBookDetails(5, "L")));
        }
    }
}
