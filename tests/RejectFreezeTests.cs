/*
 * Exercises the freeze and unfreeze entry and verification, internal slip rejection, instruction
 * scanning, instruction status listing, and the reject and unverify flows of the business layer
 * against a PostgreSQL database reached through Npgsql. The constructor empties the affected
 * tables and reseeds one client, one ISIN, one freeze reason, one freeze level, one rejection code
 * and an issued slip book of tag L covering slips 1001 to 1010, so each test starts from the same
 * rows. SaveLine writes instruction rows directly, Status reads back the status, checker and first
 * rejection code of one row, and Freeze builds the request the freeze tests save. Service errors
 * are asserted as FaultException, and successes by their leading code or message text.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.Transactions;
using Model;
using Model.Helper;
using Model.Masters;
using Model.Settings;
using Model.Transactions;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class RejectFreezeTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test. CASCADE
        /// also clears rows in tables that reference the truncated ones. The reference tables are
        /// not truncated, so their rows use ON CONFLICT to survive reruns. The ISIN upsert also
        /// resets the short and company names that the assertions compare against. The freeze
        /// reason is deleted and reinserted so that exactly one reason of type F exists.
        /// </summary>
        public RejectFreezeTests()
        {
            TestDb.Exec(@"TRUNCATE FreezeUnfreeze, InternalRejection, InstructionScan, ClientInstruction, SlipBookIssue, StopSlip, ClientMaster, Holding CASCADE;
                DELETE FROM ReasonMaster WHERE CREASONTYPE = 'F';
                INSERT INTO ReasonMaster (CREASONTYPE, NFILETYPE, NREASONCODE, CREASONDESCRIPTION) VALUES ('F', 0, 1, 'Court order');
                INSERT INTO FreezeLevelMaster (NFREEZEUNFREEZELEVEL, CLEVELDESCRIPTION) VALUES (1, 'Account') ON CONFLICT DO NOTHING;
                INSERT INTO ISINMaster (CISINCODE, CISINSHORTNAME, CCOMPANYNAME) VALUES ('INE000A01011', 'ACME', 'Acme Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CISINSHORTNAME = 'ACME', CCOMPANYNAME = 'Acme Ltd';
                INSERT INTO RejectionMaster (CREJECTIONCODE, CREJECTIONREASON) VALUES ('R01', 'Signature mismatch') ON CONFLICT DO NOTHING;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, '1200000000000001', 'Asha Rao');
                INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES)
                    VALUES (1, '1200000000000001', 'L', 1, 1001, 1010, 10)");
            // This is shared static state. It is set for each test so that the value does not
            // depend on what another test class left behind.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Inserts one instruction line for the seeded client and ISIN with quantity 25, using the
        /// same day for issue and execution, inside the date ranges the scan and status tests
        /// query. The file type is passed as a short. A null checker is passed as DBNull.Value, the
        /// ADO.NET value for SQL NULL.
        /// </summary>
        private static void SaveLine(long slip, string tag, int fileType, long ntransaction, string maker = "tester", string status = "A", string checker = null)
        {
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY,
                DEXECUTIONDATE, DDATEOFISSUE, CMAKER, CSTATUS, CCHECKER) VALUES (1, @p0, @p1, @p2, @p3, '1200000000000001', 'INE000A01011', 25, @p4, @p4, @p5, @p6, @p7)",
                ntransaction, slip, tag, (short)fileType, new DateTime(2026, 5, 4), maker, status, (object)checker ?? DBNull.Value);
        }

        /// <summary>
        /// Joins status, checker and first rejection code with slashes, and COALESCE turns NULLs
        /// into empty strings. A pending line with no checker gives A//, and a line rejected by
        /// checker with R01 gives R/checker/R01. The method opens its own connection from the
        /// ConnectionString app setting.
        /// </summary>
        private static string Status(long ntransaction)
        {
            using (var connection = new Npgsql.NpgsqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]))
            {
                connection.Open();
                return (string)new Npgsql.NpgsqlCommand("SELECT CSTATUS || '/' || COALESCE(CCHECKER, '') || '/' || COALESCE(CREJECTIONCODE1, '') FROM ClientInstruction WHERE NTRANSACTION = " + ntransaction, connection).ExecuteScalar();
            }
        }

        /// <summary>
        /// Builds a freeze of 40 units of the seeded ISIN. Its reason code 1 and level 1 match the
        /// rows the constructor seeds, so the saved freeze can be shown with its reason
        /// description.
        /// </summary>
        private static modFreezeUnFreeze Freeze()
        {
            return new modFreezeUnFreeze { CCLIENTBOID = "1200000000000001", CISINCODE = "INE000A01011", NQUANTITY = 40, NREASONCODE = 1, NFREEZEUNFREEZELEVEL = 1, CFREEZEREMARK = "order" };
        }

        [Fact]
        public void FreezeIsListedWithItsLookupsAndUnfrozenOnce()
        {
            var entry = new bllFreezeUnFreezeInst(TestDb.User());
            // One call returns both combo sources in a ListContainer keyed by name. Each source
            // holds the single row the constructor seeded.
            var lookups = TestDb.Unpack<ListContainer>(entry.getFreezeUnFreeze());
            Assert.Equal("Account", Assert.Single(lookups.GetSourceOfKey<List<FillAllComboBox>>("FreezeLevel")).DISPLAYMEMBER);
            Assert.Equal(1, Assert.Single(lookups.GetSourceOfKey<List<modLookupDetailsParam>>("FreezeReason")).NREASONCODE);

            Assert.StartsWith("99", entry.SaveFreezeDetails(Freeze()));
            // With true the query returns the single freeze just saved, with the client name and
            // reason description joined in. With false, after the unfreeze below, it returns one
            // row with the same instruction id.
            var saved = Assert.Single(TestDb.Unpack<List<modFreezeUnFreeze>>(entry.getFreezeUnFreezeDetailsforEdit("1200000000000001", true)));
            Assert.Equal(new object[] { "Freeze", "Asha Rao", "Court order", 40.0 }, new object[] { saved.CFREEZEDESC, saved.CCLIENTNAME, saved.CREASONDESCRIPTION, saved.NQUANTITY });

            // Loads the saved freeze as an unfreeze request. Changing its description to Unfreeze
            // and saving it again records the unfreeze against the same instruction id.
            var toUnfreeze = TestDb.Unpack<modFreezeUnFreeze>(entry.getUnFreezeDetails(saved.CBPINSTID));
            Assert.Equal("Acme Ltd", toUnfreeze.CCOMPANYNAME);
            toUnfreeze.CFREEZEDESC = "Unfreeze";
            Assert.StartsWith("99", entry.SaveFreezeDetails(toUnfreeze));
            Assert.Equal(saved.CBPINSTID, Assert.Single(TestDb.Unpack<List<modFreezeUnFreeze>>(entry.getFreezeUnFreezeDetailsforEdit("1200000000000001", false))).CBPINSTID);
            // A second load for the same id faults with an already-exist message, so each freeze
            // can be unfrozen once. An unknown id faults too.
            Assert.Contains("already exist", Assert.Throws<FaultException>(() => entry.getUnFreezeDetails(saved.CBPINSTID)).Message);
            Assert.Throws<FaultException>(() => entry.getUnFreezeDetails("999"));
        }

        [Fact]
        public void FreezeIsVerifiedByAnotherUserAndUnverified()
        {
            // The freeze is saved by user maker, so the verify rules below can tell the maker from
            // another user.
            Assert.StartsWith("99", new bllFreezeUnFreezeInst(TestDb.User("maker")).SaveFreezeDetails(Freeze()));
            var toVerify = new modFreezeUnfreezeParam { ISVERIFY = true };

            var own = new bllFreezeUnfreezeVerify(TestDb.User("maker"));
            // With ISVERIFY true the list holds pending freezes. The maker sees its own freeze,
            // but saving the verification as that same user returns a result starting with 03
            // rather than 99.
            var pending = TestDb.Unpack<List<modFreezeUnFreeze>>(own.getFreezeUnfreezeVerifyDetails(toVerify));
            Assert.Equal("maker", Assert.Single(pending).CMAKER);
            Assert.StartsWith("03", own.SaveFreezeUnFreezeVerifyUnverifyDetails(pending, toVerify));

            // A different user verifies the freeze. Afterwards no pending freeze remains, so the
            // list call faults. Saving the same stale list again returns a result starting with
            // 02.
            var checker = new bllFreezeUnfreezeVerify(TestDb.User("checker"));
            Assert.StartsWith("99", checker.SaveFreezeUnFreezeVerifyUnverifyDetails(pending, toVerify));
            Assert.Throws<FaultException>(() => checker.getFreezeUnfreezeVerifyDetails(toVerify));
            Assert.StartsWith("02", checker.SaveFreezeUnFreezeVerifyUnverifyDetails(pending, toVerify));

            var toUnverify = new modFreezeUnfreezeParam { ISVERIFY = false };
            // With ISVERIFY false the list holds verified freezes, whose CMAKER now reads checker.
            // Unverifying puts the freeze back among the pending ones, as the final assertion
            // shows.
            var verified = TestDb.Unpack<List<modFreezeUnFreeze>>(checker.getFreezeUnfreezeVerifyDetails(toUnverify));
            Assert.Equal("checker", Assert.Single(verified).CMAKER);
            Assert.StartsWith("99", checker.SaveFreezeUnFreezeVerifyUnverifyDetails(verified, toUnverify));
            Assert.Single(TestDb.Unpack<List<modFreezeUnFreeze>>(checker.getFreezeUnfreezeVerifyDetails(toVerify)));
        }

        [Fact]
        public void SlipIsRejectedWithItsReasonAndFoundAgain()
        {
            var rejection = new bllInternalRejection(TestDb.User());
            // Slip 1003 of tag L lies inside the issued range 1001 to 1010 and is unused, so the
            // lookup returns the book's client and the serial number.
            var slip = TestDb.Unpack<modInternalRejection>(rejection.getRejctionSerialDetail(1003, "L"));
            Assert.Equal(new object[] { "1200000000000001", "Asha Rao", 1003L }, new object[] { slip.CCLIENTBOID, slip.CCLIENTNAME, slip.NSERIALNO });

            // The lookup fills only the client and the serial number. The ISIN, quantity,
            // instruction type, reason code and execution date are set here before saving.
            slip.CISINCODE = "INE000A01011";
            slip.NQUANTITY = 10;
            slip.NINSTRUCTIONTYPE = 904;
            slip.CREASONCODE = "R01";
            slip.DEXECUTIONDATE = new DateTime(2026, 5, 4);
            Assert.StartsWith("Internal rejection saved", rejection.SaveInternalRejection(slip));

            // The saved rejection is read back with the rejection reason, the ISIN short and
            // company names, and the operator. The search over the month finds it for tag L and
            // faults for tag S, which has no rejection.
            var found = Assert.Single(TestDb.Unpack<List<modInternalRejection>>(rejection.getRejectionDetail(1003, "L")));
            Assert.Equal(new object[] { "Signature mismatch", "ACME", "Acme Ltd", "tester" }, new object[] { found.CREASONDES, found.CCOMPANYNAME, found.COTHERCOMPANYNAME, found.COPERATOR });
            Assert.Single(TestDb.Unpack<List<modInternalRejection>>(rejection.getSearchDetails(new DateTime(2026, 5, 1), new DateTime(2026, 5, 31), "L")));
            Assert.Throws<FaultException>(() => rejection.getSearchDetails(new DateTime(2026, 5, 1), new DateTime(2026, 5, 31), "S"));

            // Saving with a rejection code that is not in the rejection master faults.
            slip.CREASONCODE = "NONE";
            Assert.Throws<FaultException>(() => rejection.SaveInternalRejection(slip));
        }

        [Fact]
        public void RejectionRefusesSlipsAlreadyUsedOrStopped()
        {
            var rejection = new bllInternalRejection(TestDb.User());
            // Slip 2001 lies outside the only issued range, 1001 to 1010, so the lookup reports it
            // as missing from the master.
            Assert.Contains("not found in Master", Assert.Throws<FaultException>(() => rejection.getRejctionSerialDetail(2001, "L")).Message);
            // Once an instruction uses slip 1002, the lookup refuses that slip as already
            // existing.
            SaveLine(1002, "L", 904, 1);
            Assert.Contains("Already Exist", Assert.Throws<FaultException>(() => rejection.getRejctionSerialDetail(1002, "L")).Message);

            // D, R and RP slips are checked against the rejections on file, with no slip master.
            Assert.Null(TestDb.Unpack<modInternalRejection>(rejection.getRejctionSerialDetail(5, "D")));
            // The first lookup of D slip 5 returns null rather than faulting. A rejection saved
            // with only serial, tag, client, reason and date then makes the next lookup fault.
            Assert.StartsWith("Internal rejection saved", rejection.SaveInternalRejection(new modInternalRejection
                { NSERIALNO = 5, CSLIPBOOKTAG = "D", CCLIENTBOID = "1200000000000001", CREASONCODE = "R01", DEXECUTIONDATE = new DateTime(2026, 5, 4) }));
            Assert.Contains("Already Exist", Assert.Throws<FaultException>(() => rejection.getRejctionSerialDetail(5, "D")).Message);

            // Slips 1008 and 1009 are stopped for the client. A lookup of 1008 therefore faults
            // with the stopped message, even though the slip lies in the issued book.
            TestDb.Exec(@"INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, NREASONCODE, CREMARKS)
                VALUES (1, '1200000000000001', 'L', 1008, 1009, 1, 'lost')");
            Assert.Contains("Stopped", Assert.Throws<FaultException>(() => rejection.getRejctionSerialDetail(1008, "L")).Message);
        }

        [Fact]
        public void ScannedImagesAreSavedForSuccessfulRows()
        {
            // Adds one L line of type 904 and one S line of type 925, both dated inside the range
            // queried below.
            SaveLine(1001, "L", 904, 11);
            SaveLine(1004, "S", 925, 12);
            var scan = new bllInstructionsScan(TestDb.User());
            var param = new InstructionsScanParam { DFROMDATE = new DateTime(2026, 5, 1), DTODATE = new DateTime(2026, 5, 31) };
            // Both lines are listed, 1001 before 1004, with the serial number returned as text.
            var slips = TestDb.Unpack<List<modInstructionsScan>>(scan.GetInstrutionsDetails(param));
            Assert.Equal(new[] { "1001", "1004" }, slips.ConvertAll(s => s.CSERIALNO));
            Assert.Equal(904, slips[0].NINSTTYPE);

            // Only the row marked Success gets its image and file name stored. The Failed row's
            // file name reads back as an empty string.
            slips[0].CSTATUS = "Success";
            slips[0].PSCANNEDIMAGE = new byte[] { 1, 2, 3 };
            slips[0].CFILENAME = "1001.jpg";
            slips[1].CSTATUS = "Failed";
            param.INSTRUCTIONLIST = slips;
            scan.SetInstrutionsDetails(param);
            var again = TestDb.Unpack<List<modInstructionsScan>>(scan.GetInstrutionsDetails(param));
            Assert.Equal(new[] { "1001.jpg", "" }, again.ConvertAll(s => s.CFILENAME));

            // A range with no instructions faults, and so does saving an empty instruction list.
            Assert.Throws<FaultException>(() => scan.GetInstrutionsDetails(new InstructionsScanParam { DFROMDATE = new DateTime(2025, 1, 1), DTODATE = new DateTime(2025, 1, 2) }));
            param.INSTRUCTIONLIST = new List<modInstructionsScan>();
            Assert.Throws<FaultException>(() => scan.SetInstrutionsDetails(param));
        }

        [Fact]
        public void InstructionStatusListsTheTypesLinesAndTheMakers()
        {
            SaveLine(1001, "L", 904, 21, "maker");
            SaveLine(1004, "S", 925, 22);
            TestDb.Exec("INSERT INTO UserMaster (USERNAME) VALUES ('maker') ON CONFLICT DO NOTHING");
            var status = new bllInstructionStatus(TestDb.User());
            var filter = new modInstructionStatus { FromDate = new DateTime(2026, 5, 1), ToDate = new DateTime(2026, 5, 31) };

            // The DIS filter returns only the 904 line. Its issue and execution dates come back as
            // one string of two dd/MM/yyyy dates, and its maker is compared upper-cased.
            var line = Assert.Single(TestDb.Unpack<List<modInstructionStatus>>(status.getInstructionStatus(filter, InstructionType.DISInstruction)));
            Assert.Equal(new object[] { "1001", "MAKER", 25m, "04/05/2026 04/05/2026", "Acme Ltd" }, new object[] { line.CSERIALNO, line.CMAKER.ToUpper(), line.NQUANTITY, line.CISSUEEXECUTIONDATE, line.CCOMPANYNAME });
            // With the maker filter set to tester, DELETE returns the 925 line of tag S. PayOut
            // has no matching line and faults.
            filter.CMAKER = "tester";
            Assert.Equal("S", Assert.Single(TestDb.Unpack<List<modInstructionStatus>>(status.getInstructionStatus(filter, InstructionType.DELETE))).CSLIPBOOKTAG);
            Assert.Throws<FaultException>(() => status.getInstructionStatus(filter, InstructionType.PayOut));

            Assert.Contains("maker", (TestDb.Unpack<List<modMaker>>(status.getMakerDetails())).ConvertAll(m => m.USERNAME));
        }

        [Fact]
        public void PendingInstructionIsRejectedWithItsReasons()
        {
            SaveLine(1004, "S", 925, 31);
            var reject = new bllRejectInstruction(TestDb.User("checker"));
            var filter = new modVerifyInstruction { InstructionType = InstructionType.PayIn, Transactions = new List<long> { 31 } };
            // The first list in the container holds the PayIn lines for the requested
            // transactions. The serial and transaction numbers come back as text, and N reads Y.
            var line = Assert.Single((List<REJInstructionPayIn>)TestDb.Unpack<ListContainer>(reject.GetRejectInstruction(filter, 1))[0]);
            Assert.Equal(new object[] { "1004", "Asha Rao", "31", "Y" }, new object[] { line.Nserialno, line.Cclientname, line.Ntransaction, line.N });

            // An unknown rejection code faults. With R01 the line becomes R/checker/R01, and with
            // no pending line left, both the list call and a repeated rejection fault.
            filter.RejectionCodes = new List<string> { "NONE" };
            Assert.Throws<FaultException>(() => reject.GetRejInstructionResult(filter));
            filter.RejectionCodes = new List<string> { "R01" };
            Assert.StartsWith("1 instruction(s) rejected", reject.GetRejInstructionResult(filter));
            Assert.Equal("R/checker/R01", Status(31));
            Assert.Contains("not found", Assert.Throws<FaultException>(() => reject.GetRejectInstruction(filter, 1)).Message);
            Assert.Throws<FaultException>(() => reject.GetRejInstructionResult(filter));

            // A holding row with a free balance of 70 comes back as HOLDING for the client and
            // ISIN.
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, '1200000000000001', 'INE000A01011', '2026-05-04', 70)");
            Assert.Equal(70, Assert.Single(TestDb.Unpack<List<modHoldingDetail>>(reject.GetHoldingDetails("1200000000000001", "INE000A01011"))).HOLDING);
        }

        [Fact]
        public void VerifiedInstructionIsUnverifiedOnce()
        {
            SaveLine(1004, "S", 925, 41, "maker", "V", "checker");
            var unverify = new bllUnVerifyTransaction(TestDb.User("checker"));
            var filter = new modVerifyInstruction { InstructionType = InstructionType.PayInLP, Transactions = new List<long> { 41 } };
            Assert.Equal("checker", Assert.Single((List<UNInstructionPayIn>)TestDb.Unpack<ListContainer>(unverify.GetUnVerifyInstruction(filter))[0]).cchecker);

            // Unverifying returns the line to status A and clears its checker, which reads as A//.
            // A second list or unverify of the same transaction then faults.
            Assert.StartsWith("1 instruction(s) unverified", unverify.UnVInstructionResult(filter));
            Assert.Equal("A//", Status(41));
            Assert.Throws<FaultException>(() => unverify.GetUnVerifyInstruction(filter));
            Assert.Throws<FaultException>(() => unverify.UnVInstructionResult(filter));
        }
    }
}
