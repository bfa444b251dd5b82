/*
 * Integration tests that run the courier, inward/outward document, register, slip reconciliation
 * and POA report business objects against a real test database. They check both the returned data
 * and the refusal messages raised as FaultException. The constructor resets the transactional
 * tables and seeds the master rows, and xUnit builds a new instance for every test, so each test
 * starts from the same state. SaveLot fills the courier tables through the business object, while
 * Slip writes client instruction rows straight into the database. Results come back through
 * TestDb.Unpack, and several reconciliation calls return a list of objects whose first and
 * sometimes second element is the typed list.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.SlipReconciliation;
using BusinessLogicLayer.Transactions;
using Model;
using Model.Helper;
using Model.MainReports.SlipReconciliation;
using Model.Transactions;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class CourierSlipRecoTests
    {
        /// <summary>
        /// Fixed day used as entry, POD, execution and closing-rate date. Report ranges are built
        /// from it or from offsets of it, so a filter on exactly this day matches the seeded rows.
        /// </summary>
        static readonly DateTime Exec = new DateTime(2026, 5, 4);

        public CourierSlipRecoTests()
        {
            // CASCADE also clears rows that depend on these tables. The master tables below are
            // not truncated, so their inserts use ON CONFLICT to stay repeatable across tests.
            // ClientMaster is truncated here, so its insert needs no conflict clause. The
            // ISINMaster upsert resets the company name every time.
            TestDb.Exec(@"TRUNCATE CourierDispatch, InwardOutwardDocument, InwardOutwardRegister, ClientInstruction, ClientMaster, SlipBookIssue, ClosingRateMaster CASCADE");
            TestDb.Exec(@"INSERT INTO CourierMaster (CCOURIERCODE, CCOURIERNAME) VALUES ('BD', 'Blue Dart') ON CONFLICT DO NOTHING;
                INSERT INTO DocumentMaster (NDOCUMENTCODE, CDOCUMENTDESC) VALUES (1, 'Bill'), (2, 'DIS Book') ON CONFLICT DO NOTHING;
                INSERT INTO PodStatusMaster (NPODSTATUS, CPODSTATUSDESC) VALUES (1, 'Delivered'), (2, 'Returned') ON CONFLICT DO NOTHING;
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE0CS001011', 'Alpha Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE) VALUES (1, '1200000000000001', 'Asha Rao', 'PN'), (1, '1200000000000002', 'Ravi Shah', 'MU')");
            // Static flag set before any business object runs. Being static, it keeps this value
            // for every later test in the process.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Builds one client-type courier line per BOID, with the POD code made from "POD" plus
        /// everything from index 15 on, so "1200000000000001" gives "POD1". A lotNo of 0 lets the
        /// business object assign the number, so the first save after the reset reports Lot No. 1.
        /// With no ids the line list is empty and the save is refused.
        /// </summary>
        static string SaveLot(int lotNo, params string[] typeIds)
        {
            var lines = new List<modCourierDetails>();
            foreach (string id in typeIds)
                lines.Add(new modCourierDetails { cType = "C", cTypeID = id, cDocType = 1, cPODCode = "POD" + id.Substring(15), cStatus = "1", dPODDate = Exec, cRemark = "sent" });
            return new bllCourierDetails(TestDb.User()).setCourierDetails(new modCourierDetailsParam
            {
                cCourierCode = "BD", dEntryDate = Exec, nLotNo = lotNo, cType = "C", cDocumentType = "O", CourierDetails = lines
            });
        }

        static void Slip(long serial, int sub, string boid, long qty, string poa = null)
        {
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSUBTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE,
                NQUANTITY, DEXECUTIONDATE, DDATEOFISSUE, CMAKER, CPOAID, CMARKETCODE) VALUES (1, @p0, @p1, @p0, 'DIS', 904, @p2, 'INE0CS001011', @p3, @p4, @p5, 'maker', @p6, 'NR')",
                serial, sub, boid, qty, Exec, Exec.AddDays(-30), (object)poa ?? DBNull.Value);
        }

        [Fact]
        public void CourierLotIsSavedFoundAndReported()
        {
            // Two BOIDs give two lines in one lot.
            Assert.Equal("Courier details saved successfully. Lot No. 1", SaveLot(0, "1200000000000001", "1200000000000002"));
            var bll = new bllCourierDetails(TestDb.User());
            var lines = TestDb.Unpack<List<modCourierDetails>>(bll.getCourierDetails(new modCourierDetailsParam { cCourierCode = "BD", nLotNo = 1 }));
            Assert.Equal(new[] { "1200000000000001", "1200000000000002" }, lines.ConvertAll(l => l.cTypeID));
            // The stored "O" document type comes back as the word Outward.
            Assert.Equal("Outward", lines[0].Cdocumenttype);
            Assert.Equal("1", lines[0].cStatus);

            // The report joins the seeded masters: type "C" becomes Client, document 1 becomes its
            // description, and status "1" becomes its status description.
            var report = TestDb.Unpack<List<modCourierDetails>>(bll.getCourierDetailsReport(new modCourierReportDetails { dFromDate = Exec, dToDate = Exec }));
            Assert.Equal(2, report.Count);
            Assert.Equal("Client", report[0].cType);
            Assert.Equal("Bill", report[0].cDocumentDesc);
            Assert.Equal("Delivered", report[0].cPODStatusDesc);
        }

        [Fact]
        public void CourierLookupsListDocumentsAndPodStatuses()
        {
            var bll = new bllCourierDetails(TestDb.User());
            var documents = TestDb.Unpack<List<FillAllComboBox>>(bll.getCourierDocument(new modCourierDetailsParam()));
            // The lookup values are compared as strings here, while the inward/outward document
            // lookup below is checked through the numeric VALUEMEMBER.
            Assert.Contains(documents, d => d.StringValueMember == "2" && d.DISPLAYMEMBER == "DIS Book");
            var statuses = TestDb.Unpack<List<FillAllComboBox>>(bll.getPODStatus());
            Assert.Contains(statuses, d => d.StringValueMember == "2" && d.DISPLAYMEMBER == "Returned");
        }

        [Fact]
        public void CourierFindAndSaveRefusals()
        {
            SaveLot(0, "1200000000000001");
            SaveLot(0, "1200000000000002");
            var bll = new bllCourierDetails(TestDb.User());
            // Two separate saves with lotNo 0 produce lots 1 and 2. Asking without a lot number
            // while several lots exist raises a fault that lists them.
            var several = Assert.Throws<FaultException>(() => bll.getCourierDetails(new modCourierDetailsParam { cCourierCode = "BD" }));
            Assert.Equal("Multiple Lot No. Found, Kindly Choose one of them. 1, 2", several.Message);
            Assert.Equal("Courier Details Not Found", Assert.Throws<FaultException>(() => bll.getCourierDetails(new modCourierDetailsParam { cCourierCode = "BD", nLotNo = 9 })).Message);
            // Calling SaveLot with no ids sends an empty line list.
            Assert.Equal("No courier details to save.", Assert.Throws<FaultException>(() => SaveLot(0)).Message);
            // The day after Exec has no courier rows.
            Assert.Equal("Courier Report Details Not Found", Assert.Throws<FaultException>(() =>
                bll.getCourierDetailsReport(new modCourierReportDetails { dFromDate = Exec.AddDays(1), dToDate = Exec.AddDays(1) })).Message);
        }

        [Fact]
        public void InwardOutwardDocumentsAreSavedAndListed()
        {
            var bll = new bllInwardOutward(TestDb.User());
            Assert.Contains(TestDb.Unpack<List<FillAllComboBox>>(bll.getDocumentCode()), d => d.VALUEMEMBER == 1 && d.DISPLAYMEMBER == "Bill");
            Assert.Equal("Document saved successfully.", bll.SaveInwardOutward(new modInwardOutward { CCLIENTBOID = "1200000000000001", NDOCUMENTCODE = 2, DDOCUMENTDATE = Exec, DRECGIVDATE = Exec, CINOUTFLAG = "O", CRECGIVBY = "Peon" }));
            // The second document is inward and carries only the minimal fields.
            bll.SaveInwardOutward(new modInwardOutward { CCLIENTBOID = "1200000000000001", NDOCUMENTCODE = 1, DRECGIVDATE = Exec, CINOUTFLAG = "I" });

            // With the O flag and false, only the outward entry is returned, and it carries the
            // joined document description and client name.
            var outward = TestDb.Unpack<List<modInwardOutward>>(bll.getInwardDoucumentDetails(new modInwardOutward { CCLIENTBOID = "1200000000000001", CINOUTFLAG = "O" }, false));
            Assert.Single(outward);
            Assert.Equal("DIS Book", outward[0].CDOCUMENTDESC);
            Assert.Equal("Asha Rao", outward[0].CCLIENTNAME);
            // With true and no flag, both entries of the client come back.
            Assert.Equal(2, TestDb.Unpack<List<modInwardOutward>>(bll.getInwardDoucumentDetails(new modInwardOutward { CCLIENTBOID = "1200000000000001" }, true)).Count);

            Assert.Equal("Inward/Outward flag must be I or O.", Assert.Throws<FaultException>(() => bll.SaveInwardOutward(new modInwardOutward { CCLIENTBOID = "1200000000000001", CINOUTFLAG = "X" })).Message);
            // The second seeded client has no documents.
            Assert.Equal("No Record Found", Assert.Throws<FaultException>(() => bll.getInwardDoucumentDetails(new modInwardOutward { CCLIENTBOID = "1200000000000002" }, true)).Message);
        }

        [Fact]
        public void RegisterEntriesAreSavedEditedAndListed()
        {
            var bll = new bllInwardOutwardRegister(TestDb.User());
            Assert.Equal("Register entry saved successfully.", bll.SaveInwardOutwardRegister(new modInwardOutwardRegister { DDATE = Exec, CINOUTCBO = "Inward Register", CRECEIVEDFROM = "NSDL", NQUANTITY = 5 }));
            bll.SaveInwardOutwardRegister(new modInwardOutwardRegister { DDATE = Exec.AddDays(1), CINOUTCBO = "Outward Register", CNAME = "Asha Rao" });

            var inward = TestDb.Unpack<List<modInwardOutwardRegister>>(bll.getInwardOutwardRegister(new modInwardOutwardRegister { CINOUTCBO = "Inward Register" }, true));
            Assert.Single(inward);
            Assert.Equal("Inward Register", inward[0].CINOUTCBO);
            // Saving the row read back from the list updates it in place, which is why a single
            // edited row is found afterwards.
            inward[0].NQUANTITY = 7;
            bll.SaveInwardOutwardRegister(inward[0]);
            var edited = TestDb.Unpack<List<modInwardOutwardRegister>>(bll.getInwardOutwardRegister(new modInwardOutwardRegister { CINOUTCBO = "Inward Register", DDATE = Exec }, false));
            Assert.Equal(7, Assert.Single(edited).NQUANTITY);

            // The outward entry is dated one day after Exec, so a filter on Exec with false finds
            // nothing.
            Assert.Equal("No Record Found", Assert.Throws<FaultException>(() => bll.getInwardOutwardRegister(new modInwardOutwardRegister { CINOUTCBO = "Outward Register", DDATE = Exec }, false)).Message);
            Assert.Equal("Date is required.", Assert.Throws<FaultException>(() => bll.SaveInwardOutwardRegister(new modInwardOutwardRegister())).Message);
        }

        [Fact]
        public void SlipsAreListedZoomedAndMarkedReconciled()
        {
            // Serial 10 has two sub-transactions, of 100 and 50, and serial 9 has one of 20, so
            // the listing returns three rows.
            Slip(10, 1, "1200000000000001", 100);
            Slip(10, 2, "1200000000000001", 50);
            Slip(9, 1, "1200000000000002", 20);
            var bll = new bllSlipReconciliation(TestDb.User());
            var param = new SlipReconciliationParam { dExecutionDate = Exec };
            var slips = (List<modSlipReconciliation>)TestDb.Unpack<List<object>>(bll.getSlipReconciliationDetails(param))[0];
            Assert.Equal(3, slips.Count);
            // The slip number is returned left-padded with spaces to width 4.
            Assert.Equal("  10", slips[0].cSLIPNO);
            Assert.False(slips[0].Select);
            Assert.Equal("Alpha Ltd", slips[0].CCOMPANYNAME);

            // The zoom, filtered by tag, serial and file type, returns the sub-transaction
            // quantities in order.
            var zoom = (List<modSlipBookBranch>)TestDb.Unpack<List<object>>(bll.getSlipReconciliationZoom(new SlipReconciliationParam { cSlipBookTag = "DIS", cSerialNo = "10", cIT = "904", dExecutionDate = Exec }))[0];
            Assert.Equal(new[] { 100.0, 50.0 }, zoom.ConvertAll(z => z.NQUANTITY));

            // Only the first row is marked, yet the branch listing afterwards shows every row of
            // that client's serial 10 as reconciled.
            slips[0].Select = true;
            Assert.Equal("Slip reconciliation saved successfully.", bll.SetSlipReconciliation(new SlipReconciliationParam { SlipList = new List<modSlipReconciliation> { slips[0] } }));
            slips = (List<modSlipReconciliation>)TestDb.Unpack<List<object>>(bll.getSlipReconciliationDetails(new SlipReconciliationParam { dExecutionDate = Exec, BranchCode = "PN" }))[0];
            Assert.True(slips.TrueForAll(s => s.Select && s.cRECO == "Y"));
        }

        [Fact]
        public void SlipReconciliationRefusals()
        {
            var bll = new bllSlipReconciliation(TestDb.User());
            // Nothing is listed because the constructor emptied ClientInstruction.
            Assert.Equal("Details for Slip Reconciliation not found", Assert.Throws<FaultException>(() => bll.getSlipReconciliationDetails(new SlipReconciliationParam { dExecutionDate = Exec })).Message);
            Assert.Equal("Details for Slip Reconciliation of Branch not found", Assert.Throws<FaultException>(() =>
                bll.getSlipReconciliationZoom(new SlipReconciliationParam { cSlipBookTag = "DIS", cSerialNo = "1", dExecutionDate = Exec })).Message);
            Assert.Equal("No slips to reconcile.", Assert.Throws<FaultException>(() => bll.SetSlipReconciliation(new SlipReconciliationParam())).Message);
            // The fault for an unknown slip names its tag and serial.
            Assert.Equal("Slip DIS 77 not found.", Assert.Throws<FaultException>(() => bll.SetSlipReconciliation(new SlipReconciliationParam
            { SlipList = new List<modSlipReconciliation> { new modSlipReconciliation { cSLIPBOOKTAG = "DIS", cSERIALNO = "77", Select = true } } })).Message);
        }

        [Fact]
        public void ReconciliationReportsCountDoneAndPendingSlips()
        {
            Slip(10, 1, "1200000000000001", 100);
            Slip(9, 1, "1200000000000002", 20);
            // Closing rates of 2 on Exec and 3 five days later. The detail report values the 100
            // shares at 100 × 2 = 200 as on the date and 100 × 3 = 300 at the later rate.
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE0CS001011', @p0, 2), ('INE0CS001011', @p1, 3)", Exec, Exec.AddDays(5));
            // A slip book of 20 leaves issued to the first client, matched against serial 10 in
            // the detail report.
            TestDb.Exec("INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES) VALUES (1, '1200000000000001', 'DIS', 1, 1, 20, 20)");
            new bllSlipReconciliation(TestDb.User()).SetSlipReconciliation(new SlipReconciliationParam
            { SlipList = new List<modSlipReconciliation> { new modSlipReconciliation { cSLIPBOOKTAG = "DIS", cSERIALNO = "10", Select = true } } });
            var user = TestDb.User();

            var summary = TestDb.Unpack<List<modSlipReconciliationSummary>>(new bllSlipReconciliationSummary(user).getSlipReconciliationSummarys(
                new SlipReconciliationSummaryParam { dFromDate = Exec, dToDate = Exec }));
            // The first client's branch has one slip, reconciled through the call above, so total
            // 1, done 1 and pending 0. The second client's serial 9 stays unreconciled.
            var pn = summary.Find(s => s.CBRANCHCODE == "PN");
            Assert.Equal(new[] { 1.0, 1.0, 0.0 }, new[] { pn.NTOTAL, pn.NRECODONE, pn.NRECOPENDING });
            Assert.Equal("tester", pn.CRECONCILEDBY);
            Assert.Equal(0.0, summary.Find(s => s.CBRANCHCODE == "MU").NRECODONE);

            var detail = Assert.Single(TestDb.Unpack<List<modSlipReconciliationDetail>>(new bllSlipReconciliationDetail(user).getSlipReconciliationDetails(
                new SlipReconciliationDetailParam { dFromDate = Exec, dToDate = Exec })));
            // CDATE is formatted as day/month/year.
            Assert.Equal(new object[] { 10L, "04/05/2026", "1200000000000001", 200.0, 300.0 }, new object[] { detail.NSERIALNO, detail.CDATE, detail.CISSUEDTO, detail.NASONVAL, detail.NTODAYVAL });

            // Three days after Exec, serial 9 is still pending with an age of 3 days.
            // IsRetriveZoom adds a second element holding its sub-transaction rows.
            var pending = TestDb.Unpack<List<object>>(new bllSlipPending(user).getSlipPendingDetails(new SlipPendingParam { dAsOnDate = Exec.AddDays(3), IsRetriveZoom = true }));
            var slip = Assert.Single((List<modSlipPending>)pending[0]);
            Assert.Equal(new object[] { 9L, 3, "MU" }, new object[] { slip.nSLIPNO, slip.nNOOFDAYS, slip.cBRCODE });
            Assert.Equal(20.0, Assert.Single((List<modSlipBookBranch>)pending[1]).NQUANTITY);
            Assert.Single(TestDb.Unpack<List<modSlipPending>>(new bllSlipPending(user).getSlipPendingZoomDetails(new SlipPendingParam { dAsOnDate = Exec })));
            // The day before Exec is earlier than every instruction, so nothing is pending.
            Assert.Equal("Details for Slip Pending Details not found", Assert.Throws<FaultException>(() =>
                new bllSlipPending(user).getSlipPendingDetails(new SlipPendingParam { dAsOnDate = Exec.AddDays(-1) })).Message);
        }

        [Fact]
        public void PoaListShowsInstructionsUnderPoaWithValue()
        {
            // Only serial 10 carries a POA id, so the list holds one row valued at 100 × 2.5 =
            // 250.
            Slip(10, 1, "1200000000000001", 100, "POA1");
            Slip(9, 1, "1200000000000002", 20);
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE0CS001011', @p0, 2.5)", Exec);
            var bll = new bllPOAListReport(TestDb.User());
            var list = TestDb.Unpack<List<POAList>>(bll.getPOAListDetails(new modPOAList { dFromDate = Exec, dToDate = Exec }));
            var row = Assert.Single(list);
            Assert.Equal(new object[] { 10, "Asha Rao", 100L, 250.0 }, new object[] { row.NSERIALNO, row.CCLIENTNAME, row.NQUANTITY, row.VALUE });
            // A POA id that no instruction carries gives the not-found fault.
            Assert.Equal("POA Report Details Not Found", Assert.Throws<FaultException>(() =>
                bll.getPOAListDetails(new modPOAList { dFromDate = Exec, dToDate = Exec, cPOAID = "POA2" })).Message);
        }
    }
}
