/*
 * Tests the business classes behind the utility screens against a test database. The areas covered
 * are daily screen-hit logging and its report, lock-date storage, report notes per statement, and
 * re-initialising export batches for client, pledge, demat, remat and freeze instructions. Each
 * test seeds rows with TestDb.Exec, calls a bll object built from TestDb.User(), and reads results
 * through TestDb.Unpack. Refused calls are checked by the message that TestDb.Refused returns. The
 * batch tests call AddExportedInstructions first, so the batch numbers they expect come from that
 * seed.
 */
using System;
using System.Collections.Generic;
using BusinessLogicLayer.Utility;
using Model;
using Model.Helper;
using Model.Transactions;
using Model.Transactions.Remat;
using Model.Utility;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Every seeded instruction and every batch query in this class uses this one execution
        /// date, so lookups by date find the seeded rows.
        /// </summary>
        private static readonly DateTime ExecDate = new DateTime(2026, 5, 4);

        public UtilityTests()
        {
            // CASCADE also clears rows that reference these tables. Without this truncation,
            // counts such as the three hits or the single lock row would include rows left by
            // earlier tests.
            TestDb.Exec("TRUNCATE DailyHitLog, DataLockDates, ReportNotes, ClientInstruction, PledgeInstruction, ClientMaster, ISINMaster, ReasonMaster CASCADE");
            // Global.IsBranch is static state shared by every bll object, so it is reset to "N"
            // rather than left as another test set it.
            CYLEDOR.Global.IsBranch = "N";
        }

        [Fact]
        public void ScreenHitsAreCountedByOptionOperatorAndHour()
        {
            var hits = new bllDailyHitReports(TestDb.User());
            // Two hits on the same option by the same operator plus one on another option give
            // totals of 2 and 1 in each grouping below.
            hits.InsertDailyHits("Masters", "Branch Master", "ravi");
            hits.InsertDailyHits("Masters", "Branch Master", "ravi");
            hits.InsertDailyHits("Utility", "Report Notes", "meena");

            // getData returns two picker lists for the day: index 0 holds the distinct options and
            // index 1 the distinct operators, both alphabetical here.
            var pickers = TestDb.Unpack<ListContainer>(hits.getData(DateTime.Today));
            Assert.Equal(new[] { "Branch Master", "Report Notes" }, ((List<FillAllComboBox>)pickers[0]).ConvertAll(c => c.StringValueMember));
            Assert.Equal(new[] { "meena", "ravi" }, ((List<FillAllComboBox>)pickers[1]).ConvertAll(c => c.DISPLAYMEMBER));

            string total;
            // The report holds four lists: raw hits, counts per option, counts per operator and
            // counts per hour. The total comes back as a string through the out parameter.
            var report = TestDb.Unpack<ListContainer>(hits.gethitDetails(new modDailyHitReportParam { DTRANSDATE = DateTime.Today }, out total));
            Assert.Equal("3", total);
            var daily = (List<modDailyHitReport>)report[0];
            Assert.Equal("Masters", daily[0].CFIREDFROM);
            // The login computer is recorded from the machine running the call.
            Assert.Equal(Environment.MachineName, daily[0].CLOGINCOMPUTER);
            var options = (List<modDailyHitReport>)report[1];
            Assert.Equal(("Branch Master", 2.0), (options[0].COPTION, options[0].TIMES));
            // ravi's two hits come first, ahead of meena's one, even though meena sorts earlier
            // alphabetically.
            Assert.Equal(("ravi", 2.0), (((List<modDailyHitReport>)report[2])[0].OPERATOR, ((List<modDailyHitReport>)report[2])[0].HITS));
            // All three hits are expected in a single hour bucket.
            var hour = Assert.Single((List<modDailyHitReport>)report[3]);
            Assert.Equal(3.0, hour.TOTALCOUNT);
            // The bucket label is built from the first two characters of the access time, so a
            // time starting "14" gives "14:00-14:59".
            Assert.Equal(daily[0].CTIMEACCESSED.Substring(0, 2) + ":00-" + daily[0].CTIMEACCESSED.Substring(0, 2) + ":59", hour.CHOURS);

            // Filtering on COPERATOR leaves only meena's single hit.
            hits.gethitDetails(new modDailyHitReportParam { DTRANSDATE = DateTime.Today, COPERATOR = "meena" }, out total);
            Assert.Equal("1", total);
            // A day with no hits is refused with this message instead of returning empty lists.
            Assert.Equal("No Records found.", TestDb.Refused(() => hits.gethitDetails(new modDailyHitReportParam { DTRANSDATE = DateTime.Today.AddDays(-1) }, out total)));
        }

        [Fact]
        public void LockDatesAreSavedAndAKindNeverLockedReadsAs1900()
        {
            var locks = new bllLockUnlockDataFiles(TestDb.User());
            // With the table emptied by the constructor, reading before any save is refused rather
            // than returning defaults.
            Assert.Equal("Record Not Found.", TestDb.Refused(() => locks.getdates()));

            // Each of the seven kinds gets a different day, one day apart, so a date stored in or
            // read from the wrong column fails the checks below.
            var dates = new modLockUnlockDataFiles { IDTRANDATE = new DateTime(2026, 3, 31), IDHOLDDATE = new DateTime(2026, 3, 30), IDCBRECDATE = new DateTime(2026, 3, 29),
                IDCBPAYDATE = new DateTime(2026, 3, 28), IDJVDATE = new DateTime(2026, 3, 27), IDBILLDATE = new DateTime(2026, 3, 26), IDINSTDATE = new DateTime(2026, 3, 25) };
            // The success message is expected with its leading "99" exactly as returned.
            Assert.Equal("99Lock dates saved successfully.", locks.saveLockUnlockDataFiles(dates));
            // Exactly one row of lock dates is expected after a save.
            var saved = Assert.Single(TestDb.Unpack<List<modLockUnlockDataFiles>>(locks.getdates()));
            Assert.Equal(new DateTime(2026, 3, 31), saved.IDTRANDATE);
            Assert.Equal(new DateTime(2026, 3, 26), saved.IDBILLDATE);
            Assert.Equal(new DateTime(2026, 3, 25), saved.IDINSTDATE);

            // Clearing one column directly stands for a kind that was never locked.
            TestDb.Exec("UPDATE DataLockDates SET DJVDATE = NULL");
            // The null column reads back as 1 January 1900 instead of null.
            Assert.Equal(new DateTime(1900, 1, 1), Assert.Single(TestDb.Unpack<List<modLockUnlockDataFiles>>(locks.getdates())).IDJVDATE);
        }

        [Fact]
        public void ReportNotesAreSavedPerStatementAndListedByLine()
        {
            var notes = new bllReportNotes(TestDb.User());
            // Before anything is saved, listing is refused with this message.
            Assert.Equal("Record Not Found", TestDb.Refused(() => notes.getReportsNotes()));

            var lines = new List<modReportNotes>();
            for (int i = 1; i <= 10; i++)
                lines.Add(new modReportNotes { Label = "Line " + ((i - 1) % 5 + 1), Note = i <= 5 ? "Holding note " + i : "Transaction note " + i });
            Assert.Equal("Report notes saved successfully.", notes.UpdateReportNotes(lines));

            var container = TestDb.Unpack<ListContainer>(notes.getReportsNotes());
            // The Indexer maps each statement name to its list position, and Billing is present
            // even though no billing lines were sent.
            Assert.Equal(new Dictionary<string, int> { { "Holding", 0 }, { "Transaction", 1 }, { "Billing", 2 } }, container.Indexer);
            var holding = (List<modReportNotes>)container[0];
            Assert.Equal(new[] { "Line 1", "Line 2", "Line 3", "Line 4", "Line 5" }, holding.ConvertAll(n => n.Label));
            Assert.Equal("Holding note 1", holding[0].Note);
            // Index 4 of the transaction list is its fifth line, i = 10.
            Assert.Equal("Transaction note 10", ((List<modReportNotes>)container[1])[4].Note);
            // Billing lines that were never sent read back with empty notes rather than being left
            // out.
            Assert.All((List<modReportNotes>)container[2], n => Assert.Equal(string.Empty, n.Note));

            // Seven lines give five holding lines but only two transaction lines, and that is
            // refused with this message.
            Assert.Equal("Report notes not saved: 5 lines expected for each statement.", TestDb.Refused(() => notes.UpdateReportNotes(lines.GetRange(0, 7))));
        }

        /// <summary>
        /// Seeds one ISIN, two clients and five client instructions on the execution date. Serial
        /// 101 has two sub-transactions (25.5 and 10) in batch 7, serial 102 is in batch 8, serial
        /// 103 has no batch, and serial 104 has slip tag T in batch 9.
        /// </summary>
        private static void AddExportedInstructions()
        {
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000000001', 'Acme Ltd')");
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, '1000000000000001', 'Asha'), (1, '1000000000000002', 'Ravi')");
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSUBTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY,
                CMARKETCODE, CSETTLEMENTNO, DEXECUTIONDATE, NBATCHNO) VALUES
                (1, 1, 1, 101, 'S', NULL, '1000000000000001', 'INE000000001', 25.5, 'NR', '2026084', @p0, 7),
                (1, 1, 2, 101, 'S', NULL, '1000000000000001', 'INE000000001', 10, 'NR', '2026084', @p0, 7),
                (1, 2, 1, 102, 'S', NULL, '1000000000000002', 'INE000000001', 5, 'NR', '2026084', @p0, 8),
                (1, 3, 1, 103, 'S', NULL, '1000000000000002', 'INE000000001', 5, 'NR', '2026084', @p0, NULL),
                (1, 4, 1, 104, 'T', NULL, '1000000000000002', 'INE000000001', 5, 'NR', '2026084', @p0, 9)", ExecDate);
        }

        [Fact]
        public void AnExportBatchIsListedAndReInitialised()
        {
            AddExportedInstructions();
            var batches = new bllReInitializeBatchNumber(TestDb.User());

            // Kind 0 lists only batches 7 and 8: serial 103 has no batch, and the tag T row in
            // batch 9 is listed under kind 1 in the next test.
            Assert.Equal(new[] { 7, 8 }, TestDb.Unpack<List<FillAllComboBox>>(batches.getBatchNo(0, ExecDate)).ConvertAll(b => b.VALUEMEMBER));
            var lines = TestDb.Unpack<List<modPayInInterDepoPool>>(batches.getInstructionDetail(0, ExecDate, 7));
            // Both sub-transactions of serial 101 come back as lines of batch 7.
            Assert.Equal(2, lines.Count);
            // Client and company names are filled from ClientMaster and ISINMaster by BO id and
            // ISIN code.
            Assert.Equal(("101", "Asha", "Acme Ltd", "2026084", 25.5), (lines[0].NSERIALNO, lines[0].CLNAME, lines[0].CISINNAME, lines[0].CSETTLEMENTNO, lines[0].NQUANTITY.Value));

            // The count in the message is the two sub-transaction rows, not the one serial.
            Assert.Equal("Batch 7 re-initialised: 2 instructions can be exported again.", batches.SaveBatchReInitial(0, ExecDate, 7));
            // Once re-initialised, batch 7 drops out of the list, leaving batch 8.
            Assert.Equal(8, Assert.Single(TestDb.Unpack<List<FillAllComboBox>>(batches.getBatchNo(0, ExecDate))).VALUEMEMBER);
            // A second re-initialisation of the same batch is refused, with the execution date in
            // the message.
            Assert.Equal("Batch 7 of 04/05/2026 not found.", TestDb.Refused(() => batches.SaveBatchReInitial(0, ExecDate, 7)));
            Assert.Equal("Record not Found", TestDb.Refused(() => batches.getInstructionDetail(0, ExecDate, 7)));
        }

        [Fact]
        public void EachKindOfBatchReadsItsOwnInstructions()
        {
            AddExportedInstructions();
            // This ReasonMaster row supplies the description for reason code 9 used by the
            // instruction below.
            TestDb.Exec("INSERT INTO ReasonMaster VALUES ('T', 940, 9, 'Account closure')");
            // An instruction with tag L, file type 940 and reason 9 in batch 3, naming the other
            // DP and BO it goes to.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, COTHERDPID, COTHERCLIENTBOID,
                NTRANSFERREASONCODE, DEXECUTIONDATE, NBATCHNO) VALUES (1, 5, 105, 'L', 940, '1000000000000001', 'IN300002', '20000001', 9, @p0, 3)", ExecDate);
            TestDb.Exec(@"INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, NFILETYPE, CPLEDGORBOID, CPLEDGEECLIENTID, CISINCODE, NQUANTITY, DEXECUTIONDATE, NBATCHNO)
                VALUES (1, 6, 501, 908, '1000000000000001', '1000000000000002', 'INE000000001', 40, @p0, 4)", ExecDate);
            var batches = new bllReInitializeBatchNumber(TestDb.User());

            // Kind 1 lists only batch 9, the tag T row seeded by AddExportedInstructions.
            Assert.Equal(9, Assert.Single(TestDb.Unpack<List<FillAllComboBox>>(batches.getBatchNo(1, ExecDate))).VALUEMEMBER);
            // Kind 18 reads batch 3 as account-closure rows, with the reason text taken from
            // ReasonMaster.
            var closure = Assert.Single(TestDb.Unpack<List<modAccountClosureTransmission>>(batches.getInstructionDetail(18, ExecDate, 3)));
            Assert.Equal(("Asha", "20000001", "Account closure"), (closure.CLNAME, closure.COTHERCLIENTBOID, closure.CTRANSREASON));
            // Kind 5 finds no batch on this date and is refused.
            Assert.Equal("Record not Found", TestDb.Refused(() => batches.getBatchNo(5, ExecDate)));
            // Kind 9 reads PledgeInstruction, so batch 4 here comes from that table and not from
            // the client instructions.
            var pledge = Assert.Single(TestDb.Unpack<List<modPledgeConfirmation>>(batches.getInstructionDetail(9, ExecDate, 4)));
            // The serial comes back as NSLIPNO. CPLEDGORCLIENT holds the pledgor's name Asha and
            // CPLEDGORCLIENTNAME the pledgee's name Ravi.
            Assert.Equal((501L, "Asha", "Ravi", 40.0), (pledge.NSLIPNO, pledge.CPLEDGORCLIENT, pledge.CPLEDGORCLIENTNAME, pledge.NQUANTITY.Value));
        }

        [Fact]
        public void DematRematAndFreezeBatchesAreListedAndReInitialised()
        {
            AddExportedInstructions();
            // The constructor does not clear these three tables, so this test empties them itself
            // before seeding one row each in batches 12, 3 and 4.
            TestDb.Exec(@"TRUNCATE DematRequest, RematRequest, FreezeUnfreeze CASCADE;
                INSERT INTO DematRequest (NFIRMNUMBER, CCLIENTBOID, CISINCODE, CDRFNUMBER, NTOTALQUANTITY, NNOOFCERTIFICATES, DENTRYDATE, CSTATUSFLAG, NBATCHNO)
                    VALUES (1, '1000000000000001', 'INE000000001', 'DRF12', 100, 2, @p0, 'V', 12);
                INSERT INTO RematRequest (NFIRMNUMBER, CCLIENTBOID, CISINCODE, CRRFNUMBER, NTOTALQUANTITY, DENTRYDATE, CSTATUSFLAG, NBATCHNO)
                    VALUES (1, '1000000000000002', 'INE000000001', 'RRF3', 10, @p0, 'V', 3);
                INSERT INTO FreezeUnfreeze (NFIRMNUMBER, CFREEZEFLAG, CFREEZEREFERENCENO, CCLIENTBOID, CISINCODE, NQUANTITY, DEXECUTIONDATE, CSTATUSFLAG, NBATCHNO)
                    VALUES (1, 'F', 'FRZ4', '1000000000000002', 'INE000000001', 40, @p0, 'V', 4)", ExecDate);
            var batches = new bllReInitializeBatchNumber(TestDb.User());

            // Kind 6 lists the demat batch 12.
            Assert.Equal(12, Assert.Single(TestDb.Unpack<List<FillAllComboBox>>(batches.getBatchNo(6, ExecDate))).VALUEMEMBER);
            var demat = Assert.Single(TestDb.Unpack<List<modRematEntry>>(batches.getInstructionDetail(6, ExecDate, 12)));
            // Demat rows come back as modRematEntry, with the DRF number in CRRFNUMBER and the
            // total quantity in NQUANTITY.
            Assert.Equal(("DRF12", 2, "Asha", 100.0), (demat.CRRFNUMBER, demat.NNOOFCERTIFICATE, demat.CCLIENTNAME, demat.NQUANTITY.Value));
            Assert.Equal("RRF3", Assert.Single(TestDb.Unpack<List<modRematEntry>>(batches.getInstructionDetail(7, ExecDate, 3))).CRRFNUMBER);
            // Kind 20 reads the freeze table: flag F is shown as "Freeze" and the reference number
            // is returned in CBPINSTID.
            var freeze = Assert.Single(TestDb.Unpack<List<modFreezeUnFreeze>>(batches.getInstructionDetail(20, ExecDate, 4)));
            Assert.Equal(("Ravi", "Freeze", "FRZ4", 40.0), (freeze.CCLIENTNAME, freeze.CFREEZEDESC, freeze.CBPINSTID, freeze.NQUANTITY.Value));

            Assert.Equal("Batch 12 re-initialised: 1 instructions can be exported again.", batches.SaveBatchReInitial(6, ExecDate, 12));
            // The kind chooses the table, so batch 4 here means only the freeze row.
            Assert.Equal("Batch 4 re-initialised: 1 instructions can be exported again.", batches.SaveBatchReInitial(20, ExecDate, 4));
            // With its only batch re-initialised, kind 20 has nothing left to list on the date.
            Assert.Equal("Record not Found", TestDb.Refused(() => batches.getBatchNo(20, ExecDate)));
        }
    }
}
