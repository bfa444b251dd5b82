/*
 * Exercises the report letters (failed instructions, debit intimation, POA activation, internal
 * rejection, client modification, speed activation, nominee change and dormant accounts) against a
 * real test database. The constructor upserts shared master rows and deletes every transactional
 * row for BOIDs starting with 120814, so each test begins with the same three clients and no
 * activity. Each test inserts just the rows it needs through the Transaction and Audit helpers or
 * raw SQL, calls the business class with a parameter built by Param, and decodes the zipped result
 * with Unpack. Most letters are checked twice: once through the data method and once through the
 * XtraReport method.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.Letters;
using Model;
using Model.Helper;
using Model.MainReports.Letters;
using Model.Masters;
using Model.Settings;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// The TestMail fixture is shared across the class, so the debit intimation mail test can wait
    /// for a message that the business layer sends over SMTP.
    /// </summary>
    public class LetterTests : IClassFixture<TestMail>
    {
        /// <summary>
        /// C1 to C3 share the 120814 prefix that the constructor's LIKE deletes match. Param uses
        /// C1 and C3 as the client range, so every test covers all three clients.
        /// </summary>
        private const string C1 = "1208140000000001", C2 = "1208140000000002", C3 = "1208140000000003", Isin = "INE814L01014";
        /// <summary>
        /// The reporting period that Param applies to every letter. Rows dated outside it are
        /// inserted on purpose to prove the period filter.
        /// </summary>
        private static readonly DateTime From = new DateTime(2026, 4, 1), To = new DateTime(2026, 4, 30);

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test. The
        /// upserts use ON CONFLICT so that repeated runs neither fail nor leave stale names. The
        /// DELETEs then clear prior activity so that counts and Assert.Single results stay exact.
        /// </summary>
        public LetterTests()
        {
            // Set before any business call so that the letters run in non-branch mode for every
            // test.
            CYLEDOR.Global.IsBranch = "N";
            // C3 gets status 04, which has no row in ClientStatusMaster here, while C1 and C2 are
            // 01 (Active). Only C1 has an email, DOB, mobile, nominee and speed activation, so the
            // email, masking and speed tests can single it out.
            TestDb.Exec(@"INSERT INTO ClientStatusMaster (CDPSTATUS, CDPSTATUSDESCRIPTION) VALUES ('01', 'Active') ON CONFLICT DO NOTHING;
                INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('L14', 'Letters Branch') ON CONFLICT (CBRANCHCODE) DO UPDATE SET CBRANCHNAME = EXCLUDED.CBRANCHNAME;
                INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('L14F', 'Letters family', 'L14')
                    ON CONFLICT (CFAMILYCODE) DO UPDATE SET CFAMILYNAME = EXCLUDED.CFAMILYNAME, CBRANCHCODE = EXCLUDED.CBRANCHCODE;
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE814L01014', 'Letters Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME;
                INSERT INTO RejectionMaster (CREJECTIONCODE, CREJECTIONREASON) VALUES ('L14', 'Signature mismatch') ON CONFLICT (CREJECTIONCODE) DO UPDATE SET CREJECTIONREASON = EXCLUDED.CREJECTIONREASON;
                INSERT INTO ErrorCodeMaster (NERRORCODE, CERRORDESCRIPTION) VALUES (81401, 'Insufficient balance') ON CONFLICT (NERRORCODE) DO UPDATE SET CERRORDESCRIPTION = EXCLUDED.CERRORDESCRIPTION;
                INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('L14POA', 'Letters POA') ON CONFLICT (CPOAID) DO NOTHING;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CCLIENTSTATUS, CCLIENTADDRESS1, CCLIENTPINCODE,
                    CEMAILADDRESS, DACCOUNTOPENINGDATE, CLIENTDOB, CITPANNUMBER, CCLIENTMOBILENO, CSPEEDEPASSUSER, DSPEEDEACTDATE, CNOMINEENAME) VALUES
                    (1, '1208140000000001', 'Asha Rao', 'L14', 'L14F', '01', '1 Hill Road', '411001', 'asha@example.com', '2020-01-10', '1980-05-05', 'ABCPR1234A', '9812345678', 'Y', '2026-04-05', 'Ravi Rao'),
                    (1, '1208140000000002', 'Bina Shah', 'L14', 'L14F', '01', '2 Lake Road', '411002', NULL, '2021-02-11', NULL, 'ABCPS1234B', NULL, 'N', NULL, NULL),
                    (1, '1208140000000003', 'Chetan Iyer', 'L14', 'L14F', '04', '3 Park Road', '411003', NULL, '2021-03-12', NULL, NULL, NULL, 'N', NULL, NULL)
                    ON CONFLICT (NFIRMNUMBER, CCLIENTBOID) DO UPDATE SET CCLIENTNAME = EXCLUDED.CCLIENTNAME, CBRANCHCODE = EXCLUDED.CBRANCHCODE,
                    CFAMILYCODE = EXCLUDED.CFAMILYCODE, CCLIENTSTATUS = EXCLUDED.CCLIENTSTATUS, CCLIENTADDRESS1 = EXCLUDED.CCLIENTADDRESS1,
                    CCLIENTPINCODE = EXCLUDED.CCLIENTPINCODE, CEMAILADDRESS = EXCLUDED.CEMAILADDRESS, DACCOUNTOPENINGDATE = EXCLUDED.DACCOUNTOPENINGDATE,
                    CLIENTDOB = EXCLUDED.CLIENTDOB, CITPANNUMBER = EXCLUDED.CITPANNUMBER, CCLIENTMOBILENO = EXCLUDED.CCLIENTMOBILENO,
                    CSPEEDEPASSUSER = EXCLUDED.CSPEEDEPASSUSER, DSPEEDEACTDATE = EXCLUDED.DSPEEDEACTDATE, CNOMINEENAME = EXCLUDED.CNOMINEENAME;
                DELETE FROM ClientTransaction WHERE CCLIENTBOID LIKE '120814%';
                DELETE FROM Ledger WHERE CACCOUNTCODE LIKE '120814%';
                DELETE FROM OpeningBalance WHERE CACCOUNTCODE LIKE '120814%';
                DELETE FROM POADetails WHERE CCLIENTBOID LIKE '120814%';
                DELETE FROM InternalRejection WHERE CCLIENTBOID LIKE '120814%';
                DELETE FROM ClientMasterAudit WHERE CCLIENTBOID LIKE '120814%';
                DELETE FROM Holding WHERE CCLIENTBOID LIKE '120814%';");
        }

        /// <summary>
        /// Every letter parameter derives from ReportBase. Filling the period, the C1..C3 range and
        /// branch L14 here keeps all tests on the same client set.
        /// </summary>
        private static T Param<T>() where T : Model.MainReports.ReportBase, new()
        {
            return new T { FromDate = From, ToDate = To, FromClientCode = C1, ToClientCode = C3, BranchCode = "L14" };
        }

        /// <summary>
        /// The business methods return a zipped payload. Once deserialized, it is a
        /// List&lt;object&gt; whose first element is the typed row list, so a cast failure here
        /// means the payload shape changed.
        /// </summary>
        private static List<T> Unpack<T>(modZipClass zip)
        {
            return (List<T>)((List<object>)Serialization.Client.Deserialize(zip))[0];
        }

        /// <summary>
        /// Adds a 25-unit off-market debit for the ISIN. A null rejection is sent as DBNull so the
        /// row counts as not rejected, which the failed instruction and dormant tests rely on.
        /// </summary>
        private static void Transaction(string boid, int no, string date, string rejection)
        {
            TestDb.Exec(@"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CNSDLDESCRIPTION, NQUANTITY,
                CSETTLEMENTNO, CREJECTIONCODE1) VALUES (1, @p0, @p1, 'INE814L01014', CAST(@p2 AS DATE), 'Off market debit', 25, '2026070', @p3)", boid, no, date, (object)rejection ?? DBNull.Value);
        }

        /// <summary>
        /// Writes one ClientMasterAudit row by user maker. A null old/new pair is stored as DBNull,
        /// so that field is treated as untouched by the nominee and modification letters.
        /// </summary>
        private static void Audit(string boid, string date, string nomineeOld, string nomineeNew, string addressOld, string addressNew)
        {
            TestDb.Exec(@"INSERT INTO ClientMasterAudit (NFIRMNUMBER, CCLIENTBOID, DMODIFIEDDATE, CMODIFIEDBY, CNOMINEENAMEOLD, CNOMINEENAMENEW, CCLIENTADDRESS1OLD, CCLIENTADDRESS1NEW)
                VALUES (1, @p0, CAST(@p1 AS DATE), 'maker', @p2, @p3, @p4, @p5)", boid, date, (object)nomineeOld ?? DBNull.Value, (object)nomineeNew ?? DBNull.Value,
                (object)addressOld ?? DBNull.Value, (object)addressNew ?? DBNull.Value);
        }

        [Fact]
        public void FailedInstructionLetterListsRejectedTransactionsNumberedPerClient()
        {
            // The five rows cover the cases: C1 has two rejected rows, C2 has one rejected row,
            // one row with no rejection code and one rejected row dated after the period. Only the
            // first three should be reported.
            Transaction(C1, 8140001, "2026-04-10", "81401");
            Transaction(C1, 8140002, "2026-04-11", "81401");
            Transaction(C2, 8140003, "2026-04-12", "81401");
            Transaction(C2, 8140004, "2026-04-12", null);
            Transaction(C2, 8140005, "2026-05-12", "81401");

            var rows = Unpack<modFailedInstruction>(new bllFailedInstruction(TestDb.User()).getFailedInstruction(Param<FailedInstructionParam>()));
            Assert.Equal(new[] { C1, C1, C2 }, rows.ConvertAll(r => r.CCLIENTBOID));
            // INDEX numbers clients rather than rows: both C1 rows carry 1 and the single C2 row
            // carries 2.
            Assert.Equal(new[] { 1, 1, 2 }, rows.ConvertAll(r => r.INDEX));
            // The rejection code 81401 is resolved through ErrorCodeMaster into the description,
            // and the ISIN through ISINMaster into the company name.
            Assert.Equal("Insufficient balance", rows[0].CNSDLDESCRIPTION);
            Assert.Equal("Letters Ltd", rows[0].CCOMPANYNAME);
            Assert.Equal(25, rows[2].NQUANTITY);

            // The XtraReport variant returns a dictionary keyed by dataset name. It must yield the
            // same three rows as the zipped variant.
            var report = (List<modFailedInstruction>)new bllFailedInstruction(TestDb.User()).getFailedInstructionXtraReport(Param<FailedInstructionParam>())["FailedInstruction"];
            Assert.Equal(3, report.Count);
        }

        [Fact]
        public void LettersWithNothingToPrintRaiseTheirMessage()
        {
            // With no activity seeded, each letter is expected to raise a FaultException carrying
            // its own not-found message rather than return an empty list. The order of calls does
            // not matter because none of them writes data.
            var ex = Assert.Throws<FaultException>(() => new bllFailedInstruction(TestDb.User()).getFailedInstruction(Param<FailedInstructionParam>()));
            Assert.Contains("Failed Instruction Details Does Not Exist.", ex.Message);
            ex = Assert.Throws<FaultException>(() => new bllPoaActivation(TestDb.User()).getPoaActivationXtraReport(Param<PoaActivationParam>()));
            Assert.Contains("Record not found", ex.Message);
            ex = Assert.Throws<FaultException>(() => new bllInternalRejLetter(TestDb.User()).FillDetails(Param<modInternalParam>()));
            Assert.Contains("Internal Rejection details not found.", ex.Message);
            ex = Assert.Throws<FaultException>(() => new bllModificationLetter(TestDb.User()).GetAuditClientInfo(Param<modModificationReport>()));
            Assert.Contains("Client Modification Details Does Not Exist.", ex.Message);
            ex = Assert.Throws<FaultException>(() => new bllNomineeChange(TestDb.User()).getNomineeChange(Param<NomineeChangeParam>()));
            Assert.Contains("Nominee Change Details Does Not Exist.", ex.Message);
            ex = Assert.Throws<FaultException>(() => new bllDebitIntimation(TestDb.User()).getDebitIntimation(Param<DebitIntimationParam>(), new modEmailSender()));
            Assert.Contains("Debit Intimation Details Does Not Exist.", ex.Message);
        }

        [Fact]
        public void DebitIntimationListsAccountsWithDuesAsOnTheDate()
        {
            // The opening balances are saved through the opening balance business class. C1 has no
            // CDEBITCREDIT and C2 is marked Credit, so C1's 500 is a due and C2's 200 is money
            // held for the client.
            new BusinessLogicLayer.Masters.bllOpeningBalance(TestDb.User()).saveOpeningbal(new modBranchwiseOpeningBalance { CBRANCHCODE = "L14" }, new List<modBranchwiseOpeningBalance> {
                new modBranchwiseOpeningBalance { CACCOUNTCODE = C1, NOPENING = 500 }, new modBranchwiseOpeningBalance { CACCOUNTCODE = C2, NOPENING = 200, CDEBITCREDIT = "Credit" } });
            // C1 totals 500 + 300 - 600 = 200 due. C2 totals a 200 credit minus 150 debit, leaving
            // 50 in credit, so it is not listed. C3 totals 75.50 due, because its second debit
            // falls after the as-on date set below.
            TestDb.Exec(@"INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                (1, '1208140000000001', '2026-11-10', 'B1', 300, 0), (1, '1208140000000001', '2026-11-20', 'R1', 0, 600), (1, '1208140000000002', '2026-11-05', 'B2', 150, 0),
                (1, '1208140000000003', '2026-11-15', 'B3', 75.50, 0), (1, '1208140000000003', '2026-12-01', 'B4', 100, 0)");
            var param = Param<DebitIntimationParam>();
            // ToDate acts as the as-on date for balances. Ledger rows after it are ignored.
            param.ToDate = new DateTime(2026, 11, 30);

            var rows = Unpack<modDebitIntimation>(new bllDebitIntimation(TestDb.User()).getDebitIntimation(param, new modEmailSender()));
            Assert.Equal(new[] { C1, C3 }, rows.ConvertAll(r => r.CACCOUNTCODE));
            Assert.Equal(new[] { 200, 75.5 }, rows.ConvertAll(r => r.NBAL));
            // The account opening date comes back as a dd/MM/yyyy string, not a DateTime.
            Assert.Equal("10/01/2020", rows[0].dAccountopeningDate);
            Assert.Equal(param.ToDate, rows[0].ASONDATE);
            // Moving the as-on date before every ledger row leaves only opening balances: C1's 500
            // debit. C2's opening credit is still excluded and C3 has no rows, so the XtraReport
            // returns a single row.
            param.ToDate = new DateTime(2026, 10, 31);
            Assert.Equal(500, Assert.Single((List<modDebitIntimation>)new bllDebitIntimation(TestDb.User()).getDebitIntimationXtraReport(param)["DebitIntimation"]).NBAL);
        }

        [Fact]
        public void DebitIntimationByMailSendsEachClientAReminderAndReportsItsStatus()
        {
            // The company is set on the static current company before sending, presumably because
            // the mail content draws on its DP ID.
            CYLEDOR.Company._Current = new CYLEDOR.Company { CDPID = "IN300001" };
            TestDb.Exec(@"INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                (1, '1208140000000001', '2026-04-02', 'B1', 1700.75, 0), (1, '1208140000000002', '2026-04-02', 'B2', 80, 0)");
            // A random phone value is put in the parameter so that the captured mail for this run
            // can be told apart from others by searching for it.
            string phone = "020-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var param = Param<DebitIntimationParam>();
            param.ReportType1 = ReportType1.Email;
            param.CPHONENO = phone;

            // In email mode, the zipped result holds per-client send statuses instead of letter
            // rows. There is one status for each client with dues: C1 and C2.
            var statuses = (List<modEmailStatus>)((List<object>)Serialization.Client.Deserialize(
                new bllDebitIntimation(TestDb.User()).getDebitIntimation(param, new modEmailSender { CFROM = "dp@example.com", SendViaSMTP = true })))[0];
            Assert.Equal(2, statuses.Count);
            Assert.Equal("Message send Successfully.", statuses.Find(s => s.CCLIENTBOID == C1).CSTATUS);
            var missing = statuses.Find(s => s.CCLIENTBOID == C2);
            // C2 has no email address, so it gets a status row with its name instead of a send
            // attempt.
            Assert.Equal("Email Address not found.", missing.CSTATUS);
            Assert.Equal("Bina Shah", missing.CCLIENTNAME);
            // Only C1 is mailed. Its message must include the recipient address and the due amount
            // formatted with two decimals inside bold markup.
            string mail = TestMail.WaitFor(phone);
            Assert.Contains("asha@example.com", mail);
            Assert.Contains("Outstanding dues on Demat Account", mail);
            Assert.Contains("Rs. 1700.75</b>", mail);
        }

        [Fact]
        public void PoaActivationLetterListsClientsWhosePoaWasLinkedInThePeriod()
        {
            // Only C1's row is an add (A) of the first holder with a checker, dated in the period.
            // C2 has a delete (D) and an unchecked second-holder add. C3's add falls before the
            // period.
            TestDb.Exec(@"INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, CADDDELFLAG, DCREATIONDATE, CCHECKER) VALUES
                ('1208140000000001', 'F', 'L14POA', 'A', '2026-04-15', 'checker'), ('1208140000000002', 'F', 'L14POA', 'D', '2026-04-15', 'checker'),
                ('1208140000000002', 'S', 'L14POA', 'A', '2026-04-12', NULL), ('1208140000000003', 'F', 'L14POA', 'A', '2026-03-15', 'checker')");

            var rows = Unpack<modPoaActivation>(new bllPoaActivation(TestDb.User()).getPoaActivation(Param<PoaActivationParam>()));
            var row = Assert.Single(rows);
            Assert.Equal(C1, row.CCLIENTBOID);
            Assert.Equal("Letters Branch", row.CBRANCHNAME);
            // The XtraReport must apply the same filters and return the same single row.
            Assert.Single((List<modPoaActivation>)new bllPoaActivation(TestDb.User()).getPoaActivationXtraReport(Param<PoaActivationParam>())["PoaActivation"]);
        }

        [Fact]
        public void InternalRejectionLetterShowsTheReasonAndMasksTheMobile()
        {
            // The second rejection for C1 falls after the period, so only serial 814001 should
            // appear.
            TestDb.Exec(@"INSERT INTO InternalRejection (NFIRMNUMBER, NSERIALNO, CSLIPBOOKTAG, CCLIENTBOID, CISINCODE, NQUANTITY, CREASONCODE, CREMARKS, DEXECUTIONDATE) VALUES
                (1, 814001, 'DIS', '1208140000000001', 'INE814L01014', 40, 'L14', 'sign again', '2026-04-08'),
                (1, 814002, 'DIS', '1208140000000001', 'INE814L01014', 60, 'L14', NULL, '2026-05-08')");

            // This letter's payload deserializes directly to the row list, not to a List<object>
            // wrapper, so Unpack is not used here.
            var rows = (List<modInternalRejactionLetter>)Serialization.Client.Deserialize(new bllInternalRejLetter(TestDb.User()).FillDetails(Param<modInternalParam>()));
            var row = Assert.Single(rows);
            Assert.Equal(814001, row.NSERIALNO);
            Assert.Equal("Signature mismatch", row.CREJECTIONREASON);
            Assert.Equal("Letters Ltd", row.CISINNAME);
            Assert.Equal(40d, row.NQUANTITY);
            // The ten-digit mobile keeps its first digit and last two digits, with the seven
            // digits between them shown as asterisks.
            Assert.Equal("9*******78", row.CCLIENTMOBILE);
        }

        [Fact]
        public void ModificationLetterListsOnlyTheFieldsThatChanged()
        {
            // C1's nominee and first address line both really change.
            Audit(C1, "2026-04-09", "Ravi", "Ravi Rao", "1 Hill Rd", "1 Hill Road");
            // C2's nominee differs only in letter case and trailing space, and its address is
            // identical. Producing no letter for C2 shows that the comparison ignores case and
            // surrounding whitespace.
            Audit(C2, "2026-04-09", "Anil", "anil ", "2 Lake Road", "2 Lake Road");

            var letters = (List<modModificationLetterComp>)Serialization.Client.Deserialize(new bllModificationLetter(TestDb.User()).GetAuditClientInfo(Param<modModificationReport>()));
            var letter = Assert.Single(letters);
            Assert.Equal(C1, letter.CCLIENTBOID);
            // Changed fields are listed as Address 1 first, then Nominee Name, each with previous
            // and current values and the change date in dd/MM/yyyy.
            Assert.Equal(new[] { "Address 1", "Nominee Name" }, letter.CLIENTMODDETAILS.ConvertAll(d => d.CDESCRIPTION));
            Assert.Equal("Ravi", letter.CLIENTMODDETAILS[1].CPREVIOUSDETAILS);
            Assert.Equal("Ravi Rao", letter.CLIENTMODDETAILS[1].CCURRENTDETAILS);
            Assert.Equal("09/04/2026", letter.CLIENTMODDETAILS[0].DCHANGEDON);
        }

        [Fact]
        public void ActivateSpeedLetterListsClientsActivatedInThePeriod()
        {
            // Uses only the constructor data: C1 is the only client flagged Y with an activation
            // date inside the period.
            var rows = Unpack<modActivateSpeed>(new bllActivateSpeed(TestDb.User()).getActivateSpeed(Param<ActivateSpeedParam>()));
            var row = Assert.Single(rows);
            Assert.Equal(C1, row.CCLIENTBOID);
            Assert.Equal(new DateTime(2026, 4, 5), row.DSPEEDEACTDATE);
            Assert.Single((List<modActivateSpeed>)new bllActivateSpeed(TestDb.User()).getActivateSpeedXtraReport(Param<ActivateSpeedParam>())["ActivateSpeed"]);
        }

        [Fact]
        public void NomineeChangeLetterShowsOldAndNewNominee()
        {
            // C2's audit row touches only the address, and its null nominee fields keep it out of
            // the nominee change letter.
            Audit(C1, "2026-04-09", "Ravi", "Ravi Rao", null, null);
            Audit(C2, "2026-04-09", null, null, "2 Lake Rd", "2 Lake Road");

            var rows = Unpack<modNomineeChange>(new bllNomineeChange(TestDb.User()).getNomineeChange(Param<NomineeChangeParam>()));
            var row = Assert.Single(rows);
            Assert.Equal("Ravi", row.CNOMINEENAMEOLD);
            Assert.Equal("Ravi Rao", row.CNOMINEENAMENEW);
            Assert.Equal("maker", row.CMODIFIEDBY);
            Assert.Single((List<modNomineeChange>)new bllNomineeChange(TestDb.User()).getNomineeChangeXtraReport(Param<NomineeChangeParam>())["NomineeChange"]);
        }

        [Fact]
        public void DormantLetterListsActiveAccountsWithoutTransactionsValuedAtTheirHolding()
        {
            // C1 has a transaction in the period, so it is not dormant. C3 is excluded by its
            // non-active status. That leaves C2.
            Transaction(C1, 8140011, "2026-04-10", null);
            // C2's value uses the holding on the latest date in the period, 40, at closing rate
            // 12.5, giving 500. The earlier holding of 10 would give 125 and would fail the
            // assertion.
            TestDb.Exec(@"INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE814L01014', '2026-04-20', 12.5)
                    ON CONFLICT (CISINCODE, DTRANSACTIONDATE) DO UPDATE SET CLOSINGRATE = EXCLUDED.CLOSINGRATE;
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES
                    (1, '1208140000000002', 'INE814L01014', '2026-03-31', 10), (1, '1208140000000002', 'INE814L01014', '2026-04-30', 40)");

            var rows = Unpack<modDormantLetter>(new bllDormantLetter(TestDb.User()).getDormantLetter(Param<DormantLetterParam>()));
            var row = Assert.Single(rows);
            Assert.Equal(C2, row.CCLIENTBOID);
            Assert.Equal(500, row.NVALUE);
            Assert.Equal("Active", row.CDPSTATUSDESCRIPTION);
            Assert.Equal("Letters family", row.CFAMILYNAME);
            Assert.Single((List<modDormantLetter>)new bllDormantLetter(TestDb.User()).getDormantLetterXtraReport(Param<DormantLetterParam>())["DormantLetter"]);
        }
    }
}
