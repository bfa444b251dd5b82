/*
 * Drives the master-data and view business classes against a test database: POA links to clients
 * and their maker-checker verification, corporate POA details, signature scans, received
 * documents, password mailers, and read-only views of banks, business partners, ISINs, registrars
 * and settlements. The constructor empties the touched tables and resets a global flag before each
 * test. SaveClient and SavePoa write rows with plain SQL, so each test builds only the data it
 * needs. Refusals are read back as message text through TestDb.Refused. Results wrapped in a
 * ListContainer are picked out by element type and position.
 */
using System;
using System.Collections.Generic;
using BusinessLogicLayer.Masters.POA;
using BusinessLogicLayer.Masters.SetupAccounts.BoAccounts;
using BusinessLogicLayer.Masters.ViewDetail;
using BusinessLogicLayer.StaticData;
using Model;
using Model.Helper;
using Model.Masters;
using Model.Masters.POA;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.Masters.ViewDetails;
using Model.Settings;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class POAViewMasterTests
    {
        /// <summary>
        /// Sixteen characters long, so SaveClient's Substring(12) takes the last four, "0001", and
        /// the client's reference becomes "REF0001".
        /// </summary>
        private const string Boid = "1000000000000001";
        private const string Poa = "2000000000000001";

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one. TRUNCATE ...
        /// CASCADE also empties tables that reference these through foreign keys, so no rows leak
        /// from one test into the next.
        /// </summary>
        public POAViewMasterTests()
        {
            TestDb.Exec(@"TRUNCATE ClientMaster, POAMaster, CustomerSignMaster, ISINMaster, BPMaster, BankMaster, RTAMaster, RTAUDSData,
                SettlementMaster, MarketTypeMaster, SecurityTypeMaster CASCADE");
            // This is static state shared by every test. Setting it here means each test starts in
            // non-branch mode, whatever an earlier test left.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Only the first holder's name and the reference are derived. The address and pincode are
        /// fixed, which is why the mailer test expects "MG Road".
        /// </summary>
        private static void SaveClient(string boid, string name, string secondHolder = null, string password = null)
        {
            // The (object) cast lets ?? mix a string with DBNull.Value. An omitted second holder
            // or password is therefore stored as SQL NULL rather than passed as a null parameter.
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CDPINTERNALREFERENCENO, CSECONDHOLDERNAME, CPASSWORD, CCLIENTADDRESS1, CCLIENTPINCODE)
                VALUES (1, @p0, @p1, @p2, @p3, @p4, 'MG Road', '411001')", boid, name, "REF" + boid.Substring(12), (object)secondHolder ?? DBNull.Value, (object)password ?? DBNull.Value);
        }

        /// <summary>
        /// Every POA gets id type 'C', which comes back as the link's CPOATYPE. Status "01" shows
        /// as "Active" in the corporate view, and "05" makes a POA count as not active.
        /// </summary>
        private static void SavePoa(string id, string name, string status = "01")
        {
            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME, CPOAIDTYPE, CDPSTATUS) VALUES (@p0, @p1, 'C', @p2)", id, name, status);
        }

        [Fact]
        public void PoaLinksAreSavedPerHolderAndLoadedWithTheClient()
        {
            // A second holder is given so that the "S" holder flag used below is valid for this
            // client.
            SaveClient(Boid, "Asha", "Ravi");
            SavePoa(Poa, "Broker POA");
            var poaMaster = new bllPOAMaster(TestDb.User());

            // The save reports success as text; the link is held for a checker rather than applied
            // at once.
            Assert.Equal("POA linked; it waits for verification.", poaMaster.SavePOAMaster(new modPOAMaster { CBOID = Boid, CHOLDERFLAG = "S", CADDDELFLAG = "A", CPOAID = Poa, DCREATIONDATE = new DateTime(2025, 4, 1) }));
            // In the container, the first modPOAMaster is the client header and the first
            // List<modPOADetails> holds the client's POA links.
            var container = (ListContainer)poaMaster.getClientDetails(Boid).Data;

            var client = container.GetSourceOfType<modPOAMaster>(0);
            Assert.Equal("REF0001", client.CClientRefNo);
            Assert.Equal("Ravi", client.CSECONDHOLDER);
            var link = Assert.Single(container.GetSourceOfType<List<modPOADetails>>(0));
            // The POA type and name are not part of the saved link; they come from the POAMaster
            // row that SavePoa wrote.
            Assert.Equal(new[] { "S", "A", "C", "Broker POA" }, new[] { link.CHOLDERFLAG, link.CADDDELFLAG, link.CPOATYPE, link.CPOANAME });
            Assert.Equal(new DateTime(2025, 4, 1), link.DCREATIONDATE);
            // An unknown BOID is refused rather than answered with an empty container.
            Assert.Equal("Record not found", TestDb.Refused(() => poaMaster.getClientDetails("1000000000000099")));
        }

        [Fact]
        public void PoaLinkChangesAreCheckedAgainstClientHolderAndPoa()
        {
            // No second holder is saved here, which is what makes the "S" save below fail.
            SaveClient(Boid, "Asha");
            SavePoa(Poa, "Broker POA");
            // Status "05" gives a POA that exists but is refused as not active.
            SavePoa("2000000000000002", "Closed POA", "05");
            var poaMaster = new bllPOAMaster(TestDb.User());
            Func<string, string, string, string> save = (boid, holder, poa) => TestDb.Refused(() => poaMaster.SavePOAMaster(new modPOAMaster { CBOID = boid, CHOLDERFLAG = holder, CADDDELFLAG = "A", CPOAID = poa }));

            Assert.Equal("Client not found.", save("1000000000000099", "F", Poa));
            Assert.Equal("The client has no such holder.", save(Boid, "S", Poa));
            Assert.Equal("POA not found.", save(Boid, "F", "2000000000000099"));
            Assert.Equal("The POA is not active.", save(Boid, "F", "2000000000000002"));
            // A removal is checked against existing links, so deleting before any link exists is
            // refused.
            Assert.Equal("The POA is not linked to this holder.", TestDb.Refused(() => poaMaster.SavePOAMaster(new modPOAMaster { CBOID = Boid, CADDDELFLAG = "D", CPOAID = Poa })));
            // No CHOLDERFLAG is set. The "F" save that follows finds this link already present, so
            // an omitted flag ends up as the first holder's link.
            poaMaster.SavePOAMaster(new modPOAMaster { CBOID = Boid, CPOAID = Poa, CADDDELFLAG = "A" });
            Assert.Equal("The POA is already linked to this holder.", save(Boid, "F", Poa));
            // Removing an existing link is also held for verification, just as adding one is.
            Assert.Equal("POA link removed; it waits for verification.", poaMaster.SavePOAMaster(new modPOAMaster { CBOID = Boid, CADDDELFLAG = "D", CPOAID = Poa }));
        }

        [Fact]
        public void APoaChangeIsVerifiedByAnotherUserAndCanBeUnverified()
        {
            SaveClient(Boid, "Asha");
            SavePoa(Poa, "Broker POA");
            // The change is made under the user name "maker" so that the maker-versus-checker rule
            // can be exercised with a second user.
            new bllPOAMaster(TestDb.User("maker")).SavePOAMaster(new modPOAMaster { CBOID = Boid, CPOAID = Poa, CADDDELFLAG = "A" });
            var checker = new bllPOAVerifyUnverify(TestDb.User("checker"));

            // Until someone verifies it, the change is listed under Verify with an empty checker
            // name.
            var pending = Assert.Single(TestDb.Unpack<List<modPOAVerify>>(checker.getVerifyUnverifyRecords(ApproveType.Verify)));
            Assert.Equal(new[] { "Asha", "F", "A", "maker", "" }, new[] { pending.CCLIENTNAME, pending.CHOLDER, pending.CADDDELETE, pending.CMAKER, pending.CCHECKER });
            // The same user who made the change is refused as its verifier.
            Assert.Equal("The maker of a change cannot verify it.", TestDb.Refused(() => new bllPOAVerifyUnverify(TestDb.User("maker")).SavePOAVerifyUnverify(pending)));

            Assert.Equal("POA change verified successfully.", checker.SavePOAVerifyUnverify(pending));
            // Once verified, the change leaves the Verify list (which then reports no records) and
            // appears under UnVerify with the checker's name.
            Assert.Equal("Record not found", TestDb.Refused(() => checker.getVerifyUnverifyRecords(ApproveType.Verify)));
            var verified = Assert.Single(TestDb.Unpack<List<modPOAVerify>>(checker.getVerifyUnverifyRecords(ApproveType.UnVerify)));
            Assert.Equal("checker", verified.CCHECKER);
            // Verification shows on the signature-scan pending list: the client's POA flag reads
            // "Y".
            Assert.Equal("Y", Assert.Single(TestDb.Unpack<List<modBoSignatureScan>>(new bllBoSignatureScan(TestDb.User()).getPendingSigntureClients())).CPOA);

            Assert.Equal("POA change unverified successfully.", checker.SavePOAVerifyUnverify(verified));
            // Unverifying is one-way per verification; a second attempt on the same change is
            // refused.
            Assert.Equal("The POA change is not verified.", TestDb.Refused(() => checker.SavePOAVerifyUnverify(verified)));
            // After unverifying, the pending list's POA flag falls back to "N".
            Assert.Equal("N", Assert.Single(TestDb.Unpack<List<modBoSignatureScan>>(new bllBoSignatureScan(TestDb.User()).getPendingSigntureClients())).CPOA);
        }

        [Fact]
        public void CorporatePoaComesWithSignatoriesAndItsSavedTargetMapping()
        {
            SavePoa(Poa, "Broker POA");
            SavePoa("2000000000000002", "Other POA");
            // The signatory's signature is stored as image bytes; the PNG signature check below
            // reads them back.
            TestDb.Exec("INSERT INTO POASignatory (CPOAID, CSIGNATORYID, CSIGN, CSIGNATORYSTATUS, DACTIVATIONDATE) VALUES (@p0, 'S1', @p1, 'Active', '2024-01-01')", Poa, TestDb.Png());
            var corporate = new bllPOAMasterCorporate(TestDb.User());

            // Minimum 1 of 2 signatories passes the limit check that the later 3-of-2 save fails.
            Assert.Equal("POA details saved successfully.", corporate.SavePOAMasterCorporate(new modPOAMasterCorporate { CPOAID = Poa, CPOASHORTNAME = "BRK",
                NMINNOOFSIGN = 1, NTOTALNOOFSIGN = 2, CLDVERIFY = "Y", DACTIVATIONDATE = new DateTime(2024, 1, 1), CCDSLCLIENTCODE = "12345678", CCMBPID = "CM01", CDPID = "12000000", CACTIVEINACTIVE = "Active" }));
            // An empty filter still yields a detail record plus lists: the signatories come first
            // and all POAs second.
            var container = (ListContainer)corporate.getAllPOADetails(new modPOAMasterCorporate()).Data;

            var detail = container.GetSourceOfType<modPOAMasterCorporate>(0);
            // The status description "Active" is derived from the "01" status SavePoa stored, not
            // from CACTIVEINACTIVE.
            Assert.Equal(new[] { "BRK", "Active", "12345678", "Active" }, new[] { detail.CPOASHORTNAME, detail.CDPSTATUSDESCRIPTION, detail.CCDSLCLIENTCODE, detail.CACTIVEINACTIVE });
            Assert.Equal(2, detail.NTOTALNOOFSIGN);
            var signatory = Assert.Single(container.GetSourceOfType<List<modPOAMasterCorporate>>(0));
            // The signatory row carries the POA's name in CREMARKS.
            Assert.Equal("Broker POA", signatory.CREMARKS);
            // Only the first four bytes are compared; they are the standard PNG file signature,
            // which shows the image survived the round trip.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new ArraySegment<byte>(signatory.CSIGN, 0, 4));
            // Both POAs are listed, including the one with no saved corporate details.
            Assert.Equal(2, container.GetSourceOfType<List<modPOAMasterCorporate>>(1).Count);
            // A POA that has no saved target mapping gives null rather than a refusal.
            Assert.Null(corporate.getPOATargetMappingDetails("2000000000000002"));
            // The save's status is returned without a check, so a refusal comes back as text.
            Assert.Equal("The minimum number of signatories cannot exceed the total.", corporate.SavePOAMasterCorporate(new modPOAMasterCorporate { CPOAID = Poa, NMINNOOFSIGN = 3, NTOTALNOOFSIGN = 2 }));
            // An unknown POA id is reported as text in the same way as the limit refusal.
            Assert.Equal("POA not found.", corporate.SavePOAMasterCorporate(new modPOAMasterCorporate { CPOAID = "2000000000000099" }));
        }

        [Fact]
        public void ScannedSignaturesClearTheClientFromThePendingList()
        {
            SaveClient(Boid, "Asha", "Ravi");
            SaveClient("1000000000000002", "Mira");
            var scan = new bllSaveScannedDocuments(TestDb.User());
            var pending = new bllBoSignatureScan(TestDb.User());

            // The success text carries a "99" prefix in front of the message.
            Assert.Equal("99Signature saved successfully.", scan.SetClientSignature(new modScanControl { CCLIENTBOID = Boid, CHOLDERFLAG = "F", PSCANNEDIMAGE = TestDb.Png() }));
            var list = TestDb.Unpack<List<modBoSignatureScan>>(pending.getPendingSigntureClients());
            // After only the first holder is scanned, Asha is marked scanned ("Y") but stays
            // pending because her second holder is not. Mira, with nothing scanned, shows "N".
            Assert.Equal(new[] { Boid + "Y", "1000000000000002N" }, list.ConvertAll(c => c.CBOID + c.CISSCANNED));

            // With both of Asha's holders and Mira's single holder scanned, no client is left, so
            // the pending list is refused. Mira's scan omits the holder flag and still clears her.
            scan.SetClientSignature(new modScanControl { CCLIENTBOID = Boid, CHOLDERFLAG = "S", PSCANNEDIMAGE = TestDb.Png() });
            scan.SetClientSignature(new modScanControl { CCLIENTBOID = "1000000000000002", PSCANNEDIMAGE = TestDb.Png() });
            Assert.Equal("Client Scan Signature Details Not Found.", TestDb.Refused(() => pending.getPendingSigntureClients()));
            // Mira was saved without a second holder, so a scan for "S" is refused.
            Assert.Equal("The client has no such holder.", TestDb.Refused(() => scan.SetClientSignature(new modScanControl { CCLIENTBOID = "1000000000000002", CHOLDERFLAG = "S", PSCANNEDIMAGE = TestDb.Png() })));
            // A missing image is refused before anything else is stored.
            Assert.Equal("No scanned image.", TestDb.Refused(() => scan.SetClientSignature(new modScanControl { CCLIENTBOID = Boid })));
        }

        [Fact]
        public void AClientIsFoundForARescanByBoidOrReference()
        {
            SaveClient(Boid, "Asha");
            var scan = new bllBoSignatureScan(TestDb.User());

            // The lookup here uses the reference number, and the refusal below uses a BOID. The
            // result arrives serialized and is unpacked with Serialization.Client into a single
            // modCustomerBOID.
            var client = (modCustomerBOID)Serialization.Client.Deserialize(scan.getReScanClientDetails("REF0001"));

            Assert.Equal(new[] { Boid, "Asha", "REF0001" }, new[] { client.CCLIENTBOID, client.CCLIENTNAME, client.CREFERENCENO });
            Assert.Equal("Clients Details Does Not Exist.", TestDb.Refused(() => scan.getReScanClientDetails("1000000000000099")));
        }

        [Fact]
        public void PasswordMailersListClientsWithAPasswordInTheRange()
        {
            // Mira gets no password, so only Asha and Dev should appear on the mailer.
            SaveClient(Boid, "Asha", password: "pw1");
            SaveClient("1000000000000002", "Mira");
            SaveClient("1000000000000003", "Dev", password: "pw3");
            var mailer = new bllClientPasswordMailer(TestDb.User());

            var all = TestDb.Unpack<ListContainer>(mailer.getClPassMailerDetails(new modClientPasswordMailerparam())).GetSourceOfType<List<modClientPasswordMailer>>(0);
            // With an empty parameter, every client with a password is listed, in BOID order.
            Assert.Equal(new[] { "pw1", "pw3" }, all.ConvertAll(m => m.CPASSWORD));
            Assert.Equal("MG Road", all[0].CCLIENTADDRESS1);
            // A range covering only Mira finds nothing, because she has no password.
            Assert.Equal("Client Password Mailer Record Not Found", TestDb.Refused(() => mailer.getClPassMailerDetails(new modClientPasswordMailerparam { FromClientCode = "1000000000000002", ToClientCode = "1000000000000002" })));
        }

        [Fact]
        public void DocumentsReceivedAreSavedAndReadPerHolder()
        {
            SaveClient(Boid, "Asha", "Ravi");
            var documents = new bllDocumentReceived(TestDb.User());

            // Saving for holder "S" needs the second holder that SaveClient stored.
            Assert.Equal("Document details saved successfully.", documents.setDocumentReceived(new modDocumentReceived { CCLIENTBOID = Boid, CHOLDERFLAG = "S",
                CPANNUMBERGIVEN = "Y", CPANCARDNUMBER = "ABCDE1234F", DPANCARDRECDATE = new DateTime(2025, 5, 2), CREMARKS = "copy" }));

            // The holder is asked for as "Second" but comes back flagged "S". The reference comes
            // from the client master, not from the saved document.
            var second = Assert.Single(TestDb.Unpack<List<modDocumentReceived>>(documents.getDocumentReceived(Boid, "Second")));
            Assert.Equal(new[] { "S", "REF0001", "Y", "ABCDE1234F", "copy" }, new[] { second.CHOLDERFLAG, second.CDPINTERNALREFERENCENO, second.CPANNUMBERGIVEN, second.CPANCARDNUMBER, second.CREMARKS });
            Assert.Equal(new DateTime(2025, 5, 2), second.DPANCARDRECDATE);
            // The first holder has no saved document yet still yields one row, with an empty PAN
            // number instead of a refusal.
            var first = Assert.Single(TestDb.Unpack<List<modDocumentReceived>>(documents.getDocumentReceived(Boid, "F")));
            Assert.Equal("", first.CPANCARDNUMBER);
            // There is no third holder, so both reading and saving for "T" are refused.
            Assert.Equal("Client Holder Details Not Found", TestDb.Refused(() => documents.getDocumentReceived(Boid, "T")));
            Assert.Equal("The client has no such holder.", TestDb.Refused(() => documents.setDocumentReceived(new modDocumentReceived { CCLIENTBOID = Boid, CHOLDERFLAG = "T" })));
        }

        [Fact]
        public void BanksBusinessPartnersAndBannedFlagsAreListed()
        {
            TestDb.Exec("INSERT INTO BankMaster (CBANKID, CBANKIFSC, CBANKMICR, CBANKNAME, CBRANCHNAME, NSTATUS) VALUES ('B1', 'HDFC0000001', '411240002', 'HDFC Bank', 'Camp', 1)");
            TestDb.Exec(@"INSERT INTO BPMaster (CBPID, CBPNAME, CBPROLE, CBPTYPE, CBPTYPE1, CDPSTATUS, CBPADDRESS1, CASSOCIATEDCCID)
                VALUES ('IN300001', 'Own DP', 'DP', '03', 'NSDL', '01', 'Nariman Point', 'IN001')");
            // Beta's banned flag is NULL, and it comes back as "N".
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME, CISBANNED) VALUES ('INE000000001', 'Acme', 'Y'), ('INE000000002', 'Beta', NULL)");

            var bank = Assert.Single(TestDb.Unpack<List<Model.Files.modImportBankMaster>>(new bllBankMaster(TestDb.User()).getAllBankDetail()));
            Assert.Equal(new[] { "HDFC0000001", "411240002", "Camp", "1" }, new[] { bank.BankIFSC, bank.BankMICR, bank.BranchName, bank.Status });
            var bp = Assert.Single(TestDb.Unpack<ListContainer>(new bllBp(TestDb.User()).getAllDetails(null)).GetSourceOfType<List<modBp>>(0));
            // The category is filled from CBPTYPE1 ('NSDL'), and the status description "Active"
            // from status '01'.
            Assert.Equal(new[] { "Own DP", "NSDL", "Active", "Nariman Point" }, new[] { bp.CBPNAME, bp.CBPCATEGORY, bp.CDPSTATUSDESCRIPTION, bp.CBPADDRESS1 });
            var banned = new bllBannedPoorDetails(TestDb.User()).getBAnnedPoorDetails();
            Assert.Equal(new[] { "INE000000001Y", "INE000000002N" }, banned.ConvertAll(b => b.CISINCode + b.CIsBanned));

            // With the tables emptied, both the BP id list and the banned list are refused rather
            // than returned empty.
            TestDb.Exec("TRUNCATE BPMaster, ISINMaster CASCADE");
            Assert.Equal("Business Partner Master Details Not Found", TestDb.Refused(() => new bllBp(TestDb.User()).getBPId()));
            Assert.Equal("No Records found.", TestDb.Refused(() => new bllBannedPoorDetails(TestDb.User()).getBAnnedPoorDetails()));
        }

        [Fact]
        public void IsinViewsShowTheFirstIsinWithItsFractionalFaceValue()
        {
            TestDb.Exec("INSERT INTO RTAMaster (CRTACODE, CRTANAME, CCITY) VALUES ('R1', 'Link Intime', 'Mumbai'), ('R2', 'KFin', 'Hyderabad')");
            TestDb.Exec("INSERT INTO SecurityTypeMaster VALUES (1, 1, 'Equity Shares')");
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME, CISINSHORTNAME, CSECURITYSTATUS, NSECURITYTYPE, NSECURITYSUBTYPE, CRTACODE, NFACEVALUE)
                VALUES ('INE000000001', 'Acme', 'ACME', '01', 1, 1, 'R1', 2.5), ('INE000000002', 'Beta', 'BETA', '04', 1, 1, 'R1', 10)");

            // Although the filter names the second ISIN, the single detail record holds the first
            // one, INE000000001.
            var isin = (ListContainer)new bllISINMaster(TestDb.User()).getAllIsinDetail(new Model.Masters.ViewDetails.modISINMaster { CISINCODE = "INE000000002" }).Data;
            var detail = isin.GetSourceOfType<Model.Masters.ViewDetails.modISINMaster>(0);
            // The RTA name and security description are joined in from RTAMaster and
            // SecurityTypeMaster by code and type/subtype 1/1; status "01" reads "Active".
            Assert.Equal(new[] { "INE000000001", "ACME", "Link Intime", "Equity Shares", "Active" }, new[] { detail.CISINCODE, detail.CISINSHORTNAME, detail.CRTANAME, detail.CSECURITYDESCRIPTION, detail.CDPSTATUSDESCRIPTION });
            // The fractional face value 2.5 is kept as is, not rounded.
            Assert.Equal(2.5, detail.NFACEVALUE);
            Assert.Equal(2, isin.GetSourceOfType<List<Model.Masters.ViewDetails.modISINMaster>>(0).Count);

            var cdsl = (ListContainer)new bllCDSLISINMasterDetails(TestDb.User()).getAllCDSLIsinDetail(new modCDSLISINMaster()).Data;
            Assert.Equal("Acme", cdsl.GetSourceOfType<modCDSLISINMaster>(0).CISINNAME);
            // The second ISIN's security status "04" is shown as "Closed" in the CDSL view.
            Assert.Equal("Closed", cdsl.GetSourceOfType<List<modCDSLISINMaster>>(0)[1].CSECURITYSTATUSDESC);

            var rta = (ListContainer)new bllRTAMaster(TestDb.User()).getAllRTADetail(new modRTAMaster()).Data;
            // The first list holds both RTAs.
            Assert.Equal(2, rta.GetSourceOfType<List<modRTAMaster>>(0).Count);
            // The second list holds the ISINs served by the first RTA, R1, which serves both
            // ISINs. Each carries R1's city and the ISIN's company name and face value.
            var served = rta.GetSourceOfType<List<modRTAMaster>>(1);
            Assert.Equal(new[] { "INE000000001", "INE000000002" }, served.ConvertAll(r => r.CISINCODE));
            Assert.Equal(new[] { "Mumbai", "Acme" }, new[] { served[0].CCITY, served[0].CISINNAME });
            Assert.Equal(2.5, served[0].NFACEVALUE);
        }

        [Fact]
        public void RegistrarDataIsSearchedByRtaIsinOrDrnWithinDates()
        {
            TestDb.Exec("INSERT INTO RTAMaster (CRTACODE, CRTANAME) VALUES ('R1', 'Link Intime')");
            TestDb.Exec(@"INSERT INTO RTAUDSData (CDRNCODE, CRTACODE, CISINCODE, DENTRYDATE) VALUES ('D1', 'R1', 'INE000000001', '2025-04-01'),
                ('D2', 'R1', 'INE000000001', '2025-05-01'), ('D3', 'R1', 'INE000000002', '2025-06-01')");
            var uds = new bllRTAMasterUDS(TestDb.User());
            // The first element of the returned container is the result list. The type argument
            // chooses which field the code is matched against.
            Func<string, string, DateTime?, DateTime?, List<modRTAMasterUDS>> search = (code, type, from, to) =>
                (List<modRTAMasterUDS>)((ListContainer)uds.getRTAMaster(code, type, from, to).Data)[0];

            // The lowercase "r" still finds the RTA whose code is R1; the name "Link Intime"
            // contains no r.
            Assert.Equal("Link Intime", Assert.Single(search("r", "RTA", null, null)).CRTANAME);
            // Three rows hold two distinct ISINs, and the ISIN search returns each ISIN once.
            Assert.Equal(new[] { "INE000000001", "INE000000002" }, search("", "ISIN", null, null).ConvertAll(r => r.CISINCODE));
            // The from-date is inclusive: D2, dated 2025-05-01, is returned along with D3.
            Assert.Equal(new[] { "D2", "D3" }, search("D", "DRN", new DateTime(2025, 5, 1), null).ConvertAll(r => r.CDRNCODE));
            // A to-date of 2025-04-30 keeps only D1, dated 2025-04-01.
            Assert.Equal("D1", Assert.Single(search("", "DRN", null, new DateTime(2025, 4, 30))).CDRNCODE);
            Assert.Equal("DRN Master Details Does Not Exist.", TestDb.Refused(() => uds.getRTAMaster("X", "DRN", null, null)));
        }

        [Fact]
        public void SettlementsShowTheFirstOneWithItsPayInAndMarketType()
        {
            TestDb.Exec("INSERT INTO MarketTypeMaster VALUES ('IN001', '01', 'Rolling')");
            // The rows are inserted without a column list, so the values follow SettlementMaster's
            // column order.
            TestDb.Exec(@"INSERT INTO SettlementMaster VALUES ('IN001', '01', '2025001', '2025-04-01', '2025-04-01', '2025-04-02', '10:30', '2025-04-02', '2025-04-03'),
                ('IN001', '01', '2025002', '2025-04-02', '2025-04-02', '2025-04-03', '10:30', '2025-04-03', '2025-04-04')");

            // As with ISINs, filtering by the second settlement still gives the first one,
            // 2025001, as the detail record.
            var container = (ListContainer)new bllSettlementMaster(TestDb.User()).getAllSettlementDetail(new modSettlementMaster { CSETTLEMENTNO = "2025002" }).Data;

            var first = container.GetSourceOfType<modSettlementMaster>(0);
            // The market type description "Rolling" is looked up from MarketTypeMaster by CCID
            // IN001 and market code 01.
            Assert.Equal(new[] { "2025001", "10:30", "Rolling" }, new[] { first.CSETTLEMENTNO, first.CDEADLINETIME, first.CMARKETTYPEDESC });
            Assert.Equal(new DateTime(2025, 4, 2), first.DPAYINDATE);
            // The second settlement appears only in the list, as its second element.
            Assert.Equal(new DateTime(2025, 4, 3), container.GetSourceOfType<List<modSettlementMaster>>(0)[1].DDEADLINEDATE);
        }
    }
}
