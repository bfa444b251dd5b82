/*
 * Integration tests for the charge masters: tariff charge lines, remissier sharing schemes, a
 * client's fees-code changes, and client-specific and DP/client-specific charges. Each test starts
 * from emptied charge tables and no test client, builds tariffs through the SaveCharge helper, and
 * then checks what the business objects list, return or refuse. Save calls report a status string
 * whose first two characters are a code, "99" on success and "03" or "04" on refusal, followed by
 * the message. Refusals from list and lookup calls arrive as FaultException messages.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.Masters;
using BusinessLogicLayer.Masters.SetupAccounts;
using BusinessLogicLayer.Utility;
using Model;
using Model.Masters;
using Model.Masters.SetupAccounts;
using Model.Utility;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class ChargesTests
    {
        private const string Boid = "1201990000000001";

        public ChargesTests()
        {
            // Every charge-related table is emptied so that tariffs, periods and logs from earlier
            // tests cannot change which line is in force.
            TestDb.Exec(@"TRUNCATE FeesCodeMaster, ChargesMaster, FeesClientDetails, FeesCodeChangeLog, ClientSpecificCharges, SpecificDPClientCharges,
                RemissierScheme, RemissierSchemeDetail CASCADE");
            // Only the test client's row is deleted, and other ClientMaster rows stay.
            TestDb.Exec("DELETE FROM ClientMaster WHERE CCLIENTBOID = @p0", Boid);
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Saves one charge line with fixed test values and asserts that it succeeded. A later
        /// start date on the same tariff and fee code begins a new period. Passing "Y" as
        /// setAsDefault makes this tariff the default.
        /// </summary>
        private static void SaveCharge(string tariff, int feeCode, string description, DateTime start, double? fixedAmount = 10, string setAsDefault = "N")
        {
            Assert.StartsWith("99", new bllChargesMaster(TestDb.User()).SaveCharges(new modChargeMaster
            {
                CFEESMAINCODE = tariff, CFEESMAINDESCRIPTION = tariff + " tariff", CSETASDEFAULT = setAsDefault, CHOLDINGCHECK = "Y", NAMCCODE = 5,
                NFEESCODE = feeCode, CFEESDESCRIPTION = description, NFIXEDAMOUNT = fixedAmount, NPERCENTAGE = 0.012345, NMINIMUM = 5, NMAXIMUM = 50,
                CCERTQTY = "Q", NMULTIPLEOFF = 1, DCHARGESTARTDATE = start
            }));
        }

        [Fact]
        public void ChargeLinesAreSavedAndListedWithTheirTariff()
        {
            SaveCharge("STD", 901, "Debit transaction", new DateTime(2026, 4, 1));
            var charges = new bllChargesMaster(TestDb.User());

            var line = Assert.Single((List<modChargeMaster>)TestDb.Unpack<object>(charges.getChargesMaster("STD")));
            // The percentage comes back as saved, without being rounded.
            Assert.Equal(0.012345, line.NPERCENTAGE);
            Assert.Equal("STD tariff", line.CFEESMAINDESCRIPTION);
            Assert.Equal("Y", line.CHOLDINGCHECK);
            // SaveCharge never sets an operator, so this value is filled in during the save.
            Assert.Equal("tester", line.COPERATOR);
            // An open-ended line reads back with DateTime.MinValue as its end date, not null.
            Assert.Equal(DateTime.MinValue, line.DCHARGESENDDATE);
            // An unknown tariff yields null rather than an empty list.
            Assert.Null(TestDb.Unpack<object>(charges.getChargesMaster("NONE")));

            var tariff = Assert.Single((List<modFeesCodes>)TestDb.Unpack<object>(charges.getFeesDescription()));
            Assert.Equal(5, tariff.NAMCCODE);
        }

        [Fact]
        public void TheDefaultTariffMovesAndANewPeriodEndsTheLineInForce()
        {
            SaveCharge("STD", 901, "Debit", new DateTime(2026, 4, 1), 10, "Y");
            SaveCharge("NEW", 901, "Debit", new DateTime(2026, 4, 1), 12, "Y");
            SaveCharge("NEW", 901, "Debit", new DateTime(2026, 7, 1), 15, "Y");
            var charges = new bllChargesMaster(TestDb.User());

            // Saving NEW as default moved the default away from STD, so only NEW's two periods are
            // listed.
            var defaults = (List<modChargeMaster>)TestDb.Unpack<object>(charges.getDefaultChargesMaster());
            Assert.Equal(new[] { "NEW", "NEW" }, defaults.ConvertAll(c => c.CFEESMAINCODE));
            // The first period ends on 2026-06-30, the day before the 2026-07-01 line starts.
            Assert.Equal(new DateTime(2026, 6, 30), defaults[0].DCHARGESENDDATE);

            // A date of 2026-05-15 selects the line in force that day: the first NEW period, at
            // 12.
            var inMay = Assert.Single((List<modChargeMaster>)TestDb.Unpack<object>(charges.getChargesMasterRpt(new modChargeMaster { CFEESMAINCODE = "NEW", DCHARGESTARTDATE = new DateTime(2026, 5, 15) })));
            Assert.Equal(12.0, inMay.NFIXEDAMOUNT);
            // Empty criteria list every line of every tariff: one STD line and two NEW lines.
            Assert.Equal(3, ((List<modChargeMaster>)TestDb.Unpack<object>(charges.getChargesMasterRpt(new modChargeMaster()))).Count);

            // a line put in before a later one ends the day before it
            SaveCharge("NEW", 901, "Debit", new DateTime(2026, 5, 1), 13, "Y");
            var inAugust = Assert.Single((List<modChargeMaster>)TestDb.Unpack<object>(charges.getChargesMasterRpt(new modChargeMaster { CFEESMAINCODE = "NEW", DCHARGESTARTDATE = new DateTime(2026, 8, 15) })));
            // The August query still finds only the 2026-07-01 line, so the inserted May line did
            // not end or replace the later period.
            Assert.Equal(15.0, inAugust.NFIXEDAMOUNT);
        }

        [Fact]
        public void AChargeLineThatDoesNotHoldTogetherIsRefusedWithItsStatus()
        {
            var charges = new bllChargesMaster(TestDb.User());
            // The refusal is returned as a status string rather than thrown: code 04 followed by
            // the message.
            Assert.Equal("04Minimum charge is more than the maximum.", charges.SaveCharges(new modChargeMaster
                { CFEESMAINCODE = "STD", NFEESCODE = 901, NMINIMUM = 60, NMAXIMUM = 50, DCHARGESTARTDATE = new DateTime(2026, 4, 1) }));
            // An end date before the start date is refused with code 03.
            Assert.StartsWith("03", charges.SaveCharges(new modChargeMaster
                { CFEESMAINCODE = "STD", NFEESCODE = 901, DCHARGESTARTDATE = new DateTime(2026, 4, 1), DCHARGESENDDATE = new DateTime(2026, 3, 1) }));
            // Neither refused save created a tariff.
            Assert.Null(TestDb.Unpack<object>(charges.getFeesDescription()));
        }

        [Fact]
        public void ARemissierSchemeIsSavedAndReloadedWithItsCharges()
        {
            SaveCharge("STD", 901, "Debit", new DateTime(2026, 4, 1), 10, "Y");
            var schemes = new bllRemissierSchemeDetail(TestDb.User());

            // The save returns the reloaded scheme in two lists, the schemes and their per-fee
            // shares, and reports its status through the out parameter.
            var reloaded = (ListContainer)schemes.setRemissierSchemeDetail(new modRemissierSchemeDetail
                { RemifeesCode = "R1", RemifeesDescription = "Half share", FeesCode = 901, NewFeesDescription = "Debit", Percent = 50, SharingOnNet = "Y" }, out string status).Data;

            Assert.StartsWith("99", status);
            Assert.Equal("Half share", Assert.Single((List<modRemissierSchemeDetail>)reloaded[0]).RemifeesDescription);
            var share = Assert.Single((List<modRemissierSchemeDetail>)reloaded[1]);
            Assert.Equal(901, share.FeesCode);
            Assert.Equal(50.0, share.Percent);
            Assert.Equal("Y", share.SharingOnNet);
            Assert.Equal(901, Assert.Single((List<modRemissierSchemeDetail>)((ListContainer)schemes.getRemissierChargesDetail("R1").Data)[0]).FeesCode);

            // The template offers each fee line of the default tariff with no share filled in, so
            // Percent is null.
            var template = Assert.Single((List<modRemissierSchemeDetail>)((ListContainer)schemes.getDefaultRemissierSchemeDetail().Data)[0]);
            Assert.Equal("Debit", template.NewFeesDescription);
            Assert.Null(template.Percent);
        }

        [Fact]
        public void RemissierSchemesReportWhatIsMissingOrRefused()
        {
            var schemes = new bllRemissierSchemeDetail(TestDb.User());
            // Each empty lookup throws its own message rather than returning an empty list.
            Assert.Equal("Remissier Scheme Details Does Not Exist.", Assert.Throws<FaultException>(() => schemes.getRemissierSchemeDetail()).Message);
            Assert.Equal("Remissier Charges Details Does Not Exist.", Assert.Throws<FaultException>(() => schemes.getRemissierChargesDetail("R1")).Message);
            Assert.Equal("Default Remissier Scheme Details Does Not Exist.", Assert.Throws<FaultException>(() => schemes.getDefaultRemissierSchemeDetail()).Message);

            string status = null;
            var refused = Assert.Throws<FaultException>(() => schemes.setRemissierSchemeDetail(new modRemissierSchemeDetail { RemifeesCode = "R1", RemifeesDescription = "Bad", FeesCode = 7 }, out status));
            Assert.Equal("Fee code 7 not found.", refused.Message);
            // The status is set before the throw, so callers get both the 04 code and the
            // exception.
            Assert.Equal("04Fee code 7 not found.", status);
        }

        [Fact]
        public void AClientsFeesCodeChangeEndsTheCurrentPeriodAndIsLogged()
        {
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, @p0, 'Shah')", Boid);
            SaveCharge("STD", 901, "Debit", new DateTime(2026, 4, 1));
            SaveCharge("NEW", 901, "Debit", new DateTime(2026, 5, 1));
            var change = new bllChangeFeesCode(TestDb.User());

            var codes = (List<modChargesMaster>)TestDb.Unpack<object>(change.getChargeCodes());
            // A tariff's from-date is the earliest start of its charge lines, here 2026-05-01 for
            // NEW.
            Assert.Equal(new DateTime(2026, 5, 1), codes.Find(c => c.CFEESMAINCODE == "NEW").DFROMDATE);

            // The client first gets STD from 2026-04-01, which opens the current period that the
            // change below will end.
            change.SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = Boid, CFEESMAINCODE = "STD", DFROMDATE = new DateTime(2026, 4, 1) });
            Assert.Equal("Fees code changed successfully.", change.SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = Boid, CFEESMAINCODE = "NEW", DFROMDATE = new DateTime(2026, 6, 1) }));

            // The check runs in SQL: STD's period must end on 2026-05-31, the day before the
            // change, and exactly one STD-to-NEW change must be logged.
            TestDb.Exec(@"DO $$ BEGIN IF (SELECT DTODATE FROM FeesClientDetails WHERE CFEESMAINCODE = 'STD') <> DATE '2026-05-31'
                OR (SELECT COUNT(*) FROM FeesCodeChangeLog WHERE COLDFEESMAINCODE = 'STD' AND CNEWFEESMAINCODE = 'NEW') <> 1 THEN RAISE 'not changed'; END IF; END $$");
        }

        [Fact]
        public void AFeesCodeChangeIsRefusedForAnUnknownClientAnEarlyDateOrTheSameCode()
        {
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, @p0, 'Shah')", Boid);
            var change = new bllChangeFeesCode(TestDb.User());
            // With no tariffs saved yet, this returns null.
            Assert.Null(change.getChargeCodes());
            SaveCharge("STD", 901, "Debit", new DateTime(2026, 4, 1));
            SaveCharge("NEW", 901, "Debit", new DateTime(2026, 4, 1));
            change.SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = Boid, CFEESMAINCODE = "STD", DFROMDATE = new DateTime(2026, 5, 1) });

            Assert.Equal("Client 1201990000000009 not found.", Assert.Throws<FaultException>(() =>
                change.SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = "1201990000000009", CFEESMAINCODE = "NEW", DFROMDATE = new DateTime(2026, 6, 1) })).Message);
            // NEW's charges start on 2026-04-01, so a change dated in March is refused.
            Assert.Equal("Fees code NEW has charges only from 01/04/2026.", Assert.Throws<FaultException>(() =>
                change.SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = Boid, CFEESMAINCODE = "NEW", DFROMDATE = new DateTime(2026, 3, 1) })).Message);
            // The change date must be strictly after the current period's start, so a date equal
            // to 2026-05-01 is refused.
            Assert.StartsWith("Change date must be after 01/05/2026", Assert.Throws<FaultException>(() =>
                change.SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = Boid, CFEESMAINCODE = "NEW", DFROMDATE = new DateTime(2026, 5, 1) })).Message);
            // Changing to the code the client already holds is refused.
            Assert.Equal("Client already has fees code STD.", Assert.Throws<FaultException>(() =>
                change.SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = Boid, CFEESMAINCODE = "STD", DFROMDATE = new DateTime(2026, 6, 1) })).Message);
        }

        [Fact]
        public void ClientSpecificChargesAreAddedEditedAndListedWithTheFeeNames()
        {
            SaveCharge("STD", 901, "Debit", new DateTime(2026, 4, 1));
            SaveCharge("STD", 902, "Pledge", new DateTime(2026, 4, 1));
            var specific = new bllClientSpecificCharges(TestDb.User());

            // The save returns the stored row with the fee and tariff descriptions joined from the
            // charge master. Its end date is null while the line is open.
            var added = Assert.Single((List<modClientSpecificCharges>)specific.SetClientSpecificCharges(new modClientSpecificCharges
                { CFEESMAINCODE = "STD", NFEESCODE = 901, CCLIENTBOID = Boid, NCHARGES = 7.5m, DCHARGESTARTDATE = new DateTime(2026, 4, 1) }).Data);
            Assert.Equal("Debit", added.CFEESDESCRIPTION);
            Assert.Equal("STD tariff", added.CFEESMAINDESCRIPTION);
            Assert.Null(added.DCHARGEENDDATE);

            added.NFEESCODE = 902;
            added.NCHARGES = 9;
            // Saving the returned row edits it in place: there is still one row, and its
            // description now follows fee code 902.
            var edited = Assert.Single((List<modClientSpecificCharges>)specific.SetClientSpecificCharges(added).Data);
            Assert.Equal("Pledge", edited.CFEESDESCRIPTION);
            Assert.Equal(9m, edited.NCHARGES);

            // Fee codes come back in ascending order.
            Assert.Equal(new long[] { 901, 902 }, ((List<modClientSpecificChargesFees>)TestDb.Unpack<object>(specific.getFeesCode())).ConvertAll(f => f.NFEESCODE));
            Assert.Equal("STD", Assert.Single((List<modClientSpecificChargesMainfees>)TestDb.Unpack<object>(specific.getFeesMainCode())).CFEESMAINCODE);
        }

        [Fact]
        public void ClientSpecificChargesReportAnEmptyListAndRefuseAnUnknownFeeCode()
        {
            var specific = new bllClientSpecificCharges(TestDb.User());
            Assert.Equal("Client Specific Charges Details Does Not Exist.", Assert.Throws<FaultException>(() => specific.GetClientSpecificCharges()).Message);
            Assert.Null(TestDb.Unpack<object>(specific.getFeesCode()));
            Assert.Null(TestDb.Unpack<object>(specific.getFeesMainCode()));

            SaveCharge("STD", 901, "Debit", new DateTime(2026, 4, 1));
            // Fee code 999 does not exist under STD, so the save throws.
            Assert.Throws<FaultException>(() => specific.SetClientSpecificCharges(new modClientSpecificCharges { CFEESMAINCODE = "STD", NFEESCODE = 999, CDPID = "IN300001" }));
            // The refused save stored nothing, so the list is still empty.
            Assert.Throws<FaultException>(() => specific.GetClientSpecificCharges());
        }

        [Fact]
        public void SpecificDpClientChargesAreAddedEditedAndListed()
        {
            var specific = new bllSpecificDpClientCharges(TestDb.User());
            Assert.Equal("Specific Dp/Client Charges Details Does Not Exist.", Assert.Throws<FaultException>(() => specific.GetSpecificDpClientCharges()).Message);

            // A row with only a DP id is accepted, and it comes back with a non-empty CROWID that
            // identifies it for later edits.
            var added = Assert.Single((List<modSpecificDpClientCharges>)specific.SetSpecificDpClientCharges(new modSpecificDpClientCharges { CCDSLDPID = "12019900" }).Data);
            Assert.NotEqual("", added.CROWID);
            added.CCLIENTBOID = Boid;
            // Resaving the returned row updates that same row rather than adding one.
            Assert.Equal(Boid, Assert.Single((List<modSpecificDpClientCharges>)specific.SetSpecificDpClientCharges(added).Data).CCLIENTBOID);

            // A second row with the same DP id and client as the edited one is refused.
            Assert.Throws<FaultException>(() => specific.SetSpecificDpClientCharges(new modSpecificDpClientCharges { CCDSLDPID = "12019900", CCLIENTBOID = Boid }));
            // A six-character DP id is refused.
            Assert.Throws<FaultException>(() => specific.SetSpecificDpClientCharges(new modSpecificDpClientCharges { CCDSLDPID = "120199" }));
            // Neither refused save added a row, so only the edited row remains.
            Assert.Single((List<modSpecificDpClientCharges>)specific.GetSpecificDpClientCharges().Data);
        }
    }
}
