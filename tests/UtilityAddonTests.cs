/*
 * Integration tests for the utility add-on business classes, run against the main test database
 * and a second database reached through the LDConnectionString app setting. The constructor clears
 * the instruction, client, e-mail template and label tables, upserts two ISINMaster rows and
 * truncates the LD firm, client and demat tables, so each test starts from the same data. User()
 * builds the logged-in user with the LD connection string and a temp output folder, and tests
 * write the CSV files that business methods read by bare file name into that folder. Client and
 * Line insert rows with optional extra columns appended to their SQL, and TestDb.Refused captures
 * the refusal message of a failing call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using BusinessLogicLayer.Utility;
using BusinessLogicLayer.Utility.Addon;
using BusinessLogicLayer.Utility.Ld_Demat;
using Model;
using Model.Helper;
using Model.Masters;
using Model.Settings;
using Model.User;
using Model.Utility;
using Model.Utility.Addon;
using Model.Utility.Ld_Demat;
using Npgsql;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class UtilityAddonTests
    {
        /// <summary>
        /// ExecDate must stay equal to the execution date literal written by Line, because listings
        /// are queried by this value.
        /// </summary>
        private static readonly DateTime ExecDate = new DateTime(2026, 5, 4);
        /// <summary>
        /// These equal the two codes upserted into ISINMaster by the constructor. Beta is compared
        /// with the orphan LD posting below.
        /// </summary>
        private const string Alpha = "INE000A01011", Beta = "INE000B01011";

        public UtilityAddonTests()
        {
            TestDb.Exec("TRUNCATE ClientInstruction, ClientMaster, EmailTemplate, LabelFormat CASCADE");
            // ISINMaster is not truncated, so ON CONFLICT refreshes existing rows instead of
            // failing on a rerun.
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CISINSHORTNAME, CCOMPANYNAME) VALUES ('INE000A01011', 'ALPHA', 'Alpha Ltd'), ('INE000B01011', 'BETA', 'Beta Ltd')
                ON CONFLICT (CISINCODE) DO UPDATE SET CISINSHORTNAME = EXCLUDED.CISINSHORTNAME, CCOMPANYNAME = EXCLUDED.CCOMPANYNAME");
            // The LD tables live in the other database, so they are cleared through Ld rather than
            // TestDb.
            Ld("TRUNCATE FirmMaster, ClientMaster, DematTransfer");
            CYLEDOR.Global.IsBranch = "N";
        }

        private static modUsers User()
        {
            modUsers user = TestDb.User();
            // The business classes read the LD database through this string carried on the user.
            user.CLDCONNECTIONSTRING = ConfigurationManager.AppSettings["LDConnectionString"];
            // Files that tests name without a folder, such as "move.csv", are written here, where
            // the business methods read them.
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "utilityaddon");
            Directory.CreateDirectory(user.COUTPUTFOLDERPATH);
            return user;
        }

        private static void Ld(string sql)
        {
            // A new connection is opened and disposed on each call. The SQL may hold several
            // statements separated by semicolons.
            using (var connection = new NpgsqlConnection(ConfigurationManager.AppSettings["LDConnectionString"]))
            {
                connection.Open();
                new NpgsqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        private static string Scalar(string sql)
        {
            // Scalars are turned into strings so that text columns can be compared with string
            // literals.
            return Convert.ToString(TestDb.Scalar(sql));
        }

        /// <summary>
        /// extra and values must each start with a comma and list the same columns in the same
        /// order. A null ldCode is sent as DBNull, so CLDCLIENTCODE is stored as SQL NULL. Every
        /// client gets firm 1 and one fixed opening date, which the date-range queries below depend
        /// on.
        /// </summary>
        private static void Client(string boid, string name, string ldCode = null, string extra = "", string values = "")
        {
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CLDCLIENTCODE, DACCOUNTOPENINGDATE" + extra + ") VALUES (1, @p0, @p1, @p2, DATE '2026-04-10'" + values + ")",
                boid, name, (object)ldCode ?? DBNull.Value);
        }

        // A line of slip serial (tag, type) of 10 shares of Alpha for 1201090000000001 executing on ExecDate.
        private static void Line(int tran, long serial, string tag, int fileType, string columns = "", string values = "")
        {
            // columns and values follow the same leading-comma rule as in Client. Arguments are
            // bound positionally to @p0 to @p3.
            TestDb.Exec("INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY, DEXECUTIONDATE" + columns
                + ") VALUES (1, @p0, @p1, @p2, @p3, '1201090000000001', 'INE000A01011', 10, DATE '2026-05-04'" + values + ")", tran, serial, tag, fileType);
        }

        [Fact]
        public void ImportedBatchIsListedShownAndDeletedUnlessExported()
        {
            Client("1201090000000001", "Asha Rao");
            // Batch 7 gets two lines. Only this first one has an issue date and counterparty, so
            // the listing can be checked for formatted and null values.
            Line(1, 11, "L", 904, ", NIMPBATCHNO, DDATEOFISSUE, COTHERDPID, COTHERCLIENTBOID", ", 7, DATE '2026-05-02', 'IN300002', '10000001'");
            Line(2, 12, "L", 904, ", NIMPBATCHNO", ", 7");
            // Batch 8's only line carries an NBATCHNO.
            Line(3, 13, "L", 904, ", NIMPBATCHNO, NBATCHNO", ", 8, 1");
            var bll = new bllDeleteImportedInstructions(User());
            var param = new DeleteImportedInstructionsParam { NIMPBATCHNO = 7 };

            // Only batch 7 is offered, because the line in batch 8 has NBATCHNO set.
            Assert.Equal(7, Assert.Single(TestDb.Unpack<List<FillAllComboBox>>(bll.getImportedInstructionsBatchNo(param))).VALUEMEMBER);
            var lines = TestDb.Unpack<List<Dictionary<string, object>>>(bll.getDeleteImportedInstructions(param));
            Assert.Equal(2, lines.Count);
            // Keys come back in lower case, and dates as dd/MM/yyyy strings.
            Assert.Equal("02/05/2026", lines[0]["ddateofissue"]);
            Assert.Equal("10000001", lines[0]["cotherclientboid"]);
            Assert.Null(lines[1]["cotherclientboid"]);

            // Batch 8 is refused with prefix 02.
            Assert.StartsWith("02", bll.setDeleteImportedInstructions(new DeleteImportedInstructionsParam { NIMPBATCHNO = 8 }));
            // The reply is prefix 99 followed by "2 instruction(s)", which is why the digits run
            // together.
            Assert.Equal("992 instruction(s) of imported batch 7 deleted.", bll.setDeleteImportedInstructions(param));
            // After the delete, listing the batch raises the refusal message.
            Assert.Equal("Imported Instructions Details Does Not Exist.", TestDb.Refused(() => bll.getDeleteImportedInstructions(param)));
        }

        [Fact]
        public void PendingInstructionsOfATypeMoveToANewExecutionDate()
        {
            Client("1201090000000001", "Asha Rao");
            Line(1, 21, "L", 904, ", COTHERDPID, COTHERCLIENTBOID", ", 'IN300002', '10000001'");
            // A line with NBATCHNO 3 is excluded from the pending list below.
            Line(2, 22, "L", 904, ", NBATCHNO", ", 3");
            // A type 907 line carries pool and settlement columns and is listed only when Type is
            // 907.
            Line(3, 23, "SS", 907, ", CPOOLACCOUNTNO, CFROMSETTLEMENTNO, CTOSETTLEMENTNO", ", '1100001000000001', '2026080', '2026081'");
            var bll = new bllChangeExecutionDate(User());
            var param = new ChangeExecutionDateparam { Type = 904, DEXECUTIONDATE = ExecDate };

            var line = Assert.Single(TestDb.Unpack<List<modChangeExecutionDate>>(bll.getChangeExecutionDate(param)));
            // Serial comes back as a double, and the short ISIN name is shown as ScripName.
            Assert.Equal((21.0, "Asha Rao", "ALPHA", "IN300002", "10000001"), (line.Serial, line.CName, line.ScripName, line.DPID, line.CMBPID));
            var pool = Assert.Single(TestDb.Unpack<List<modChangeExecutionDate>>(bll.getChangeExecutionDate(new ChangeExecutionDateparam { Type = 907, DEXECUTIONDATE = ExecDate })));
            // For type 907, BOID holds the pool account and the two settlement columns map to
            // Settlement and Settlement2.
            Assert.Equal(("1100001000000001", "2026080", "2026081"), (pool.BOID, pool.Settlement, pool.Settlement2));

            param.Details = new List<modChangeExecutionDate> { line };
            param.DNEWEXECUTIONDATE = DateTime.Today.AddDays(-1);
            // A new date earlier than today is refused.
            Assert.Equal("The new execution date is before today.", TestDb.Refused(() => bll.SetProcedure(param)));
            param.DNEWEXECUTIONDATE = DateTime.Today.AddDays(1);
            // The message counts the lines and formats the new date as dd/MM/yyyy.
            Assert.Equal(string.Format("Execution date of 1 instruction(s) changed to {0:dd/MM/yyyy}.", param.DNEWEXECUTIONDATE), bll.SetProcedure(param));
            // The moved line no longer sits at ExecDate, so the same query now finds nothing.
            Assert.Equal("Execution Date Details Not Found", TestDb.Refused(() => bll.getChangeExecutionDate(param)));
        }

        [Fact]
        public void ClientLDCodesAreCheckedAgainstTheLDFirmAndSaved()
        {
            Ld("INSERT INTO FirmMaster VALUES ('F1'); INSERT INTO ClientMaster (FIRMNUMBER, OOWNCODE, FIBSACCT) VALUES ('F1', 'A01', 'ASHA RAO'), ('F1', 'B01', 'Ravi Shah')");
            Client("1201090000000001", "Asha Rao", "A01");
            // B09 does not exist in LD firm F1, so this client is the unmatched row.
            Client("1201090000000002", "Ravi Shah", "B09");
            var bll = new bllClientAccountVerification(User());

            Assert.Equal("F1", Assert.Single(TestDb.Unpack<List<FillAllComboBox>>(bll.getLDFirmList(ConfigurationManager.AppSettings["LDConnectionString"]))).StringValueMember);
            var param = new ClientAccountVerificationParam { CLDFIRMNUMBER = "F1" };
            var rows = (List<modClientAccountVerification>)bll.getClientAccountVerification(param).Data;
            Assert.Equal(new[] { "Match", "Un-Match" }, rows.ConvertAll(r => r.cMatchUnMatch));
            // The row matches although the LD name is in upper case, and the LD name is returned
            // as stored.
            Assert.Equal("ASHA RAO", rows[0].CLDCLIENTNAME);

            rows[1].CLDCLIENTCODE = "X99";
            param.Details = new List<modClientAccountVerification> { rows[1] };
            // An LD code missing from the firm is refused with prefix 02.
            Assert.Equal("02LD code X99 not found in LD firm F1.", bll.setClientAccountVerification(param));
            rows[1].CLDCLIENTCODE = "B01";
            // A valid code is saved with prefix 99, and the next listing shows the row as matched.
            Assert.Equal("99LD code saved for 1 client(s).", bll.setClientAccountVerification(param));
            Assert.Equal("Match", ((List<modClientAccountVerification>)bll.getClientAccountVerification(param).Data)[1].cMatchUnMatch);
            // With every LD code blank, no client is listed and a refusal is raised instead of an
            // empty list.
            TestDb.Exec("UPDATE ClientMaster SET CLDCLIENTCODE = ''");
            Assert.Equal("Client Verification Details Does Not Exist.", TestDb.Refused(() => bll.getClientAccountVerification(param)));
        }

        [Fact]
        public void OmitFlagsAreListedNamedFromAnImportAndSaved()
        {
            Client("1201090000000001", "Asha Rao");
            Client("1201090000000002", "Ravi Shah");
            var bll = new bllOmitClient(User());
            // The import names one existing client with the bill flag set and one unknown BOID.
            var import = new List<modOmitClient> { new modOmitClient { CCLIENTBOID = "1201090000000002", COMITBILL = "Y" }, new modOmitClient { CCLIENTBOID = "1201090000000009" } };

            var named = (List<modOmitClient>)((ListContainer)bll.getClientName(new OmitClientParam { ImportList = import }).Data)[0];
            // The unknown BOID keeps a null name instead of being dropped.
            Assert.Equal(new[] { "Ravi Shah", null }, named.ConvertAll(c => c.CCLIENTNAME));
            // One unknown BOID refuses the whole import with prefix 02.
            Assert.Equal("02Client 1201090000000009 not found.", bll.setOmitClient(new OmitClientParam { ImportList = import }));
            Assert.Equal("99Omit flags saved for 1 client(s).", bll.setOmitClient(new OmitClientParam { ImportList = import.GetRange(0, 1) }));

            var all = (List<modOmitClient>)((ListContainer)bll.getOmitClient(new OmitClientParam()).Data)[0];
            // All clients are listed in BOID order. Only the saved client has "Y", and the holding
            // flag it did not send is stored as "N".
            Assert.Equal(new[] { "N", "Y" }, all.ConvertAll(c => c.COMITBILL));
            Assert.Equal("N", all[1].COMITHOLDING);
        }

        [Fact]
        public void LabelsComeWithTheSheetLayoutWhichMustExist()
        {
            Client("1201090000000001", "Asha Rao", null, ", CCLIENTADDRESS1, CCLIENTPINCODE", ", '12 MG Road', '411001'");
            Client("1201090000000002", "Ravi Shah");
            var bll = new bllPrintLabel(User());
            var param = new modPrintLabelParam { CFROMCLIENTBOID = "1201090000000001", CTOCLIENTBOID = "1201090000000001" };

            // The client exists but no LabelFormat row does, so the request is refused.
            Assert.Equal("Format details not found.", TestDb.Refused(() => bll.getPrintLabelDetails(param)));
            TestDb.Exec("INSERT INTO LabelFormat (NFIRMNUMBER, NLABELROWS, NLABELCOLS, NLABELHEIGHT, NLABELWIDTH) VALUES (1, 8, 3, 35, 70)");
            var labels = TestDb.Unpack<ListContainer>(bll.getPrintLabelDetails(param));
            // A from and to range over a single BOID yields one label.
            Assert.Equal("12 MG Road", Assert.Single((List<modPrintLabel>)labels[0]).CCLIENTADDRESS1);
            var sheet = Assert.Single((List<modPrintLabelParam>)labels[1]);
            // CPRINTBOID is returned as "Y" although the format row did not set it.
            Assert.Equal((8, 3, "Y"), (sheet.NLABELROWS, sheet.NLABELCOLS, sheet.CPRINTBOID));
        }

        [Fact]
        public void ClientsMoveToTheBranchAndFamilyOfAFile()
        {
            // BranchMaster and FamilyMaster are not truncated here, so both inserts upsert to stay
            // rerunnable.
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office'), ('PN', 'Pune') ON CONFLICT (CBRANCHCODE) DO UPDATE SET CBRANCHNAME = EXCLUDED.CBRANCHNAME;
                INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F1', 'Shah', 'HO'), ('F2', 'Rao', 'PN')
                ON CONFLICT (CFAMILYCODE) DO UPDATE SET CFAMILYNAME = EXCLUDED.CFAMILYNAME, CBRANCHCODE = EXCLUDED.CBRANCHCODE");
            Client("1201090000000001", "Asha Rao", null, ", CBRANCHCODE, CFAMILYCODE", ", 'HO', 'F1'");
            Client("1201090000000002", "Ravi Shah", null, ", CBRANCHCODE, CFAMILYCODE", ", 'HO', 'F1'");
            modUsers user = User();
            var bll = new bllBranchFamilyChange(user);

            // The range covers the clients' opening date, and an empty final argument lists every
            // client.
            var list = TestDb.Unpack<ListContainer>(bll.getRecords(new Package { Branch = true, Family = true }, new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), ""));
            Assert.Equal(2, ((List<modBranchFamilyChange>)list[0]).Count);
            Assert.Contains(((List<modFamilyCode>)list[1]), f => f.CFAMILYCODE == "F2" && f.CBRANCHCODE == "PN");
            Assert.Contains(((List<modBranchCode>)list[2]), b => b.CBRANCHCODE == "PN");

            // Each line is BOID, name, old branch, old family, new branch and new family. The
            // second line moves family F1 into PN, which does not own it. The third line has blank
            // new values.
            File.WriteAllText(Path.Combine(user.COUTPUTFOLDERPATH, "move.csv"), string.Join(Environment.NewLine,
                "1201090000000001,Asha Rao,HO,F1,PN,F2", "1201090000000002,Ravi Shah,HO,F1,PN,F1", "1201090000000002,Ravi Shah,HO,F1,,"));
            var result = TestDb.Unpack<List<modBranchFamilyChange>>(bll.SetBranchFamily("move.csv", "U"));
            // Only two results come back for three lines. The second line fails because F1 belongs
            // to HO, not PN.
            Assert.Equal(new[] { "Success", "Family not found in the branch" }, result.ConvertAll(r => r.CRESULT));
            var moved = (List<modBranchFamilyChange>)TestDb.Unpack<ListContainer>(bll.getRecords(new Package(), DateTime.Today, DateTime.Today, "1201090000000001"))[0];
            // Read back by BOID, the moved client shows PN and F2 in the COLD fields.
            Assert.Equal(("PN", "F2"), (moved[0].COLDBRANCHCODE, moved[0].COLDFAMILYCODE));
            // A name that climbs out of the output folder is refused.
            Assert.Equal("Invalid File Name.", TestDb.Refused(() => bll.SetBranchFamily("../move.csv", "U")));
        }

        [Fact]
        public void LDRestrictedClientsAreListedAndTheDPRestrictionLoadedFromAFile()
        {
            // Only A01 is marked restricted in the LD database.
            Ld("INSERT INTO ClientMaster (FIRMNUMBER, OOWNCODE, RESTRICTOUTWARD) VALUES ('F1', 'A01', 'Y'), ('F1', 'B01', 'N')");
            Client("1201090000000001", "Asha Rao", "A01");
            Client("1201090000000002", "Ravi Shah", "B01");
            modUsers user = User();
            var bll = new bllLDRestrictOutwardDetails(user);

            // The restricted LD code is mapped back to the DP client that carries it.
            var restricted = Assert.Single(TestDb.Unpack<List<modLDRestrictOutwardDetails>>(bll.getOutwardDetails(user.CLDCONNECTIONSTRING)));
            Assert.Equal(("1201090000000001", "A01"), (restricted.CCLIENTBOID, restricted.CLDCLIENTCODE));
            // An empty connection string yields the refusal message.
            Assert.Equal("No Records found.", TestDb.Refused(() => bll.getOutwardDetails("")));

            // Each line is BOID, name and LD code, ended by CRLF.
            File.WriteAllText(Path.Combine(user.COUTPUTFOLDERPATH, "restrict.csv"), "1201090000000001,Asha Rao,A01\r\n");
            Assert.Equal("99Outward transfers restricted for 1 client(s).", bll.SaveOutwardDetails("restrict.csv"));
            // Only the client in the file is set to "Y". The other keeps "N".
            Assert.Equal("Y,N", Scalar("SELECT STRING_AGG(CRESTRICTOUTWARD, ',' ORDER BY CCLIENTBOID) FROM ClientMaster"));
            // A missing file is reported with prefix 01.
            Assert.Equal("01File nofile.csv not found.", bll.SaveOutwardDetails("nofile.csv"));
        }

        [Fact]
        public void LDDematPostingsAreCorrectedFromTheDPAndOrphansDeleted()
        {
            // Two DP lines of 10 Alpha shares on ExecDate with the same counterparty differ only
            // by slip serial.
            Line(1, 31, "L", 904, ", COTHERDPID, COTHERCLIENTBOID", ", 'IN300002', '10000001'");
            Line(2, 32, "L", 904, ", COTHERDPID, COTHERCLIENTBOID", ", 'IN300002', '10000001'");
            // Slip 31 matches its DP line exactly. Slip 32 differs in date and quantity, and slip
            // 39 has no DP line at all.
            Ld(@"INSERT INTO DematTransfer (FIRMNUMBER, EXECDATE, SLIPNO, ISINCODE, DPID, BOID, QUANTITY) VALUES
                ('F1', DATE '2026-05-04', '31', 'INE000A01011', 'IN300002', '10000001', 10), ('F1', DATE '2026-05-03', '32', 'INE000A01011', 'IN300002', '10000001', 8),
                ('F1', DATE '2026-05-04', '39', 'INE000B01011', 'IN300002', '10000001', 5)");
            var bll = new bllLdDematUpdate(User());
            var param = new LdDematUpdateparam { DFROMDATE = ExecDate, DTODATE = ExecDate, CLDFIRMNUMBER = "F1" };

            var pair = Assert.Single(TestDb.Unpack<List<modLdDematUpdate>>(bll.getLdDematUpdate(param)));
            // Only slip 32 needs a correction, shown as DP quantity 10 against LD quantity 8 on
            // the earlier LD date.
            Assert.Equal((32.0, 10.0, new DateTime(2026, 5, 3), 8.0), (pair.Slip, pair.Qty, pair.LdExecDate, pair.LdQty));
            var orphan = Assert.Single(TestDb.Unpack<List<modLdDematUpdate>>(bll.getLdDematDelete(param)));
            // The orphan has no DP line, so Slip comes back as 0.
            Assert.Equal((Beta, 5.0, 0.0), (orphan.LdISINCode, orphan.LdQty, orphan.Slip));

            Assert.Equal("1 LD demat posting(s) updated.", bll.SetLDDematProcedure(param));
            // Once corrected, slip 32 no longer differs, so the update list is empty.
            Assert.Equal("Ld Demat Update Details Not Found", TestDb.Refused(() => bll.getLdDematUpdate(param)));
            Assert.Equal("1 LD demat posting(s) deleted.", bll.SetLDDematDeleteProcedure(param));
            // A second delete finds no orphan and is refused.
            Assert.Equal("No LD demat posting to delete.", TestDb.Refused(() => bll.SetLDDematDeleteProcedure(param)));
        }

        [Fact]
        public void POAAndPANAreCrossCheckedWithLDAndLDPOACorrectedFromAFile()
        {
            // LD has POA 'N' for both clients. Only B01's PAN differs from the DP side.
            Ld("INSERT INTO ClientMaster (FIRMNUMBER, OOWNCODE, FIBSACCT, PANGIR, LDSTATUS, POA) VALUES ('F1', 'A01', 'Asha', 'ABCDE1234F', 'Active', 'N'), ('F1', 'B01', 'Ravi', 'XYZAB1234C', 'Active', 'N')");
            Client("1201090000000001", "Asha Rao", "A01", ", CPOAFLAG, CITPANNUMBER", ", 'Y', 'ABCDE1234F'");
            Client("1201090000000002", "Ravi Shah", "B01", ", CPOAFLAG, CITPANNUMBER", ", 'N', 'PQRST1234Z'");
            modUsers user = User();
            var bll = new bllPanPOACrossVerification(user);
            DateTime from = new DateTime(2026, 4, 1), to = new DateTime(2026, 4, 30);

            var poa = TestDb.Unpack<List<modPanPOACrossVerification>>(bll.getDetails(from, to, "F1", ReportName.PANPOAVERIFICATION, user.CLDCONNECTIONSTRING));
            // The DP POA is Y against LD N for A01, giving U, while N against N gives M for B01.
            Assert.Equal(new[] { "U", "M" }, poa.ConvertAll(p => p.MATCH_UNMATCH));
            Assert.Equal(new[] { "Y", "N" }, poa.ConvertAll(p => p.POA));
            Assert.Equal(("Y", "Active", "Active"), (poa[0].CPOWEROFATTORNEY, poa[0].LDSTATUS, poa[0].CDPSTATUSDESCRIPTION));
            // The _P report compares PAN instead of POA, which reverses the match order.
            var pan = TestDb.Unpack<List<modPanPOACrossVerification>>(bll.getDetails(from, to, "F1", ReportName.PANPOAVERIFICATION_P, user.CLDCONNECTIONSTRING));
            Assert.Equal(new[] { "M", "U" }, pan.ConvertAll(p => p.MATCH_UNMATCH));
            Assert.Equal("XYZAB1234C", pan[1].PANGIR);

            File.WriteAllText(Path.Combine(user.COUTPUTFOLDERPATH, "poa.csv"), "A01,Y\nZ01,Y\n");
            // Each line is LD code and POA flag. The unknown code is refused with prefix 04 and
            // its line number.
            Assert.Equal("04Line 2: LD code Z01 not found in LD firm F1.", bll.savePOADetails("F1", "poa.csv"));
            File.WriteAllText(Path.Combine(user.COUTPUTFOLDERPATH, "poa.csv"), "A01,Y\n");
            // With only A01 in the file, the LD POA is updated and the next POA check turns to a
            // match.
            Assert.Equal("99POA updated for 1 LD client(s).", bll.savePOADetails("F1", "poa.csv"));
            Assert.Equal("M", TestDb.Unpack<List<modPanPOACrossVerification>>(bll.getDetails(from, to, "F1", ReportName.PANPOAVERIFICATION, user.CLDCONNECTIONSTRING))[0].MATCH_UNMATCH);
            // A range that starts after the clients' opening date finds no one.
            Assert.Equal("Records Not Found", TestDb.Refused(() => bll.getDetails(to, to, "F1", ReportName.PANPOAVERIFICATION, user.CLDCONNECTIONSTRING)));
        }

        [Fact]
        public void SpicePOAFlagsAreComparedAndTheLDFlagSaved()
        {
            // LD SPICEPOA 0 against the DP's NSPICEPOAREG 1 makes this client unmatched.
            Ld("INSERT INTO ClientMaster (FIRMNUMBER, OOWNCODE, FIBSACCT, SPICEPOA) VALUES ('F1', 'A01', 'Asha', 0)");
            Client("1201090000000001", "Asha Rao", "A01", ", NSPICEPOAREG", ", 1");
            var bll = new bllClientSpicePOAVerification(User());
            var param = new ClientSpicePOAVerificationParam { CLDFIRMNUMBER = "F1" };

            var row = Assert.Single((List<modClientSpicePOAVerification>)bll.getClientSpicePOAVerification(param).Data);
            Assert.Equal((1, 0, "Un-Match", "Asha"), (row.NDPSPICEPOA, row.NLDSPICEPOA, row.CMATCHUnMATCH, row.CLDCLIENTNAME));
            row.NLDSPICEPOA = 1;
            // The LD flag is saved from the row's NLDSPICEPOA value, prefixed 99.
            Assert.Equal("99SPICE POA flag saved for 1 LD client(s).", bll.setClientSpicePOAVerification(new List<modClientSpicePOAVerification> { row }));
            Assert.Equal("Match", Assert.Single((List<modClientSpicePOAVerification>)bll.getClientSpicePOAVerification(param).Data).CMATCHUnMATCH);
            // Without an LD code, no client is compared and the request is refused.
            TestDb.Exec("UPDATE ClientMaster SET CLDCLIENTCODE = NULL");
            Assert.Equal("Client Spice POA Verification Details Does Not Exist.", TestDb.Refused(() => bll.getClientSpicePOAVerification(param)));
        }

        [Fact]
        public void InstructionMailsAreListedByModeAndBatchWithTheirTemplateAndStatus()
        {
            // Only the first client gets an e-mail address.
            Client("1201090000000001", "Asha Rao", null, ", CEMAILADDRESS", ", 'asha@example.com'");
            Client("1201090000000002", "Ravi Shah");
            Line(1, 41, "L", 904, ", NINSTRUCTIONMODE, NBATCHNO", ", 1, 5");
            // The second client's line is added by hand because Line always writes the first
            // client and Alpha. Both lines share mode 1 and batch 5.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY, DEXECUTIONDATE, NINSTRUCTIONMODE, NBATCHNO)
                VALUES (1, 2, 42, 'L', 904, '1201090000000002', 'INE000B01011', 7, DATE '2026-05-04', 1, 5)");
            var bll = new bllSendEmail(User());
            var mode = new modSendEmailInst { NINSTRUCTIONMODE = "1", NBATCHNO = "5" };

            // A body without a subject is refused.
            Assert.Equal("Subject is required.", TestDb.Refused(() => bll.UpdateEmailSubject(new modSendEmailSub { CBODY = "x" })));
            Assert.Equal("E-mail subject and body saved.", bll.UpdateEmailSubject(new modSendEmailSub { CSUBJECT = "Instruction executed", CBODY = "Dear client" }));
            var screen = TestDb.Unpack<ListContainer>(bll.getInstMode(mode));
            // Mode 1 is described as "Physical Slip".
            Assert.Contains((List<modSendEmailInst>)screen[0], m => m.NINSTRUCTIONMODE == "1" && m.CINSTMODEDESCRIPTION == "Physical Slip");
            Assert.Equal("Instruction executed", Assert.Single((List<modSendEmailSub>)screen[1]).CSUBJECT);
            Assert.Equal("5", Assert.Single(TestDb.Unpack<List<modSendEmailInst>>(bll.getBatchNumber(mode))).NBATCHNO);

            var mails = TestDb.Unpack<List<modSendEmail>>(bll.getClientMailDetails(mode));
            // The status is empty for the client with an address and "No Email ID" for the one
            // without.
            Assert.Equal(new[] { "", "No Email ID" }, mails.ConvertAll(m => m.CSTATUS));
            // The serial comes back as a string and the ISIN as its short name.
            Assert.Equal(("41", 10, "ALPHA"), (mails[0].CSERIALNO, mails[0].NQUANTITY, mails[0].CISINSHORTNAME));
            // The status is written to both lines of file type 904.
            Assert.Equal("E-mail status saved on 2 instruction(s).", bll.UpdateEmailStatus(mails, 904));
            // No line has file type 925.
            Assert.Equal("No instruction found.", TestDb.Refused(() => bll.UpdateEmailStatus(mails, 925)));
            // Batch 6 holds no instruction.
            Assert.Equal("Details Not Found.", TestDb.Refused(() => bll.getClientMailDetails(new modSendEmailInst { NINSTRUCTIONMODE = "1", NBATCHNO = "6" })));
        }
    }
}
