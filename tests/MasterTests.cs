/*
 * Tests the master-data business classes on zones, regions, branches, families, sub-families,
 * couriers, holidays, general accounts, voucher series and sub-brokers. Each test saves through a
 * Configuration or Set method, whose reply text is expected to start with "99" on success, then
 * reads the rows back. Several getters return a list whose slot 0 holds the rows and whose later
 * slots hold the lookup lists those rows refer to, such as regions, zones, branch codes, family
 * codes, group codes or banks. Refusals surface as FaultException, and some empty lookups return
 * null rather than an empty list.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Model;
using Model.Masters;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class MasterTests
    {
        public MasterTests()
        {
            // CASCADE clears the master tables and any rows referencing them, so every test starts
            // empty.
            TestDb.Exec(@"TRUNCATE ZoneMaster, RegionMaster, BranchMaster, FamilyMaster, SubFamilyMaster, CourierMaster, HolidayMaster,
                RemissierMaster, AccountMaster, VoucherSeries CASCADE");
            CYLEDOR.Global.IsBranch = "N";
        }

        private static void SaveBranch(string code, string name)
        {
            // Saves a branch in Pune and asserts that the reply begins with "99", as successful
            // saves here are expected to.
            Assert.StartsWith("99", new bllBranchMaster(TestDb.User()).ConfigurationBranchMaster(new modBranch { CBRANCHCODE = code, CBRANCHNAME = name, CBRANCHCITY = "Pune" }));
        }

        [Fact]
        public void BranchesArePagedAndFilteredWithTheRegionList()
        {
            // The region is inserted directly so that branch PN can reference it by CROCODE.
            TestDb.Exec("INSERT INTO RegionMaster (CROCODE, CRONAME) VALUES ('RW', 'West')");
            SaveBranch("HO", "Head Office");
            Assert.StartsWith("99", new bllBranchMaster(TestDb.User()).ConfigurationBranchMaster(
                new modBranch { CBRANCHCODE = "PN", CBRANCHNAME = "Pune Camp", CROCODE = "RW", DACTIVATEDATE = new DateTime(2024, 4, 1) }));
            var branches = new bllBranchMaster(TestDb.User());

            // The arguments are page, column, operator and value. Empty filters give page 0 of
            // every branch in slot 0 and the region list in slot 1.
            var all = TestDb.Unpack<List<object>>(branches.GetBranch(0, "", "", ""));
            var page = (List<modBranch>)all[0];
            Assert.Equal(new[] { "HO", "PN" }, page.ConvertAll(b => b.CBRANCHCODE));
            // With two branches saved, T1 on the second row is expected to be 2.
            Assert.Equal(2, page[1].T1);
            Assert.Equal("West", page[1].CRONAME);
            Assert.Equal("RW", Assert.Single((List<modRegion>)all[1]).CROCODE);

            // "%camp%" is expected to match "Pune Camp" despite the case difference.
            var found = (List<modBranch>)TestDb.Unpack<List<object>>(branches.GetBranch(0, "CBRANCHNAME", "LIKE", "%camp%"))[0];
            Assert.Equal(new DateTime(2024, 4, 1), Assert.Single(found).DACTIVATEDATE);
            // The one match sits on page 0, so page 1 comes back null.
            Assert.Null(TestDb.Unpack<List<object>>(branches.GetBranch(1, "CBRANCHNAME", "LIKE", "%camp%"))[0]);
            // A column argument carrying extra SQL is expected to yield a null page.
            Assert.Null(TestDb.Unpack<List<object>>(branches.GetBranch(0, "CBRANCHNAME; DROP TABLE BranchMaster", "=", "x"))[0]);
        }

        [Fact]
        public void RegionsComeWithTheirZoneAndTheZoneList()
        {
            new bllZonalMaster(TestDb.User()).ConfigurationZonalMaster(new modZonalMaster { CZOCODE = "W", CZONAME = "West Zone" });
            var regions = new bllRegionMaster(TestDb.User());
            Assert.StartsWith("99", regions.ConfigurationRegionMaster(new modRegionMaster { CROCODE = "RW", CRONAME = "Mumbai Region", CZOCODE = "W" }));

            // GetRegionMaster hands back the ListContainer in Data directly, with regions joined
            // to zone names in slot 0 and zone codes in slot 1.
            var container = (ListContainer)regions.GetRegionMaster().Data;

            Assert.Equal("West Zone", Assert.Single((List<modRegionMaster>)container[0]).CZONAME);
            Assert.Equal("W", Assert.Single((List<modZonalCode>)container[1]).CZOCODE);
        }

        [Fact]
        public void FamiliesAreListedWithBranchesAndAnUnknownBranchIsRefused()
        {
            SaveBranch("HO", "Head Office");
            var families = new bllFamilyMaster(TestDb.User());
            Assert.StartsWith("99", families.ConfigurationFamilyMaster(new modFamilyMaster { CFAMILYCODE = "F1", CFAMILYNAME = "Shah", CBRANCHCODE = "HO" }));

            var container = (ListContainer)families.GetFamily(0, "", "", "").Data;
            Assert.Equal("Head Office", Assert.Single((List<modFamilyMaster>)container[0]).CBRANCHNAME);
            Assert.Equal("HO", Assert.Single((List<modBranchCode>)container[1]).CBRANCHCODE);
            // Filtering families by branch code returns the matching rows, and a branch with no
            // families returns null.
            Assert.Equal("Shah", Assert.Single(families.GetFamilyMaster("CBRANCHCODE", "=", "HO")).CFAMILYNAME);
            Assert.Null(families.GetFamilyMaster("CBRANCHCODE", "=", "XX"));

            // A family pointing at an unknown branch is refused with a message starting "Family
            // not saved".
            var refused = Assert.Throws<FaultException>(() => families.ConfigurationFamilyMaster(new modFamilyMaster { CFAMILYCODE = "F2", CFAMILYNAME = "Rao", CBRANCHCODE = "XX" }));
            Assert.StartsWith("Family not saved", refused.Message);
        }

        [Fact]
        public void SubFamiliesAreAddedOnceAndListedWithTheBranchFamilies()
        {
            SaveBranch("HO", "Head Office");
            new bllFamilyMaster(TestDb.User()).ConfigurationFamilyMaster(new modFamilyMaster { CFAMILYCODE = "F1", CFAMILYNAME = "Shah", CBRANCHCODE = "HO" });
            var subFamilies = new bllSubFamilyMaster(TestDb.User());
            // "A" adds sub-family S1 under family F1. The remaining positional arguments are
            // contact and address fields.
            Assert.StartsWith("99", subFamilies.ConfigurationSubFamilyMaster("A", "S1", "Shah Junior", "F1", "", "", "", "Pune", "MH", "India", "411001"));

            // Listing by branch HO gives sub-families with their family name in slot 0 and that
            // branch's family codes in slot 1.
            var listed = TestDb.Unpack<List<object>>(subFamilies.GetSubFamilyMaster("HO"));
            Assert.Equal("Shah", Assert.Single((List<modSubFamilyMaster>)listed[0]).CFAMILYNAME);
            Assert.Equal("F1", Assert.Single((List<modFamilyCode>)listed[1]).CFAMILYCODE);

            // Adding the same code again is refused with this exact message, and editing with "E"
            // a code never added is refused too.
            var again = Assert.Throws<FaultException>(() => subFamilies.ConfigurationSubFamilyMaster("A", "S1", "Shah Junior", "F1", "", "", "", "", "", "", ""));
            Assert.Equal("Sub-family already exists.", again.Message);
            Assert.Throws<FaultException>(() => subFamilies.ConfigurationSubFamilyMaster("E", "S9", "Nobody", "F1", "", "", "", "", "", "", ""));
        }

        [Fact]
        public void CouriersAreAddedEditedAndListed()
        {
            var couriers = new bllCourierMaster(TestDb.User());
            // With no couriers the getter returns null, not an empty list.
            Assert.Null(couriers.GetCourierMaster());
            couriers.ConfigurationCourierMaster("A", "BD", "Blue Dart", "", "", "", "India", "MH", "Mumbai", "400001", "", "", "", "", "", "");
            // "E" rewrites the courier added under the same code, so a single row remains,
            // carrying the new name and contact person.
            Assert.StartsWith("99", couriers.ConfigurationCourierMaster("E", "BD", "Blue Dart Express", "", "", "", "India", "MH", "Mumbai", "400001", "", "", "", "", "Ravi", "Manager"));

            var courier = Assert.Single(couriers.GetCourierMaster());
            Assert.Equal("Blue Dart Express", courier.CCOURIERNAME);
            Assert.Equal("Ravi", courier.CCOURIERCONTACTPERSONNAME);
        }

        [Fact]
        public void HolidaysOfTheYearAreListedAndAnEmptyYearIsReported()
        {
            var holidays = new bllHolidayMaster(TestDb.User());
            // Holidays are keyed by a year label, and the saving user is expected to be recorded
            // as "tester".
            holidays.ConfigurationHolidayMaster("A", "2026-2027", new DateTime(2026, 10, 2), "Gandhi Jayanti");

            var holiday = Assert.Single(holidays.GetHolidayMaster("2026-2027"));
            Assert.Equal(new DateTime(2026, 10, 2), holiday.DHOLIDAYDATE);
            Assert.Equal("tester", holiday.COPERATOR);
            // A year with no holidays is refused with "No records found.".
            Assert.Equal("No records found.", Assert.Throws<FaultException>(() => holidays.GetHolidayMaster("2025-2026")).Message);
        }

        [Fact]
        public void GeneralAccountsComeWithGroupAndBranchLists()
        {
            SaveBranch("HO", "Head Office");
            var accounts = new bllGeneralAccounts(TestDb.User());
            // Group code "EXP" is expected to come back as group type "Expenses".
            Assert.StartsWith("99", accounts.ConfigurationGeneralAccounts("A", "RENT", "Office Rent", "EXP", "HO", ""));

            // Slot 0 holds the accounts, slot 1 the group codes and slot 2 the branch codes.
            var listed = TestDb.Unpack<List<object>>(accounts.GetGeneralAccounts());
            var account = Assert.Single((List<modGeneralAccounts>)listed[0]);
            Assert.Equal("Expenses", account.CACCOUNTGROUPTYPE);
            Assert.Equal("HO", account.CBRANCH);
            Assert.Contains((List<modGroupCode>)listed[1], g => g.CACCOUNTGROUPTYPE == "Expenses");
            Assert.Single((List<modBranchCode>)listed[2]);
        }

        [Fact]
        public void VoucherSeriesShowTheMonthOnlyForMonthlySeriesAndTheBankOnlyWhenCorrelated()
        {
            SaveBranch("HO", "Head Office");
            new bllGeneralAccounts(TestDb.User()).ConfigurationGeneralAccounts("A", "HDFC", "HDFC Bank", "BANK", "HO", "");
            var series = new bllVoucherSeries(TestDb.User());
            // A monthly series correlated to a bank account, then a yearly one that names the same
            // bank but with NCORRELATE 0.
            series.ConfigurationVoucherSeries(new modVoucherSeries { CSERIESCODE = "BR04", CSERIESTAG = "BR", CSERIESTYPE = "Monthly", CSERIESMONTH = "04", CBRANCHCODE = "HO", CBANKCODE = "HDFC", NCORRELATE = 1 });
            series.ConfigurationVoucherSeries(new modVoucherSeries { CSERIESCODE = "JV", CSERIESTAG = "JV", CSERIESTYPE = "Yearly", CSERIESMONTH = "04", CBANKCODE = "HDFC", NCORRELATE = 0 });

            var listed = TestDb.Unpack<List<object>>(series.GetVoucherSeries());
            var rows = (List<modVoucherSeries>)listed[0];
            // The monthly series keeps month "04" with name "Apr" and its bank code.
            Assert.Equal("04", rows[0].CSERIESMONTH);
            Assert.Equal("Apr", rows[0].CSERIESMONTHNAME);
            Assert.Equal("HDFC", rows[0].CBANKCODE);
            // The yearly series shows a single space for the month and an empty bank code, even
            // though a month and a bank were passed.
            Assert.Equal(" ", rows[1].CSERIESMONTH);
            Assert.Equal("", rows[1].CBANKCODE);
            // Slot 2 lists bank accounts, and only the account saved under group "BANK" appears.
            Assert.Equal("HDFC", Assert.Single((List<modBanck>)listed[2]).CBANKCODE);
        }

        [Fact]
        public void SubBrokersAreListedWithTheirCode()
        {
            var remissiers = new bllRemissierMaster(TestDb.User());
            Assert.StartsWith("99", remissiers.SetRemissierMaster("A", "R01", "Mehta Securities", "Fort", "", ""));

            // The getter takes page, column, operator and value like GetBranch. An unknown code
            // returns null.
            var remissier = Assert.Single(remissiers.GetRemissierMaster(0, "CREMISSIERNAME", "LIKE", "Mehta%"));
            Assert.Equal("R01", remissier.CREMISSIERCODE);
            Assert.Null(remissiers.GetRemissierMaster(0, "CREMISSIERCODE", "=", "R02"));
        }
    }
}
