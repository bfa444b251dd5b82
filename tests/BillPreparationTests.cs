/*
 * Integration tests of bill preparation and the tools around it, run against the TestDb database:
 * rebilling, manual amendment, additional charges, deletion, missing dates and rates, and the
 * printed bills. The constructor empties the bill and charge tables and seeds tariff T1. T1 has a
 * 0.1 percent debit charge with a minimum of 20 that carries GST, and a fixed untaxed fee of 5.
 * Client Shah, on T1, has a debit of 100 and a credit of 40 on 2 April 2026 at a closing rate of
 * 500; Mehta has no tariff. Most tests prepare the April bill first and then check what later
 * calls read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using BusinessLogicLayer.MainReports;
using BusinessLogicLayer.Masters;
using BusinessLogicLayer.Masters.SetupAccounts;
using BusinessLogicLayer.Transactions.BillDataGeneration;
using BusinessLogicLayer.Utility.Addon;
using Model;
using Model.MainReports;
using Model.Masters;
using Model.Masters.SetupAccounts;
using Model.MISReports.Register;
using Model.Settings;
using Model.User;
using Model.Transactions.BillDataGeneration;
using Model.Utility.Addon;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class BillPreparationTests
    {
        /// <summary>
        /// April 2026 is the billing period of most tests; To, 30 April, becomes the bill date.
        /// </summary>
        private static readonly DateTime From = new DateTime(2026, 4, 1), To = new DateTime(2026, 4, 30);
        /// <summary>
        /// Each test gets its own user, whose output folder points at the system temp path.
        /// </summary>
        private readonly modUsers user;

        public BillPreparationTests()
        {
            // ClientMaster and StateMaster are not truncated, so their inserts use ON CONFLICT.
            // Every other state is unset as default, leaving Maharashtra as the one default state,
            // with 9 percent CGST and SGST and its GSTIN.
            TestDb.Exec(@"TRUNCATE BillMaster, BillDetail, BillControl, AdditionalCharges, ClientTransaction, ClosingRateMaster, Holding, ReportNotes,
                FeesClientDetails, ChargesMaster, FeesCodeMaster CASCADE");
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, '1201000000000001', 'Shah'), (1, '1201000000000002', 'Mehta') ON CONFLICT DO NOTHING;
                UPDATE StateMaster SET CSETASDEFAULT = 'N';
                INSERT INTO StateMaster (NSTATECODE, CSTATENAME, NCGSTPERCENT, NSGSTPERCENT, CSETASDEFAULT, CGSTNUMBER) VALUES (27, 'Maharashtra', 9, 9, 'Y', '27AAACD1234E1Z5')
                    ON CONFLICT (NSTATECODE) DO UPDATE SET NCGSTPERCENT = 9, NSGSTPERCENT = 9, CSETASDEFAULT = 'Y', CGSTNUMBER = EXCLUDED.CGSTNUMBER;
                INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION) VALUES ('T1', 'Tariff');
                INSERT INTO ChargesMaster (CFEESMAINCODE, NFEESCODE, CFEESDESCRIPTION, NPERCENTAGE, NMINIMUM, NFIXEDAMOUNT, CAPPLYSERVICETAX, DCHARGESTARTDATE) VALUES
                    ('T1', 10, 'Debit charges', 0.1, 20, 0, 'Y', '2026-01-01'), ('T1', 11, 'Service fee', 0, 0, 5, 'N', '2026-01-01');
                INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE) VALUES ('1201000000000001', 'T1', '2026-01-01');
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CDRCR, NQUANTITY) VALUES
                    (1, '1201000000000001', 501, 'INE000A01011', '2026-04-02', 'D', 100), (1, '1201000000000001', 502, 'INE000A01011', '2026-04-02', 'C', 40);
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE000A01011', '2026-04-02', 500)");
            CYLEDOR.Global.IsBranch = "N";
            user = TestDb.User();
            user.COUTPUTFOLDERPATH = Path.GetTempPath();
        }

        private string WriteFile(string name, params string[] lines)
        {
            // The file goes into the output folder, but only its bare name is returned and passed
            // on, so the code under test must find it through COUTPUTFOLDERPATH.
            File.WriteAllLines(Path.Combine(user.COUTPUTFOLDERPATH, name), lines);
            return name;
        }

        private List<modBillPrepartion> Prepare(DateTime from, out string message)
        {
            // FromDate is the argument, while ToDate is always To, so every call here bills up to
            // 30 April.
            var zip = new bllBillPrepartion(user).GetBillPreparationDetails(new BillPreparationParam { FromDate = from, ToDate = To }, out message);
            return TestDb.Unpack<List<modBillPrepartion>>(zip);
        }

        private void AddCharge()
        {
            // One line of the additional charges file gives client, fee code 12, rate 2.50 and a
            // description; on this path the reply starts with 99.
            Assert.StartsWith("99", new bllAdditionalCharges(user).SaveDetails(new DateTime(2026, 4, 3), WriteFile("addl.csv", "1201000000000001,12,2.50,Courier")));
        }

        [Fact]
        public void BillRunChargesTransactionsAndAdditionalChargesWithGst()
        {
            AddCharge();
            var bills = Prepare(From, out string message);
            Assert.Equal("991 Bill(s) generated.", message);
            // Only Shah is billed, since Mehta has no tariff. Of his two transactions only the
            // debit of 100 is charged, and at 50 that charge is above the minimum of 20.
            var bill = Assert.Single(bills);
            Assert.Equal("1201000000000001", bill.cBoid);
            Assert.Equal("Shah", bill.cClientName);
            // taxable 50 (0.1% of 100 x 500) + 2.50 additional, non-taxable 5, CGST and SGST 9% of 52.50 = 4.73 each
            Assert.Equal(66.96, bill.nBillAmount, 2);

            var prep = new bllBillPrepartion(user);
            // After the run, the last bill date and the validity check both report 30 April, with
            // empty lock text.
            Assert.Equal(To, prep.GetLastBillDate());
            var validity = TestDb.Unpack<BillPreparationParam>(prep.getBillDateValidity(To));
            Assert.Equal(To, validity.ToDate);
            Assert.Equal("", validity.cIsBillLocked);
            // A bill date already billed gets the confirmation question; a date never billed gets
            // an empty string.
            Assert.Equal("Bill Already Generated. Do You Want Continue...?", prep.GetCheckExistingBill(To));
            Assert.Equal("", prep.GetCheckExistingBill(From));
            Assert.Single(TestDb.Unpack<List<modBillPrepartion>>(prep.GetObligationBillDetails(new BillPreparationParam { FromDate = From, ToDate = To }, out message)));

            // the same bill date is billed again in place; a period overlapping another bill date is refused
            Assert.Equal(bill.cBillNo, Assert.Single(Prepare(From, out message)).cBillNo);
            var refused = Assert.Throws<FaultException>(() => new bllBillPrepartion(user).GetBillPreparationDetails(
                new BillPreparationParam { FromDate = From, ToDate = new DateTime(2026, 5, 31) }, out message));
            Assert.Equal("Bill Details Does Not Exist.", refused.Message);
        }

        [Fact]
        public void AClientChargedNothingGetsNoBillAndUsesNoInvoiceNumber()
        {
            // Mehta joins T1 from 1 April, but his only debit is on 4 May, outside April.
            new bllChangeFeesCode(user).SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = "1201000000000002", CFEESMAINCODE = "T1", DFROMDATE = From });
            TestDb.Exec(@"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CDRCR, NQUANTITY)
                VALUES (1, '1201000000000002', 503, 'INE000A01011', '2026-05-04', 'D', 10)");
            Assert.Equal("1201000000000001", Assert.Single(Prepare(From, out string message)).cBoid);
            // The May run gives Mehta bill number 2, right after Shah's April bill, so no number
            // was spent on Mehta in April.
            var may = Assert.Single(TestDb.Unpack<List<modBillPrepartion>>(new bllBillPrepartion(user).GetBillPreparationDetails(
                new BillPreparationParam { FromDate = To.AddDays(1), ToDate = new DateTime(2026, 5, 31) }, out message)));
            Assert.Equal(new[] { "1201000000000002", "2" }, new[] { may.cBoid, may.cBillNo });
        }

        [Fact]
        public void AmcIsBilledToHoldersWhenTheHoldingCheckIsSetAndAtTheBsdaSlab()
        {
            // Tariff SILVR has one fee, 900, a fixed AMC of 75 with the holding check set, so only
            // clients with a holding are charged.
            Assert.StartsWith("99", new bllChargesMaster(user).SaveCharges(new modChargeMaster { CFEESMAINCODE = "SILVR", CFEESMAINDESCRIPTION = "Silver",
                CHOLDINGCHECK = "Y", NFEESCODE = 900, CFEESDESCRIPTION = "AMC", NFIXEDAMOUNT = 75, DCHARGESTARTDATE = new DateTime(2026, 1, 1) }));
            // Both clients move to SILVR from 1 April, so Shah's April transactions no longer give
            // charges and his bill is the AMC alone.
            foreach (string boid in new[] { "1201000000000001", "1201000000000002" })
                new bllChangeFeesCode(user).SaveChangeFeesCode(new ChangeFeesCodeEntity { CCLIENTBOID = boid, CFEESMAINCODE = "SILVR", DFROMDATE = From });
            // Shah holds 10 units on the bill date; Mehta holds nothing and gets no bill.
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, '1201000000000001', 'INE000A01011', '2026-04-30', 10)");
            // the holder only: 75 + 6.75 + 6.75
            Assert.Equal(88.5, Assert.Single(Prepare(From, out string message)).nBillAmount, 2);
            // The client-wise bill shows the one AMC line at 75, before tax.
            var amc = Assert.Single((List<modClientWiseBill>)new bllClientWiseBill(user).getClientWiseBill(new modClientWiseBill { CCLIENTBOID = "1201000000000001", DSTSRTBILLDATE = To }).Data);
            Assert.Equal(new object[] { 900, "AMC", 75.0 }, new object[] { amc.NFEESCODE, amc.CFEESDESCRIPTION, amc.NBILLVALUE });

            // a BSDA tariff charges the slab of the holding's value, 10 x 500: 20 + 1.80 + 1.80
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE000A01011', '2026-04-30', 500)");
            // Marking SILVR as BSDA with two slabs, up to 50000 at 20 and 50001 to 200000 at 25,
            // replaces the fixed 75 with the slab charge for the holding's value.
            new bllBSDAMaster(user).saveBSDAValuationdata(new List<modFeesCodes> { new modFeesCodes { CFEESMAINCODE = "SILVR", CISBSDA = true } },
                new List<modBSDAMaster> { new modBSDAMaster { NVALUATIONTO = 50000, NCHARGES = 20, DSTARTDATE = new DateTime(2026, 1, 1) },
                    new modBSDAMaster { NVALUTIONFROM = 50001, NVALUATIONTO = 200000, NCHARGES = 25, DSTARTDATE = new DateTime(2026, 1, 1) } });
            Assert.Equal(23.6, Assert.Single(Prepare(From, out message)).nBillAmount, 2);
            // a value with paise, 10 x 5000.07, is taken to the whole rupee above: 25 + 2.25 + 2.25
            TestDb.Exec("UPDATE ClosingRateMaster SET CLOSINGRATE = 5000.07 WHERE DTRANSACTIONDATE = '2026-04-30'");
            // Rounded up to 50001, the value reaches the second slab; unrounded, 50000.70 would
            // fall in the gap between 50000 and 50001.
            Assert.Equal(29.5, Assert.Single(Prepare(From, out message)).nBillAmount, 2);
        }

        private static modClientDetailsX CombinedBill(modUsers user)
        {
            // Reads the combined bill of the single client billed, from the XtraReport result
            // under the CombinedBill key.
            return Assert.Single((List<modClientDetailsX>)new bllCombinedBill(user).getCombinedBillRecord(new modCombinedBillParam { ReportType = ReportType.XtraReport })["CombinedBill"]);
        }

        [Fact]
        public void PrintedBillsShowThePreparedBillWithAnUntaxedFeeAndTheGstinOfTheDefaultState()
        {
            // taxable 50, untaxed 5, CGST and SGST 4.50 each
            Assert.Equal(64.0, Assert.Single(Prepare(From, out string message)).nBillAmount, 2);
            // The GST invoice takes its GSTIN and service state from the default state row the
            // constructor set.
            var invoice = Assert.Single(TestDb.Unpack<ListContainer>(new bllGSTTaxPayable(user).getGSTTaxPayableDetails(new modGSTTaxPayableParam { DFROMDATE = From, DTODATE = To }))
                .GetSourceOfKey<List<modGSTTaxPayable>>("DetailsList"));
            Assert.Equal(new[] { "27AAACD1234E1Z5", "Maharashtra" }, new[] { invoice.CGSTNUMBER, invoice.CCLBRSERVICESTATE });

            // The global bill is read for print with GST and accounting information on, for bill
            // dates from 30 April to 30 April.
            var global = Assert.Single(((ListContainer)new bllGlobalBill(user).getGlobalBillRecord(new GlobalBillReportParam { ReportType = ReportType.Print,
                FromDate = To, ToDate = To, IsGSTBill = true, IsAccountingInformation = true }).Data).GetSourceOfKey<List<modClientDetailsX>>("GlobalBill"));
            Assert.Equal(64.0, Assert.Single(global.BillInformation).CURBILLAMT, 2);
            // Each detail line's GST total includes its own tax, so the lines add up to the bill's
            // 64.
            Assert.Equal(64.0, global.BillDetailsList.Sum(l => l.NGSTTOTAL), 2);
            // The combined bill shows the tax as a single GST line: 4.50 + 4.50 = 9.
            Assert.Equal(9.0, CombinedBill(user).CombinedBillDetails.Find(b => b.CFEESDESCRIPTION == "GST").NTOTAL, 2);
        }

        [Fact]
        public void AFeeOfAnotherTariffIsNamedByItsDescriptionOnTheCombinedBillAndAsAnOpeningCharge()
        {
            // Fee 12 now exists under tariff T2 as Courier charges at 40, while Shah stays on T1.
            Assert.StartsWith("99", new bllChargesMaster(user).SaveCharges(new modChargeMaster { CFEESMAINCODE = "T2", CFEESMAINDESCRIPTION = "Courier tariff",
                NFEESCODE = 12, CFEESDESCRIPTION = "Courier charges", NFIXEDAMOUNT = 40, DCHARGESTARTDATE = new DateTime(2026, 1, 1) }));
            var charges = new bllAdditionalCharges(user);
            // This file line has no description, so the charge takes the fee's own description,
            // Courier charges.
            Assert.StartsWith("99", charges.SaveDetails(new DateTime(2026, 4, 3), WriteFile("opening.csv", "1201000000000001,12,200")));
            Assert.Equal("Courier charges", Assert.Single((List<modAdditionalCharges>)TestDb.Unpack<ListContainer>(charges.getAdditionalChargesDetails(new DateTime(2026, 4, 3)))[0]).CNSDLDESCRIPTION);
            // With the account opened on 3 April, the day of the charge, the April account opening
            // report lists that charge.
            TestDb.Exec("UPDATE ClientMaster SET DACCOUNTOPENINGDATE = '2026-04-03' WHERE CCLIENTBOID = '1201000000000001'");
            Prepare(From, out string message);
            Assert.Equal("Courier charges", Assert.Single(TestDb.Unpack<List<modAccountOpeningCharges>>(new MISReports.Register.bllAccountOpening(user).getAccountOpening(
                new modAccountOpeningChargesParam { DFROMDATE = From, DTODATE = To }))).CDESCRIPTION);
            // Charge lines come in the order Debit charges, Service fee, then the added fee, with
            // GST last.
            Assert.Equal(new[] { "Debit charges", "Service fee", "Courier charges", "GST" }, CombinedBill(user).CombinedBillDetails.ConvertAll(b => b.CFEESDESCRIPTION));
        }

        [Fact]
        public void LockedOrUnbilledDatesAreRefused()
        {
            var prep = new bllBillPrepartion(user);
            // With no bills there is no last bill date, and the call throws.
            Assert.Equal("Last Bill Date Details Does Not Exist.", Assert.Throws<FaultException>(() => prep.GetLastBillDate()).Message);
            // A BillControl row for the bill date makes preparation refuse, even with NLOCKED 0.
            TestDb.Exec("INSERT INTO BillControl (NFIRMNUMBER, DBILLDATE, NLOCKED) VALUES (1, '2026-04-30', 0)");
            Assert.Throws<FaultException>(() => Prepare(From, out string message));
            TestDb.Exec("INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE) VALUES (1, 1, '1201000000000002', '2026-03-31')");
            // After a March bill, validity gives back the last bill date, 31 March, rather than
            // the date asked, together with the lock text.
            var validity = TestDb.Unpack<BillPreparationParam>(prep.getBillDateValidity(To));
            Assert.Equal(new DateTime(2026, 3, 31), validity.ToDate);
            Assert.Equal("Bill Generation for this Date is Locked by System Administrator", validity.cIsBillLocked);
        }

        [Fact]
        public void MissingTransactionDatesAndClosingRatesAreListedAndLoaded()
        {
            // 3 April is seeded as a holiday of financial year 2026-2027. Shah also holds a second
            // ISIN, B, which has no closing rate.
            TestDb.Exec(@"INSERT INTO HolidayMaster (CFINANCIALYEAR, DHOLIDAYDATE, CHOLIDAYDESCRIPTION) VALUES ('2026-2027', '2026-04-03', 'Good Friday') ON CONFLICT DO NOTHING;
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, '1201000000000001', 'INE000B01019', '2026-04-02', 10)");
            var prep = new bllBillPrepartion(user);
            // Between 2 and 3 April only the 3rd has no transactions; it is listed day first and
            // flagged as the Good Friday holiday.
            var missing = TestDb.Unpack<List<modMissingTranDate>>(prep.GetMissingTranDates(new DateTime(2026, 4, 2), new DateTime(2026, 4, 3)));
            var day = Assert.Single(missing);
            Assert.Equal("03/04/2026", day.dMissingDate);
            Assert.Equal("Y", day.cIsHoliday);
            Assert.Equal("Good Friday", day.cDescription);

            // Only ISIN B, held without a closing rate, is missing; ISIN A has its rate for 2
            // April.
            var rates = TestDb.Unpack<List<modMissingCloseRate>>(prep.GetMissingClosingRate(From, To));
            Assert.Equal("INE000B01019", Assert.Single(rates).cISINCode);
            // The rates file gives a day-first date, an ISIN and a rate. Once it is saved nothing
            // is missing, and the list call throws.
            Assert.Equal("991 Closing Rate(s) saved.", prep.SetMissingClosingRate(WriteFile("rates.csv", "02/04/2026,INE000B01019,12.75")));
            Assert.Equal("Missing Closing Rate Details Does Not Exist.", Assert.Throws<FaultException>(() => prep.GetMissingClosingRate(From, To)).Message);
            // A file that does not exist gives a reply starting with 01 instead of a fault.
            Assert.StartsWith("01", prep.SetMissingClosingRate("no-such-file.csv"));
        }

        [Fact]
        public void ReBillChargesAgainAndShowsOldAndNewAmounts()
        {
            Prepare(From, out string message);
            var rebill = new bllReBillGeneration(user);
            var param = new ReBillPreparationParam { FromDate = From, ToDate = To };
            // GetReBillGenerationDetails reads the prepared bill without changing it.
            var before = Assert.Single(TestDb.Unpack<List<modReBillGeneration>>(rebill.GetReBillGenerationDetails(param)));
            Assert.Equal(64.0, before.NBILLAMOUNT, 2); // 50 + 5 + 4.50 + 4.50

            TestDb.Exec("UPDATE ClosingRateMaster SET CLOSINGRATE = 600");
            // SetReBillGenerationDetails charges again at the new rate (0.1 percent of 100 x 600
            // is 60), and the reply carries the old amount, the new one and their difference.
            var after = Assert.Single(TestDb.Unpack<List<modReBillGeneration>>(rebill.SetReBillGenerationDetails(param)));
            Assert.Equal(64.0, after.NOLDAMOUNT, 2);
            Assert.Equal(75.80, after.NNEWAMOUNT, 2); // 60 + 5 + 5.40 + 5.40
            Assert.Equal(11.80, after.NDIFF, 2);
            Assert.Equal("Bill Details Does Not Exist.", Assert.Throws<FaultException>(() => rebill.GetReBillGenerationDetails(
                new ReBillPreparationParam { FromDate = To.AddDays(1), ToDate = To.AddDays(2) })).Message);
        }

        [Fact]
        public void ManualRateReplacesTheChargeOfABillLine()
        {
            var bill = Assert.Single(Prepare(From, out string message));
            var amend = new bllManualBillAmendment(user);
            // getFiterData takes a filter kind and a bill date range and returns a ListContainer
            // whose item 0 is the list for that kind; a range with no bill throws.
            var clients = TestDb.Unpack<ListContainer>(amend.getFiterData("Client", To, To));
            Assert.Equal("Shah", Assert.Single((List<modCustomerBOID>)clients[0]).CCLIENTNAME);
            Assert.Equal(long.Parse(bill.cBillNo), Assert.Single((List<modManualBillamendments>)TestDb.Unpack<ListContainer>(amend.getFiterData("BillNo", To, To))[0]).NBILLNUMBER);
            Assert.Throws<FaultException>(() => amend.getFiterData("Client", From, From));
            // Shah is given branch PN and family F1, so the Branch and Family filters have one
            // entry each.
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('PN', 'Pune') ON CONFLICT DO NOTHING;
                INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F1', 'Shah family', 'PN') ON CONFLICT DO NOTHING;
                UPDATE ClientMaster SET CBRANCHCODE = 'PN', CFAMILYCODE = 'F1' WHERE CCLIENTBOID = '1201000000000001'");
            Assert.Equal("PN", Assert.Single((List<modBranchCode>)TestDb.Unpack<ListContainer>(amend.getFiterData("Branch", To, To))[0]).CBRANCHCODE);
            Assert.Equal("F1", Assert.Single((List<modFamilyCode>)TestDb.Unpack<ListContainer>(amend.getFiterData("Family", To, To))[0]).CFAMILYCODE);

            // Lines are looked up by bill number here and by client below. The first line has no
            // manual rate and shows the closing rate of 500.
            var lines = TestDb.Unpack<List<modManualBillamendments>>(amend.getBillDetails(new modManualBillamendments { NBILLNUMBER = long.Parse(bill.cBillNo) }));
            Assert.Equal(2, lines.Count);
            Assert.Null(lines[0].NMANUALRATE);
            Assert.Equal(500, lines[0].CCLRATE);
            var line = lines.Find(l => l.NFEESCODE == 10);
            // The amendment file names a line by its row id and gives a new charge of 12.50, which
            // replaces the computed 50 outright.
            Assert.Equal("991 Bill(s) amended.", amend.saveManualBillAmendmentDetails(WriteFile("manual.csv", line.CROWID + ",12.50"), "N"));
            Assert.Equal(12.5, TestDb.Unpack<List<modManualBillamendments>>(amend.getBillDetails(new modManualBillamendments { CCLIENTBOID = "1201000000000001" })).Find(l => l.NFEESCODE == 10).NMANUALRATE);
            // 12.50 + 5 + 1.13 + 1.13
            Assert.Equal(19.76, Assert.Single((List<modManualBillamendments>)TestDb.Unpack<ListContainer>(amend.getFiterData("Amount", To, To))[0]).NBILLAMOUNT);
        }

        [Fact]
        public void AdditionalChargesKeepDecimalRatesAndCheckClients()
        {
            AddCharge();
            var charges = new bllAdditionalCharges(user);
            var list = (List<modAdditionalCharges>)TestDb.Unpack<ListContainer>(charges.getAdditionalChargesDetails(new DateTime(2026, 4, 3)))[0];
            var charge = Assert.Single(list);
            // The 2.50 from the file comes back as 2.5, not rounded to a whole number, and the
            // line is marked not deleted.
            Assert.Equal(2.5, charge.NMANUALRATE);
            Assert.Equal("Courier", charge.CNSDLDESCRIPTION);
            Assert.Equal("N", charge.NDELETED);
            // getClientName returns the name through the out argument and throws for a BOID that
            // is not in ClientMaster.
            charges.getClientName("1201000000000001", out string name);
            Assert.Equal("Shah", name);
            Assert.Throws<FaultException>(() => charges.getClientName("1201000000009999", out name));
            // A file naming an unknown client raises no fault; the reply starts with 02 instead.
            Assert.StartsWith("02", charges.SaveDetails(new DateTime(2026, 4, 3), WriteFile("bad.csv", "1201000000009999,12,1")));
        }

        [Fact]
        public void BillsOfADateAreDeletedByRange()
        {
            // Putting Mehta on T1 with a debit of 10 makes a second bill, so the run gives two.
            TestDb.Exec(@"INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE) VALUES ('1201000000000002', 'T1', '2026-01-01');
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CDRCR, NQUANTITY) VALUES (1, '1201000000000002', 503, 'INE000A01011', '2026-04-02', 'D', 10)");
            Assert.Equal(2, Prepare(From, out string message).Count);
            var deletion = new bllBillDeletion(user);
            // The list of bill dates holds only 30 April, and that bill's transaction range starts
            // on 1 April; a date with no bill throws.
            Assert.Equal(To, Assert.Single(TestDb.Unpack<List<Model.MainReports.modFromToDate>>(deletion.getBillDate())).Date);
            var range = Assert.Single(TestDb.Unpack<List<modBillDeletion>>(deletion.getTransDate(new modBillDeletion { BillDate = To })));
            Assert.Equal(From, range.FromTranDate);
            Assert.Equal("No Bill Generated for given Date", Assert.Throws<FaultException>(() => deletion.getTransDate(new modBillDeletion { BillDate = From })).Message);

            // Selects bills by client code, here Mehta's alone.
            var byClient = new modBillDeletion { BillDate = To, ClientCodeCriteria = true, FromBillClientCode = "1201000000000002", ToBillClientCode = "1201000000000002" };
            deletion.getClientBOID(byClient);
            // Bill numbers 90 to 99 match no bill, so the lookup throws.
            Assert.Throws<FaultException>(() => deletion.getBillNo(new modBillDeletion { BillDate = To, FromBill = "90", ToBill = "99" }));
            Assert.Equal("Mehta", Assert.Single(TestDb.Unpack<List<modBillDeletion>>(deletion.getClientDetails(byClient))).ToClientName);
            // Deleting Mehta's bill succeeds once; a second try finds nothing and throws.
            Assert.Equal("1 Bill(s) deleted successfully.", deletion.SetBillProcedure(byClient));
            Assert.Equal("No Bill found to delete.", Assert.Throws<FaultException>(() => deletion.SetBillProcedure(byClient)).Message);
            // With UDSCriteria set for the date, the remaining bill, Shah's, is deleted.
            Assert.Equal("1 Bill(s) deleted successfully.", deletion.SetBillProcedure(new modBillDeletion { BillDate = To, UDSCriteria = true }));
        }

        [Fact]
        public void FeeDescriptionsAreListedAndRenamedFromAFile()
        {
            var fees = new bllChangeFeesDescription(user);
            // Each file line gives a fee code and its new description; here fee 10 is renamed.
            Assert.Equal("991 Fees Description(s) saved.", fees.bllSaveDescription(WriteFile("fees.csv", "10,Transfer charges")));
            var list = TestDb.Unpack<List<modChangeFeesDescription>>(fees.bllGetFeesDescription());
            // Fee codes come back as strings, in order, with the new description beside the old,
            // and fee 11 keeps its untaxed flag N.
            Assert.Equal(new[] { "10", "11" }, list.ConvertAll(f => f.NFEESCODE));
            Assert.Equal("Transfer charges", list[0].CNEWFEESDESCRIPTION);
            Assert.Equal("N", list[1].CAPPLYSERVICETAX);
            TestDb.Exec("TRUNCATE ChargesMaster CASCADE");
            // With no charges at all, the list call throws.
            Assert.Equal("Record Not Found.", Assert.Throws<FaultException>(() => fees.bllGetFeesDescription()).Message);
        }
    }
}
