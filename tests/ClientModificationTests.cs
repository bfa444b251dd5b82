/*
 * Runs the client modification workflow against a live test database, from a maker's request
 * through to the checker's decision. A maker loads a client, edits its name, PAN, POA links and
 * HUF members, and saves a numbered request; the request is then listed and reloaded for edit. A
 * checker verifies or rejects it through a decisions file, and a verify writes the changes into
 * ClientMaster, POADetails and CoparcenerMaster. Further tests cover the reason lists, verifying
 * and unverifying new accounts, and signature images with and without a POA signatory. The
 * constructor empties every table used, so each test builds its own rows with the private helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using BusinessLogicLayer.Masters;
using BusinessLogicLayer.Masters.SetupAccounts.BoAccounts;
using Model;
using Model.Masters;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.User;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class ClientModificationTests
    {
        /// <summary>
        /// The BOID used by most tests. AddClient builds the internal reference from its last four
        /// characters, so this client gets "REF0011".
        /// </summary>
        private const string Boid = "1201090000000011";
        /// <summary>
        /// Shared temp folder. User points each user's output folder here and WriteFile writes
        /// here, and the tests pass the business classes only the bare file name, so both must use
        /// this folder.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "ClientModificationTests");

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test. CASCADE
        /// also clears rows that reference the listed tables, so no test sees another test's data.
        /// </summary>
        public ClientModificationTests()
        {
            TestDb.Exec(@"TRUNCATE ClientModificationRequest, ClientModificationPOA, ClientModificationCoparcener, CoparcenerMaster, POADetails,
                POASignatory, POAMaster, CustomerSignMaster, ClientMaster, ReasonMaster CASCADE");
            // Global.IsBranch is static state shared by the whole process; it is set to "N" again
            // for every test.
            CYLEDOR.Global.IsBranch = "N";
            // CreateDirectory does nothing when the folder already exists, so repeated runs are
            // fine.
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// Separate "maker" and "checker" logins let the tests exercise the rule that the user who
        /// entered a record cannot decide it.
        /// </summary>
        private static modUsers User(string loginName)
        {
            modUsers user = TestDb.User(loginName);
            user.COUTPUTFOLDERPATH = Folder;
            return user;
        }

        /// <summary>
        /// Overwrites any earlier file of the same name and returns only the name, which is the
        /// form the verify and unverify calls receive.
        /// </summary>
        private static string WriteFile(string name, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Folder, name), lines);
            return name;
        }

        /// <summary>
        /// PAN, dates, share flag, occupation and nominee are fixed so the loaded views can be
        /// checked against known values. For BOID "1201090000000021", Substring(12) is "0021",
        /// giving reference "REF0021". The tests use status "A" for accounts awaiting verification
        /// and "V" for verified ones.
        /// </summary>
        private static void AddClient(string boid, string name, string maker, string statusFlag, string branch = "HO")
        {
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CDPINTERNALREFERENCENO, CBRANCHCODE, CITPANNUMBER, CMAKER, CSTATUSFLAG,
                DNOMINEEMINORDOB, DRBIAPPROVALDATE, NFLAGFORSHAREPERCENTAGE, C1STNOMINEESHAREPERCENTAGE, NCUSTOMEROCCUPATION, CNOMINEENAME)
                VALUES (1, @p0, @p1, @p2, @p3, 'ABCDE1234F', @p4, @p5, DATE '2015-03-05', DATE '2020-01-31', 1, '100', 2, 'Asha')",
                boid, name, "REF" + boid.Substring(12), branch, maker, statusFlag);
        }

        /// <summary>
        /// A client with a POA link (P1, first holder) and two HUF members.
        /// </summary>
        private static void AddClientWithLinks()
        {
            AddClient(Boid, "Ravi Kumar", "opener", "V");
            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('P1', 'Alpha Broking'), ('P2', 'Beta Broking')");
            // Stored as codes 'F', 'A' and 'C'; the Add view shows them as "01-First Holder",
            // "Addition" and "Corporate".
            TestDb.Exec("INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, CADDDELFLAG, CPOATYPE, DCREATIONDATE) VALUES (@p0, 'F', 'P1', 'A', 'C', DATE '2019-06-01')", Boid);
            // Sita is type 2 and Mohan type 1; the loaded view shows them as "Member" and
            // "Coparcener", and gender 2 and 1 as Female and Male.
            TestDb.Exec(@"INSERT INTO CoparcenerMaster (NFIRMNUMBER, CCLIENTBOID, NCOPARCENERMEMBERID, CCOPARCENERORMEMBERNAME, CRELATIONWITHKARTA, NCOPARCENERORMEMBER, NGENDER)
                VALUES (1, @p0, 1, 'Sita', 'Wife', 2, 2), (1, @p0, 2, 'Mohan', 'Son', 1, 1)", Boid);
        }

        /// <summary>
        /// The maker's request: the client as the Add view loads it, renamed, P1 ended, P2 added
        /// for the second holder and the member Sita removed.
        /// </summary>
        private static modClientModofication EnterRequest(string referenceNo)
        {
            // Starts from the Add view so the request carries every current client field, and only
            // the edits below differ from the client.
            var request = TestDb.Unpack<List<modClientModofication>>(new bllClientModification(User("maker")).GetClientModificationOnAdd(Boid)).Single();
            request.CREFERENCENO = referenceNo;
            request.CCLIENTNAME = "Ravi K Sharma";
            request.CCLIENTPAN = "ABCDE9999Z";
            // POA rows take display labels such as "Deletion" and "02-Second Holder"; a verify
            // stores them as codes D and S.
            request.clientPOA[0].CADDDELFLAG = "Deletion";
            request.clientPOA.Add(new modPOADetails { CHOLDERFLAG = "02-Second Holder", CADDDELFLAG = "Addition", CPOATYPE = "Individual", CPOAID = "P2" });
            // Coparcener rows take the code "D" directly rather than a label.
            request.clientCoparcener[0].CADDITIONDELETION = "D";
            // A save returns its confirmation text, so any other outcome fails the calling test
            // here.
            Assert.Equal(string.Format("Client modification request {0} saved.", referenceNo), new bllClientModification(User("maker")).ConfigClientModification(request));
            return request;
        }

        [Fact]
        public void RequestIsLoadedFromTheClientSavedListedAndLoadedForEdit()
        {
            AddClientWithLinks();
            var modification = new bllClientModification(User("maker"));

            // Dates come back as dd/MM/yyyy: 2015-03-05 reads "05/03/2015". A share flag of 1
            // reads as CSHAREEQUALITY "Y".
            var current = TestDb.Unpack<List<modClientModofication>>(modification.GetClientModificationOnAdd(Boid)).Single();
            Assert.Equal("ABCDE1234F", current.CCLIENTPAN);
            Assert.Equal("05/03/2015", current.CMINORNOMINEEDOB);
            Assert.Equal("31/01/2020", current.CRBIAPPDATE);
            Assert.Equal("Y", current.CSHAREEQUALITY);
            Assert.Equal(2, current.COCCUPATIONCODE);
            var link = Assert.Single(current.clientPOA);
            Assert.Equal(new[] { "01-First Holder", "Addition", "Corporate", "Alpha Broking" }, new[] { link.CHOLDERFLAG, link.CADDDELFLAG, link.CPOATYPE, link.CPOANAME });
            Assert.Equal(new[] { "Member", "Coparcener" }, current.clientCoparcener.Select(c => c.NCOPARCENERORMEMBER));

            EnterRequest("101");

            // After one save, exactly one pending request is listed, and it carries the BOID and
            // the reference number.
            var pending = Assert.Single(TestDb.Unpack<List<modCustomerBOID>>(modification.GetClientModify()));
            Assert.Equal(new[] { Boid, "101" }, new[] { pending.CCLIENTBOID, pending.CREFERENCENO });
            // The reference is looked up as a number here but returned as the string "101".
            Assert.Equal("101", TestDb.Unpack<modCustomerBOID>(modification.GetClientModifyAccID(Boid, 101)).CREFERENCENO);
            Assert.True(modification.GetExistRequestNo("101"));
            Assert.False(modification.GetExistRequestNo("102"));

            // The edit view carries the transaction number assigned at save time, which later
            // saves and the checker's decisions key on.
            var edit = TestDb.Unpack<List<modClientModofication>>(modification.GetClientModification(101, Boid)).Single();
            Assert.True(edit.NTRANSACTIONNO > 0);
            Assert.Equal(new[] { "Ravi K Sharma", "ABCDE9999Z", "HO", "05/03/2015", "Y", "N" },
                new[] { edit.CCLIENTNAME, edit.CCLIENTPAN, edit.CBRCODE, edit.CMINORNOMINEEDOB, edit.CSHAREEQUALITY, edit.Clientclose });
            Assert.Equal(new[] { "01-First Holder Deletion", "02-Second Holder Addition" }, edit.clientPOA.Select(p => p.CHOLDERFLAG + " " + p.CADDDELFLAG));
            // Both members stay in the request; only Sita is marked "D", and Mohan keeps "A".
            Assert.Equal(new[] { "D Sita Female", "A Mohan Male" }, edit.clientCoparcener.Select(c => c.CADDITIONDELETION + " " + c.CCOPARCENERORMEMBERNAME + " " + c.NGENDER));

            edit.CCLIENTNAME = "Ravi Sharma";
            // Removing the second POA row should drop it from the stored request, as the count of
            // 1 below checks.
            edit.clientPOA.RemoveAt(1);
            // This save carries a transaction number, so it updates the request in place. The same
            // reference without a transaction number is refused as a duplicate in the next test.
            Assert.Equal("Client modification request 101 saved.", modification.ConfigClientModification(edit));
            var edited = TestDb.Unpack<List<modClientModofication>>(modification.GetClientModification(101, Boid)).Single();
            // The unchanged transaction number shows no second request was created.
            Assert.Equal(new object[] { edit.NTRANSACTIONNO, "Ravi Sharma", 1 }, new object[] { edited.NTRANSACTIONNO, edited.CCLIENTNAME, edited.clientPOA.Count });
        }

        [Fact]
        public void SavingRefusesADuplicateRequestNoAndAnUnknownClientAndEmptyListsRaiseTheirMessages()
        {
            AddClientWithLinks();
            var modification = new bllClientModification(User("maker"));
            // Empty lists raise a FaultException with a message instead of returning an empty
            // list.
            Assert.Equal("Records not found.", Assert.Throws<FaultException>(() => modification.GetClientModify()).Message);
            Assert.Equal("No data Found", Assert.Throws<FaultException>(() => modification.GetClientModifyAccID(Boid, 101)).Message);

            EnterRequest("101");
            var again = new modClientModofication { CCLIENTBOID = Boid, CREFERENCENO = "101" };
            // A second request with reference 101 and no transaction number is refused rather than
            // overwriting the first.
            Assert.Equal("Request No. 101 already exists.", Assert.Throws<FaultException>(() => modification.ConfigClientModification(again)).Message);
            var unknown = new modClientModofication { CCLIENTBOID = "1201090000000099", CREFERENCENO = "102" };
            // A request for a BOID with no ClientMaster row is refused before anything is stored.
            Assert.Equal("Client 1201090000000099 not found.", Assert.Throws<FaultException>(() => modification.ConfigClientModification(unknown)).Message);
        }

        [Fact]
        public void ReasonListsComeByTypeAndTheNameChangeListEndsWithABlank()
        {
            // Three reason types are mixed in one table; each list call must return only its own
            // type.
            TestDb.Exec(@"INSERT INTO ReasonMaster (CREASONTYPE, NFILETYPE, NREASONCODE, CREASONDESCRIPTION) VALUES
                ('CL', 0, 1, 'Shifting'), ('NC', 0, 1, 'Marriage'), ('NC', 0, 2, 'Divorce'), ('KC', 0, 1, 'Death of karta')");
            var modification = new bllClientModification(User("maker"));

            var closure = Assert.Single(TestDb.Unpack<List<modClosureReasonType>>(modification.GetClosureReasonType("CL")));
            Assert.Equal(new[] { "CL", "1", "Shifting" }, new[] { closure.CREASONTYPE, closure.CREASONCODE, closure.CREASONDESCRIPTION });
            // An unknown type yields null data, not a fault, unlike the other empty lookups in
            // these tests.
            Assert.Null(TestDb.Unpack<List<modClosureReasonType>>(modification.GetClosureReasonType("XX")));
            // The name change list always ends with an extra entry of code 0 and an empty
            // description, after the stored reasons.
            Assert.Equal(new[] { "1 Marriage", "2 Divorce", "0 " },
                TestDb.Unpack<List<modNameChangeReasonCode>>(modification.GetNameChangeReasonCode()).Select(r => r.NREASONCODE + " " + r.CREASONDESCRIPTION));
            Assert.Equal("Death of karta", Assert.Single(TestDb.Unpack<List<modChangeOfKartaReason>>(modification.GetChangeOfKartaReason())).CREASONDESCRIPTION);
        }

        [Fact]
        public void CheckerSeesLabelledFieldsAndVerifyingAppliesTheRequestToTheClient()
        {
            AddClientWithLinks();
            EnterRequest("101");
            var checker = new bllClientModifyVerifyReject(User("checker"));

            // The container holds three lists: [0] the pending requests, [1] one labelled row per
            // field, [2] the requested POA changes.
            var container = (ListContainer)checker.GetBOModifyVerifyReject("A").Data;
            long transactionNo = Assert.Single((List<modClientModofication>)container[0]).NTRANSACTIONNO;
            var details = (List<modBOModifyVerifyRejectDetails>)container[1];
            var name = details.Single(d => d.Description == "First Holder Name");
            Assert.Equal(new object[] { "Ravi K Sharma", Boid, transactionNo }, new object[] { name.Value, name.CCLIENTBOID, name.NtransactionNo });
            // The client has no third holder, so the test expects no row for that field.
            Assert.DoesNotContain(details, d => d.Description == "Third Holder Name");
            Assert.Equal(new[] { "Deletion P1", "Addition P2" }, ((List<modPOADetails>)container[2]).Select(p => p.CADDDELFLAG + " " + p.CPOAID));

            // Each decisions line is "transaction number,decision"; "V" verifies.
            Assert.Equal("1 request(s) verified, 0 rejected.", checker.SaveBoModifyVerifyReject(WriteFile("decisions.txt", transactionNo + ",V")));

            // The verify copies the requested name, PAN and minor nominee DOB, records the checker
            // in CMODIFIEDBY and sets CPOAFLAG to Y.
            Assert.Equal("Ravi K Sharma|ABCDE9999Z|2015-03-05|checker|Y", TestDb.Scalar(
                "SELECT CCLIENTNAME || '|' || CITPANNUMBER || '|' || DNOMINEEMINORDOB || '|' || CMODIFIEDBY || '|' || CPOAFLAG FROM ClientMaster WHERE CCLIENTBOID = @p0", Boid));
            // The last condition compares two booleans, so a row counts only when it has a
            // deactivation date exactly when its flag is D. That means P1 ended and P2 added for
            // the second holder, both recorded with the checker.
            Assert.Equal("F P1 D|S P2 A", TestDb.Scalar(@"SELECT STRING_AGG(CHOLDERFLAG || ' ' || CPOAID || ' ' || CADDDELFLAG, '|' ORDER BY CPOAID) FROM POADetails
                WHERE CCLIENTBOID = @p0 AND CCHECKER = 'checker' AND DDEACTIVATIONDATE IS NOT NULL = (CADDDELFLAG = 'D')", Boid));
            // Sita's deletion is applied, so only Mohan remains.
            Assert.Equal("Mohan", TestDb.Scalar("SELECT STRING_AGG(CCOPARCENERORMEMBERNAME, '|') FROM CoparcenerMaster WHERE CCLIENTBOID = @p0", Boid));
            Assert.Equal("V", TestDb.Scalar("SELECT CSTATUS FROM ClientModificationRequest WHERE NTRANSACTIONNO = @p0", (int)transactionNo));
            // With no request pending, the first list in the container is null.
            Assert.Null(((ListContainer)checker.GetBOModifyVerifyReject("A").Data)[0]);
        }

        [Fact]
        public void AVerifiedEditedRequestChangesOnlyWhatItAsks()
        {
            AddClient(Boid, "Kiran Rao", "opener", "V");
            // These columns are not part of the request's edits, so after the verify they must
            // keep these values.
            TestDb.Exec(@"UPDATE ClientMaster SET N2NDNOMINEEGUARDIANSAME1ST = 'N', N3RDNOMINEEGUARDIANSAME1ST = 'N',
                CALTERNATEEMAILID = 'kiran.alt@mail.test', CTHRECEIVEANNUALREPORTS = '1'");
            var modification = new bllClientModification(User("maker"));
            var request = TestDb.Unpack<List<modClientModofication>>(modification.GetClientModificationOnAdd(Boid)).Single();
            request.CREFERENCENO = "8001";
            // The first save is unchanged; the edit below then changes only email and mobile.
            modification.ConfigClientModification(request);
            var edit = TestDb.Unpack<List<modClientModofication>>(modification.GetClientModification(8001, Boid)).Single();
            edit.CCLIENTEMAILID = "kiran@mail.test";
            edit.CCLIENTMOBILENO = "9800000001";
            modification.ConfigClientModification(edit);
            new bllClientModifyVerifyReject(User("checker")).SaveBoModifyVerifyReject(WriteFile("decisions.txt", edit.NTRANSACTIONNO + ",V"));

            var client = (modClientMaster)TestDb.Unpack<ListContainer>(new bllClientMaster(User("checker")).GetClientMaster(0, null, null, null, false, false))[0];
            // The verify changes email and mobile, keeps the alternate email and the annual report
            // flag, and the 'N' guardian flags read back as False.
            Assert.Equal("kiran@mail.test|9800000001|kiran.alt@mail.test|1|False|False", string.Join("|", client.CEMAILADDRESS, client.CCLIENTMOBILENO,
                client.CALTEMAILADDRESS, client.CTHRECEIVEANNUALREPORTS, client.ISSHSAMEASFIRSTNOMINEE, client.ISTHSAMEASFIRSTNOMINEE));
        }

        [Fact]
        public void TheMakerCannotDecideHisRequestAndARejectLeavesTheClient()
        {
            AddClientWithLinks();
            EnterRequest("101");
            // Only one request exists, so a scalar query is enough to get its number.
            int transactionNo = Convert.ToInt32(TestDb.Scalar("SELECT NTRANSACTIONNO FROM ClientModificationRequest"));
            string file = WriteFile("decisions.txt", transactionNo + ",R");

            // The maker's own decision comes back as a message, not a fault, and the request stays
            // pending.
            Assert.Equal(string.Format("Modification request {0} was entered by you; another user must verify or reject it.", transactionNo),
                new bllClientModifyVerifyReject(User("maker")).SaveBoModifyVerifyReject(file));
            var checker = new bllClientModifyVerifyReject(User("checker"));
            // An unknown decision code is reported and applies nothing, since the reject below
            // still finds the request pending.
            Assert.StartsWith("Invalid line", checker.SaveBoModifyVerifyReject(WriteFile("bad.txt", transactionNo + ",X")));
            Assert.Equal("0 request(s) verified, 1 rejected.", checker.SaveBoModifyVerifyReject(file));
            // Running the same file again fails because a decided request is no longer pending.
            Assert.Equal(string.Format("Pending modification request {0} not found.", transactionNo), checker.SaveBoModifyVerifyReject(file));

            // A reject leaves the client row as it was.
            Assert.Equal("Ravi Kumar", TestDb.Scalar("SELECT CCLIENTNAME FROM ClientMaster WHERE CCLIENTBOID = @p0", Boid));
            Assert.Equal("R", TestDb.Scalar("SELECT CSTATUS FROM ClientModificationRequest"));
        }

        [Fact]
        public void NewAccountsAreListedDetailedVerifiedByAnotherUserAndUnverified()
        {
            AddClient("1201090000000021", "Zoya Khan", "maker", "A", "PN");
            AddClient("1201090000000022", "Anil Rao", "checker", "A");
            AddClient("1201090000000023", "Old Client", "maker", "V");
            var verify = new bllBoVerifyDetails(User("checker"));

            var pending = TestDb.Unpack<List<modVerifyBoDetails>>(verify.GetClientInfo("All"));
            // Only "A" rows are listed, in name order (Anil before Zoya), not in BOID order.
            Assert.Equal(new[] { "Anil Rao", "Zoya Khan" }, pending.Select(p => p.CCLIENTNAME));
            Assert.Equal(new[] { "REF0021", "1201090000000021", "maker", "Y" }, new[] { pending[1].CDPINTERNALREFERENCENO, pending[1].BoID, pending[1].CMAKER, pending[1].N });
            // Filtering by branch code returns only that branch's accounts.
            Assert.Equal("Zoya Khan", Assert.Single(TestDb.Unpack<List<modVerifyBoDetails>>(verify.GetClientInfo("PN"))).CCLIENTNAME);
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => verify.GetClientInfo("XX")).Message);

            var other = TestDb.Unpack<List<modOtherDetails>>(verify.GetClientOtherDetails("REF0021"));
            Assert.Equal("Zoya Khan", other.Single(o => o.Description == "Client Name").Value);
            Assert.Equal("maker", other.Single(o => o.Description == "Entered By").Value);

            // One account in the file was entered by the calling user, so the whole call throws.
            // The next line still verifies 021, so nothing was applied by this failed call.
            Assert.Equal("Account 1201090000000022 was entered by you; another user must verify it.",
                Assert.Throws<FaultException>(() => verify.GetVerifyResult(WriteFile("verify.txt", "1201090000000021", "1201090000000022"))).Message);
            // A line can carry the reference after the BOID.
            Assert.Equal("1 account(s) verified.", verify.GetVerifyResult(WriteFile("verify.txt", "1201090000000021,REF0021")));
            // Reusing the file fails because 021 is now verified.
            Assert.Equal("Account 1201090000000021 is not awaiting verification.", Assert.Throws<FaultException>(() => verify.GetVerifyResult("verify.txt")).Message);

            var unverify = new bllBoUnverifyDetails(User("checker"));
            var verified = TestDb.Unpack<List<modVerifyBoDetails>>(unverify.GetBoUnVerify(null));
            // Accounts already verified are listed with their checker; Old Client has an empty
            // checker and shows no suffix.
            Assert.Equal(new[] { "Old Client", "Zoya Khan:checker" }, verified.Select(v => v.CCLIENTNAME + (v.CCHECKER == "" ? "" : ":" + v.CCHECKER)));
            Assert.Equal("2 account(s) unverified.", unverify.GetUnVerifyResult(WriteFile("unverify.txt", "1201090000000021", "1201090000000023")));
            // Once both are unverified, no verified account is left, so the list call faults.
            Assert.Equal("Data Not Found.", Assert.Throws<FaultException>(() => unverify.GetBoUnVerify(null)).Message);
            // An empty filter lists every pending account: the two unverified plus Anil Rao.
            Assert.Equal(3, TestDb.Unpack<List<modVerifyBoDetails>>(verify.GetClientInfo("")).Count);
            Assert.Equal("File missing.txt not found.", Assert.Throws<FaultException>(() => unverify.GetUnVerifyResult("missing.txt")).Message);
        }

        [Fact]
        public void SignatureComesWithOrWithoutAPOASignature()
        {
            byte[] image;
            // A 4 by 2 bitmap, so the assertions below can check height for the client image and
            // width for the POA image.
            using (var bitmap = new Bitmap(4, 2))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                image = stream.ToArray();
            }
            AddClient(Boid, "Ravi Kumar", "maker", "A");
            TestDb.Exec("INSERT INTO CustomerSignMaster (CCLIENTBOID, CHOLDERFLAG, PSCANNEDIMAGE) VALUES (@p0, 'F', @p1)", Boid, image);
            var verify = new bllBoVerifyDetails(User("checker"));

            // Element 0 of the result is the signature list for the BOID.
            var alone = Assert.Single((List<modSignature>)TestDb.Unpack<List<object>>(verify.GetSignature(Boid))[0]);
            Assert.Equal(2, Image.FromStream(new MemoryStream(alone.PSCANNEDIMAGEBO)).Height);
            // Without a POA link, the POA image is null.
            Assert.Null(alone.PSCANNEDIMAGEPOA);

            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('P1', 'Alpha Broking')");
            TestDb.Exec("INSERT INTO POASignatory (CPOAID, CSIGNATORYID, CSIGN) VALUES ('P1', 'S1', @p0)", image);
            // The POA signature is reached through the client's POADetails link to the signatory's
            // sign.
            TestDb.Exec("INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID) VALUES (@p0, 'F', 'P1')", Boid);
            var withPoa = Assert.Single((List<modSignature>)TestDb.Unpack<List<object>>(verify.GetSignature(Boid))[0]);
            Assert.Equal(4, Image.FromStream(new MemoryStream(withPoa.PSCANNEDIMAGEPOA)).Width);
            // An unknown BOID gives a null list, not a fault.
            Assert.Null(TestDb.Unpack<List<object>>(verify.GetSignature("1201090000000099"))[0]);
        }
    }
}
