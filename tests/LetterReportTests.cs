/*
 * Integration tests for the letter and master report classes, run against a real database through
 * TestDb. The constructor empties the client-related tables and upserts a shared branch and bank
 * account types, so each test seeds only the rows it needs through the Client and IssueBooks
 * helpers or direct SQL. Each test builds a report class with a test user and calls one of its get
 * methods. It unwraps the payload with Data, TestDb.Unpack or Serialization.Client and checks the
 * formatted fields. Empty results are checked as a FaultException carrying the exact message each
 * class uses, and the wording and case differ between classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.Letters;
using BusinessLogicLayer.MainReports.Masters;
using Model;
using Model.MainReports;
using Model.MainReports.Letters;
using Model.MainReports.Masters;
using Model.Masters;
using Model.Settings;
using Model.User;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class LetterReportTests
    {
        /// <summary>
        /// These BO ids sort as BoA &lt; BoB &lt; BoC, which the client-range calls and the ordered
        /// assertions rely on.
        /// </summary>
        private const string BoA = "IN30000170000001";
        private const string BoB = "IN30000170000002";
        private const string BoC = "IN30000170000003";
        /// <summary>
        /// Default account opening date given to every seeded client unless a test passes another.
        /// </summary>
        private static readonly DateTime Opened = new DateTime(2026, 4, 10);

        /// <summary>
        /// xUnit builds a new instance per test, so this setup runs before each one. The CASCADE
        /// truncate clears dependent rows. Master tables such as BranchMaster are upserted with ON
        /// CONFLICT, so repeated runs neither fail on duplicates nor keep stale names.
        /// </summary>
        public LetterReportTests()
        {
            TestDb.Exec(@"TRUNCATE ClientMaster, ClientMasterAudit, FeesClientDetails, POADetails, SlipBookIssue, ClientInstruction, StopSlip,
                OpeningBalance CASCADE");
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME, CBRANCHCITY, CBRANCHSTATE) VALUES ('LB1', 'Letter Branch', 'Pune', 'MH')
                ON CONFLICT (CBRANCHCODE) DO UPDATE SET CBRANCHNAME = EXCLUDED.CBRANCHNAME, CBRANCHCITY = EXCLUDED.CBRANCHCITY, CBRANCHSTATE = EXCLUDED.CBRANCHSTATE");
            TestDb.Exec(@"INSERT INTO BankAccountType (NBANKACCOUNTTYPE, CBANKACCOUNTTYPEDESC) VALUES (10, 'Savings'), (11, 'Current')
                ON CONFLICT (NBANKACCOUNTTYPE) DO UPDATE SET CBANKACCOUNTTYPEDESC = EXCLUDED.CBANKACCOUNTTYPEDESC");
            // Set here so each test starts with the same global value, whatever an earlier test
            // left.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Every client gets branch LB1, the same address, First Bank account 1001 of type 10
        /// (Savings) and a PAN. Only the id, name, status (default "01") and opening date vary, so
        /// differences in results come from those or from later updates.
        /// </summary>
        private static void Client(string boid, string name, string status = "01", DateTime? opened = null)
        {
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CCLIENTSTATUS, DACCOUNTOPENINGDATE,
                CCLIENTADDRESS1, CCLIENTADDRESS2, CCLIENTPINCODE, CBANKNAME, CBANKACCOUNTNUMBER, NBANKACCOUNTTYPE, CCLIENTMOBILENO, CITPANNUMBER)
                VALUES (1, @p0, @p1, 'LB1', @p2, @p3, '1 Main Road', 'Camp', '411001', 'First Bank', '1001', 10, '9876543210', 'ABCDE1234F')",
                boid, name, status, opened ?? Opened);
        }

        /// <summary>
        /// The cast throws InvalidCastException if a method returns a payload of another type, so a
        /// wrong shape fails the test.
        /// </summary>
        private static T Data<T>(modZipClass zip)
        {
            return (T)zip.Data;
        }

        [Fact]
        public void AccountOpeningLetterGivesActiveClientsWithCurrentFeesLastBookAndPoas()
        {
            // BoA has status "01" and BoB "06", and both open on Opened, so the single expected
            // row shows that the status filters BoB out.
            Client(BoA, "Asha Rao");
            Client(BoB, "Bala Iyer", "06");
            TestDb.Exec(@"INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION) VALUES ('LOLD', 'Old Plan'), ('LNEW', 'New Plan')
                ON CONFLICT (CFEESMAINCODE) DO UPDATE SET CFEESMAINDESCRIPTION = EXCLUDED.CFEESMAINDESCRIPTION");
            // LOLD runs to May 31 and LNEW has no end date. The expected "LNEW|New Plan" shows
            // that the open-ended assignment is chosen, formatted as code|description.
            TestDb.Exec(@"INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE, DTODATE) VALUES
                (@p0, 'LOLD', DATE '2026-04-10', DATE '2026-05-31'), (@p0, 'LNEW', DATE '2026-06-01', NULL)", BoA);
            // Books 7 and 9 are issued on April 11 and May 2, and the expected NBOOKNUMBER of 9 is
            // the later issue.
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON) VALUES
                (1, @p0, 'L', 7, 61, 70, 10, DATE '2026-04-11'), (1, @p0, 'L', 9, 81, 90, 10, DATE '2026-05-02')", BoA);
            TestDb.Exec(@"INSERT INTO POAMaster (CPOAID, CPOANAME, CDPSTATUS, NMINNOOFSIGN, CSIGNTYPE) VALUES
                ('LPOA1', 'Broker One', '01', 1, 'Single'), ('LPOA2', 'Broker Two', '01', 2, 'Joint')
                ON CONFLICT (CPOAID) DO UPDATE SET CPOANAME = EXCLUDED.CPOANAME, CDPSTATUS = '01', NMINNOOFSIGN = EXCLUDED.NMINNOOFSIGN, CSIGNTYPE = EXCLUDED.CSIGNTYPE");
            // Two POAs are set on the first holder. The assertions expect their ids, minimum
            // signatures, statuses and, in the extra report, sign types, each joined with "|" in
            // the order LPOA1, LPOA2.
            TestDb.Exec(@"INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, CPOATYPE) VALUES (@p0, 'F', 'LPOA1', 'G'), (@p0, 'F', 'LPOA2', 'S')", BoA);
            var letter = new bllAccountOpening(TestDb.User());
            var param = new AccountOpeningParam { FromDate = Opened, ToDate = Opened, ReportType = ReportType.Print };

            var client = Assert.Single(Data<ListContainer>(letter.getAccountOpeningDetails(param)).GetSourceOfType<List<modAccountOpening>>(0));
            Assert.Equal(BoA, client.CCLIENTBOID);
            Assert.Equal(1, client.INDEX);
            Assert.Equal("1 Main Road Camp  ", client.CCLIENTADDRESS1);
            Assert.Equal("Savings", client.CBANKACCOUNTTYPEDESC);
            Assert.Equal("LNEW|New Plan", client.CFEESCODE);
            Assert.Equal("Verified", client.CFPANFLAG);
            Assert.Equal(9, client.NBOOKNUMBER);
            Assert.Equal("LPOA1|LPOA2", client.CPOAID);
            Assert.Equal("1|2", client.NMINNOOFSIGN);
            Assert.Equal("Active|Active", client.CPOASTATUS);

            // The extra report returns a dictionary of lists keyed by report name, here
            // "AccountOpening".
            var xtra = (List<modAccountOpening>)letter.getAccountOpeningXtraReport(param)["AccountOpening"];
            Assert.Equal("Single|Joint", Assert.Single(xtra).CSIGNTYPE);
            // Both seeded clients opened on Opened, and the test expects a single entry for that
            // date.
            Assert.Equal(Opened, Data<List<modFromToDate>>(letter.getAccountDateList()).Single().Date);
        }

        [Fact]
        public void AccountOpeningTakesTheQuotedClientListAndReportsAnEmptyRange()
        {
            Client(BoA, "Asha Rao");
            Client(BoC, "Chitra Nair", "01", new DateTime(2026, 1, 5));
            var letter = new bllAccountOpening(TestDb.User());

            // No dates are set, yet BoC, opened in January, is returned, so the quoted client list
            // decides the rows. The two false arguments are passed as they stand.
            var excel = Data<ListContainer>(letter.getAccountOpeningDetails(
                new AccountOpeningParam { UDSClients = string.Format("'{0}','{1}'", BoA, BoC), ReportType = ReportType.Excel }, false, false));
            var clients = excel.GetSourceOfType<List<modAccountOpening>>(0);
            Assert.Equal(new[] { BoA, BoC }, clients.Select(c => c.CCLIENTBOID));
            Assert.Equal(new[] { 1, 2 }, clients.Select(c => c.INDEX));
            Assert.Equal("1 Main Road", clients[0].CCLIENTADDRESS1);
            // With no fee rows, the code|description pair collapses to a lone separator.
            Assert.Equal("|", clients[0].CFEESCODE);

            // A 2020 range matches no client, so the method throws rather than returning an empty
            // list.
            var none = Assert.Throws<FaultException>(() => letter.getAccountOpeningDetails(new AccountOpeningParam { FromDate = new DateTime(2020, 1, 1), ToDate = new DateTime(2020, 1, 2) }));
            Assert.Equal("Record not found", none.Message);
        }

        [Fact]
        public void AccountClosureListsStatusesDatesAndClosedClientsAtTheirCorrespondenceAddress()
        {
            Client(BoA, "Asha Rao");
            Client(BoB, "Bala Iyer");
            // Only BoA is closed. With CFORCORRFLAG 'Y' and a correspondence address, the letter
            // puts that address in CCLIENTADDRESS1 and the pincode, while ADDRESS keeps the
            // permanent one.
            TestDb.Exec(@"UPDATE ClientMaster SET CCLIENTSTATUS = '05', DACCOUNTCLOSUREDATE = DATE '2026-09-30', CFORCORRFLAG = 'Y',
                CFORCORRADDRESS1 = 'PO Box 5', CFORCORRPINCODE = '400001', NRATEOFINTEREST = 12 WHERE CCLIENTBOID = @p0", BoA);
            var letter = new bllAccountClosure(TestDb.User());

            // The status list comes from data not seeded here, and the test only expects it to
            // contain "05" as Closed.
            Assert.Contains(Data<List<modClientStatusMaster>>(letter.getDPStatus()), s => s.CDPSTATUS == "05" && s.CDPSTATUSDESCRIPTION == "Closed");
            Assert.Equal(new DateTime(2026, 9, 30), Data<List<modFromToDate>>(letter.getAccountClosureDateList()).Single().Date);
            var param = new AccountClosureParam { FromDate = new DateTime(2026, 9, 1), ToDate = new DateTime(2026, 9, 30), CDPSTATUS = "05" };
            var closed = Assert.Single(Data<ListContainer>(letter.getAccountClosureDetails(param)).GetSourceOfType<List<modAccountClosure>>(0));
            Assert.Equal(BoA, closed.CCLIENTBOID);
            Assert.Equal("PO Box 5", closed.CCLIENTADDRESS1);
            Assert.Equal("400001", closed.CCLIENTPINCODE);
            Assert.Equal("1 Main Road Camp  ", closed.ADDRESS);
            Assert.Equal(12, closed.NRATEOFINTEREST);
            Assert.Single((List<modAccountClosure>)letter.getAccountClosureXtraReport(param)["AccountClosure"]);

            // Reusing the param with status "10" leaves the September range matching nothing, so
            // the not-found fault is expected.
            param.CDPSTATUS = "10";
            Assert.Equal("Account Closure Details Does Not Exist.", Assert.Throws<FaultException>(() => letter.getAccountClosureDetails(param)).Message);
        }

        [Fact]
        public void BankAndAddressChangeLettersShowTheOldAndNewValuesOfAModification()
        {
            Client(BoA, "Asha Rao");
            Client(BoB, "Bala Iyer");
            // No audit rows are inserted. The letters are expected to find these UPDATEs as
            // modifications dated today, with the values before and after the change.
            TestDb.Exec("UPDATE ClientMaster SET CBANKNAME = 'Second Bank', CBANKACCOUNTNUMBER = '2002', NBANKACCOUNTTYPE = 11 WHERE CCLIENTBOID = @p0", BoA);
            TestDb.Exec("UPDATE ClientMaster SET CCLIENTADDRESS1 = '9 Hill Road', CCLIENTPINCODE = '411045' WHERE CCLIENTBOID = @p0", BoB);
            var today = DateTime.Today;

            // BoB changed only its address, so the single bank-change row is BoA, with type
            // descriptions taken from BankAccountType 10 and 11.
            var bank = Assert.Single(Data<ListContainer>(new bllBankAddressChange(TestDb.User()).getBankAddressChange(
                new BankAddressChangeParam { FromDate = today, ToDate = today })).GetSourceOfType<List<modBankAddressChange>>(0));
            Assert.Equal(BoA, bank.CCLIENTBOID);
            Assert.Equal("First Bank", bank.CBANKNAMEOLD);
            Assert.Equal("Second Bank", bank.CBANKNAMENEW);
            Assert.Equal("Savings", bank.CBANKACCOUNTTYPEDESCOLD);
            Assert.Equal("Current", bank.CBANKACCOUNTTYPEDESCNEW);
            Assert.Equal("Letter Branch", bank.CBRANCHNAME);

            // BoA changed only bank fields, so BoB is the one address change.
            var moved = (List<modChangeOfAddress>)new bllChangeOfAddress(TestDb.User()).getChangeOfAddressXtraReport(
                new ChangeOfAddressParam { FromDate = today, ToDate = today })["ChangeOfAddress"];
            Assert.Equal(BoB, Assert.Single(moved).CCLIENTBOID);
            Assert.Equal("1 Main Road", moved[0].CCLIENTADDRESS1OLD);
            Assert.Equal("9 Hill Road", moved[0].CCLIENTADDRESS1NEW);
            Assert.Equal("411045", moved[0].CCLIENTPINCODENEW);
            Assert.Equal("Bala Iyer", moved[0].CCLIENTNAME);

            // The changes are dated today, so a range covering only yesterday finds none.
            var yesterday = new BankAddressChangeParam { FromDate = today.AddDays(-1), ToDate = today.AddDays(-1) };
            Assert.Equal("Bank Address Change Details Does Not Exist.", Assert.Throws<FaultException>(() => new bllBankAddressChange(TestDb.User()).getBankAddressChange(yesterday)).Message);
            // Filtering by BoA alone finds no address change because BoA changed only its bank
            // details.
            Assert.Equal("Change of Address Details Does Not Exist.", Assert.Throws<FaultException>(() => new bllChangeOfAddress(TestDb.User()).getChangeOfAddressDetails(
                new ChangeOfAddressParam { FromClientCode = BoA, ToClientCode = BoA })).Message);
        }

        /// <summary>
        /// Points the output folder at a LetterReportTests folder under the system temp path for
        /// the slip classes.
        /// </summary>
        private static modUsers SlipUser()
        {
            var user = TestDb.User();
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "LetterReportTests");
            return user;
        }

        /// <summary>
        /// BoA holds format 'N' books 1 (101-110) and 2 (111-120), issued July 1. BoB holds format
        /// 'Y' book 3 (121-130), issued July 2. Slips 101 and 105 of BoA are used by instructions
        /// and 106-110 are stopped, so book 1 leaves 102-104 unused and book 2 leaves all of
        /// 111-120.
        /// </summary>
        private static void IssueBooks()
        {
            Client(BoA, "Asha Rao");
            Client(BoB, "Bala Iyer");
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON, CDISFORMAT) VALUES
                (1, @p0, 'L', 1, 101, 110, 10, DATE '2026-07-01', 'N'), (1, @p0, 'L', 2, 111, 120, 10, DATE '2026-07-01', 'N'),
                (1, @p1, 'L', 3, 121, 130, 10, DATE '2026-07-02', 'Y')", BoA, BoB);
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, CCLIENTBOID) VALUES
                (1, 1, 101, 'L', @p0), (1, 2, 105, 'L', @p0)", BoA);
            TestDb.Exec("INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO) VALUES (1, @p0, 'L', 106, 110)", BoA);
        }

        [Fact]
        public void DisIssuanceLetterGivesOneEntryAClientWithItsBooks()
        {
            IssueBooks();
            // Two more BoA books with tags 'N' and 'S' are issued July 3, giving BoA four books in
            // July.
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON, CDISFORMAT)
                VALUES (1, @p0, 'N', 4, 131, 140, 10, DATE '2026-07-03', 'N'), (1, @p0, 'S', 5, 141, 150, 10, DATE '2026-07-03', 'N')", BoA);
            var param = new DisIssuanceParam { FromDate = new DateTime(2026, 7, 1), ToDate = new DateTime(2026, 7, 31) };

            // The result has one entry per client, numbered by INDEX. Each client's books are
            // listed in SlipDetails by start number, with serial NSRNO running 1 to 4.
            var clients = Data<ListContainer>(new bllDisIssuance(SlipUser()).getDisIssuanceDetails(param)).GetSourceOfType<List<modDisIssuance>>(0);
            Assert.Equal(new[] { BoA, BoB }, clients.Select(c => c.CCLIENTBOID));
            Assert.Equal(new[] { 1, 2 }, clients.Select(c => c.INDEX));
            Assert.Equal(new long[] { 101, 111, 131, 141 }, clients[0].SlipDetails.Select(s => s.NSTARTCHEQUENO));
            Assert.Equal(new[] { 1, 2, 3, 4 }, clients[0].SlipDetails.Select(s => s.NSRNO));
            Assert.Equal("Account Transfer", clients[0].SlipDetails[0].CBOOKTYPE);
            Assert.Equal("Letter Branch", clients[1].CBRANCHNAME);

            // Narrowing the range to July 1 drops BoB, whose book was issued July 2.
            param.ToDate = new DateTime(2026, 7, 1);
            param.IsDeliveryInst = true;
            var withUnused = (List<modDisIssuance>)new bllDisIssuance(SlipUser()).getDisIssuanceXtraReport(param)["DisIssuance"];
            // Unused runs start at 102 because 101 is used. Runs from the July 3 books still
            // appear even though ToDate is July 1.
            Assert.Equal(new long?[] { 102, 111, 131, 141 }, Assert.Single(withUnused).UNUSEDDIS.Select(u => u.NSLIPNUMBERFROM));

            param.FromDate = param.ToDate = new DateTime(2026, 8, 1);
            Assert.Equal("Dis-Issuance Details Does Not Exist.", Assert.Throws<FaultException>(() => new bllDisIssuance(SlipUser()).getDisIssuanceDetails(param)).Message);
        }

        [Fact]
        public void UnusedSlipsAreTheRunsNeitherUsedNorStoppedInTheChosenFormat()
        {
            IssueBooks();
            var slips = new bllDisIssuance(SlipUser());

            // Only format 'N' books between BoA and BoB count, so BoB's 'Y' book is left out. The
            // runs are 102-104 (3 leaves) and 111-120 (10 leaves).
            var unused = Data<List<modClientDis>>(slips.getUnUsedSlip("N", BoA, BoB));
            Assert.Equal(new[] { "102-104", "111-120" }, unused.Select(u => u.NSLIPNUMBERFROM + "-" + u.NTOSLIPNO));
            Assert.Equal(new[] { 3, 10 }, unused.Select(u => u.NLEAVES));
            // The issue date comes back as a dd/MM/yyyy string.
            Assert.Equal("01/07/2026", unused[0].DISSUEDATE);
            Assert.Equal("DIS", unused[0].CINSTRUCTIONTYPE);
            Assert.Equal("Asha Rao", unused[0].CCLIENTNAME);

            // With no client bounds and format 'Y', only BoB's book 3 qualifies, with all 10
            // leaves unused.
            var newFormat = Assert.Single(Data<List<modClientDis>>(slips.getUnUsedSlip("Y", null, null, "DIS")));
            Assert.Equal(BoB, newFormat.CCLIENTBOID);
            Assert.Equal(10, newFormat.NLEAVES);

            // The last two arguments are date strings. No books were issued in August, so the
            // fault is expected.
            Assert.Equal("Un-Used Slip Details Not Found.", Assert.Throws<FaultException>(() => slips.getUnUsedSlip("N", null, null, null, "2026-08-01", "2026-08-31")).Message);
        }

        [Fact]
        public void NomineeRegisterAndOpeningBalancesFollowTheReportName()
        {
            Client(BoA, "Asha Rao");
            Client(BoB, "Bala Iyer");
            // Only BoA has a nominee. The first nominee is a minor; the second is not, but still
            // has a birth date set.
            TestDb.Exec(@"UPDATE ClientMaster SET CNOMINEENAME = 'Ravi Rao', CNOMINEEADDRESS1 = '1 Main Road', CNOMINEEPINCODE = '411001',
                CNOMINEEMINOR = 'Y', DNOMINEEMINORDOB = DATE '2015-02-03', C2NDNOMINEENAME = 'Uma Rao', C2NDNOMINEEMINOR = 'N',
                DDOB2NDMINORNOMINEE = DATE '2010-01-01' WHERE CCLIENTBOID = @p0", BoA);
            var report = new bllNomineeReport(TestDb.User());

            // This method returns a different list type depending on ReportName, unpacked here
            // through TestDb.Unpack.
            var nominees = TestDb.Unpack<List<modNomineeRegister>>(report.getNomineeRegisterDetails(new modNomineeReportParam { ReportName = ReportName.NomineeRegister }));
            var row = Assert.Single(nominees);
            Assert.Equal(BoA, row.CCLIENTBOID);
            Assert.Equal("1 Main Road,    411001", row.CNOMINEEADDRESS1);
            Assert.Equal("Yes", row.CNOMINEEMINOR);
            Assert.Equal(new DateTime(2015, 2, 3), row.DNOMINEEMINORDOB);
            // The second nominee's 'N' maps to "No". The expected null birth date shows it is
            // dropped for a non-minor even though the column is set.
            Assert.Equal("No", row.CSHNOMINEEMINOR);
            Assert.Null(row.DSHNOMINEEDOB);
            Assert.Equal("Active", row.CDPSTATUSDESCRIPTION);

            TestDb.Exec(@"INSERT INTO AccountMaster (CACCOUNTCODE, CACCOUNTNAME, CBRANCHCODE) VALUES ('LACC1', 'Asha Rao Ledger', 'LB1'), ('LACC2', 'Bala Iyer Ledger', 'LB1')
                ON CONFLICT (CACCOUNTCODE) DO UPDATE SET CACCOUNTNAME = EXCLUDED.CACCOUNTNAME");
            TestDb.Exec(@"INSERT INTO OpeningBalance (NFIRMNUMBER, CFINANCIALYEAR, CACCOUNTCODE, CBRANCHCODE, NOPENING, CDEBITCREDIT) VALUES
                (1, '2026-2027', 'LACC1', 'LB1', 250.5, 'Debit'), (1, '2026-2027', 'LACC2', 'LB1', 75, 'Credit')");
            // Called with ReportName.AccountOpening, the same method reads OpeningBalance for the
            // given branch instead of nominees.
            var balances = TestDb.Unpack<List<modOpeningBalance>>(report.getNomineeRegisterDetails(new modNomineeReportParam { ReportName = ReportName.AccountOpening, BranchCode = "LB1" }));
            Assert.Equal(new[] { "LACC1", "LACC2" }, balances.Select(b => b.CACCOUNTCODE));
            // A Debit row fills NDEBIT and leaves NCREDIT null, while a Credit row fills NCREDIT.
            Assert.Equal((double?)250.5, balances[0].NDEBIT);
            Assert.Null(balances[0].NCREDIT);
            Assert.Equal((double?)75, balances[1].NCREDIT);
            Assert.Equal("Letter Branch", balances[1].CBRANCHNAME);

            TestDb.Exec("TRUNCATE OpeningBalance");
            // No opening balance rows remain. The message "Record Not Found" differs in case from
            // the account opening message.
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => report.getNomineeRegisterDetails(new modNomineeReportParam { ReportName = ReportName.AccountOpening })).Message);
        }

        [Fact]
        public void MasterReportListsBranchesFamiliesCouriersAndClientsByReportName()
        {
            Client(BoA, "Asha Rao");
            // CSTATE is NULL, so the family city is expected as plain "Pune", unlike the branch
            // city below.
            TestDb.Exec(@"INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE, CCITY, CSTATE) VALUES ('LFAM', 'Rao Family', 'LB1', 'Pune', NULL)
                ON CONFLICT (CFAMILYCODE) DO UPDATE SET CFAMILYNAME = EXCLUDED.CFAMILYNAME, CBRANCHCODE = 'LB1', CCITY = 'Pune', CSTATE = NULL");
            TestDb.Exec(@"INSERT INTO CourierMaster (CCOURIERCODE, CCOURIERNAME, CCOURIERCITY, CCOURIERPHONE1, CCOURIEREMAIL) VALUES ('LCR', 'Fast Courier', 'Pune', '020-1', 'fc@x.in')
                ON CONFLICT (CCOURIERCODE) DO UPDATE SET CCOURIERNAME = EXCLUDED.CCOURIERNAME, CCOURIERPHONE1 = EXCLUDED.CCOURIERPHONE1, CCOURIEREMAIL = EXCLUDED.CCOURIEREMAIL");
            var report = new bllBranchMasterReport(TestDb.User());
            // Deserializes the returned payload for one report name on branch LB1 so each
            // assertion can cast it to its list type.
            Func<ReportName, object> list = name => Serialization.Client.Deserialize(report.getMasterReport(new modBranchMasterReport { ReportName = name, BranchCode = "LB1" }));

            var branch = Assert.Single((List<modBranch>)list(ReportName.branchMaster));
            // The branch city and state are joined as city/state.
            Assert.Equal("Pune/MH", branch.CBRANCHCITY);
            var family = Assert.Single((List<modFamilyMaster>)list(ReportName.familyMaster));
            Assert.Equal("Letter Branch", family.CBRANCHNAME);
            Assert.Equal("Pune", family.CCITY);
            // Other courier rows may exist, so Contains is used. Phone and email are joined as
            // phone/email.
            Assert.Contains((List<modCourierMaster>)list(ReportName.courierMaster), c => c.CCOURIERCODE == "LCR" && c.CCOURIERPHONE1 == "020-1/fc@x.in");
            var client = Assert.Single((List<modClientMaster>)list(ReportName.clientMaster));
            Assert.Equal("Asha Rao", client.CCLIENTNAME);
            // The seeded client has no nominee minor flag set, and the report shows it as "N".
            Assert.Equal("N", client.CNOMINEEMINOR);
            // A report name the method does not handle gives null rather than a fault.
            Assert.Null(report.getMasterReport(new modBranchMasterReport { ReportName = ReportName.NomineeRegister }));

            TestDb.Exec("DELETE FROM FamilyMaster WHERE CBRANCHCODE = 'LB1'");
            // Once the only family row for LB1 is deleted, the family report throws instead of
            // returning an empty list.
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => list(ReportName.familyMaster)).Message);
        }
    }
}
