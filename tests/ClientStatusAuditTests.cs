/*
 * Integration tests for the client status, duplication, import/export, dormant-account,
 * billing-frequency and audit-trail reports, run against a database that the constructor truncates
 * and reseeds before every test. Each test inserts its own accounts or log rows, either through
 * raw SQL or through the business-layer save methods. It then calls a report class built from a
 * test user and checks the rows it returns. It also checks the exact refusal text when a narrowed
 * period or unknown key leaves nothing to show. The audit tests use the real save methods first,
 * so the trails they read are the ones those saves write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BusinessLogicLayer.Masters;
using BusinessLogicLayer.MISReports;
using BusinessLogicLayer.MISReports.ClientStatus;
using BusinessLogicLayer.Utility;
using BusinessLogicLayer.Utility.Audit_Trails;
using Model;
using Model.Helper;
using Model.Masters;
using Model.MISReports;
using Model.MISReports.ClientStatus;
using Model.User;
using Model.Utility;
using Model.Utility.AuditTrail;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class ClientStatusAuditTests
    {
        /// <summary>
        /// Three account ids shared by the tests; each test inserts only the ones it needs, so an
        /// id missing from a test's setup does not exist in the database for that test.
        /// </summary>
        private const string First = "IN30000120000001";
        private const string Second = "IN30000120000002";
        private const string Third = "IN30000120000003";

        /// <summary>
        /// xUnit builds a new instance for each test, so this truncate-and-seed runs before every
        /// test and no test sees another's rows. The seed gives two branches (HO and PN), one
        /// family in HO, billing frequency 4 with its description, status codes 01 and 05 with
        /// their descriptions, and STD as the default fee code. The ON CONFLICT clauses stop lookup
        /// tables that are not truncated from failing on a repeat insert.
        /// </summary>
        public ClientStatusAuditTests()
        {
            TestDb.Exec(@"TRUNCATE ClientMaster, BranchMaster, FamilyMaster, FeesCodeMaster, FeesClientDetails, ChargesMaster, ImpExpLog, ClientMasterAudit,
                FeesCodeAudit, DBAuditTrail, Holding, ClientTransaction, ClosingRateMaster, UserMaster, UserRole, UserMenuRights, MenuMaster CASCADE;
                INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('PN', 'Pune');
                INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F1', 'Shah', 'HO');
                INSERT INTO BillingFrequency VALUES (4, 'Monthly') ON CONFLICT (NBILLINGFREQUENCY) DO UPDATE SET CBILLINGDESCRIPTION = 'Monthly';
                INSERT INTO ClientStatusMaster VALUES ('01', 'Active'), ('05', 'Closed') ON CONFLICT (CDPSTATUS) DO UPDATE SET CDPSTATUSDESCRIPTION = EXCLUDED.CDPSTATUSDESCRIPTION;
                INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION, CSETASDEFAULT) VALUES ('STD', 'Standard', 'Y')");
            // The global flag is static, so it is set again for each test rather than keeping
            // whatever an earlier test left in it.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Inserts one account in firm 1, family F1 and billing frequency 4. Null optional
        /// arguments are sent as empty strings. NULLIF turns an empty closure date into a NULL
        /// date, and the CASE gives status 01 to an account with no closure date and 05 to one with
        /// a closure date, so passing closed is all a test does to make a closed account. An empty
        /// PAN or mobile is stored as an empty string, not NULL.
        /// </summary>
        private static void Client(string boid, string name, string branch, string opened, string closed = null, string mobile = null, string pan = null)
        {
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CITPANNUMBER, DACCOUNTOPENINGDATE,
                    DACCOUNTCLOSUREDATE, CCLIENTMOBILENO, NBILLFREQUENCY, CCLIENTSTATUS)
                VALUES (1, @p0, @p1, @p2, 'F1', @p3, CAST(@p4 AS DATE), CAST(NULLIF(@p5, '') AS DATE), @p6, 4, CASE WHEN @p5 = '' THEN '01' ELSE '05' END)",
                boid, name, branch, pan ?? "", opened, closed ?? "", mobile ?? "");
        }

        [Fact]
        public void AccountsOpenedAndClosedAreCountedPerBranchAndZoomed()
        {
            // Against the financial-year period used below: the first HO account opened before it,
            // the second HO account opened and closed inside it, and the PN account opened inside
            // it.
            Client(First, "Ramesh Shah", "HO", "2024-01-10");
            Client(Second, "Kavita Rao", "HO", "2024-05-02", "2024-06-30");
            Client(Third, "Anil Joshi", "PN", "2025-01-01");
            // Only the account that is later closed gets a fee code, which is the value the zoom
            // checks in its fee-code column.
            TestDb.Exec("INSERT INTO FeesClientDetails VALUES (@p0, 'STD', '2024-05-02')", Second);
            var report = new bllClientOpenClose(TestDb.User());
            var period = new ClientOpenCloseParam { DFROMDATE = new DateTime(2024, 4, 1), DTODATE = new DateTime(2025, 3, 31) };

            // The report returns a ListContainer whose first entry is the per-branch list, in
            // branch-code order in the expected result.
            var branches = (List<modClientOpenClose>)((ListContainer)report.getClientOpenClose(period).Data)[0];
            Assert.Equal(new[] { "HO", "PN" }, branches.Select(b => b.cBranchCode));
            // HO: one account at the start (opened before the period), one opened and one closed
            // inside it, leaving 1 + 1 − 1 = 1 as on the end date.
            Assert.Equal(new double?[] { 1, 1, 1, 1 }, new[] { branches[0].nBegining, branches[0].nOpen, branches[0].nClose, branches[0].nAsOn });
            // PN has no account at the start and none closed, and those counts are expected as
            // null rather than 0; only the opened and as-on counts are 1.
            Assert.Equal(new double?[] { null, 1, null, 1 }, new[] { branches[1].nBegining, branches[1].nOpen, branches[1].nClose, branches[1].nAsOn });

            // Zooming to HO is expected to list only the account closed in the period, with its
            // branch name, closure date and fee code.
            period.IsZoomed = true;
            period.CBRANCHCODE = "HO";
            var zoomed = Assert.Single((List<modClientOpenClose>)((ListContainer)report.getClientOpenClose(period).Data)[0]);
            Assert.Equal(new object[] { Second, "Head Office", new DateTime(2024, 6, 30), "STD" }, new object[] { zoomed.cBoid, zoomed.cBranchName, zoomed.dCloseDate, zoomed.cFeesCode });
            // While zoomed, the report-form variant is expected to name its table tblReportZoom.
            Assert.Equal("tblReportZoom", report.getClientOpenClose4Report(period).TableName);

            // The period is cut to two days in which no account opens or closes. The no-details
            // message is expected even though one HO account was already open.
            period.DTODATE = new DateTime(2024, 4, 2);
            Assert.Equal("Client Open Close Details Does Not Exist.", TestDb.Refused(() => report.getClientOpenClose(period)));
        }

        [Fact]
        public void MobileEmailAndPanSharedByAnotherAccountAreListed()
        {
            Client(First, "Ramesh Shah", "HO", "2024-01-10", mobile: "9800000001", pan: "ABCDE1234F");
            Client(Second, "Kavita Rao", "HO", "2024-05-02", mobile: "9800000009", pan: "ZZZZZ9999Z");
            Client(Third, "Anil Joshi", "PN", "2025-01-01", mobile: "9800000003", pan: "PQRST5678K");
            // The second account's second-holder mobile equals the first account's mobile, and its
            // second-holder PAN is the first account's PAN in lower case. The second and third
            // accounts have the same email address, differing only in letter case.
            TestDb.Exec(@"UPDATE ClientMaster SET CSHMOBILENO = '9800000001', CSHITPANNUMBER = 'abcde1234f', CEMAILADDRESS = 'Shah@Example.com' WHERE CCLIENTBOID = @p0;
                UPDATE ClientMaster SET CEMAILADDRESS = 'shah@example.com' WHERE CCLIENTBOID = @p1", Second, Third);
            var report = new bllClientDuplicationValues(TestDb.User());

            // Mobile duplicates come back as one row per matching holder: the first account as
            // first holder and the second account as second holder, both carrying the shared
            // number.
            var mobiles = TestDb.Unpack<List<modClientDuplicationValues>>(report.getClientDuplicationValuesDetails(new modClientDuplicationValues()));
            Assert.Equal(new[] { First + " First Holder", Second + " Second Holder" }, mobiles.Select(m => m.CCLIENTBOID + " " + m.CHOLDER));
            Assert.All(mobiles, m => Assert.Equal("9800000001", m.CMOBILENO));
            // The status text is joined from ClientStatusMaster, so status 01 shows its seeded
            // description.
            Assert.Equal("Active", mobiles[0].CDPSTATUSDESC);

            var mails = TestDb.Unpack<List<modClientDuplicationValues>>(report.getClientDuplicationEmailDetails(new modClientDuplicationValues()));
            // The email match ignores letter case and pairs the second and third accounts; the
            // first account has no email and is not listed.
            Assert.Equal(new[] { Second, Third }, mails.Select(m => m.CCLIENTBOID));
            // With the branch filter set to PN, only the third account is in scope, so it has no
            // partner and the list is empty rather than refused.
            Assert.Empty(TestDb.Unpack<List<modClientDuplicationValues>>(report.getClientDuplicationEmailDetails(new modClientDuplicationValues { CBRANCHCODE = "PN" })));

            var pans = TestDb.Unpack<List<modClientDuplicationValues>>(report.getClientDuplicationPanNoDetails(new modClientDuplicationValues()));
            // The PAN match also ignores letter case, and both rows are expected to carry the
            // upper-case PAN.
            Assert.Equal(new[] { "ABCDE1234F", "ABCDE1234F" }, pans.Select(p => p.CITPANNUMBER));
        }

        [Fact]
        public void ImportExportRunsAndExportedBatchesAreListedForThePeriod()
        {
            // Three log rows: an import in May, an export in May with batch 7 and an instruction
            // type name, and an export in June with batch 8 and no type name.
            TestDb.Exec(@"INSERT INTO ImpExpLog (CFILETYPE, CIMPEXPFILES, CFILENAME, DFILEDATE, TFILETIME, CUSERNAME, DIMPEXPDATE, TIMPEXPSTARTTIME, TIMPEXPENDTIME,
                    NNOOFRECORDS, CIMPEXPSTATUS, CSUCCESSFAILURESTATUS, NBATCHNO, CINSTTYPENAME) VALUES
                ('TRANSACTION', 'I', 'TRN01.txt', '2024-05-02', '10:15', 'clerk', '2024-05-03', '10:20:00', '10:21:00', 40, 'Imported', 'Success', NULL, NULL),
                ('INSTRUCTION', 'E', 'DPM7.001', '2024-05-04', '17:00', 'maker', '2024-05-04', '17:00:00', '17:00:05', 12, 'Exported', 'Success', 7, 'Delivery'),
                ('BulkInstruction', 'E', 'DPM8.001', '2024-06-01', '17:00', 'maker', '2024-06-01', '17:00:00', '17:00:05', 3, 'Exported', 'Success', 8, NULL)");

            // Only runs dated within May are expected, so the June export is left out.
            var runs = TestDb.Unpack<List<modFileImportExport>>(new bllFileImportExportReport(TestDb.User()).getFileImportExportReportDetails(
                new modFileImportExportReport { DFROMDATE = new DateTime(2024, 5, 1), DTODATE = new DateTime(2024, 5, 31) }));
            Assert.Equal(new[] { "Import TRN01.txt 02/05/2024 10:15 40", "Export DPM7.001 04/05/2024 17:00 12" },
                runs.Select(r => string.Join(" ", r.CIMPEXPFILES, r.CFILENAME, r.CFILEDATETINE, r.NNOOFRECORDS)));

            // Over May and June both exported batches are listed. The batch with no instruction
            // type name is expected to show its file type in that column instead.
            var batches = (List<modExportInstructionSummary>)new bllExportInstructionSummary(TestDb.User()).getExportInstructionSummary(new DateTime(2024, 5, 1), new DateTime(2024, 6, 30)).Data;
            Assert.Equal(new[] { "7 Delivery 12 Exported", "8 BulkInstruction 3 Exported" }, batches.Select(b => string.Join(" ", b.NBATCHNO, b.CINSTTYPENAME, b.NNOOFRECORDS, b.CSTATUS)));

            // Both reports refuse an empty period, each with its own text; the two strings differ
            // in letter case and are matched exactly as returned.
            Assert.Equal("Record Not Found", TestDb.Refused(() => new bllExportInstructionSummary(TestDb.User()).getExportInstructionSummary(new DateTime(2023, 1, 1), new DateTime(2023, 1, 2))));
            Assert.Equal("Record Not found", TestDb.Refused(() => new bllFileImportExportReport(TestDb.User()).getFileImportExportReportDetails(
                new modFileImportExportReport { DFROMDATE = new DateTime(2023, 1, 1), DTODATE = new DateTime(2023, 1, 2) })));
        }

        [Fact]
        public void OpenedOrClosedAccountDetailsFollowTheReportName()
        {
            // One account opened in May with a fee code, and one opened earlier and closed in May.
            Client(First, "Ramesh Shah", "HO", "2024-05-10", pan: "ABCDE1234F");
            Client(Second, "Kavita Rao", "HO", "2020-01-01", "2024-05-20");
            TestDb.Exec("INSERT INTO FeesClientDetails VALUES (@p0, 'STD', '2024-05-10')", First);
            var report = new bllClientAcOpenDetails(TestDb.User());
            // The report name decides which list the call builds. ClientAccountOpenDetails gives
            // opened accounts and ClientMaster gives closed ones, as the assertions below expect.
            var criteria = new ClientAcOpenDetilsParam { ReportName = Model.Settings.ReportName.ClientAccountOpenDetails, DFROMDATE = new DateTime(2024, 5, 1), DTODATE = new DateTime(2024, 5, 31) };

            // Only the account opened in the period is listed, with branch, family, PAN, fee code
            // and status description joined in from their masters.
            var opened = Assert.Single((List<modClientAcOpenDetails>)report.getClientAcOpenDetails(criteria).Data);
            Assert.Equal(new object[] { First, "Head Office", "Shah", "ABCDE1234F", "STD", "Active" },
                new object[] { opened.CCLIENTBOID, opened.CBRANCHNAME, opened.CFAMILYNAME, opened.CITPANNUMBER, opened.CFEESMAINCODE, opened.CDPSTATUSDESCRIPTION });

            criteria.ReportName = Model.Settings.ReportName.ClientMaster;
            // The report-form variant with ClientMaster as the report name returns the account
            // closed in May.
            Assert.Equal(Second, Assert.Single(report.getClientAcOpenDetails4Report(criteria)).CCLIENTBOID);

            // The period is shrunk to the first two days of May, which hold neither an opening nor
            // a closure. The refusal text then follows whichever report name is currently set.
            criteria.DTODATE = new DateTime(2024, 5, 2);
            Assert.Equal("Client Account Close Details Does Not Exist.", TestDb.Refused(() => report.getClientAcOpenDetails(criteria)));
            criteria.ReportName = Model.Settings.ReportName.ClientAccountOpenDetails;
            Assert.Equal("Client Account Open Details Does Not Exist.", TestDb.Refused(() => report.getClientAcOpenDetails(criteria)));
        }

        [Fact]
        public void OpenAccountsWithoutATariffInForceAreFeeCodeErrors()
        {
            Client(First, "Ramesh Shah", "HO", "2024-01-10");
            Client(Second, "Kavita Rao", "HO", "2024-01-10");
            Client(Third, "Anil Joshi", "HO", "2024-01-10", "2024-03-31");
            // The first account's tariff has an end date, the second's is open-ended, and the
            // closed third account has no tariff row at all.
            TestDb.Exec(@"INSERT INTO FeesClientDetails VALUES (@p0, 'STD', '2024-01-10', '2024-12-31'), (@p1, 'STD', '2024-01-10', NULL)", First, Second);

            var errors = TestDb.Unpack<List<modClientFeesCodeErrorDetails>>(new bllClientFeesCodeErrorDetails(TestDb.User()).getClientFeesCodeErrorDetails());

            // Only the account whose tariff carries an end date is expected as an error, with that
            // end date. The open-ended tariff and the closed account without any tariff are not
            // listed.
            var error = Assert.Single(errors);
            Assert.Equal(new object[] { First, "STD", new DateTime(2024, 12, 31) }, new object[] { error.CCLIENTBOID, error.CFEESMAINCODE, error.DTODATE });
        }

        [Fact]
        public void AccountsWithoutTransactionsInThePeriodAreDormantWithTheirHoldingValue()
        {
            // All three accounts opened before the period; only the second gets a transaction
            // inside it.
            Client(First, "Ramesh Shah", "HO", "2023-01-10");
            Client(Second, "Kavita Rao", "HO", "2023-01-10");
            Client(Third, "Mohan Das", "HO", "2023-01-10");
            // An imported free row keeps its ledger balance at 0; Third sold out before the company's holding of 31/03.
            TestDb.Exec(@"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CRNQUANTITY)
                    VALUES (1, @p1, 1, 'INE000000001', '2024-06-01', 10);
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE, NLEDBALANCE) VALUES
                    (1, @p0, 'INE000000001', '2024-01-31', 5, 5), (1, @p0, 'INE000000001', '2024-03-31', 10, 0), (1, @p2, 'INE000000001', '2024-01-31', 8, 8);
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE000000001', '2024-03-28', 12.5)", First, Second, Third);
            var report = new bllDormantAccount(TestDb.User());
            var period = new DormantAccountParam { DFROMDATE = new DateTime(2024, 4, 1), DTODATE = new DateTime(2024, 9, 30) };

            // The first account is dormant: its latest holding row has 10 free units, and 10 × the
            // 12.5 closing rate = 125. The closing rate used is the only one seeded, dated a few
            // days before that holding. The second account traded in the period and is not
            // expected; the remaining row is expected to have a holding value of 0.
            var rows = (List<modDormantAccount>)((ListContainer)report.getDormantAccount(period).Data)[0];
            Assert.Equal(new[] { 125.0, 0 }, rows.ConvertAll(r => r.nHoldingValue));
            var dormant = rows[0];
            Assert.Equal(new object[] { First, new DateTime(2023, 1, 10), "Head Office", "Shah", 125.0 },
                new object[] { dormant.cBoid, dormant.dAccountOpenDate, dormant.cBranchName, dormant.cFamilyName, dormant.nHoldingValue });
            // The report-form variant is expected to use the table name tblReport.
            Assert.Equal("tblReport", report.getDormantAccount4Report(period).TableName);

            // A period that starts before any of the accounts opened is expected to leave nothing
            // to report.
            period.DFROMDATE = new DateTime(2022, 1, 1);
            Assert.Equal("Dormant Account Details Does Not Exist.", TestDb.Refused(() => report.getDormantAccount(period)));
        }

        [Fact]
        public void AccountsPerHolderPanAreWrittenToAFileAndZoomed()
        {
            Client(First, "Ramesh Shah", "HO", "2024-01-10", pan: "ABCDE1234F");
            Client(Second, "Kavita Rao", "HO", "2024-01-10", pan: "ZZZZZ9999Z");
            // The second account's second holder shares the first account's holder name and PAN,
            // so that PAN belongs to two accounts.
            TestDb.Exec("UPDATE ClientMaster SET CSECONDHOLDERNAME = 'Ramesh Shah', CSHITPANNUMBER = 'ABCDE1234F' WHERE CCLIENTBOID = @p0", Second);
            var user = TestDb.User();
            // The file report writes into the user's output folder, here a folder under the system
            // temp path.
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "ClientStatusAuditTests");
            var report = new bllClientAccountStatus(user);

            // First-holder rows count accounts per PAN across all holders. The first PAN appears
            // on two accounts and the second account's own PAN on one.
            var firstHolders = (List<modClientAccountStatus>)((ListContainer)report.getClientAccountStatus(new modClientAccountStatus { cHolder = "First Holder", cFileName = "status" }).Data)[0];
            Assert.Equal(new[] { First + ",Ramesh Shah,ABCDE1234F,2", Second + ",Kavita Rao,ZZZZZ9999Z,1" },
                firstHolders.Select(a => string.Join(",", a.cBoid, a.cClientName, a.cPANNo, a.nTotalAccounts)));
            // The name given in cFileName is written to the output folder with the .ld1 extension.
            Assert.True(File.Exists(Path.Combine(user.COUTPUTFOLDERPATH, "status.ld1")));
            // Reading back the second-holder file lists only the account that has a second holder.
            Assert.Equal(Second, Assert.Single(report.getListFromFile(report.getClientAccountStatusFiles(new modClientAccountStatus { cHolder = "Second Holder", cFileName = "status" }))).cBoid);

            // The zoom by PAN matches it regardless of letter case and lists every account
            // carrying it, each with the same total of 2.
            var zoom = (List<modClientAccountStatus>)((ListContainer)report.getClientAccountStatusZoom(new modClientAccountStatus { cPANNo = "abcde1234f" }).Data)[0];
            Assert.Equal(new[] { First + " 2", Second + " 2" }, zoom.Select(a => a.cBoid + " " + a.nTotalAccounts));

            // An unknown holder kind and a file path that climbs out of the folder are expected to
            // throw ArgumentException rather than return a message.
            Assert.Throws<ArgumentException>(() => report.getClientAccountStatus(new modClientAccountStatus { cHolder = "Joint", cFileName = "status" }));
            Assert.Throws<ArgumentException>(() => report.getListFromFile("../status.ld1"));
            Assert.Equal("Client Account Status Details Does Not Exist.", TestDb.Refused(() => report.getClientAccountStatusZoom(new modClientAccountStatus { cPANNo = "NONE" })));
        }

        [Fact]
        public void AccountsAreCountedPerBillingFrequencyAndListed()
        {
            // Both accounts get billing frequency 4 from the helper, one in each branch.
            Client(First, "Ramesh Shah", "HO", "2024-01-10");
            Client(Second, "Kavita Rao", "PN", "2024-01-10");
            var report = new bllClientBillingFrequencyDetails(TestDb.User());

            // One group per frequency in use, with its seeded description and the count of
            // accounts, here 2.
            var frequency = Assert.Single(TestDb.Unpack<List<modClientBillingFrequency>>(report.getClientBillingFrequencyDetails()));
            Assert.Equal(new object[] { 4, "Monthly", 2 }, new object[] { frequency.NBILLFREQUENCY, frequency.CBILLINGDESCRIPTION, frequency.NCOUNT });

            var clients = TestDb.Unpack<List<modClientMaster>>(report.getBillingFrequencyClientDetails(frequency));
            // The clients of a frequency are listed across both branches, with the frequency
            // description joined in.
            Assert.Equal(new[] { First + " HO Monthly", Second + " PN Monthly" }, clients.Select(c => c.CCLIENTBOID + " " + c.CBRANCHCODE + " " + c.CBILLINGDESCRIPTION));
            // Frequency 1 has no accounts, so the list is empty rather than refused.
            Assert.Empty(TestDb.Unpack<List<modClientMaster>>(report.getBillingFrequencyClientDetails(new modClientBillingFrequency { NBILLFREQUENCY = 1 })));
        }

        /// <summary>
        /// Opens the first account through the client-master save as user maker and returns the
        /// model. Saving the same object again after changes goes through the modification path,
        /// which replies with the saved text and writes the audit rows the tests read.
        /// </summary>
        private static modClientMaster Opened()
        {
            var client = new modClientMaster
            {
                CCLIENTBOID = First, CCLIENTNAME = "Ramesh Shah", CBRANCHCODE = "HO", CFAMILYCODE = "F1", DACCOUNTOPENINGDATE = new DateTime(2024, 4, 1),
                CNOMINEENAME = "Meena Shah", DNOMINEEMINORDOB = new DateTime(2015, 1, 1)
            };
            // The reply is a status prefix followed by the message. Later saves check either the
            // whole string or just the prefix.
            Assert.Equal("99Client account opened successfully.", new bllClientMaster(TestDb.User("maker")).ConfigurationClientMaster(client));
            return client;
        }

        [Fact]
        public void AClientModificationIsSummarisedWithItsOldAndNewValues()
        {
            var client = Opened();
            // Two fields change in one save by clerk, so one change row with two old/new pairs is
            // expected.
            client.CCLIENTNAME = "Ramesh K Shah";
            client.CNOMINEENAME = "Meena R Shah";
            Assert.Equal("99Client account saved successfully.", new bllClientMaster(TestDb.User("clerk")).ConfigurationClientMaster(client));
            var report = new bllSummaryReport(TestDb.User());

            // The summary container holds the change rows, then the old/new value pairs, then the
            // parameters echoed back.
            var summary = (ListContainer)report.getClientInfo(new modSummaryReportparam { CCLIENTBOID = First, DFROMDATE = DateTime.Today, DTODATE = DateTime.Today }).Data;
            var change = Assert.Single((List<modSummaryReport>)summary[0]);
            Assert.Equal(new[] { "Ramesh K Shah", "clerk" }, new[] { change.CCLIENTNAME, change.CMODIFIEDBY });
            // Each CombinedValue is the new value, a $ sign, then the old value.
            Assert.Equal(new[] { "Ramesh K Shah$Ramesh Shah", "Meena R Shah$Meena Shah" }, ((List<modOldNewSummaryReport>)summary[1]).Select(f => f.CombinedValue));
            Assert.Equal(First, ((modSummaryReportparam)summary[2]).CCLIENTBOID);

            // The detail for one table, column and change time gives that field's description and
            // its new and old values.
            var name = Assert.Single(TestDb.Unpack<List<modOldNewSummaryReport>>(report.getRowDetails(First, change.DatetimeChanges, "ClientMaster", "CCLIENTNAME")));
            Assert.Equal(new[] { "Client Name", "Ramesh K Shah", "Ramesh Shah" }, new[] { name.Description, name.NewValue, name.OldValue });
            // Two cases give the same not-found text: a table with no change for this account at
            // that time, and an account with no change in the period.
            Assert.Equal("Summary Report Client Details Not Found", TestDb.Refused(() => report.getRowDetails(First, change.DatetimeChanges, "UserMaster", "USERNAME")));
            Assert.Equal("Summary Report Client Details Not Found", TestDb.Refused(() => report.getClientInfo(new modSummaryReportparam { CCLIENTBOID = Second, DFROMDATE = DateTime.Today, DTODATE = DateTime.Today })));
        }

        [Fact]
        public void ClientsChangedInACategoryAreListedAndZoomedToTheirOldAndNewValues()
        {
            var client = Opened();
            client.CNOMINEENAME = "Meena R Shah";
            client.DNOMINEEMINORDOB = new DateTime(2015, 2, 1);
            Assert.StartsWith("99", new bllClientMaster(TestDb.User("clerk")).ConfigurationClientMaster(client));
            // A branch change in a second save, so the account has changes in two categories.
            client.CBRANCHCODE = "PN";
            Assert.StartsWith("99", new bllClientMaster(TestDb.User("clerk")).ConfigurationClientMaster(client));

            // The nominee category lists the changed account as a single row.
            var clients = TestDb.Unpack<List<modDetailReport>>(new bllDetailReport(TestDb.User()).getDetailReportDetails(
                new modDetailReportparam { DFROMDATE = DateTime.Today, DTODATE = DateTime.Today, COPTION = "Nominee Details" }));
            var row = Assert.Single(clients);
            // The name was never changed, so the Client Name category finds nothing.
            Assert.Equal("Summary Report Client Details Not Found", TestDb.Refused(() => new bllDetailReport(TestDb.User()).getDetailReportDetails(
                new modDetailReportparam { DFROMDATE = DateTime.Today, DTODATE = DateTime.Today, COPTION = "Client Name" })));

            var zoom = new bllDetailReportZoom(TestDb.User());
            // The zoom by category returns the old and new values of that category's fields for
            // the row picked above.
            var nominee = Assert.Single(TestDb.Unpack<List<NomineeDetails>>(zoom.getDetailReportZoomDetails("Nominee Details", row)));
            Assert.Equal(new object[] { "Meena Shah", "Meena R Shah", new DateTime(2015, 1, 1), new DateTime(2015, 2, 1) },
                new object[] { nominee.Cnomineenameold, nominee.Cnomineenamenew, nominee.Dnomineeminordobold, nominee.Dnomineeminordobnew });
            var branch = Assert.Single(TestDb.Unpack<List<BranchFamily>>(zoom.getDetailReportZoomDetails("Branch/Family", row)));
            Assert.Equal(new[] { "HO", "PN" }, new[] { branch.Cbranchcodeold, branch.Cbranchcodenew });
            // A category the zoom does not handle gives Wrong Type Selection, while a handled
            // category without changes gives the not-found text.
            Assert.Equal("Wrong Type Selection", TestDb.Refused(() => zoom.getDetailReportZoomDetails("IInd Holder Details", row)));
            Assert.Equal("Summary Report Client Details Not Found", TestDb.Refused(() => zoom.getDetailReportZoomDetails("Client Name", row)));
        }

        [Fact]
        public void ChargeLineChangesAreListedPerFeeCodeWithTheirFields()
        {
            var charges = new bllChargesMaster(TestDb.User("maker"));
            // One charge line of fee code STD is saved by three users in turn: created, then its
            // fixed amount raised, then its start date moved.
            var line = new modChargeMaster { CFEESMAINCODE = "STD", CFEESMAINDESCRIPTION = "Standard", CSETASDEFAULT = "Y", NFEESCODE = 5, CFEESDESCRIPTION = "Transaction fee",
                NFIXEDAMOUNT = 10, DCHARGESTARTDATE = new DateTime(2024, 4, 1) };
            Assert.StartsWith("99", charges.SaveCharges(line));
            line.NFIXEDAMOUNT = 12.5;
            Assert.StartsWith("99", new bllChargesMaster(TestDb.User("checker")).SaveCharges(line));
            line.DCHARGESTARTDATE = new DateTime(2024, 5, 1);
            Assert.StartsWith("99", new bllChargesMaster(TestDb.User("senior")).SaveCharges(line));
            var report = new bllChargesMasterAuditReport(TestDb.User());

            Assert.Equal("Standard", Assert.Single(TestDb.Unpack<List<modChargesMasterAuditReport>>(report.getFessMainDetails())).CFEESMAINDESCRIPTION);
            var changes = TestDb.Unpack<List<modChargesMasterAuditReport>>(report.getFessRefreshDetails(new modChargesMasterAuditReport { CFEESMAINCODE = "STD" }, DateTime.Today, DateTime.Today));
            // The listing shows the operator of each save, and the start-date change is expected
            // as two rows under the third user.
            Assert.Equal(new[] { "5 Transaction fee maker", "5 Transaction fee checker", "5 Transaction fee senior", "5 Transaction fee senior" }, changes.Select(c => c.NFEESCODE + " " + c.CNEWFEESDESCRIPTION + " " + c.COPERATOR));

            // Fields of the second change: the amount formatted with two decimals and the
            // operator, each as new$old.
            var fields = TestDb.Unpack<List<modOldNewSummaryReport>>(report.getFeesRowDetails("STD", 5, changes[1].DMODIFIEDDATE));
            Assert.Equal(new[] { "Fixed Amount 12.50$10.00", "Operator checker$maker" }, fields.Select(f => f.Description + " " + f.CombinedValue));
            // An unknown fee code and an unknown line number each give their own not-found text.
            Assert.Equal("Fess Code Details Not Found", TestDb.Refused(() => report.getFessRefreshDetails(new modChargesMasterAuditReport { CFEESMAINCODE = "VIP" }, DateTime.Today, DateTime.Today)));
            Assert.Equal("Client Details Not Found", TestDb.Refused(() => report.getFeesRowDetails("STD", 6, changes[1].DMODIFIEDDATE)));
        }

        [Fact]
        public void RoleAndMenuRightGrantsOfAUserAreInTheTrail()
        {
            // Two menu entries, so that rights and quick-launch settings have controls to refer
            // to.
            TestDb.Exec("INSERT INTO MenuMaster (CCONTROLNAME, CCAPTIONPROMPT, NINDEXNUMBER, CMAINMENU) VALUES ('mnuClient', 'Client Master', 1, 'Masters'), ('mnuBill', 'Bills', 2, 'Masters')");
            var users = new bllCreateUser(TestDb.User("admin"));
            // The first user is created with the admin role and one menu right. The second user is
            // created as admin with no menu rights. The first user is then saved again without the
            // admin role.
            Assert.Equal("Menu rights saved successfully.", users.InsertUpdateUser(new modCreateUser { UserName = "ravi", Password = "pw", ConfirmPassword = "pw", AdminRole = true },
                new modMenu { MenuName = "mnuClient", IsAuthorized = true }));
            users.InsertUpdateUser(new modCreateUser { UserName = "sita", Password = "pw", ConfirmPassword = "pw", AdminRole = true }, null);
            users.InsertUpdateUser(new modCreateUser { UserName = "ravi", Password = "", ConfirmPassword = "", AdminRole = false }, null);
            // Quick-launch changes by the user are expected to leave nothing in the rights trail.
            new bllSetupQuickLaunch(TestDb.User("ravi")).UpdateQuickLaunchOption(new List<modMenu> {
                new modMenu { MenuName = "mnuClient", CQUICKLAUNCHID = "1" }, new modMenu { MenuName = "mnuBill", CQUICKLAUNCHID = "2" } });
            var report = new bllUserRightChanges(TestDb.User());

            // The user list holds the two users created here; the acting admin is not among them.
            Assert.Equal(new[] { "ravi", "sita" }, TestDb.Unpack<List<FillAllComboBox>>(report.getAllUsers()).Select(u => u.DISPLAYMEMBER));
            var ravi = TestDb.Unpack<List<FillUserRightsChangesDetails>>(report.getUserRightsChangesDetails(new modUserRightChanges { USERNAME = "ravi" }, false));
            // The first user's trail, in order: role granted, menu right granted, role revoked.
            // Each row records the acting admin as the user who made the change.
            Assert.Equal(new[] { "GRANT ROLE CYLEDOR_ADMIN", "GRANT mnuClient", "REVOKE ROLE CYLEDOR_ADMIN" }, ravi.Select(r => r.Action_objectname + " " + r.Objectname));
            Assert.All(ravi, r => Assert.Equal("ravi by admin", r.Dba_audit_trail_grantee + " by " + r.Username));
            // The true flag selects the whole trail by date: the first user's three rows plus the
            // second user's role grant, 4 in all.
            Assert.Equal(4, TestDb.Unpack<List<FillUserRightsChangesDetails>>(report.getUserRightsChangesDetails(
                new modUserRightChanges { DFROMDATE = DateTime.Today, DTODATE = DateTime.Today }, true)).Count);
            // Starting the filter tomorrow leaves nothing.
            Assert.Equal("Record Not Found", TestDb.Refused(() => report.getUserRightsChangesDetails(new modUserRightChanges { USERNAME = "ravi", DFROMDATE = DateTime.Today.AddDays(1) }, false)));
        }
    }
}
