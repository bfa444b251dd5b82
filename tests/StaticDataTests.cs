/*
 * Exercises the static-data lookups of bllStaticData against a live database. Each test starts
 * from empty master and instruction tables, inserts the rows it needs with direct SQL through
 * TestDb, then checks the lists, single records or fault messages that come back. A result arrives
 * either as a ListContainer in a response's Data or packed in a modZipClass that TestDb.Unpack
 * deserializes. A refused call is checked by the FaultException message that TestDb.Refused
 * returns. The tests share one database, so they depend on xunit running them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Model;
using Model.Files;
using Model.Helper;
using Model.Masters;
using Model.Settings;
using Model.Transactions;
using Npgsql;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class StaticDataTests
    {
        /// <summary>
        /// Account id of Zeta, the firm-1 client in branch HO that AddBranchAndClient inserts; the
        /// client, email and slip lookups are keyed on it.
        /// </summary>
        private const string Boid = "1000000000000001";

        /// <summary>
        /// xunit builds a new instance for each test, so this reset runs before every test; CASCADE
        /// also empties any table that references the listed ones.
        /// </summary>
        public StaticDataTests()
        {
            TestDb.Exec(@"TRUNCATE ClientMaster, BranchMaster, RegionMaster, ZoneMaster, FamilyMaster, AccountMaster, CourierMaster,
                HolidayMaster, RemissierMaster, RemissierScheme, POAMaster, POASignatory, DocumentMaster, DispatchMaster, StateMaster, BankMaster,
                AadhaarNonUpdationReasonMaster, FeesCodeMaster, LockInMaster, RejectionMaster, ReasonMaster, ISINMaster, BPMaster,
                ClientInstruction, PledgeInstruction, DataLockDates, UserSettings CASCADE");
            // Sets the static branch flag shared by every test, so each test starts with it at "N"
            // whatever an earlier test left there.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Each call builds a new bllStaticData for the firm-1 user of year 2026-2027 that
        /// TestDb.User prepares.
        /// </summary>
        private static bllStaticData Static()
        {
            return new bllStaticData(TestDb.User());
        }

        private static void AddBranchAndClient()
        {
            // Branches go in before the families and clients that name them.
            TestDb.Exec("INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('PN', 'Pune')");
            // Families are inserted F2 before F1, so a test that sees F1 first shows that the
            // lookup sorts by code rather than by insert order.
            TestDb.Exec("INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F2', 'Rao', 'PN'), ('F1', 'Shah', 'HO')");
            // Zeta has status 03, an LD code and an email padded with spaces. Asha has status 12
            // and no email. The third client belongs to firm 2, so firm-1 lookups must leave it
            // out; @p0 binds to Boid.
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CCLIENTSTATUS, CLDCLIENTCODE, CEMAILADDRESS)
                VALUES (1, @p0, 'Zeta', 'HO', 'F1', '03', 'LD01', ' zeta@mail.com '), (1, '1000000000000002', 'Asha', 'PN', 'F2', '12', NULL, NULL),
                       (2, '1000000000000003', 'Other firm', 'HO', 'F1', '01', NULL, NULL)", Boid);
        }

        /// <summary>
        /// A cash, a bank and a rent account saved through the accounts screen under the shipped groups.
        /// </summary>
        private static void SaveAccounts()
        {
            // The fourth argument is the account group. Later tests expect HDFC as the only bank
            // account and CASH as the only cash account, with RENT in neither list.
            var accounts = new bllGeneralAccounts(TestDb.User());
            accounts.ConfigurationGeneralAccounts("A", "CASH", "Cash in hand", "CASH", "", "");
            accounts.ConfigurationGeneralAccounts("A", "HDFC", "HDFC Current", "BANK", "", "");
            accounts.ConfigurationGeneralAccounts("A", "RENT", "Rent", "EXP", "", "");
        }

        [Fact]
        public void APackageFillsTheFixedSlotsOfItsFlagsOnly()
        {
            AddBranchAndClient();
            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME, CPOAIDTYPE, CDPSTATUS) VALUES ('2000000000000001', 'Broker POA', 'C', '05')");
            TestDb.Exec("INSERT INTO DocumentMaster VALUES (1, 'PAN Card')");
            TestDb.Exec("INSERT INTO DispatchMaster VALUES (0, 'None'), (1, 'Courier')");
            TestDb.Exec("INSERT INTO AadhaarNonUpdationReasonMaster VALUES ('BO', '1', 'Not available'), ('POA', '1', 'Other')");
            TestDb.Exec("INSERT INTO StateMaster (NSTATECODE, CSTATENAME, NCGSTPERCENT, NIGSTPERCENT, CSETASDEFAULT) VALUES (27, 'Maharashtra', 9, 18, 'Y')");
            TestDb.Exec("INSERT INTO RemissierMaster (CREMISSIERCODE, CREMISSIERNAME) VALUES ('R1', 'Mehta')");
            TestDb.Exec("INSERT INTO RemissierScheme VALUES ('S1', 'Half share')");
            TestDb.Exec("INSERT INTO BankMaster (CBANKID, CBANKIFSC, CBANKNAME, NSTATUS) VALUES ('B1', 'HDFC0000001', 'HDFC Bank', 1)");
            var package = new Package { Client = true, Branch = true, Family = true, ClientStatus = true, Remissier = true, POA = true, Document = true,
                Dispatch = true, StateMaster = true, BankMaster = true, AadhaarNonUpdationReasonMaster = true };

            var container = (ListContainer)Static().getRecords(package).Data;

            // The container always has 24 fixed slots, one per flag, in the same positions. Slots
            // whose flags are not set, such as 4 and 16, stay null.
            Assert.Equal(24, container.Count);
            var clients = (List<modCustomerBOID>)container[0];
            Assert.Equal(new[] { "Asha", "Zeta" }, clients.ConvertAll(c => c.CCLIENTNAME));
            // Clients come back sorted by name, so Asha is first. Status 03 is shown as its
            // description, while 12 gives null.
            Assert.Equal(new string[] { null, "Suspended for Debit" }, clients.ConvertAll(c => c.CCLIENTSTATUS));
            Assert.Equal("LD01", clients[1].CLDCLIENTCODE);
            Assert.Equal(new[] { "HO", "PN" }, ((List<modBranchCode>)container[1]).ConvertAll(b => b.CBRANCHCODE));
            Assert.Equal("PN", ((List<modFamilyCode>)container[2])[1].CBRANCHCODE);
            // The client status list always has 11 entries, even though no status rows were
            // inserted.
            Assert.Equal(11, ((List<modClientStatusMaster>)container[3]).Count);
            Assert.Null(container[4]);
            Assert.Equal("Mehta", Assert.Single((List<modRemissierCode>)container[8]).CREMISSIERNAME);
            Assert.Equal("Half share", Assert.Single((List<modRemissierScheme>)container[9]).CREMIFEESDESCRIPTION);
            var poa = Assert.Single((List<modPOA>)container[15]);
            // ID type C is shown as Corporate and DP status 05 as Closed.
            Assert.Equal(new[] { "Corporate", "Closed" }, new[] { poa.CPOAIDTYPEDESC, poa.CPOASTATUS });
            Assert.Null(container[16]);
            // An "All" entry is added after the stored documents.
            Assert.Equal(new[] { "PAN Card", "All" }, ((List<modDocument>)container[17]).ConvertAll(d => d.CDOCUMENTDESC));
            // Dispatch code 0 is shown as two spaces rather than its stored text "None", and "All"
            // is added at the end.
            Assert.Equal(new[] { "  ", "Courier", "All" }, ((List<modDispatch>)container[18]).ConvertAll(d => d.CDESPATCHDESC));
            var state = Assert.Single((List<modStateMaster>)container[21]);
            // CSETASDEFAULT 'Y' becomes true, and the IGST percent comes through as stored.
            Assert.True(state.Csetasdefault && state.NIGSTPERCENT == 18);
            Assert.Equal("HDFC0000001", Assert.Single((List<modImportBankMaster>)container[22]).BankIFSC);
            // Only the BO reason appears; the POA row is left out.
            Assert.Equal("BO", Assert.Single((List<modAadhaarNonUpdationReasonMaster>)container[23]).CAADHAARTYPE);
        }

        [Fact]
        public void TheOptionalListsFollowInFlagOrder()
        {
            SaveAccounts();
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000000001', 'Acme Ltd')");

            // Optional lists are appended after the 24 fixed slots in flag order. With CashBank
            // and ISIN set, the bank accounts take slot 24 and the ISINs take 25.
            var both = (ListContainer)Static().getRecords(new Package { CashBank = true, CashBankType = CashBank.Bank, ISIN = true }).Data;
            // With ISIN alone, the ISIN list moves up to slot 24 and the container has 25 slots.
            var isinOnly = (ListContainer)Static().getRecords(new Package { ISIN = true }).Data;

            // CashBankType Bank narrows the accounts to HDFC.
            Assert.Equal("HDFC", Assert.Single((List<modGeneralAccounts>)both[24]).CACCOUNTCODE);
            Assert.Equal("Acme Ltd", Assert.Single((List<modISINDetail>)both[25]).Ccompanyname);
            Assert.Equal(25, isinOnly.Count);
            Assert.IsType<List<modISINDetail>>(isinOnly[24]);
        }

        [Fact]
        public void ReportFilterListsComeFromTheReportsMasterAndAnEmptyOneIsRefused()
        {
            AddBranchAndClient();
            var lists = Static();

            // The GroupMaster report lists branches by name, and FamilyMaker lists families with
            // F1 first.
            Assert.Equal(new[] { "Head Office", "Pune" }, lists.getUDSData(ReportName.GroupMaster).ConvertAll(c => c.CNAME));
            Assert.Equal("F1", lists.getUDSData(ReportName.FamilyMaker)[0].CCODE);
            // With OnlyClient set, the result is a modZipClass whose Data is another container.
            // Its slot 16 holds the firm-1 clients, so the firm-2 client is not counted.
            var clients = (ListContainer)lists.getUDSClients(new Package { OnlyClient = true }, ReportName.ClientMaster).Data;
            var package = (ListContainer)((modZipClass)clients[0]).Data;
            Assert.Equal(2, ((List<modCustomerBOID>)package[16]).Count);
            // An empty Package gives an empty container for the Holding report rather than a
            // fault.
            Assert.Empty((ListContainer)lists.getUDSClients(new Package(), ReportName.Holding).Data);
            // With no rows for FeesSchedule, the call is refused with a message ending in a full
            // stop.
            Assert.Equal("Record Not Found.", TestDb.Refused(() => lists.getUDSData(ReportName.FeesSchedule)));
        }

        [Fact]
        public void PickListsListTheirCodes()
        {
            AddBranchAndClient();
            TestDb.Exec("INSERT INTO ZoneMaster (CZOCODE, CZONAME) VALUES ('W', 'West')");
            TestDb.Exec("INSERT INTO RegionMaster (CROCODE, CRONAME, CZOCODE) VALUES ('RW', 'Mumbai', 'W')");
            SaveAccounts();
            TestDb.Exec("INSERT INTO LockInMaster VALUES (1, 'IPO lock-in'), (2, 'Preferential')");
            TestDb.Exec("INSERT INTO RejectionMaster VALUES ('R2', 'Signature differs'), ('R1', 'Slip torn')");
            // Code 0 has a NULL description, which the dispatch pick list is expected to show as a
            // single space.
            TestDb.Exec("INSERT INTO DispatchMaster VALUES (0, NULL), (1, 'Courier')");
            var lists = Static();

            // Branches are sorted by code, so PN is second.
            Assert.Equal("Pune", lists.GetBranchMasterCode()[1].CBRANCHNAME);
            Assert.Equal("Mumbai", Assert.Single(lists.GetRegion()).CRONAME);
            Assert.Equal("West", Assert.Single(lists.GetZonalMasterCode()).CZONAME);
            // Families are filtered by branch code, so only Rao of PN is returned.
            Assert.Equal("Rao", Assert.Single(lists.GetFamilyMasterCode("PN")).CFAMILYNAME);
            // This test inserts no account groups, so the DEB group must already be present in the
            // database.
            Assert.Equal("Sundry Debtors", lists.GetGroupCode().Find(g => g.CACCOUNTGROUPCODE == "DEB").CACCOUNTGROUPTYPE);
            Assert.Equal("HDFC", Assert.Single(lists.GetBankCode()).CBANKCODE);
            Assert.Equal("CASH", Assert.Single(lists.getCashBankCode(CashBank.Cash)).CACCOUNTCODE);
            Assert.Equal(2, ((List<modBranchCode>)lists.GetBranches().Data).Count);
            Assert.Equal("HO", ((List<modFamilyCode>)lists.GetFamily().Data)[0].CBRANCHCODE);
            // Called without a code, getLockInCode returns all lock-in codes in ascending order.
            // With code 2, it returns just that entry.
            Assert.Equal(new[] { 1, 2 }, lists.getLockInCode().ConvertAll(l => l.NLOCKINCODE));
            Assert.Equal("Preferential", Assert.Single(lists.getLockInCode(2)).CLOCKINDESCRIPTION);
            // An empty code lists all rejections sorted by code, although R2 was inserted first.
            Assert.Equal(new[] { "R1", "R2" }, TestDb.Unpack<List<modRejectionDetail>>(lists.getRejctionCode("")).ConvertAll(r => r.CREJECTIONCODE));
            Assert.Equal(new[] { " ", "Courier" }, TestDb.Unpack<List<FillAllComboBox>>(lists.getDispatchMode()).ConvertAll(d => d.DISPLAYMEMBER));
        }

        [Fact]
        public void EmptyPickListsGiveNullOrTheirMessage()
        {
            // LockInMaster has one row, so the refusal of code 9 below comes from the unknown
            // code, not from an empty table.
            TestDb.Exec("INSERT INTO LockInMaster VALUES (1, 'IPO lock-in')");
            var lists = Static();

            // With empty tables, these two lookups return null instead of faulting.
            Assert.Null(lists.GetBranchMasterCode());
            Assert.Null(lists.GetBankCode());
            // The other lookups refuse with their own messages, which differ in wording and
            // punctuation.
            Assert.Equal("Record Not Found", TestDb.Refused(() => lists.GetBranches()));
            Assert.Equal("Cash Bank Code Not Found", TestDb.Refused(() => lists.getCashBankCode(CashBank.Bank)));
            Assert.Equal("Invalid Lock In Code...", TestDb.Refused(() => lists.getLockInCode(9)));
            Assert.Equal("Rejection Code Not Found", TestDb.Refused(() => lists.getRejctionCode("R9")));
            Assert.Equal("Dispatch Mode not Found", TestDb.Refused(() => lists.getDispatchMode()));
        }

        [Fact]
        public void OneCodeIsLookedUpWithinItsScope()
        {
            AddBranchAndClient();
            TestDb.Exec("INSERT INTO CourierMaster (CCOURIERCODE, CCOURIERNAME) VALUES ('BD', 'Blue Dart')");
            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME, CPOAIDTYPE) VALUES ('2000000000000001', 'Broker POA', 'I')");
            TestDb.Exec("INSERT INTO POASignatory (CPOAID, CSIGNATORYID) VALUES ('2000000000000001', 'SIG1')");
            var lookup = Static();

            // Zeta is found when branch and family match her rows. Here the status comes back as
            // the raw code 03, unlike the description the package shows.
            var client = TestDb.Unpack<modCustomerBOID>(lookup.getClient(Boid, "HO", "F1", "F1"));
            Assert.Equal(new[] { "Zeta", "03", "LD01" }, new[] { client.CCLIENTNAME, client.CCLIENTSTATUS, client.CLDCLIENTCODE });
            // Zeta belongs to HO, so asking within branch PN refuses her.
            Assert.Equal("Invalid Client Code.", TestDb.Refused(() => lookup.getClient(Boid, "PN", "", "")));
            // This client is in firm 2 and the user is in firm 1, so it is refused even with no
            // branch or family given.
            Assert.Equal("Invalid Client Code.", TestDb.Refused(() => lookup.getClient("1000000000000003", "", "", "")));
            // With the fifth argument true, a POA signatory id is also accepted and returns the
            // POA's name as the client name.
            Assert.Equal("Broker POA", TestDb.Unpack<modCustomerBOID>(lookup.getClient("SIG1", "", "", "", true)).CCLIENTNAME);
            Assert.Equal("Invalid Client / POA Code.", TestDb.Refused(() => lookup.getClient("SIG9", "", "", "", true)));

            // The CODE key selects the branch and the extra X key does not stop the match. The
            // code and name come back in CCLIENTBOID and CCLIENTNAME.
            var branch = TestDb.Unpack<modCustomerBOID>(lookup.getSingleRecord(ReportName.BranchMaker, new Dictionary<string, object> { { "CODE", "PN" }, { "X", 1 } }));
            Assert.Equal(new[] { "PN", "Pune" }, new[] { branch.CCLIENTBOID, branch.CCLIENTNAME });
            Assert.Equal("Zeta", TestDb.Unpack<modCustomerBOID>(lookup.getSingleRecord(ReportName.ClientMaster, new Dictionary<string, object> { { "BOID", Boid } })).CCLIENTNAME);
            // The message contains two spaces before "Code."
            Assert.Equal("Invalid  Code.", TestDb.Refused(() => lookup.getSingleRecord(ReportName.FamilyMaker, new Dictionary<string, object> { { "CODE", "F9" } })));

            Assert.Equal("Individual", TestDb.Unpack<modPOA>(lookup.getSinglePOA("2000000000000001")).CPOAIDTYPEDESC);
            Assert.Equal("Blue Dart", Assert.Single(TestDb.Unpack<List<modCourierMaster>>(lookup.getCourierMasterCode("BD"))).CCOURIERNAME);
            Assert.Equal("Invalid Courier Code !!!", TestDb.Refused(() => lookup.getCourierMasterCode("XX")));
            // The stored email is returned trimmed, and a NULL email gives an empty string.
            Assert.Equal("zeta@mail.com", lookup.getEmailID(Boid));
            Assert.Equal(string.Empty, lookup.getEmailID("1000000000000002"));
        }

        [Fact]
        public void AnIsinMustBeActiveUnlessForAPoaAndBusinessPartnersAreFoundByName()
        {
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME, CSECURITYSTATUS) VALUES ('INE000000001', 'Acme Ltd', '01'), ('INE000000002', 'Beta Ltd', '03')");
            TestDb.Exec(@"INSERT INTO BPMaster (CBPID, CBPNAME, CBPROLE, CASSOCIATEDCCID) VALUES ('IN500001', 'Zen Broking', 'CM', 'IN001002'),
                ('IN300002', 'Alpha DP', 'DP', NULL)");
            var lookup = Static();

            // ISIN lookup ignores case. Status 01 passes.
            Assert.Equal("Acme Ltd", Assert.Single(TestDb.Unpack<List<modISINDetail>>(lookup.getParticularIsinId("ine000000001"))).Ccompanyname);
            // Status 03 is refused unless the second argument is true.
            Assert.Equal("ISIN is Suspended for Debit", TestDb.Refused(() => lookup.getParticularIsinId("INE000000002")));
            Assert.Equal("03", TestDb.Unpack<List<modISINDetail>>(lookup.getParticularIsinId("INE000000002", true))[0].CSECURITYSTATUS);
            Assert.Equal("Record Not Found", TestDb.Refused(() => lookup.getParticularIsinId("INE000000009")));
            Assert.Equal(2, TestDb.Unpack<List<modISINDetail>>(lookup.getAllIsinId()).Count);

            // Business partners are sorted by name. With the second argument true, only the
            // partner with an associated id remains.
            Assert.Equal(new[] { "Alpha DP", "Zen Broking" }, TestDb.Unpack<List<modBPIDDetail>>(lookup.getAllBPID(null, false)).ConvertAll(b => b.Cbpname));
            Assert.Equal("IN001002", Assert.Single(TestDb.Unpack<List<modBPIDDetail>>(lookup.getAllBPID(null, true))).Cassociatedccid);
            Assert.Equal("IN500001", Assert.Single(TestDb.Unpack<List<modBPIDDetail>>(lookup.getParticularBPID("zen broking", true))).Cbpid);
            // A name lookup with the flag true finds nothing for the partner that has no
            // associated id.
            Assert.Empty(TestDb.Unpack<List<modBPIDDetail>>(lookup.getParticularBPID("Alpha DP", true)));
        }

        [Fact]
        public void ASavedSlipShowsTheLinesOfItsKind()
        {
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000000001', 'Acme Ltd'), ('INE000000002', 'Beta Ltd')");
            // Slip 501 has two Zeta lines with tag L and type 904, one of them with reference
            // POA1. It also has a Zeta line tagged N with type 925, and an LN line for the other
            // client.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSUBTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY, CREFRENCE)
                VALUES (1, 1, 1, 501, 'L', 904, @p0, 'INE000000001', 100, NULL), (1, 1, 2, 501, 'L', 904, @p0, 'INE000000002', 2.5, 'POA1'),
                       (1, 2, 1, 501, 'N', 925, @p0, 'INE000000002', 7, NULL), (1, 3, 1, 501, 'LN', 904, '1000000000000002', 'INE000000001', 9, NULL)", Boid);
            TestDb.Exec("INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CINSTRUCTIONREFERENCENO, CISINCODE, NQUANTITY) VALUES (1, 9, 501, 'PO77', 'INE000000001', 40)");
            var slips = Static();

            var lines = TestDb.Unpack<List<modAfterSaveInst>>(slips.getClientInst(501, Boid));
            // getClientInst returns the L/904 lines for this client and slip, with company names
            // taken from ISINMaster, and keeps the fractional quantity 2.5.
            Assert.Equal(new[] { "Acme Ltd", "Beta Ltd" }, lines.ConvertAll(l => l.Cisinname));
            Assert.Equal(2.5, lines[1].Nquantity);
            Assert.True(lines[0].NSLIPNO == 501 && lines[0].CBOID == Boid);
            // Only the line that has a reference is returned.
            Assert.Equal("POA1", Assert.Single(TestDb.Unpack<List<modAfterSaveInst>>(slips.getClientInstRef(501, Boid))).Crefrence);
            // The interdepository lookup picks up the N/925 line.
            Assert.Equal(7, Assert.Single(TestDb.Unpack<List<modAfterSaveInst>>(slips.getInterdepoInst(501, Boid))).Nquantity);
            // The combined lookup finds the LN line only for its own client.
            Assert.Empty(TestDb.Unpack<List<modAfterSaveInst>>(slips.getClientCombinedInst(501, Boid)));
            Assert.Single(TestDb.Unpack<List<modAfterSaveInst>>(slips.getClientCombinedInst(501, "1000000000000002")));
            // The pledge reference comes from CINSTRUCTIONREFERENCENO in PledgeInstruction.
            Assert.Equal("PO77", Assert.Single(TestDb.Unpack<List<modAfterSaveInst>>(slips.getPledgeRefrence(501, Boid))).Crefrence);
            Assert.Empty(TestDb.Unpack<List<modAfterSaveInst>>(slips.getPayInInst(501, Boid)));

            // With no settings row the answer is "N". The row added next has an upper-case user id
            // while the login is "tester", and it is still picked up.
            Assert.Equal("N", slips.showInstructionDetail());
            TestDb.Exec("INSERT INTO UserSettings (NFIRMNUMBER, CUSERID, CSHOWINSTDET) VALUES (1, 'TESTER', 'Y')");
            Assert.Equal("Y", slips.showInstructionDetail());
        }

        [Fact]
        public void TheExecutionDateLockComesAfterTheYearsHolidays()
        {
            // With no holidays the lock lookup is refused.
            Assert.Equal("No records found.", TestDb.Refused(() => Static().getExecutionDateLock()));
            // The 2025-2026 holiday is outside the user's financial year, so only Independence Day
            // is expected in the list.
            TestDb.Exec(@"INSERT INTO HolidayMaster (CFINANCIALYEAR, DHOLIDAYDATE, CHOLIDAYDESCRIPTION, COPERATOR)
                VALUES ('2026-2027', '2026-08-15', 'Independence Day', 'tester'), ('2025-2026', '2026-01-26', 'Republic Day', 'tester')");

            // Before any lock date exists, slot 1 is DateTime.MinValue.
            var open = TestDb.Unpack<ListContainer>(Static().getExecutionDateLock());
            // The firm-2 date is ignored, so the firm-1 date 2026-06-30 is expected.
            TestDb.Exec("INSERT INTO DataLockDates (NFIRMNUMBER, DINSTDATE) VALUES (1, '2026-06-30'), (2, '2026-12-31')");
            var locked = TestDb.Unpack<ListContainer>(Static().getExecutionDateLock());

            Assert.Equal("Independence Day", Assert.Single((List<modHolidayMaster>)open[0]).CHOLIDAYDESCRIPTION);
            Assert.Equal(DateTime.MinValue, open[1]);
            Assert.Equal(new DateTime(2026, 6, 30), locked[1]);
        }

        [Fact]
        public void TransferReasonsFollowTheInstructionsFileType()
        {
            // Each row holds reason type, file type, code and description; two reasons use 925 and
            // one uses 904.
            TestDb.Exec("INSERT INTO ReasonMaster VALUES ('T', 904, 1, 'Gift'), ('T', 925, 2, 'Off-market sale'), ('T', 925, 1, 'Transfer to own account')");
            var reasons = Static();

            // InterDepository picks the 925 reasons, sorted by code.
            var interDepository = TestDb.Unpack<List<modTransferReason>>(reasons.getTranferReason(InstructionType.InterDepository));
            Assert.Equal(new[] { 1, 2 }, interDepository.ConvertAll(r => r.NREASONCODE));
            // OffMarketDelivery picks the single 904 reason.
            Assert.Equal("Gift", Assert.Single(TestDb.Unpack<List<modTransferReason>>(reasons.getTranferReason(InstructionType.OffMarketDelivery))).CREASONDESCRIPTION);
            // A type with no reasons unpacks to null, not an empty list.
            Assert.Null(TestDb.Unpack<List<modTransferReason>>(reasons.getTranferReason(InstructionType.Freeze)));
        }

        [Fact]
        public void TheLdFirmListIsReadFromTheLdDatabase()
        {
            var user = TestDb.User();
            // The LD database has its own connection string from configuration, and the test user
            // carries it.
            user.CLDCONNECTIONSTRING = ConfigurationManager.AppSettings["LDConnectionString"];
            using (var connection = new NpgsqlConnection(user.CLDCONNECTIONSTRING))
            {
                connection.Open();
                // Emptying FirmMaster first checks the refusal for an LD database with no firms.
                new NpgsqlCommand("TRUNCATE FirmMaster", connection).ExecuteNonQuery();
                Assert.Equal("LD Firm Details Does Not Exist.", TestDb.Refused(() => new bllStaticData(user).getLDFirmList(user.CLDCONNECTIONSTRING)));
                new NpgsqlCommand("INSERT INTO FirmMaster VALUES ('1'), ('2')", connection).ExecuteNonQuery();
            }

            var firms = TestDb.Unpack<List<modLdFirmNumber>>(new bllStaticData(user).getLDFirmList(user.CLDCONNECTIONSTRING));

            // Firm numbers come back as strings in table order.
            Assert.Equal(new[] { "1", "2" }, firms.ConvertAll(f => f.cLdFirmNumber));
        }
    }
}
