/*
 * Drives the business-layer master classes for states, lookup codes, auto mail, BSDA slabs and
 * opening balances against a live database, using the TestDb helpers for the user, raw SQL and
 * unpacking. Save methods answer with a string whose first two characters are a status code and
 * whose rest is a message, where "99" means saved. Refusals that are not answered by such a code
 * come back as a FaultException, whose message the tests match. xUnit builds a fresh instance for
 * each test, so the constructor's truncation gives every test empty tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using BusinessLogicLayer.Masters;
using Model;
using Model.Masters;
using Model.User;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// Each test reads back what it saved through the class's own list method, so a passing test
    /// checks both the write and the read path.
    /// </summary>
    public class StateLookupTests
    {
        /// <summary>
        /// Client id used by the auto-mail tests: one test inserts it into ClientMaster first, the
        /// other relies on it being absent so the unknown-client faults fire.
        /// </summary>
        private const string Boid = "1234567800000001";

        /// <summary>
        /// Runs before every test, because xUnit creates a new instance per test; CASCADE also
        /// empties tables that reference these, so leftover child rows cannot block the truncate.
        /// </summary>
        public StateLookupTests()
        {
            TestDb.Exec(@"TRUNCATE StateMaster, DocumentMaster, PodStatusMaster, ReasonMaster, CustomerStatusMaster, CustSubStatus, AutoMailSchedule,
                ClientMaster, FeesCodeMaster, BSDAMaster, OpeningBalance, AccountMaster, BranchMaster CASCADE");
            // Set again for every test because the static value survives between test instances in
            // the same run.
            CYLEDOR.Global.IsBranch = "N";
        }

        [Fact]
        public void StatesAreNumberedListedAndOnlyOneIsTheDefault()
        {
            var states = new bllStateMaster(TestDb.User());
            // The first state gives its code explicitly; together with the default flag, this sets
            // up the checks that follow.
            Assert.StartsWith("99", states.SaveStateMasterDetails(new modStateMaster { NSTATECODE = 27, CSTATENAME = "Maharashtra", CGSTSTATECODE = "27",
                NCGSTPERCENT = 9, NSGSTPERCENT = 9, NIGSTPERCENT = 18, CGSTNUMBER = "27AAACA1234A1Z5", Csetasdefault = true }));
            // No NSTATECODE is given, and the list later shows 28, so the code is taken as one
            // above the highest existing one (27 + 1).
            Assert.StartsWith("99", states.SaveStateMasterDetails(new modStateMaster { CSTATENAME = "Chandigarh", NUGSTPERCENT = 9, NUNIONTERRITORY = 1, Csetasdefault = true }));

            var list = TestDb.Unpack<List<modStateMaster>>(states.getStateMasterDetails());

            Assert.Equal(new[] { 27, 28 }, list.ConvertAll(s => s.NSTATECODE));
            Assert.Equal(18, list[0].NIGSTPERCENT);
            Assert.Equal("27AAACA1234A1Z5", list[0].CGSTNUMBER);
            // Both saves asked to be the default, but only the later one keeps the flag, so saving
            // a new default clears the old one.
            Assert.Equal(new[] { false, true }, list.ConvertAll(s => s.Csetasdefault));
            Assert.Equal(1, list[1].NUNIONTERRITORY);
        }

        [Fact]
        public void LookupCodesAreAddedEditedListedAndDeleted()
        {
            var lookups = new bllLookupDetails(TestDb.User());
            // CACTION selects insert ("I"), update ("U") or delete ("D") on the table chosen by
            // LOOKUPTYPE.
            Assert.StartsWith("99", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "I", LOOKUPTYPE = Lookuptype.Document, NDOCUMENTCODE = 1, CDOCUMENTDESC = "PAN card" }));
            Assert.StartsWith("99", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "U", LOOKUPTYPE = Lookuptype.Document, NDOCUMENTCODE = 1, CDOCUMENTDESC = "PAN card copy" }));

            // Single proves the update changed the existing row for code 1 instead of adding a
            // second one.
            var row = Assert.Single(TestDb.Unpack<List<modLookupDetailsParam>>(lookups.getLookupDetails(Lookuptype.Document)));
            Assert.Equal("PAN card copy", row.CDOCUMENTDESC);
            Assert.Equal("Document", row.CLOOKUPOPTION);

            Assert.StartsWith("99", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "D", LOOKUPTYPE = Lookuptype.Document, NDOCUMENTCODE = 1 }));
            // An empty table is not returned as an empty list; the list call raises a fault with
            // this message.
            Assert.Equal("Records not found.", Assert.Throws<FaultException>(() => lookups.getLookupDetails(Lookuptype.Document)).Message);
        }

        [Fact]
        public void ReasonListsAreKeptApartByType()
        {
            var lookups = new bllLookupDetails(TestDb.User());
            // Reason code 1 is reused under three lookup types; each save succeeds, so codes only
            // have to be unique within a type.
            Assert.StartsWith("99", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "I", LOOKUPTYPE = Lookuptype.DebitReasonCode, NFILETYPE = 904, NREASONCODE = 1, CREASONDESC = "Gift" }));
            Assert.StartsWith("99", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "I", LOOKUPTYPE = Lookuptype.FreezeReasonCode, NREASONCODE = 1, CREASONDESC = "Court order" }));
            // The DRF hold list uses its own fields, NREASON_CODE and CREASONDESCRIPTION, rather
            // than NREASONCODE and CREASONDESC.
            Assert.StartsWith("99", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "I", LOOKUPTYPE = Lookuptype.DRF_HoldReasoncode, NREASON_CODE = 1, CREASONDESCRIPTION = "Signature mismatch" }));

            var debit = Assert.Single(TestDb.Unpack<List<modLookupDetailsParam>>(lookups.getLookupDetails(Lookuptype.DebitReasonCode)));
            // The listing turns the stored file type 904 into the name shown here.
            Assert.Equal("Off Market", debit.CFILETYPE);
            Assert.Equal("Gift", debit.CREASONDESC);
            Assert.Equal("Court order", Assert.Single(TestDb.Unpack<List<modLookupDetailsParam>>(lookups.getLookupDetails(Lookuptype.FreezeReasonCode))).CREASONDESC);
            Assert.Equal("Signature mismatch", Assert.Single(TestDb.Unpack<List<modLookupDetailsParam>>(lookups.getLookupDetails(Lookuptype.DRF_HoldReasoncode))).CREASONDESCRIPTION);
            // Nothing was saved under the unfreeze type, so its list raises the not-found fault.
            Assert.Throws<FaultException>(() => lookups.getLookupDetails(Lookuptype.DRF_UnfreezeReasoncode));
        }

        [Fact]
        public void LookupSavesAreRefusedWithTheirReason()
        {
            var lookups = new bllLookupDetails(TestDb.User());
            // The same object is saved twice below, so the second save is an exact duplicate.
            var status = new modLookupDetailsParam { CACTION = "I", LOOKUPTYPE = Lookuptype.CustodianStatusList, NCUSTOMERSTATUSCODE = 6, CCUSTOMERSTATUS = "Clearing member" };
            Assert.StartsWith("99", lookups.SaveLookupDetails(status));

            // Refusal codes seen here: "01" duplicate code, "02" update of a missing code, "03"
            // broken or in-use link, "04" invalid input; each is followed by its message.
            Assert.Equal("01Code already exists.", lookups.SaveLookupDetails(status));
            // A description of only whitespace counts as blank and is refused with "04".
            Assert.StartsWith("04", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "I", LOOKUPTYPE = Lookuptype.mode, NMODECODE = 1, CMODEDESCRIPTION = " " }));
            Assert.Equal("02Code not found.", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "U", LOOKUPTYPE = Lookuptype.mode, NMODECODE = 9, CMODEDESCRIPTION = "Cheque" }));
            // The sub-status names parent status 7, which does not exist, so it is refused with
            // "03".
            Assert.StartsWith("03", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "I", LOOKUPTYPE = Lookuptype.CustodianSubStatusList,
                NCUSTOMERSTATUSCODE = 7, NCUSTOMERSUBSTATUSCODE = 1, CCUSTOMERSTATUS = "Sub" }));
            // A lowercase action is not recognised: nothing is saved and the answer is an empty
            // string, not a status code.
            Assert.Equal(string.Empty, lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "i", LOOKUPTYPE = Lookuptype.mode, NMODECODE = 1, CMODEDESCRIPTION = "Cheque" }));

            // The parent status 6 exists, so the same sub-status now saves.
            Assert.StartsWith("99", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "I", LOOKUPTYPE = Lookuptype.CustodianSubStatusList,
                NCUSTOMERSTATUSCODE = 6, NCUSTOMERSUBSTATUSCODE = 1, CCUSTOMERSTATUS = "Sub" }));
            // The sub-status saved above refers to status 6, so deleting the parent is refused.
            Assert.Equal("03Code is in use and cannot be deleted.", lookups.SaveLookupDetails(new modLookupDetailsParam { CACTION = "D", LOOKUPTYPE = Lookuptype.CustodianStatusList, NCUSTOMERSTATUSCODE = 6 }));
        }

        [Fact]
        public void NextCodesFollowTheHighestAndSkipNinetyNine()
        {
            var lookups = new bllLookupDetails(TestDb.User());
            // With empty tables the next free code is 1.
            Assert.Equal(1, lookups.getDocumentCode());
            Assert.Equal(1, lookups.getStatusID());

            // Rows are inserted directly to set the current highest codes without going through
            // the lookup save.
            TestDb.Exec("INSERT INTO DocumentMaster VALUES (98, 'Passport')");
            TestDb.Exec("INSERT INTO PodStatusMaster VALUES (4, 'Delivered')");

            // The highest document code is 98; the next would be 99, which is skipped, giving 100.
            // Status codes have no such gap: 4 gives 5.
            Assert.Equal(100, lookups.getDocumentCode());
            Assert.Equal(5, lookups.getStatusID());
        }

        [Fact]
        public void AutoMailListsEveryReportWithTheClientsSchedule()
        {
            // The client must exist in ClientMaster before a schedule can be saved or listed.
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, @p0, 'Shah')", Boid);
            var mail = new bllSetAutoMail(TestDb.User());
            // Unlike the lookup saves, this answers with a plain message rather than a
            // status-coded string.
            Assert.Equal("Auto mail saved successfully.", mail.SaveSetAutoMail(new modSetAutoMail { CCLIENTBOID = Boid, NREPORTCODE = 2, CSENDMAIL = "Y",
                NDAYNUM = 7, DSTARTDATE = new DateTime(2026, 5, 1) }));

            // The list holds one row per report, scheduled or not, so four rows come back even
            // though only report 2 was saved.
            var list = TestDb.Unpack<List<modSetAutoMail>>(mail.getSetAutoMail(Boid));

            Assert.Equal(4, list.Count);
            Assert.Equal("Holding Statement", list[1].CREPORTNAME);
            Assert.Equal(7, list[1].NDAYNUM);
            // For a new schedule the next due date equals its start date.
            Assert.Equal(new DateTime(2026, 5, 1), list[1].DNEXTDUE);
            // Reports without a schedule come back with mail off and an unset start date.
            Assert.Equal("N", list[0].CSENDMAIL);
            Assert.Equal(DateTime.MinValue, list[0].DSTARTDATE);
        }

        [Fact]
        public void AutoMailRefusesAnUnknownClientAndAScheduleWithoutDays()
        {
            var mail = new bllSetAutoMail(TestDb.User());

            // Listing for an unknown client raises a fault instead of returning an empty list.
            Assert.Equal("Record not Found", Assert.Throws<FaultException>(() => mail.getSetAutoMail(Boid)).Message);
            // Saving for a client not in ClientMaster is refused even with mail switched off.
            Assert.StartsWith("Auto mail not saved", Assert.Throws<FaultException>(() => mail.SaveSetAutoMail(
                new modSetAutoMail { CCLIENTBOID = Boid, NREPORTCODE = 1, CSENDMAIL = "N" })).Message);
            // Mail on with a start date but no day count is refused.
            Assert.StartsWith("Give the start date", Assert.Throws<FaultException>(() => mail.SaveSetAutoMail(
                new modSetAutoMail { CCLIENTBOID = Boid, NREPORTCODE = 1, CSENDMAIL = "Y", DSTARTDATE = new DateTime(2026, 5, 1) })).Message);
        }

        [Fact]
        public void BSDASlabsAreSavedForFlaggedTariffsAndReplacedOnUpdate()
        {
            TestDb.Exec("INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION, CAMCTYPE) VALUES ('BSDA', 'Basic services', 'Y'), ('STD', 'Standard', 'M')");
            var bsda = new bllBSDAMaster(TestDb.User());
            // Charges of 0 and no end date are read back as null and DateTime.MinValue below, so
            // zero charges are not kept as a number.
            var slab = new modBSDAMaster { NVALUTIONFROM = 0, NVALUATIONTO = 400000, NDEBTVALUTIONFROM = 0, NDEBTVALUATIONTO = 1000000, NCHARGES = 0, DSTARTDATE = new DateTime(2026, 4, 1) };

            // Slabs are stored only under fee codes flagged CISBSDA, and the fee codes are
            // returned with their flags and CAMCTYPE read back.
            var codes = TestDb.Unpack<List<modFeesCodes>>(bsda.saveBSDAValuationdata(new List<modFeesCodes> {
                new modFeesCodes { CFEESMAINCODE = "BSDA", CISBSDA = true }, new modFeesCodes { CFEESMAINCODE = "STD" } }, new List<modBSDAMaster> { slab }));

            Assert.Equal(new[] { true, false }, codes.ConvertAll(c => c.CISBSDA));
            Assert.Equal("Y", codes[0].CAMCTYPE);
            var saved = Assert.Single(TestDb.Unpack<List<modBSDAMaster>>(bsda.getValuationDetails("BSDA")));
            Assert.Equal(400000, saved.NVALUATIONTO);
            Assert.Null(saved.NCHARGES);
            Assert.Equal(DateTime.MinValue, saved.DENDDATE);
            // STD was not flagged, so no slab was stored for it and its list is empty, not a
            // fault.
            Assert.Empty(TestDb.Unpack<List<modBSDAMaster>>(bsda.getValuationDetails("STD")));

            // The update replaces the code's slabs: afterwards only the new slab, with charges
            // 100, remains.
            bsda.UpdateBSDAValuation(new modFeesCodes { CFEESMAINCODE = "BSDA", CISBSDA = true }, new List<modBSDAMaster> {
                new modBSDAMaster { NVALUTIONFROM = 400001, NVALUATIONTO = 1000000, NCHARGES = 100, DSTARTDATE = new DateTime(2026, 4, 1) } });
            Assert.Equal(100, Assert.Single(TestDb.Unpack<List<modBSDAMaster>>(bsda.getValuationDetails("BSDA"))).NCHARGES);
        }

        [Fact]
        public void BSDAFeesListIsNullWithoutTariffsAndAReversedSlabIsNotSaved()
        {
            var bsda = new bllBSDAMaster(TestDb.User());
            // With no fee codes the list unpacks to null rather than an empty list.
            Assert.Null(TestDb.Unpack<List<modFeesCodes>>(bsda.getBSDAFeesDescription()));

            TestDb.Exec("INSERT INTO FeesCodeMaster (CFEESMAINCODE) VALUES ('BSDA')");
            // From 500 is above to 100, so the slab is refused with this fault message.
            Assert.Equal("A slab needs a start date, and its ranges and dates in order.", TestDb.Refused(() => bsda.saveBSDAValuationdata(new List<modFeesCodes> { new modFeesCodes { CFEESMAINCODE = "BSDA", CISBSDA = true } },
                new List<modBSDAMaster> { new modBSDAMaster { NVALUTIONFROM = 500, NVALUATIONTO = 100, DSTARTDATE = new DateTime(2026, 4, 1) } })));

            // The refusal also leaves the fee code unflagged and stores no slab, so nothing from
            // the failed call is kept.
            Assert.False(Assert.Single(TestDb.Unpack<List<modFeesCodes>>(bsda.getBSDAFeesDescription())).CISBSDA);
            Assert.Empty(TestDb.Unpack<List<modBSDAMaster>>(bsda.getValuationDetails("BSDA")));
        }

        /// <summary>
        /// Sets up branch HO and two accounts, and gives the user an output folder that exists
        /// under the temp directory.
        /// </summary>
        private static modUsers SetUpLedger()
        {
            TestDb.Exec("INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office')");
            TestDb.Exec("INSERT INTO AccountMaster (CACCOUNTCODE, CACCOUNTNAME) VALUES ('CASH', 'Cash in hand'), ('RENT', 'Rent')");
            modUsers user = TestDb.User();
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "StateLookupTests");
            Directory.CreateDirectory(user.COUTPUTFOLDERPATH);
            return user;
        }

        [Fact]
        public void OpeningBalancesAreSavedAndListedForTheBranch()
        {
            var opening = new bllOpeningBalance(SetUpLedger());
            // Data is a ListContainer; for a plain save its single item is the status string.
            var saved = (ListContainer)opening.saveOpeningbal(new modBranchwiseOpeningBalance { CBRANCHCODE = "HO" },
                new List<modBranchwiseOpeningBalance> { new modBranchwiseOpeningBalance { CACCOUNTCODE = "CASH", NOPENING = 1500.5, CDEBITCREDIT = "Credit", NSERVICETAX = 18 } }).Data;
            Assert.StartsWith("99", (string)Assert.Single(saved));

            var list = TestDb.Unpack<List<modBranchwiseOpeningBalance>>(opening.getOpeningBalanceDetails(new modBranchwiseOpeningBalance { CBRANCHCODE = "HO" }));

            // Every account is listed for the branch, including RENT, which has no opening
            // balance.
            Assert.Equal(new[] { "CASH", "RENT" }, list.ConvertAll(b => b.CACCOUNTCODE));
            Assert.Equal(1500.5, list[0].NOPENING);
            Assert.Equal("Credit", list[0].CDEBITCREDIT);
            // An account without a balance shows a null amount and "Debit" as its side.
            Assert.Null(list[1].NOPENING);
            Assert.Equal("Debit", list[1].CDEBITCREDIT);
            // An unknown branch raises this fault.
            Assert.Equal("Branch Code not Found.", Assert.Throws<FaultException>(() => opening.getOpeningBalanceDetails(new modBranchwiseOpeningBalance { CBRANCHCODE = "XX" })).Message);
        }

        [Fact]
        public void AnImportReturnsTheRowsReadBackFromTheFileOrTheMessageForTheNewFormat()
        {
            var opening = new bllOpeningBalance(SetUpLedger());
            var rows = new List<modBranchwiseOpeningBalance> { new modBranchwiseOpeningBalance { CACCOUNTCODE = "RENT", NOPENING = 200, CBRANCHCODE = "HO" } };

            // Import ("I") in the old format returns, as the first item, the rows read back, with
            // the account name filled in from AccountMaster.
            var read = (List<modBranchwiseOpeningBalance>)((ListContainer)opening.saveOpeningbal(new modBranchwiseOpeningBalance { COPTION = "I", CFORMAT = "Old" }, rows).Data)[0];
            Assert.Equal("Rent", Assert.Single(read).CACCOUNTNAME);
            Assert.Equal(200, read[0].NOPENING);
            Assert.Equal("HO", read[0].CBRANCHCODE);

            // The new format returns a status string instead of the rows.
            Assert.StartsWith("99", (string)((ListContainer)opening.saveOpeningbal(new modBranchwiseOpeningBalance { COPTION = "I", CFORMAT = "New" }, rows).Data)[0]);

            rows[0].CACCOUNTCODE = "NONE";
            // An unknown account code is refused with "03" in the new format, while the old format
            // below raises a fault instead.
            Assert.StartsWith("03", (string)((ListContainer)opening.saveOpeningbal(new modBranchwiseOpeningBalance { COPTION = "I", CFORMAT = "New" }, rows).Data)[0]);
            Assert.Equal("Error While downloading File.", Assert.Throws<FaultException>(() => opening.saveOpeningbal(new modBranchwiseOpeningBalance { COPTION = "I", CFORMAT = "Old" }, rows)).Message);
        }
    }
}
