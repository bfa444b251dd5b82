/*
 * Runs the export, LD comparison and reconciliation services against a live database and checks
 * both the records they list and the pipe-delimited files they write into the user's output
 * folder. The constructor empties the instruction, request, holding, transaction and log tables
 * and reseeds one company, its parameters, one ISIN and one client, so each test starts from the
 * same master rows. Most tests seed a few source rows, list what is ready, export it, and then
 * list or export again. The second call shows that exported rows have moved to a pending state or
 * are now refused with a fault message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using BusinessLogicLayer.Files;
using Model;
using Model.Files;
using Model.Masters;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.Settings;
using Model.Transactions;
using Npgsql;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the constructor's reset and the fresh output
    /// folder apply to every test separately.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// Every seeded instruction, request, holding and transaction uses this BO ID, and the file
        /// assertions splice it between pipes to match whole fields.
        /// </summary>
        private const string Boid = "IN30000170000001";
        /// <summary>
        /// This is the single ISIN used throughout; the constructor names it in ISINMaster so
        /// listings can show its company name.
        /// </summary>
        private const string Isin = "INE000X01011";
        /// <summary>
        /// This user carries the output folder that every export writes into, and, in the LD
        /// comparison test, the LD connection string.
        /// </summary>
        private readonly Model.User.modUsers user;

        public ExportTests()
        {
            // TRUNCATE with CASCADE also clears rows that depend on these tables. The upserts
            // restore fixed company parameters: internet transaction ID 0, internet instruction ID
            // 5 and reverification amount 0. With that amount at 0 the high-value check stays off
            // unless a test raises it. The closing rate for the ISIN is deleted so that only a
            // test that inserts a rate can trigger the check. The UPDATE after the client insert
            // resets the name, branch and LD code in case an existing row conflicted.
            TestDb.Exec(@"TRUNCATE ClientInstruction, PledgeInstruction, DematRequest, RematRequest, FreezeUnfreeze, InstructionScan, Holding, ClientTransaction,
                    ClientModificationRequest, ImpExpLog, TransactionHoldingReco CASCADE;
                DELETE FROM ClosingRateMaster WHERE CISINCODE = @p1;
                INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Test DP') ON CONFLICT DO NOTHING;
                INSERT INTO CompanyParameter (NFIRMNUMBER, NINTERNETTRNID, NINTERNETINSTID, CLDFIRMNUMBER, N904REVERIFICATIONAMOUNT) VALUES (1, 0, 5, 'LD1', 0)
                    ON CONFLICT (NFIRMNUMBER) DO UPDATE SET NINTERNETTRNID = 0, NINTERNETINSTID = 5, CLDFIRMNUMBER = 'LD1', N904REVERIFICATIONAMOUNT = 0;
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p1, 'Export Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS, CBRANCHCODE, CGROUPCODE, CLDCLIENTCODE) VALUES (1, @p0, 'Esha Rao', '01', 'HO', NULL, 'LD001')
                    ON CONFLICT DO NOTHING;
                UPDATE ClientMaster SET CCLIENTNAME = 'Esha Rao', CBRANCHCODE = 'HO', CLDCLIENTCODE = 'LD001' WHERE NFIRMNUMBER = 1 AND CCLIENTBOID = @p0", Boid, Isin);
            // The flag is static and shared across tests, so it is set on every construction
            // instead of relying on an earlier test's value.
            CYLEDOR.Global.IsBranch = "N";
            user = TestDb.User();
            // Deleting the folder with its contents before each test stops files from an earlier
            // run from satisfying the file assertions.
            user.COUTPUTFOLDERPATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportOut");
            if (Directory.Exists(user.COUTPUTFOLDERPATH))
                Directory.Delete(user.COUTPUTFOLDERPATH, true);
        }

        /// <summary>
        /// Inserts one client instruction with serial number transaction + 100, so transaction 1
        /// becomes serial 101. The execution date, settlement number, maker and checker are fixed.
        /// The status defaults to "V". The extra and values strings are appended raw to the column
        /// list and the value list. Each must start with a comma and name matching columns, for
        /// example ", NBATCHNO" with ", 1".
        /// </summary>
        private static void Line(long transaction, string tag, int fileType, decimal quantity, string status = "V", string extra = "", string values = "")
        {
            TestDb.Exec("INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY, DEXECUTIONDATE, CSETTLEMENTNO, CMAKER, CCHECKER, CSTATUS"
                + extra + ") VALUES (1, @p0, @p0 + 100, @p1, @p2, @p3, @p4, @p5, DATE '2026-12-10', '2026100', 'maker', 'checker', @p6" + values + ")",
                transaction, tag, fileType, Boid, Isin, quantity, status);
        }

        [Fact]
        public void NewPayInInstructionsAreListedAndExportedToAFileThenWaitForTheResponse()
        {
            // Only the first two lines are new pay-in lines. The third has status "A" and the
            // fourth has slip tag "T", and both are left out of the pay-in listing.
            Line(1, "S", 904, 10);
            Line(2, "S", 904, 20);
            Line(3, "S", 904, 30, "A");
            Line(4, "T", 904, 40);
            var export = new bllExport(user);
            var parameters = new ParametersExportInstruction { instructionType = InstructionType.PayIn };

            // The Data of the result is a ListContainer. Before any export it holds only the new
            // pay-in list, which is why Assert.Single succeeds here.
            var list = (ListContainer)export.getExportInstructionList(parameters).Data;
            var payIn = (List<TempExportPayIn>)Assert.Single(list);
            Assert.Equal(new[] { "101", "102" }, payIn.Select(p => p.Nserialno));
            // Status and transaction come back as strings, and "N" marks a line that has not been
            // exported yet.
            Assert.Equal(new[] { "Esha Rao", "Export Ltd", "N", "1" }, new[] { payIn[0].Cclientname, payIn[0].Ccompanyname, payIn[0].NStatus, payIn[0].Ntransaction });

            // Only transaction 1 is chosen, so the file gets serial 101 and serial 102 stays new.
            string path = export.ExportInstruction(new TempExportInstruction { instructionType = InstructionType.PayIn, Transactions = new List<long> { 1 } });
            string[] lines = File.ReadAllLines(path);
            // The header record starts with type 01 and the DP ID of the seeded company.
            Assert.StartsWith("01|IN300001|", lines[0]);
            // The detail record holds type 02, the serial, BO ID, ISIN and quantity, then the
            // execution date as day, month and four-digit year with no separators.
            Assert.StartsWith("02|101|" + Boid + "|" + Isin + "|10|10122026|", Assert.Single(lines.Skip(1)));

            // After the export the container has a second list. Serial 101 with quantity 10 now
            // waits there as pending, while 102 is still in the new list.
            list = (ListContainer)export.getExportInstructionList(parameters).Data;
            Assert.Equal("102", Assert.Single((List<TempExportPayIn>)list[0]).Nserialno);
            var pending = Assert.Single((List<TempExportPendingInstructionPay>)list[1]);
            Assert.Equal(new object[] { "101", 10d }, new object[] { pending.Nserialno, pending.Nquantity });
        }

        [Fact]
        public void AnExportWithoutNewInstructionsIsRefused()
        {
            Line(1, "S", 904, 10);
            var export = new bllExport(user);
            Assert.Equal("Instruction Not Found.", Assert.Throws<FaultException>(() =>
                export.getExportInstructionList(new ParametersExportInstruction { instructionType = InstructionType.InterDepository })).Message);
            Assert.Equal("No instruction found for export.", Assert.Throws<FaultException>(() =>
                export.ExportInstruction(new TempExportInstruction { instructionType = InstructionType.PayOut })).Message);
        }

        [Fact]
        public void AHighValueLineWaitsForItsSecondCheckerBeforeExport()
        {
            TestDb.Exec(@"UPDATE CompanyParameter SET N904REVERIFICATIONAMOUNT = 1000;
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p0, DATE '2026-12-01', 100) ON CONFLICT DO NOTHING", Isin);
            Line(1, "S", 904, 5);
            Line(2, "S", 904, 50);
            var payIn = (List<TempExportPayIn>)((ListContainer)new bllExport(user).getExportInstructionList(new ParametersExportInstruction { instructionType = InstructionType.PayIn }).Data)[0];
            Assert.Equal("101", Assert.Single(payIn).Nserialno);
        }

        [Fact]
        public void FreezeInstructionsAreExportedFromTheFreezeEntries()
        {
            // Two rows are seeded, one with freeze flag "F" and one with "U". Only the "F" row
            // comes back for the freeze type, with its reference in CBPINSTID and the description
            // "Freeze".
            TestDb.Exec(@"INSERT INTO FreezeUnfreeze (NFIRMNUMBER, CFREEZEFLAG, CFREEZEREFERENCENO, CCLIENTBOID, CISINCODE, NQUANTITY, DEXECUTIONDATE, CSTATUSFLAG, CMAKER)
                VALUES (1, 'F', 'FRZ1', @p0, @p1, 7, DATE '2026-12-10', 'V', 'maker'), (1, 'U', 'FRZ0', @p0, @p1, 7, DATE '2026-12-10', 'V', 'maker')", Boid, Isin);
            var export = new bllExport(user);
            var freeze = (List<modFreezeUnFreeze>)((ListContainer)export.getExportInstructionList(new ParametersExportInstruction { instructionType = InstructionType.Freeze }).Data)[0];
            Assert.Equal(new object[] { "FRZ1", "Freeze", 7d }, new object[] { Assert.Single(freeze).CBPINSTID, freeze[0].CFREEZEDESC, freeze[0].NQUANTITY });

            // No transaction list is passed; the freeze export still writes the freeze entry, with
            // reference, description and BO ID leading the detail record.
            string path = export.ExportInstruction(new TempExportInstruction { instructionType = InstructionType.Freeze });
            Assert.StartsWith("02|FRZ1|Freeze|" + Boid, File.ReadAllLines(path)[1]);
        }

        [Fact]
        public void SpeedEFormatNamesTheInternetIdsNotSet()
        {
            // The message depends on which internet IDs are zero. The seed has transaction 0 and
            // instruction 5, which names the transaction ID. Both 0 names both. Transaction 3 with
            // instruction 0 names the instruction ID. Once both are non-zero the check returns
            // null.
            var export = new bllExport(user);
            Assert.Equal("Internet Transaction ID is Not Set in Company Parameter", Assert.Throws<FaultException>(() => export.chkSpeedEFormat(user)).Message);
            TestDb.Exec("UPDATE CompanyParameter SET NINTERNETINSTID = 0");
            Assert.Equal("Internet Transaction and Instruction ID is Not Set in Company Parameter", Assert.Throws<FaultException>(() => export.chkSpeedEFormat(user)).Message);
            TestDb.Exec("UPDATE CompanyParameter SET NINTERNETTRNID = 3");
            Assert.Equal("Internet  Instruction ID is Not Set in Company Parameter", Assert.Throws<FaultException>(() => export.chkSpeedEFormat(user)).Message);
            TestDb.Exec("UPDATE CompanyParameter SET NINTERNETINSTID = 4");
            Assert.Null(export.chkSpeedEFormat(user));
        }

        [Fact]
        public void VerifiedDematRequestsAreExportedWithTheirCertificatesByMaker()
        {
            // Request 501 is verified and has two certificates of 50 each. Request 502 has status
            // "A" and no certificates, so it stays out of both the maker list and the demat
            // listing.
            TestDb.Exec(@"INSERT INTO DematRequest (NTRANSACTION, NFIRMNUMBER, CCLIENTBOID, CISINCODE, CDRNNUMBER, NTOTALQUANTITY, DENTRYDATE, DDISPATCHDATE, CSTATUSFLAG, CMAKER)
                    VALUES (501, 1, @p0, @p1, 'DRN1', 100, DATE '2026-12-01', DATE '2026-12-02', 'V', 'ravi'), (502, 1, @p0, @p1, 'DRN2', 50, DATE '2026-12-01', NULL, 'A', 'anil');
                INSERT INTO DematCertificate (NTRANSACTION, NSUBTRANSACTION, CFOLIONUMBER, NSTARTDISTINCTIVENO, NENDDISTINCTIVENO, NQUANTITY)
                    VALUES (501, 1, 'F9', 1001, 1050, 50), (501, 2, 'F9', 1051, 1100, 50)", Boid, Isin);
            var export = new bllExport(user);
            // The maker list holds only the maker of the verified request.
            Assert.Equal(new List<string> { "ravi" }, TestDb.Unpack<List<string>>(export.getMaker(InstructionType.DeMat)));

            // The maker filter is given in upper case while the row stores it in lower case, and
            // the record is still found.
            var parameters = new TempExportDematRemat { ExportType = modTypes.ImportTypes.Demat, Maker = "RAVI" };
            var demat = Assert.Single(TestDb.Unpack<List<TempExportDemat>>(export.getExportRecords(parameters)));
            // The two certificates are reported as one record: quantity 50 + 50 = 100, distinctive
            // range from the first start 1001 to the last end 1100, and the shared folio.
            Assert.Equal(new object[] { "DRN1", 100, 1001L, 1100L, "F9", "Esha Rao", "N" }, new object[] { demat.CDRNNUMBER, demat.NQUANTITY, demat.NSTARTDISTINCTIVENO, demat.NENDDISTINCTIVENO, demat.CFOLIONUMBER, demat.cclientname, demat.N });

            string path = export.ExportDematRemat(parameters);
            // The detail record starts with the request's entry date, not its dispatch date,
            // followed by the DRN number.
            Assert.StartsWith("02|01122026|DRN1|", File.ReadAllLines(path)[1]);
            // Once exported the request is no longer offered. Listing and exporting are refused
            // with different messages.
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => export.getExportRecords(parameters)).Message);
            Assert.Equal("No record found for export.", Assert.Throws<FaultException>(() => export.ExportDematRemat(parameters)).Message);
        }

        [Fact]
        public void RematAndPledgeRecordsComeWithTheirEntryDates()
        {
            TestDb.Exec(@"INSERT INTO RematRequest (NFIRMNUMBER, CCLIENTBOID, CISINCODE, CRRFNUMBER, NRRNNUMBER, NTYPEOFSECURITIES, CTYPEOFLOT, NTOTALQUANTITY, DENTRYDATE, CSTATUSFLAG, CMAKER)
                    VALUES (1, @p0, @p1, 'RRF1', 77, 1, 'M', 25, DATE '2026-12-03', 'V', 'ravi');
                INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CPLEDGORBOID, CISINCODE, NQUANTITY, DDATEOFPLEDGE, DPLEDGERELEASEDATE, CPLEDGEEDPID, CPLEDGEECLIENTID, CAGREEMENTNO, CSTATUS, CMAKER)
                    VALUES (1, 601, 9, @p0, @p1, 15, DATE '2026-12-04', DATE '2027-12-04', 'IN300002', '20000001', 'AG1', 'V', 'ravi')", Boid, Isin);
            var export = new bllExport(user);
            // The entry dates are read from the remat requests, and here there is one request and
            // so one date.
            Assert.Equal(new DateTime(2026, 12, 3), Assert.Single(TestDb.Unpack<List<DateCollection>>(export.getRematEntryDate(user))).EntryDate);

            var remat = Assert.Single(TestDb.Unpack<List<TempExportRemat>>(export.getExportRecords(new TempExportDematRemat { ExportType = modTypes.ImportTypes.Remat })));
            // The remat numbers, such as the RRN number and quantity, come back as strings,
            // together with the lot type and the client name from ClientMaster.
            Assert.Equal(new[] { "RRF1", "77", "25", "M", "Esha Rao" }, new[] { remat.CRRFNUMBER, remat.NRRNNUMBER, remat.NQUANTITY, remat.ctypeoflot, remat.CCLIENTNAME });
            // Pledge serial and transaction also come back as strings, and the ISIN is shown by
            // its company name.
            var pledge = Assert.Single(TestDb.Unpack<List<TempExportPledgeInstruction>>(export.getExportRecords(new TempExportDematRemat { ExportType = modTypes.ImportTypes.PledgeInstruction })));
            Assert.Equal(new[] { "9", "Export Ltd", "AG1", "601" }, new[] { pledge.Nserialno, pledge.Cisinname, pledge.Cagreementno, pledge.Ntransaction });
        }

        [Fact]
        public void ExportedSlipsOfThePeriodGoToTheDisFileWithTheirScans()
        {
            Line(1, "S", 904, 10, "V", ", NBATCHNO", ", 1");
            Line(2, "S", 904, 20);
            TestDb.Exec("INSERT INTO InstructionScan (NFIRMNUMBER, NTRANSACTION, CSERIALNO, CSLIPBOOKTAG, CFILENAME, PSCANNEDIMAGE, DEXECUTIONDATE) VALUES (1, 1, '101', 'S', 'slip101.jpg', @p0, DATE '2026-12-10')",
                new byte[] { 1, 2, 3 });
            var export = new bllExport(user);
            var period = new modDisExport { FromDate = new DateTime(2026, 12, 1), ToDate = new DateTime(2026, 12, 31) };

            string[] lines = File.ReadAllLines(export.ExportDIS(period));
            // The single detail record holds the slip tag, serial, file type and BO ID.
            Assert.StartsWith("02|S|101|904|" + Boid, Assert.Single(lines.Skip(1)));
            string scans = export.ExportDISScannedImages(period);
            Assert.StartsWith("991 scanned DIS exported to ", scans);
            // The folder follows " to " in the returned message, and + 4 skips that separator. The
            // image is then found under its stored file name with its bytes unchanged.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(scans.Substring(scans.IndexOf(" to ") + 4), "slip101.jpg")));
            // A period with no slips in it is refused.
            Assert.Equal("No DIS found for export.", Assert.Throws<FaultException>(() => export.ExportDIS(new modDisExport { FromDate = new DateTime(2026, 1, 1), ToDate = new DateTime(2026, 1, 2) })).Message);
        }

        [Fact]
        public void HoldingsOfADateAreExportedForNsdlAndOdin()
        {
            // This holding has free balance 40 and NLEDBALANCE 5 under beneficiary account type
            // 11.
            TestDb.Exec(@"INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE, NLEDBALANCE) VALUES
                (1, @p0, @p1, 11, DATE '2026-12-10', 40, 5)", Boid, Isin);
            var export = new bllExport(user);

            // The result is the file path with two leading characters "99", which Substring(2)
            // removes before the file is read.
            string path = export.ExportHolding(new DateTime(2026, 12, 10), "", false);
            Assert.StartsWith("99", path);
            // The detail record has exactly six fields: type, BO ID, ISIN, account type, free
            // balance and NLEDBALANCE.
            Assert.Equal("02|" + Boid + "|" + Isin + "|11|40|5", File.ReadAllLines(path.Substring(2))[1]);
            // With the final flag set to true the same date is refused, and the message gives the
            // date as day/month/year.
            Assert.Equal("No holding found on 10/12/2026.", Assert.Throws<FaultException>(() => export.ExportHolding(new DateTime(2026, 12, 10), "", true)).Message);

            // The ODIN export returns a file name relative to the output folder. Its only content
            // is a comma-separated line with BO ID, ISIN, company name and free balance.
            string odin = export.ExportHoldingODIN(new modDisExport { ToDate = new DateTime(2026, 12, 10) });
            Assert.Equal(Boid + "," + Isin + ",Export Ltd,40", File.ReadAllText(Path.Combine(user.COUTPUTFOLDERPATH, odin)).Trim());
            // A date with no holding row is refused.
            Assert.Equal("No data found.", Assert.Throws<FaultException>(() => export.ExportHoldingODIN(new modDisExport { ToDate = new DateTime(2026, 12, 11) })).Message);
        }

        [Fact]
        public void MilesFilesCarryTheLdCodeOfTheGroupsClients()
        {
            // The client has a credit of 50 and a debit of 10 in the period, plus one holding with
            // free balance 40.
            TestDb.Exec(@"INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE, NLEDBALANCE) VALUES (1, @p0, @p1, 11, DATE '2026-12-10', 40, 0);
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CDRCR, CRNQUANTITY, DRNQUANTITY, CNSDLDESCRIPTION) VALUES
                (1, @p0, 1, @p1, DATE '2026-12-05', 'C', 50, 0, 'Credit'), (1, @p0, 2, @p1, DATE '2026-12-06', 'D', 0, 10, 'Debit')", Boid, Isin);
            var export = new bllExport(user);

            // The "D" argument keeps only the debit movement, so one line of 10 is written with no
            // header.
            string tran = export.ExportTranMiles("", new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), "D", "tran.txt");
            // Each record starts with the client's LD code, and the date is written as
            // day/month/year before the side, credit, debit and description.
            Assert.Equal("LD001|" + Boid + "|" + Isin + "|06/12/2026|D|0|10|Debit", Assert.Single(File.ReadAllLines(tran.Substring(2))));
            // The holding file uses the same LD code prefix, followed by BO ID, ISIN, free balance
            // and NLEDBALANCE.
            string hold = export.ExportHoldingMiles("", new DateTime(2026, 12, 10), "hold.txt");
            Assert.Equal("LD001|" + Boid + "|" + Isin + "|40|0", Assert.Single(File.ReadAllLines(hold.Substring(2))));
            // The seeded client has a NULL group code, so group "G9" selects no clients and the
            // export is refused.
            Assert.Equal("No transaction found for export.", Assert.Throws<FaultException>(() => export.ExportTranMiles("G9", new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), "", "x.txt")).Message);
        }

        [Fact]
        public void HoldingDatesComeFromTheHoldings()
        {
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p1, 11, DATE '2026-12-10', 40)", Boid, Isin);
            var dates = TestDb.Unpack<List<Model.MainReports.modFromToDate>>(new bllExport(user).GetHoldingDates(new DateTime(2026, 12, 1), new DateTime(2026, 12, 31)));
            // Holding dates are taken from Holding rows within the range. One row inside the range
            // is enough for a non-empty result.
            Assert.NotEmpty(dates);
        }

        [Fact]
        public void BulkExportWritesEveryNewLineAndLogsTheFile()
        {
            Line(1, "S", 904, 10);
            // Slip tag "S" is reported as PAYIN and tag "SS" as INTERSETTLEMENT in the bulk
            // listing for branch HO.
            Line(2, "SS", 904, 20);
            var export = new bllExport(user);
            Assert.Equal(new[] { "PAYIN", "INTERSETTLEMENT" }, TestDb.Unpack<List<modExportBulkInst>>(export.getBulkExportInstruction("HO", false)).Select(b => b.CTRANTYPE));
            // The client is in branch HO, so branch BR2 has nothing to export.
            Assert.Equal("Instruction details not found for Exporting.", Assert.Throws<FaultException>(() => export.getBulkExportInstruction("BR2", false)).Message);
            // Nothing is pending before the first export, and the list is empty rather than
            // refused.
            Assert.Empty(TestDb.Unpack<List<modExportBulkInst>>(export.getBulkPendingInstruction("HO", false)));
            // The export log is still empty, so asking for recent files is refused.
            Assert.Equal("Recent Bulk Instruction Export details not found.", Assert.Throws<FaultException>(() => export.getBulkExportedFiles()).Message);

            // The DP ID given here replaces the company's in the header. The file holds the header
            // plus both new lines, 1 + 2 = 3 records.
            string path = export.setBulkExportInstruction("IN300009", "bulk1.txt");
            Assert.Equal(3, File.ReadAllLines(path).Length);
            Assert.StartsWith("01|IN300009|", File.ReadAllLines(path)[0]);
            // After the export both lines show as pending when the blank branch is used with the
            // flag set to true.
            Assert.Equal(2, TestDb.Unpack<List<modExportBulkInst>>(export.getBulkPendingInstruction("", true)).Count);
            var logged = Assert.Single(TestDb.Unpack<List<modExportedFile>>(export.getBulkExportedFiles()));
            // One log row records the file name, a record count of 2 as a long, and the user name
            // "tester".
            Assert.Equal(new object[] { "bulk1.txt", 2L, "tester" }, new object[] { logged.CFILENAME, logged.NNOOFRECORDS, logged.CUSERNAME });
            // No new lines remain after the first bulk export, so a second one is refused.
            Assert.Equal("No instruction found for export.", Assert.Throws<FaultException>(() => export.setBulkExportInstruction("IN300009", "bulk2.txt")).Message);
        }

        [Fact]
        public void VerifiedClientModificationsAreListedAndZippedForExport()
        {
            // Request 801 is verified and has one POA row; request 802 has status "A". Only 801 is
            // expected in the listing.
            TestDb.Exec(@"INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('POA0000000000001', 'Export POA') ON CONFLICT DO NOTHING;
                INSERT INTO ClientModificationRequest (NTRANSACTIONNO, NFIRMNUMBER, CREFERENCENO, CCLIENTBOID, BRCODE, CSTATUS, CMAKER, DENTRYDATE, CENTRYTIME, CCLIENTNAME)
                    VALUES (801, 1, 'R801', @p0, 'HO', 'V', 'maker', DATE '2026-12-09', '10:15:00', 'Esha Rao'), (802, 1, 'R802', @p0, 'HO', 'A', 'maker', DATE '2026-12-09', '10:20:00', 'Esha Rao');
                INSERT INTO ClientModificationPOA (NTRANSACTIONNO, CHOLDERFLAG, CPOAID, CADDDELFLAG, CPOATYPE) VALUES (801, 'F', 'POA0000000000001', 'A', 'C')", Boid);
            var export = new bllExport(user);

            // The first list holds the verified requests. The second holds their POA rows with
            // codes turned into text: "F" becomes "01-First Holder", "A" becomes "Addition", "C"
            // becomes "Corporate". The POA name is looked up in POAMaster.
            var list = (ListContainer)export.getClientModification().Data;
            var request = Assert.Single((List<modExportClientModification>)list[0]);
            Assert.Equal(new object[] { 801, "R801", "Esha Rao", "HO", "10:15:00" }, new object[] { request.NTRANSACTIONNO, request.CREFERENCENO, request.CCLIENTNAME, request.CBRANCHCODE, request.CENTRYTIME });
            var poa = Assert.Single((List<modPOADetails>)list[1]);
            Assert.Equal(new[] { "01-First Holder", "Addition", "Corporate", "Export POA" }, new[] { poa.CHOLDERFLAG, poa.CADDDELFLAG, poa.CPOATYPE, poa.CPOANAME });

            // The details come back as field and value rows, and each one carries transaction
            // number 801.
            var details = TestDb.Unpack<List<modBOModifyVerifyRejectDetails>>(export.getClientModificationDetails(Boid, 801));
            Assert.Contains(details, d => "Esha Rao".Equals(d.Value));
            Assert.All(details, d => Assert.Equal(801L, d.NtransactionNo));
            // An unknown transaction number is refused with the same message as an empty listing.
            Assert.Equal("Client modification details not found for Exporting.", Assert.Throws<FaultException>(() => export.getClientModificationDetails(Boid, 999)).Message);

            string local = Path.Combine(user.COUTPUTFOLDERPATH, "cm");
            // The .PRI name passed in gives a zip with the same base name, written under the local
            // folder and holding .POA and .PRI entries.
            string zip = export.setClientModification("CM1.PRI", user.COUTPUTFOLDERPATH, local);
            Assert.Equal("CM1.zip", zip);
            using (var archive = Ionic.Zip.ZipFile.Read(Path.Combine(local, zip)))
                Assert.Equal(new[] { "CM1.POA", "CM1.PRI" }, archive.EntryFileNames.OrderBy(n => n));
            // After the export no verified request is left to list.
            Assert.Equal("Client modification details not found for Exporting.", Assert.Throws<FaultException>(() => export.getClientModification()).Message);
            Assert.Throws<FaultException>(() => export.setClientModification("CM2.PRI", "", local));
        }

        [Fact]
        public void DematLinesDifferingFromLdAreCompared()
        {
            // The LD database is reached through its own connection string from app settings,
            // outside TestDb.
            string ld = ConfigurationManager.AppSettings["LDConnectionString"];
            using (var connection = new NpgsqlConnection(ld))
            {
                connection.Open();
                // On the LD side slip 101 matches the local quantity of 10, slip 102 has 15
                // against a local 20, and slip 900 exists only on the LD side.
                new NpgsqlCommand(@"TRUNCATE DematTransfer; INSERT INTO DematTransfer (FIRMNUMBER, EXECDATE, SLIPNO, ISINCODE, DPID, BOID, QUANTITY) VALUES
                    ('LD1', DATE '2026-12-10', '101', 'INE000X01011', 'IN300002', '10000001', 10),
                    ('LD1', DATE '2026-12-10', '102', 'INE000X01011', 'IN300002', '10000001', 15),
                    ('LD1', DATE '2026-12-10', '900', 'INE000X01011', 'IN300002', '10000001', 5)", connection).ExecuteNonQuery();
            }
            // Both local lines use tag "L" and the same other DP and client as the LD rows, so
            // they can be paired by slip number.
            Line(1, "L", 904, 10, "V", ", COTHERDPID, COTHERCLIENTBOID", ", 'IN300002', '10000001'");
            Line(2, "L", 904, 20, "V", ", COTHERDPID, COTHERCLIENTBOID", ", 'IN300002', '10000001'");
            // The comparison reads the LD data through this connection string on the user.
            user.CLDCONNECTIONSTRING = ld;
            var comparison = new bllLDDematComparison(user);
            var parameters = new modLDDematComparison { DEXECDATE = new DateTime(2026, 12, 10) };

            var rows = (List<modLDDematComparison>)((ListContainer)comparison.getLDDematDetails(parameters).Data)[0];
            // Matching slip 101 is left out, so two rows remain. Slip 102 shows local 20 beside LD
            // 15. Slip 900 has a null local quantity and only LD values.
            Assert.Equal(2, rows.Count);
            Assert.Equal(new object[] { "102", "10000001", 20d, 15d }, new object[] { rows[0].CSLIPNO, rows[0].BOID, rows[0].QUANTITY, rows[0].LDQUANTITY });
            Assert.Equal(new object[] { "900", null, "10000001", 5d }, new object[] { rows[1].CSLIPNO, rows[1].QUANTITY, rows[1].LDBOID, rows[1].LDQUANTITY });
            // The CSV file name is checked only by its ending.
            Assert.EndsWith("LdDematComparisonA.csv", comparison.getFile(parameters));
            // A date with no lines on either side is refused.
            Assert.Equal("Records not found.", Assert.Throws<FaultException>(() => comparison.getLDDematDetails(new modLDDematComparison { DEXECDATE = new DateTime(2026, 1, 1) })).Message);
        }

        [Fact]
        public void TransactionsAreReconciledAgainstHoldingsAndTheRunIsRemembered()
        {
            var reco = new bllTranscationHoldingComparison(user);
            // Before any reconciliation has run there is no last date, and the call is refused.
            Assert.Equal("Last Reco date not found.", Assert.Throws<FaultException>(() => reco.getLastRecoDate()).Message);
            // Transactions net to 50 − 10 = 40, and the two holding rows of the date give a
            // holding quantity of 35, so one difference row is expected.
            TestDb.Exec(@"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CDRCR, CRNQUANTITY, DRNQUANTITY) VALUES
                    (1, @p0, 1, @p1, DATE '2026-12-05', 'C', 50, 0), (1, @p0, 2, @p1, DATE '2026-12-06', 'D', 0, 10);
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE, NLEDBALANCE) VALUES (1, @p0, @p1, 11, DATE '2026-12-06', 30, 0),
                    (1, @p0, @p1, 15, DATE '2026-12-06', 5, 5)", Boid, Isin);

            // The row gives the client name, the ISIN's company name, transaction quantity 40,
            // holding quantity 35 and difference 40 − 35 = 5.
            var diff = Assert.Single(TestDb.Unpack<List<modTranscationHoldingComparison>>(reco.getReconcileData(new modTranscationHoldingComparison { DASONDATE = new DateTime(2026, 12, 6) })));
            Assert.Equal(new object[] { Boid, "Esha Rao", "Export Ltd", 40d, 35d, 5d }, new object[] { diff.BoID, diff.ClientName, diff.ISINName, diff.TranQty, diff.HldQty, diff.Diff });
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => reco.getReconcileData(new modTranscationHoldingComparison { DASONDATE = new DateTime(2026, 12, 4) })).Message);
            // The remembered date is the one from the last call, even though that call was
            // refused, and it is formatted as day/month/year.
            Assert.Equal("04/12/2026", reco.getLastRecoDate());
        }
    }
}
