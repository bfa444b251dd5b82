/*
 * Tests the general-master business classes against a test database: groups, narrations, ISIN rate
 * exclusions, debarred persons, rejection codes, SMS providers and templates, pledgee preferences,
 * promoters and the ISIN picker. Each test builds its bll object from TestDb.User(), saves records
 * through that object's configuration method and reads them back by passing the list result
 * through TestDb.Unpack. The constructor empties the listed tables, so numbering in those tables
 * starts at 1. A refusal shows up as a FaultException message, except for SMS providers, where it
 * comes back as a returned string.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.Masters.GeneralMaster;
using Model.Masters.GeneralMaster;
using Model.Transactions;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class GeneralMasterTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test, so this setup runs before each
        /// test and the tests do not depend on each other's rows.
        /// </summary>
        public GeneralMasterTests()
        {
            // CASCADE also clears rows in other tables that reference these ones; without it, the
            // truncate would fail on foreign keys. The group table is not in this list, so groups
            // left over from earlier runs can still be present.
            TestDb.Exec(@"TRUNCATE NarrationMaster, ISINRateExclude, DebarredMaster, RejectionMaster, SmsOutputType, SmsProvider,
                PledgeePreference, PromoterDefinition, ISINMaster, SecurityTypeMaster, BPMaster, ClientMaster CASCADE");
            // This is a process-wide static, so it is reset here and not left to whatever an
            // earlier test set.
            CYLEDOR.Global.IsBranch = "N";
        }

        [Fact]
        public void GroupsAreAddedEditedAndListed()
        {
            var groups = new bllGroupMaster(TestDb.User());
            groups.ConfigurationGroupMaster(new modGroupMaster { CGROUPCODE = "DR", CGROUPNAME = "Debtors" });
            // Saving again with an existing code updates the group in place and replaces both the
            // name and the remarks; it does not add a second row.
            Assert.Equal("Group saved successfully.", groups.ConfigurationGroupMaster(new modGroupMaster { CGROUPCODE = "DR", CGROUPNAME = "Sundry Debtors", CREMARKS = "Clients" }));

            // The predicate narrows the list to code DR because the group table is not emptied in
            // setup.
            var group = Assert.Single(TestDb.Unpack<List<modGroupMaster>>(groups.GetGroupMaster()), g => g.CGROUPCODE == "DR");
            Assert.Equal("Sundry Debtors", group.CGROUPNAME);
            Assert.Equal("Clients", group.CREMARKS);
        }

        [Fact]
        public void NarrationsAreSavedWithTheirRawStatusAndListed()
        {
            var narrations = new bllNarrationMaster(TestDb.User());
            // With no rows, the listing unpacks to null rather than to an empty list.
            Assert.Null(TestDb.Unpack<List<modNarrationMaster>>(narrations.GetNarrationMaster()));
            // The success message comes back with its leading "99" status prefix still attached,
            // as returned.
            Assert.Equal("99Narration saved successfully.", narrations.ConfigurationNarrationMaster(new modNarrationMaster { CNARRATIONCODE = "amc", CNARRATIONDESC = "Annual charges" }));

            var narration = Assert.Single(TestDb.Unpack<List<modNarrationMaster>>(narrations.GetNarrationMaster()));
            // The code was saved in lowercase and is stored in uppercase.
            Assert.Equal("AMC", narration.CNARRATIONCODE);
            Assert.Equal("Annual charges", narration.CNARRATIONDESC);
        }

        [Fact]
        public void IsinRateExclusionsAreNumberedEditedAndListedWithTheIsinName()
        {
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000000001', 'Acme Ltd')");
            var excludes = new bllISINRateExclude(TestDb.User());
            excludes.ConfigurISINRate(new modISINRateExclude { CISINCODE = "INE000000001", DSTARTDATE = new DateTime(2026, 4, 1), DENDDATE = new DateTime(2026, 4, 30) });
            // The ISIN is given in lowercase here and is still matched against the uppercase
            // master row. A start and end on the same day is accepted, and this record receives
            // number 2.
            excludes.ConfigurISINRate(new modISINRateExclude { CISINCODE = "ine000000001", DSTARTDATE = new DateTime(2026, 6, 1), DENDDATE = new DateTime(2026, 6, 1) });
            // Passing an existing NTRANNO edits that record instead of adding one. Here, record 1
            // gets a later end date.
            Assert.Equal("ISIN rate exclusion saved successfully.",
                excludes.ConfigurISINRate(new modISINRateExclude { NTRANNO = 1, CISINCODE = "INE000000001", DSTARTDATE = new DateTime(2026, 4, 1), DENDDATE = new DateTime(2026, 5, 15) }));

            var listed = TestDb.Unpack<List<modISINRateExclude>>(excludes.GetISINRateExclude());
            // The listing is ordered by transaction number.
            Assert.Equal(new[] { 1, 2 }, listed.ConvertAll(r => r.NTRANNO));
            Assert.Equal(new DateTime(2026, 5, 15), listed[0].DENDDATE);
            // The company name is filled in from ISINMaster by joining on the ISIN code.
            Assert.Equal("Acme Ltd", listed[1].CISINNAME);
        }

        [Fact]
        public void IsinRateExclusionsNeedAKnownIsinAndOrderedDatesAndAnExistingNumberToEdit()
        {
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000000001', 'Acme Ltd')");
            var excludes = new bllISINRateExclude(TestDb.User());

            // The date order is checked first, so an end before the start is refused with its own
            // exact message.
            var backwards = Assert.Throws<FaultException>(() => excludes.ConfigurISINRate(new modISINRateExclude { CISINCODE = "INE000000001", DSTARTDATE = new DateTime(2026, 5, 1), DENDDATE = new DateTime(2026, 4, 1) }));
            Assert.Equal("The end date must not be before the start date.", backwards.Message);
            // An ISIN missing from ISINMaster is refused with a message that begins with this
            // text; only the prefix is asserted.
            var unknown = Assert.Throws<FaultException>(() => excludes.ConfigurISINRate(new modISINRateExclude { CISINCODE = "INE999999999", DSTARTDATE = new DateTime(2026, 4, 1), DENDDATE = new DateTime(2026, 4, 1) }));
            Assert.StartsWith("ISIN rate exclusion not saved", unknown.Message);
            // Editing a number that was never assigned is refused instead of creating a new
            // record.
            var missing = Assert.Throws<FaultException>(() => excludes.ConfigurISINRate(new modISINRateExclude { NTRANNO = 7, CISINCODE = "INE000000001", DSTARTDATE = new DateTime(2026, 4, 1), DENDDATE = new DateTime(2026, 4, 1) }));
            Assert.Equal("ISIN rate exclusion not found.", missing.Message);
            // None of the three refused calls left a row behind.
            Assert.Null(TestDb.Unpack<List<modISINRateExclude>>(excludes.GetISINRateExclude()));
        }

        [Fact]
        public void DebarredPersonsAreNumberedEditedAndListed()
        {
            var debarred = new bllDebarredMaster(TestDb.User());
            Assert.Null(TestDb.Unpack<List<modDebarredMaster>>(debarred.GetdebarredMaster()));
            // This first save has no NCODE, so it adds person 1 with a lowercase PAN and a
            // pincode.
            debarred.ConfigurationDebaredMaster(new modDebarredMaster { CACCOUNTNAME = "R Mehta", CPANNUMBER = "abcde1234f", NPINCODE = 400001, DSTARTDATE = new DateTime(2026, 1, 5) });
            // The edit with NCODE 1 omits the pincode, and the stored pincode then reads back
            // null. An edit therefore replaces every field and does not merge with the old values.
            Assert.Equal("Debarred person saved successfully.",
                debarred.ConfigurationDebaredMaster(new modDebarredMaster { NCODE = 1, CACCOUNTNAME = "Ramesh Mehta", CPANNUMBER = "ABCDE1234F", DSTARTDATE = new DateTime(2026, 1, 5), DENDDATE = new DateTime(2027, 1, 4), CREMARK = "SEBI order" }));

            var person = Assert.Single(TestDb.Unpack<List<modDebarredMaster>>(debarred.GetdebarredMaster()));
            Assert.Equal(1, person.NCODE);
            Assert.Equal("Ramesh Mehta", person.CACCOUNTNAME);
            Assert.Null(person.NPINCODE);
            Assert.Equal(new DateTime(2027, 1, 4), person.DENDDATE);
            // An unknown NCODE is refused as a fault, not ignored.
            Assert.Equal("Debarred person not found.", Assert.Throws<FaultException>(() => debarred.ConfigurationDebaredMaster(new modDebarredMaster { NCODE = 9, CACCOUNTNAME = "Nobody" })).Message);
        }

        [Fact]
        public void AnImportedListIsAddedWholeUnderNewCodesAndAnEmptyOrBadListIsRefused()
        {
            var debarred = new bllDebarredMaster(TestDb.User());
            debarred.ConfigurationDebaredMaster(new modDebarredMaster { CACCOUNTNAME = "R Mehta" });
            var list = new List<modDebarredMaster> { new modDebarredMaster { CACCOUNTNAME = "S Rao", CCITY = "Pune" }, new modDebarredMaster { CACCOUNTNAME = "K Das" } };

            // When a list is passed, the single record argument is not stored. Only the two list
            // entries are added, and the count appears in the message.
            Assert.Equal("2 debarred persons imported.", debarred.ConfigurationDebaredMaster(new modDebarredMaster { CACCOUNTNAME = "ignored" }, list));
            var listed = TestDb.Unpack<List<modDebarredMaster>>(debarred.GetdebarredMaster());
            Assert.Equal(new[] { "R Mehta", "S Rao", "K Das" }, listed.ConvertAll(p => p.CACCOUNTNAME));
            // Imported rows continue the numbering after the existing person 1, taking codes 2 and
            // 3 in list order.
            Assert.Equal(new[] { 1, 2, 3 }, listed.ConvertAll(p => p.NCODE));

            // An empty list is refused even though the single record is null.
            Assert.Equal("No debarred persons to import.", Assert.Throws<FaultException>(() => debarred.ConfigurationDebaredMaster(null, new List<modDebarredMaster>())).Message);
            var bad = new List<modDebarredMaster> { new modDebarredMaster { CACCOUNTNAME = "P Iyer" }, new modDebarredMaster { CACCOUNTNAME = null } };
            // The list has one valid entry and one with a null name, and the whole list is
            // refused.
            Assert.StartsWith("Debarred persons not imported", Assert.Throws<FaultException>(() => debarred.ConfigurationDebaredMaster(null, bad)).Message);
            // The count stays at 3, so the valid entry in the refused list was not stored either:
            // an import is all-or-nothing.
            Assert.Equal(3, TestDb.Unpack<List<modDebarredMaster>>(debarred.GetdebarredMaster()).Count);
        }

        [Fact]
        public void RejectionCodesAreAddedEditedAndListed()
        {
            var rejections = new bllRejectionMaster(TestDb.User());
            Assert.Null(TestDb.Unpack<List<modRejectionDetails>>(rejections.GetRejectionMaster()));
            // R2 is added before R1 so that the assertion below shows the listing is sorted by
            // code, not by insertion.
            rejections.ConfigurationRejectionMaster(new modRejectionDetails { CREJECTIONCODE = "R2", CREJECTIONREASON = "Slip torn" });
            rejections.ConfigurationRejectionMaster(new modRejectionDetails { CREJECTIONCODE = "R1", CREJECTIONREASON = "Signature differs" });
            // Saving an existing code again replaces its reason.
            Assert.Equal("Rejection code saved successfully.", rejections.ConfigurationRejectionMaster(new modRejectionDetails { CREJECTIONCODE = "R2", CREJECTIONREASON = "Slip torn or overwritten" }));

            var listed = TestDb.Unpack<List<modRejectionDetails>>(rejections.GetRejectionMaster());
            Assert.Equal(new[] { "R1", "R2" }, listed.ConvertAll(r => r.CREJECTIONCODE));
            Assert.Equal("Slip torn or overwritten", listed[1].CREJECTIONREASON);
        }

        [Fact]
        public void SmsProvidersAreNumberedEditedAndListedEvenWhenNoneExist()
        {
            var providers = new bllSMSProvider(TestDb.User());
            // Unlike the other masters, an empty provider listing unpacks to an empty list, not to
            // null.
            Assert.Empty(TestDb.Unpack<List<modSMSProvider>>(providers.getSMSProviderData()));
            // A save without NSMSPROVIDER adds provider 1, and the message keeps its "99" prefix.
            Assert.Equal("99SMS provider saved successfully.", providers.saveEditDelete(new modSMSProvider { CSMSPROVIDERLINK = "http://sms.example/send", CSMSUSERIDCAPTION = "user" }));
            providers.saveEditDelete(new modSMSProvider { NSMSPROVIDER = 1, CSMSPROVIDERLINK = "https://sms.example/send", CSMSUSERIDCAPTION = "user", CSMSUSERID = "dp1", CMESSAGESENDER = "DPSMS" });
            // An unknown provider number is reported through a returned "02"-prefixed string, not
            // through a fault.
            Assert.Equal("02SMS provider not found.", providers.saveEditDelete(new modSMSProvider { NSMSPROVIDER = 5, CSMSPROVIDERLINK = "x" }));

            // The edit of provider 1 replaced its link and set the sender, and no second provider
            // was added.
            var provider = Assert.Single(TestDb.Unpack<List<modSMSProvider>>(providers.getSMSProviderData()));
            Assert.Equal(1, provider.NSMSPROVIDER);
            Assert.Equal("https://sms.example/send", provider.CSMSPROVIDERLINK);
            Assert.Equal("DPSMS", provider.CMESSAGESENDER);
        }

        [Fact]
        public void SmsTemplatesAreSavedAndListedByOutputType()
        {
            var messages = new bllSMSMsgDetails(TestDb.User());
            Assert.Null(TestDb.Unpack<List<modSMSMsgDetails>>(messages.GetSMSMsgDetails()));
            // Templates are keyed by output type. Type 2 is saved first so that the listing below
            // shows the sort order.
            messages.ConfigurationSMSMsg(new modSMSMsgDetails { NSMSOUTPUTTYPE = 2, CSMSOUTPUTDESC = "Credit", CSMSMESSAGE = "Credited <QTY>", CSMSLEGEND = "<QTY> quantity" });
            Assert.Equal("SMS message saved successfully.", messages.ConfigurationSMSMsg(new modSMSMsgDetails { NSMSOUTPUTTYPE = 1, CSMSOUTPUTDESC = "Debit", CSMSMESSAGE = "Debited <QTY>" }));

            var listed = TestDb.Unpack<List<modSMSMsgDetails>>(messages.GetSMSMsgDetails());
            // Templates are listed in ascending output type, and the legend is kept alongside the
            // message text.
            Assert.Equal(new[] { 1, 2 }, listed.ConvertAll(m => m.NSMSOUTPUTTYPE));
            Assert.Equal("Credited <QTY>", listed[1].CSMSMESSAGE);
            Assert.Equal("<QTY> quantity", listed[1].CSMSLEGEND);
        }

        [Fact]
        public void PledgeePreferencesAreListedInOrderWithTheirDpNames()
        {
            // The second DP id and name contain a doubled single quote in the SQL literal, which
            // puts one apostrophe in each stored value. Both must round-trip through the save and
            // the name lookup.
            TestDb.Exec("INSERT INTO BPMaster (CBPID, CBPNAME) VALUES ('IN300002', 'Alpha DP'), ('IN30''0003', 'O''Brien DP')");
            var preferences = new bllPledgeePreference(TestDb.User());
            Assert.Null(TestDb.Unpack<List<modPledgeePreference>>(preferences.GetPledgeePreference()));
            preferences.ConfigPledgeePreference(new modPledgeePreference { CPLEDGEEDPID = "IN300002", CPLEDGEEBOID = "10000001", CPLEDGEEBONAME = "Bank A", NPREFERENCE = 2 });
            Assert.Equal("Pledgee preference saved successfully.",
                preferences.ConfigPledgeePreference(new modPledgeePreference { CPLEDGEEDPID = "IN30'0003", CPLEDGEEBOID = "10000009", CPLEDGEEBONAME = "Bank B", NPREFERENCE = 1 }));

            var listed = TestDb.Unpack<List<modPledgeePreference>>(preferences.GetPledgeePreference());
            // Entries come back sorted by preference: preference 1 comes first even though it was
            // saved second. The DP name is joined from BPMaster.
            Assert.Equal(new[] { "O'Brien DP", "Alpha DP" }, listed.ConvertAll(p => p.CPLEDGEEDPNAME));
            Assert.Equal("Bank B", listed[0].CPLEDGEEBONAME);
            // A DP id that is not in BPMaster is refused with a message beginning with this text.
            Assert.StartsWith("Pledgee preference not saved", Assert.Throws<FaultException>(() =>
                preferences.ConfigPledgeePreference(new modPledgeePreference { CPLEDGEEDPID = "IN399999", CPLEDGEEBOID = "1", NPREFERENCE = 3 })).Message);
        }

        [Fact]
        public void PromotersAreDefinedOnceForAClientOfTheCompanyAndListedWithNames()
        {
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000000001', 'Acme Ltd')");
            // The second client is stored under firm number 2, and the last assertion below relies
            // on that.
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, '1234567800000001', 'Asha Shah'), (2, '1234567800000002', 'Other Firm')");
            var promoters = new bllPromotersDefination(TestDb.User());
            Assert.Null(TestDb.Unpack<List<modPromotersDefination>>(promoters.GetPromotersDefine()));
            // The lowercase ISIN is accepted and matched against the uppercase master row.
            Assert.Equal("Promoter saved successfully.", promoters.ConfigPromoterDefine(new modPromotersDefination { CCLIENTBOID = "1234567800000001", CISINCODE = "ine000000001" }));

            // The listing joins the client name from ClientMaster and the company name from
            // ISINMaster.
            var promoter = Assert.Single(TestDb.Unpack<List<modPromotersDefination>>(promoters.GetPromotersDefine()));
            Assert.Equal("Asha Shah", promoter.CCLIENTNAME);
            Assert.Equal("Acme Ltd", promoter.CISINNAME);
            // A second definition for the same client and ISIN is refused, even with the ISIN now
            // in uppercase.
            Assert.Equal("Promoter already exists.", Assert.Throws<FaultException>(() => promoters.ConfigPromoterDefine(new modPromotersDefination { CCLIENTBOID = "1234567800000001", CISINCODE = "INE000000001" })).Message);
            // The client stored under firm 2 is reported as not found, while the firm 1 client
            // above was accepted.
            Assert.Equal("Client not found.", Assert.Throws<FaultException>(() => promoters.ConfigPromoterDefine(new modPromotersDefination { CCLIENTBOID = "1234567800000002", CISINCODE = "INE000000001" })).Message);
        }

        [Fact]
        public void TheIsinPickerListsIsinsWithTheirSecurityType()
        {
            var promoters = new bllPromotersDefination(TestDb.User());
            // With ISINMaster empty, the picker unpacks to null.
            Assert.Null(TestDb.Unpack<List<modISINDetail>>(promoters.getISINIDDetails()));
            TestDb.Exec("INSERT INTO SecurityTypeMaster VALUES (1, 1, 'Equity Shares')");
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CISINSHORTNAME, CCOMPANYNAME, NSECURITYTYPE, NSECURITYSUBTYPE)
                VALUES ('INE000000002', 'BETA', 'Beta Ltd', NULL, NULL), ('INE000000001', 'ACME', 'Acme Ltd', 1, 1)");

            var listed = TestDb.Unpack<List<modISINDetail>>(promoters.getISINIDDetails());
            // ISINs come back sorted by code, not in insertion order.
            Assert.Equal(new[] { "INE000000001", "INE000000002" }, listed.ConvertAll(i => i.Cisincode));
            Assert.Equal("Equity Shares", listed[0].CSECURITYDESCRIPTION);
            Assert.Equal("ACME", listed[0].CISINSHORTNAME);
            // An ISIN with no security type still appears in the list, with an empty description
            // instead of null.
            Assert.Equal("", listed[1].CSECURITYDESCRIPTION);
        }
    }
}
