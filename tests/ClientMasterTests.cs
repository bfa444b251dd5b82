/*
 * Checks account saving, lookup, client information, export and query services against the test
 * database. The constructor truncates the client tables and their children, then seeds branch HO,
 * family F1, customer status 1, billing frequency 4 and fee codes STD (marked default) and VIP.
 * Save, Client and Exporter give each test a save under a chosen login, a valid account and a user
 * with a fresh output folder. Results come either serialized, read back with
 * Serialization.Client.Deserialize, or as a ListContainer with fixed section indexes. Write calls
 * answer with a two-digit status (99 done, 01 nothing to do) followed by text, and failures arrive
 * as FaultException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.ServiceModel;
using BusinessLogicLayer.Masters.SetupAccounts.BoAccounts;
using Model;
using Model.Files;
using Model.MainReports;
using Model.Masters;
using Model.Masters.SetupAccounts.BoAccounts;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class ClientMasterTests
    {
        /// <summary>
        /// Both BOIDs are 16 characters, the length the save enforces, and their last two digits
        /// give the LD client codes LD01 and LD02.
        /// </summary>
        private const string Boid = "IN30000110000001";
        private const string Other = "IN30000110000002";

        public ClientMasterTests()
        {
            // CASCADE lets child and transaction tables be cleared together. Lookup tables that
            // are not truncated are seeded with ON CONFLICT DO NOTHING so repeated runs do not
            // fail on existing keys.
            TestDb.Exec(@"TRUNCATE ClientMaster, BranchMaster, FamilyMaster, FeesCodeMaster, FeesClientDetails, ChargesMaster, SmsDetails,
                POAMaster, POADetails, POASignatory, CustomerSignMaster, RemissierMaster, RemissierScheme, RemissierDetails, CoparcenerMaster, ISINMaster,
                Holding, ClosingRateMaster, ClientTransaction, Ledger, SlipBookIssue, ClientInstruction, DematRequest, RematRequest CASCADE");
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office');
                INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('F1', 'Shah', 'HO');
                INSERT INTO CustomerStatusMaster VALUES (1, 'Individual') ON CONFLICT DO NOTHING;
                INSERT INTO BillingFrequency VALUES (4, 'Monthly') ON CONFLICT DO NOTHING;
                INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION, CSETASDEFAULT) VALUES ('STD', 'Standard', 'Y'), ('VIP', 'Premium', 'N')");
            // Static, shared state, so it is reset before every test; all calls here run with it
            // at N.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// The login is recorded as maker on opening, and a later save under another login does not
        /// replace it, as the first test checks.
        /// </summary>
        private static string Save(modClientMaster client, string login = "tester")
        {
            return new bllClientMaster(TestDb.User(login)).ConfigurationClientMaster(client);
        }

        /// <summary>
        /// Builds an account that passes validation. CLDCLIENTCODE takes the BOID's last two
        /// characters, so Boid gives LD01 and Other LD02, which the LD-code lookup, the LD ledger
        /// balance and the export rely on.
        /// </summary>
        private static modClientMaster Client(string boid = Boid, string name = "Ramesh Shah")
        {
            return new modClientMaster
            {
                CCLIENTBOID = boid, CCLIENTNAME = name, CBRANCHCODE = "HO", CFAMILYCODE = "F1", NCUSTOMERSTATUSCODE = 1, CITPANNUMBER = "ABCDE1234F",
                CLDCLIENTCODE = "LD" + boid.Substring(boid.Length - 2), DACCOUNTOPENINGDATE = new DateTime(2024, 4, 1), NBILLFREQUENCY = 4, CCLIENTMOBILENO = "9800000001"
            };
        }

        private static Model.User.modUsers Exporter()
        {
            var user = TestDb.User();
            // A fixed folder under the temp path is deleted with its contents first, so each
            // export reads only the files this run wrote.
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "ClientMasterTests");
            if (Directory.Exists(user.COUTPUTFOLDERPATH))
                Directory.Delete(user.COUTPUTFOLDERPATH, true);
            return user;
        }

        [Fact]
        public void AnAccountIsOpenedThenModifiedAndLoadsWithItsChildren()
        {
            var client = Client();
            client.NCUSTOMERSUBSTATUSCODE = 3;
            client.CHUFNAME = "Ramesh Shah HUF";
            client.CALTEMAILADDRESS = "alt@example.com";
            client.CSHNOMINEENAME = "Meena";
            client.ISSHSAMEASFIRSTNOMINEE = true;
            client.NNOMINEESHARE = 60;
            client.CFHNMOBILENO = 9800000002;
            // A BOID not yet stored is opened; the second save of the same BOID modifies it and
            // answers with a different message.
            Assert.Equal("99Client account opened successfully.", Save(client));
            // Child rows are inserted directly so the load can be checked to join them: SMS
            // settings, a POA link, a remissier with its scheme, two coparceners and then a
            // signature image.
            TestDb.Exec(@"INSERT INTO SmsOutputType (NSMSOUTPUTTYPE, CSMSOUTPUTDESC, CSMSTOBESEND) VALUES (1, 'Debit', 'Y'), (2, 'Credit', 'N') ON CONFLICT DO NOTHING;
                INSERT INTO SmsDetails VALUES (1, @p0, 2, 'Y');
                INSERT INTO POAMaster (CPOAID, CPOANAME, CPOAIDTYPE) VALUES ('2000000000000001', 'Broker POA', 'C');
                INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, DCREATIONDATE) VALUES (@p0, 'F', '2000000000000001', '2024-05-01');
                INSERT INTO RemissierMaster (CREMISSIERCODE, CREMISSIERNAME) VALUES ('R1', 'Sub Broker');
                INSERT INTO RemissierScheme VALUES ('RS', 'Half share');
                INSERT INTO RemissierDetails VALUES (1, @p0, 'R1', 'RS');
                INSERT INTO CoparcenerMaster (NFIRMNUMBER, CCLIENTBOID, NCOPARCENERMEMBERID, CCOPARCENERORMEMBERNAME, NCOPARCENERORMEMBER, NGENDER)
                    VALUES (1, @p0, 1, 'Suresh', 1, 1), (1, @p0, 2, 'Gita', 2, 2);", Boid);
            TestDb.Exec("INSERT INTO CustomerSignMaster (CCLIENTBOID, PSCANNEDIMAGE) VALUES (@p0, @p1)", Boid, TestDb.Png());
            client.CCLIENTNAME = "Ramesh K Shah";
            // Saved as clerk, yet CMAKER still loads as tester below.
            Assert.Equal("99Client account saved successfully.", Save(client, "clerk"));

            // The LIKE pattern '%k shah' matches 'Ramesh K Shah', so the match ignores case. The
            // container holds the account at 0, then the fee, SMS, POA, remissier and coparcener
            // lists at 1 to 5.
            var all = (ListContainer)Serialization.Client.Deserialize(new bllClientMaster(TestDb.User()).GetClientMaster(0, "CCLIENTNAME", "LIKE", "%k shah", true, false));

            var loaded = (modClientMaster)all[0];
            Assert.Equal("Ramesh K Shah", loaded.CCLIENTNAME);
            Assert.Equal("Ramesh Shah HUF", loaded.CHUFNAME);
            // An unset second holder comes back as an empty string, not null.
            Assert.Equal("", loaded.CSECONDHOLDERNAME);
            Assert.Equal(new[] { "alt@example.com", "Meena", "60" }, new[] { loaded.CALTEMAILADDRESS, loaded.CSHNOMINEENAME, loaded.NNOMINEESHARE.ToString() });
            Assert.True(loaded.ISSHSAMEASFIRSTNOMINEE);
            Assert.Equal(9800000002, loaded.CFHNMOBILENO);
            Assert.Equal(new[] { "06", "A", "tester", "N", "Head Office", "Shah", "Individual", "Monthly" }, new[] { loaded.CCLIENTSTATUS, loaded.CSTATUSFLAG,
                loaded.CMAKER, loaded.CFORCORRFLAG, loaded.CBRANCHNAME, loaded.CFAMILYNAME, loaded.CCUSTOMERSTATUS, loaded.CBILLINGDESCRIPTION });
            Assert.NotNull(loaded.PSCANNEDIMAGE);
            // Opening the account created one fee row with the default STD code, starting on the
            // account opening date.
            var fees = Assert.Single((List<modFeesClientDetails>)all[1]);
            Assert.Equal("STD", fees.CFEESMAINCODE);
            Assert.Equal(new DateTime(2024, 4, 1), fees.DFROMDATE);
            // One SMS row per output type, both Y; the seeded SmsDetails row gives type 2 as Y
            // although that type's own CSMSTOBESEND is N.
            Assert.Equal(new[] { "Y", "Y" }, ((List<modSMSDetails>)all[2]).ConvertAll(s => s.CSMSTOBESEND));
            Assert.Equal("Broker POA", Assert.Single((List<modPOADetails>)all[3]).CPOANAME);
            Assert.Equal("Half share", Assert.Single((List<modRemissier>)all[4]).CREMIFEESDESCRIPTION);
            // Coded member and gender values 1 and 2 load as their descriptions.
            Assert.Equal(new[] { "Coparcener Male", "Member Female" },
                ((List<modCoparcenerMaster>)all[5]).ConvertAll(c => c.NCOPARCENERORMEMBER + " " + c.NGENDER));

            // With 1 and false as arguments, the same search yields an account with no BOID and no
            // remissier section.
            var none = (ListContainer)Serialization.Client.Deserialize(new bllClientMaster(TestDb.User()).GetClientMaster(1, "CCLIENTNAME", "LIKE", "%k shah", false, false));
            Assert.Null(((modClientMaster)none[0]).CCLIENTBOID);
            Assert.Null(none[4]);
        }

        [Fact]
        public void AnAccountThatDoesNotHoldTogetherIsRefused()
        {
            // A nine-character BOID is refused by the length rule.
            Assert.Equal("BOID must be 16 characters.", Assert.Throws<FaultException>(() => Save(Client("IN3000011"))).Message);
            var client = Client();
            client.CBRANCHCODE = "XX";
            // An unknown branch code is refused with its own message.
            Assert.Equal("Branch not found.", Assert.Throws<FaultException>(() => Save(client)).Message);
            client = Client();
            // A 70-character pin code makes the save fail, and the fault message starts with
            // 'Client not saved' but may carry more text.
            client.CCLIENTPINCODE = new string('9', 70);
            Assert.StartsWith("Client not saved", Assert.Throws<FaultException>(() => Save(client)).Message);
        }

        [Fact]
        public void ClientsAreSearchedOnAFieldAndBoidsFoundByPanOrLdCode()
        {
            Save(Client());
            Save(Client(Other, "Kavita Rao"));
            var master = new bllClientMaster(TestDb.User());

            // Searching a field is a case-insensitive substring match, so 'rao' finds Kavita Rao
            // only. An account not yet exported shows DP status Registered.
            var found = (List<modClientMaster>)Serialization.Client.Deserialize(master.getSearchClient("CCLIENTNAME", "rao"));
            Assert.Equal(Other, Assert.Single(found).CCLIENTBOID);
            Assert.Equal("Registered", found[0].CDPSTATUSDESCRIPTION);
            // A search on CPASSWORD returns no result and raises the fault.
            Assert.Equal("No Records found.", Assert.Throws<FaultException>(() => master.getSearchClient("CPASSWORD", "x")).Message);

            var information = new bllClientInformation(TestDb.User());
            // Mode P matches the PAN ignoring case, and both accounts share ABCDE1234F, so both
            // return. Mode L matches the LD code, and an unknown code raises the fault.
            var byPan = (List<modCustomerBOID>)Serialization.Client.Deserialize(information.getBOIDByLDcodePAN("abcde1234f", "P"));
            Assert.Equal(new[] { Boid, Other }, byPan.ConvertAll(c => c.CCLIENTBOID));
            Assert.Equal("Kavita Rao", Assert.Single((List<modCustomerBOID>)Serialization.Client.Deserialize(information.getBOIDByLDcodePAN("LD02", "L"))).CCLIENTNAME);
            Assert.Equal("Details not found.", Assert.Throws<FaultException>(() => information.getBOIDByLDcodePAN("LD09", "L")).Message);
        }

        [Fact]
        public void FeeCodesOfAClientAreListedWithTheirPeriods()
        {
            Save(Client());
            // The default STD period is closed on 31 March 2025 and an open-ended VIP period is
            // added; the NULL end date loads as DateTime.MinValue.
            TestDb.Exec("UPDATE FeesClientDetails SET DTODATE = '2025-03-31'; INSERT INTO FeesClientDetails VALUES (@p0, 'VIP', '2025-04-01', NULL)", Boid);
            var information = new bllClientInformation(TestDb.User());

            var codes = (List<modFeesClientDetails>)information.getFeesCode(Boid).Data;

            Assert.Equal(new[] { "STD", "VIP" }, codes.ConvertAll(c => c.CFEESMAINCODE));
            Assert.Equal(new DateTime(2025, 3, 31), codes[0].DTODATE);
            Assert.Equal(DateTime.MinValue, codes[1].DTODATE);
            Assert.Equal("Fees Code Details not found.", Assert.Throws<FaultException>(() => information.getFeesCode(Other)).Message);
        }

        [Fact]
        public void ClientInformationGivesEveryRequestedSection()
        {
            Save(Client());
            // Seed for every section. Holding: the later holding row (30 June, 70) is priced at
            // the 27 June closing rate of 10, not the 99 of 1 July after it, giving 700.
            // Financial: the opening 100 plus bill 118 gives 218, less receipt 100 gives 118.
            // Instruction book: 10 slips, 2 used and NSTOP 2 leave 6.
            TestDb.Exec(@"INSERT INTO ChargesMaster (CFEESMAINCODE, NFEESCODE, CFEESDESCRIPTION, NFIXEDAMOUNT, CCERTQTY, DCHARGESTARTDATE) VALUES ('STD', 901, 'Debit', 10, 'C', '2024-04-01');
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000A01011', 'Alpha Ltd'), ('INE000B01012', 'Beta Ltd');
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CNSDLDESCRIPTION, CRNQUANTITY, DRNQUANTITY, NQUANTITY)
                    VALUES (1, @p0, 1, 'INE000A01011', '2025-01-10', 'Credit', 100, 0, 100), (1, @p0, 2, 'INE000A01011', '2025-05-02', 'Debit', 0, 30, 70),
                           (1, @p0, 3, 'INE000B01012', '2025-06-01', 'Credit', 50, 0, 50);
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, 'INE000A01011', '2025-06-30', 70),
                    (1, @p0, 'INE000A01011', '2025-05-31', 100);
                INSERT INTO ClosingRateMaster VALUES ('INE000A01011', '2025-06-27', 10), ('INE000A01011', '2025-07-01', 99);
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, CLEDGERNARRATION, NLEDGERDEBITAMT, NLEDGERCREDITAMT)
                    VALUES (1, @p0, '2025-04-05', 'B1', 'Bill', 118, 0), (1, @p0, '2025-04-20', 'R1', 'Receipt', 0, 100);
                INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON, NSTOP)
                    VALUES (1, @p0, 'S', 1, 1001, 1010, 10, '2025-04-01', 2);
                INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, CCLIENTBOID) VALUES (1, 1, 1001, 'S', @p0), (1, 2, 1002, 'S', @p0);
                INSERT INTO DematRequest (NFIRMNUMBER, CCLIENTBOID, CISINCODE, CDRFNUMBER, CTYPEOFSECURITIES, NTOTALQUANTITY, DENTRYDATE) VALUES (1, @p0, 'INE000B01012', 'D1', '1', 25, '2025-05-10');
                INSERT INTO RematRequest (NFIRMNUMBER, CCLIENTBOID, CISINCODE, CRRFNUMBER, NRRNNUMBER, NTYPEOFSECURITIES, CTYPEOFLOT, NTOTALQUANTITY, DENTRYDATE)
                    VALUES (1, @p0, 'INE000A01011', 'R1', 123456789012, 2, 'Market Lot', 5, '2025-05-20');
                DELETE FROM BillMaster WHERE CCLIENTBOID = @p0;
                INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE) VALUES (1, 9201, @p0, '2025-09-30');
                INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Sample DP') ON CONFLICT DO NOTHING;
                INSERT INTO CompanyParameter (NFIRMNUMBER, CLDFIRMNUMBER) VALUES (1, 'LD7') ON CONFLICT (NFIRMNUMBER) DO UPDATE SET CLDFIRMNUMBER = 'LD7'", Boid);
            // The LD balance comes from a separate database named by the LDConnectionString
            // setting. Its JournalVoucher rows for firm LD7, the CLDFIRMNUMBER set in
            // CompanyParameter, are replaced with one 500 debit on LD01, the account's LD code,
            // which shows as '500 Dr'.
            using (var ld = new Npgsql.NpgsqlConnection(System.Configuration.ConfigurationManager.AppSettings["LDConnectionString"]))
            {
                ld.Open();
                new Npgsql.NpgsqlCommand(@"DELETE FROM JournalVoucher WHERE FIRMNUMBER = 'LD7'; INSERT INTO JournalVoucher (FIRMNUMBER, SERIESCODE, VOUCHERNO, LINENO,
                    VOUCHERDATE, OOWNCODE, DEBIT, CREDIT) VALUES ('LD7', 'JV', 1, 1, '2025-09-01', 'LD01', 500, 0)", ld).ExecuteNonQuery();
            }
            var user = TestDb.User();
            // This user carries the LD connection and the financial year used by the opening
            // balance save and the full information call.
            user.CLDCONNECTIONSTRING = System.Configuration.ConfigurationManager.AppSettings["LDConnectionString"];
            user.FinancialYear = "2025-2026";
            // Stores an opening balance of 100 for the account under branch HO, the starting point
            // of the ledger's running balance checked below.
            new BusinessLogicLayer.Masters.bllOpeningBalance(user).saveOpeningbal(new modBranchwiseOpeningBalance { CBRANCHCODE = "HO" },
                new List<modBranchwiseOpeningBalance> { new modBranchwiseOpeningBalance { CACCOUNTCODE = Boid, NOPENING = 100 } });
            var request = new modClientInformation { ClientBOID = Boid, DFROMDATE = new DateTime(2025, 4, 1) };
            // Each true flag fills one section of the result: client, holding, transaction,
            // financial, instruction, fees, demat and remat, at indexes 0 to 7.
            var all = new Package { Client = true, Holding = true, Transaction = true, Financial = true, Instruction = true, Fees = true, Demat = true, Remat = true };

            var sections = (ListContainer)new bllClientInformation(user).GetclientInfo(request, all).Data;

            var client = Assert.Single((List<modClientInformation>)sections[0]);
            // LastTran is the latest transaction date, 1 June 2025, in dd/MM/yyyy.
            Assert.Equal(new[] { "Ramesh Shah", "STD", "01/06/2025", "Head Office" }, new[] { client.CCLIENTNAME, client.FeesCode, client.LastTran, client.BranchName });
            Assert.Equal(new[] { "500 Dr", "30/09/2025" }, new[] { client.LDBALANCE, client.LastBill });
            Assert.Equal(118, client.NFINBALANCE);
            var holding = Assert.Single((List<modHoldingXReport>)sections[1]);
            Assert.Equal(new[] { 70.0, 10, 700 }, new[] { holding.QTY, holding.RATE, holding.VALUE });
            Assert.Equal(new DateTime(2025, 6, 27), holding.DCLOSINGDATE);
            var transactions = (List<modTransXMain>)sections[2];
            // Transactions from 1 April 2025 start each ISIN with an opening row. INE000A01011
            // opens at 100 from the January credit, then shows its debit row. INE000B01012 opens
            // at 0 before its June credit. Opening rows carry the from date.
            Assert.Equal(new[] { "Opening Balance 100.000", "Debit 70.000", "Opening Balance 0", "Credit 50.000" },
                transactions.ConvertAll(t => t.CNSDLDESCRIPTION + " " + t.NQUANTITY));
            Assert.Equal(new DateTime(2025, 4, 1), transactions[2].DTRANSACTIONDATE);
            Assert.Equal(new double?[] { 218, 118 }, ((List<modFinancialLadger>)sections[3]).ConvertAll(l => l.NBALANCE));
            var book = Assert.Single((List<modInstructionDetails>)sections[4]);
            Assert.Equal("2", book.USED);
            Assert.Equal(6, book.Balance);
            var fee = Assert.Single((List<modFeesDetails>)sections[5]);
            // The coded CCERTQTY C, demat security type 1 and remat type 2 come back as their
            // descriptions.
            Assert.Equal(new[] { "Debit", "Per Certificate" }, new[] { fee.CFEESDESCRIPTION, fee.CCERTQTY });
            Assert.Equal(new[] { "EQUITY", "Beta Ltd" }, new[] { Assert.Single((List<moddematDetails>)sections[6]).DECODE, ((List<moddematDetails>)sections[6])[0].ISINNAME });
            var remat = Assert.Single((List<modRematDetails>)sections[7]);
            Assert.Equal(123456789012, remat.NRRNNUMBER);
            Assert.Equal("DEBENTURES Market Lot", remat.DECODE + " " + remat.MarketType);

            // With only Client requested, the holding section is null while the transaction
            // section is an empty list.
            var clientOnly = (ListContainer)new bllClientInformation(TestDb.User()).GetclientInfo(request, new Package { Client = true }).Data;
            Assert.Null(clientOnly[1]);
            Assert.Empty((List<modTransXMain>)clientOnly[2]);
            // Other is not saved in this test, so the call fails.
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() =>
                new bllClientInformation(TestDb.User()).GetclientInfo(new modClientInformation { ClientBOID = Other }, all)).Message);
        }

        [Fact]
        public void VerifiedNewAccountsAreExportedOnceAndProfilesViewed()
        {
            Save(Client());
            Save(Client(Other, "Kavita Rao"));
            // Only Boid is marked verified with a checker, so Other stays out of the export. Its
            // foreign flag and birth date feed the profile below.
            TestDb.Exec(@"UPDATE ClientMaster SET CSTATUSFLAG = 'V', CCHECKER = 'checker', CFORCORRFLAG = 'Y', CLIENTDOB = '1980-02-03' WHERE CCLIENTBOID = @p0;
                INSERT INTO POAMaster (CPOAID, CPOANAME, CPOAIDTYPE) VALUES ('2000000000000001', 'Broker POA', 'C');
                INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, DCREATIONDATE) VALUES (@p0, 'F', '2000000000000001', '2024-05-01')", Boid);
            var user = Exporter();
            var export = new bllExportBODetails(user);

            var listed = (ListContainer)export.getExportBODetails(new modExportBODetails()).Data;
            var account = Assert.Single((List<modExportBODetails>)listed[0]);
            Assert.Equal(new[] { Boid, "N", "LD01" }, new[] { account.BOID, account.N, account.LDClientCode });
            Assert.Equal("Broker POA", Assert.Single((List<modPOADetails>)listed[1]).CPOANAME);

            // On success the answer is 99 followed by the full path of the written file. The
            // header carries the DP ID, today's date as ddMMyyyy and the record count 1, and each
            // account line starts with 02, the BOID, an empty field and the name.
            string written = export.ExportBODetailList(new modExportBODetails { BranchCode = "HO" });
            Assert.StartsWith("99" + user.COUTPUTFOLDERPATH, written);
            string[] lines = File.ReadAllLines(written.Substring(2));
            Assert.Equal("01|IN300001|" + DateTime.Now.ToString("ddMMyyyy") + "|1", lines[0]);
            Assert.StartsWith("02|" + Boid + "||Ramesh Shah|", lines[1]);
            // Exporting moves the account to Exported, so a second run finds nothing: the export
            // answers 01 and the listing faults.
            Assert.Equal("01No account awaits export.", export.ExportBODetailList(new modExportBODetails()));
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => export.getExportBODetails(new modExportBODetails())).Message);

            var profile = Assert.Single((List<modBoClientDetails>)((ListContainer)export.getBoClientDetail(Boid).Data)[0]);
            // Profile dates are dd/MM/yyyy, and the Y foreign flag reads Foreign.
            Assert.Equal(new[] { "Individual", "03/02/1980", "01/04/2024", "Foreign", "Head Office" },
                new[] { profile.Cclientstatus, profile.Clientdob, profile.Daccountopeningdate, profile.Cforcorrflag, profile.Cbranchname });
            var exported = (List<modClientMaster>)Serialization.Client.Deserialize(new bllClientMaster(user).getSearchClient("CCLIENTBOID", Boid));
            Assert.Equal("Exported", Assert.Single(exported).CDPSTATUSDESCRIPTION);
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => export.getBoClientDetail("IN30000199999999")).Message);
        }

        [Fact]
        public void VerifiedPoaLinksAreExportedWithTheirSignatures()
        {
            Save(Client());
            // Two links for the same account, of which only the first has a checker; only that one
            // is listed and exported. Both signature images use the same PNG.
            TestDb.Exec(@"INSERT INTO POAMaster (CPOAID, CPOANAME, CPOAIDTYPE) VALUES ('2000000000000001', 'Broker POA', 'C'), ('2000000000000002', 'Other POA', 'I');
                INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, DCREATIONDATE, CMAKER, CCHECKER) VALUES (@p0, 'F', '2000000000000001', '2024-05-01', 'tester', 'checker'),
                    (@p0, 'F', '2000000000000002', '2024-05-01', 'tester', NULL);
                INSERT INTO POASignatory (CPOAID, CSIGNATORYID, CSIGN) VALUES ('2000000000000001', 'S1', @p1);
                INSERT INTO CustomerSignMaster (CCLIENTBOID, PSCANNEDIMAGE) VALUES (@p0, @p1)", Boid, TestDb.Png());
            var user = Exporter();
            var export = new bllExportPOAClientMapping(user);

            var link = Assert.Single((List<modExportPOAClientMapping>)export.getExportPOAClientMappingDetails(new modExportPOAClientMapping()).Data);
            Assert.Equal(new[] { "2000000000000001", "C", "F", "N", "tester" }, new[] { link.POAID, link.POAType, link.Holder, link.N, link.Maker });

            string written = export.getExportPOAClientMappingList(new modExportPOAClientMapping { BOID = Boid });
            // The detail line carries holder F, the POA ID and type, and the creation date 1 May
            // 2024 as 01052024.
            Assert.Equal("02|" + Boid + "|F|2000000000000001|C|A|01052024|", File.ReadAllLines(written.Substring(2))[1]);
            // Filtering on the unchecked link leaves nothing to write, answered with 01.
            Assert.Equal("01No POA link to export.", export.getExportPOAClientMappingList(new modExportPOAClientMapping { POAID = "2000000000000002" }));

            var signatures = (modExportPOAClientMapping)Serialization.Client.Deserialize(export.getSignature("2000000000000001", Boid));
            Assert.NotNull(signatures.POASignature);
            Assert.NotNull(signatures.BOSignature);
            // Other has no link or signature, so the lookup faults.
            Assert.Equal("Record not found", Assert.Throws<FaultException>(() => export.getSignature("2000000000000001", Other)).Message);
        }

        [Fact]
        public void TheClientQueryShowsTheChosenFieldsOfTheClientsThatMeetItsFilters()
        {
            Save(Client());
            Save(Client(Other, "Kavita Rao"));
            var query = new bllClientQuery(TestDb.User());

            // The field list has 34 entries, and the first three selected by default are BOID,
            // name and LD code.
            var fields = (List<modClientQuery>)Serialization.Client.Deserialize(query.getFieldName());
            Assert.Equal(34, fields.Count);
            Assert.Equal(new[] { "C.CCLIENTBOID", "C.CCLIENTNAME", "C.CLDCLIENTCODE" }, fields.FindAll(f => f.ISSELECT).ConvertAll(f => f.CFIELDNAME).GetRange(0, 3));

            // Selects BOID, billing frequency and opening date for output while filtering the name
            // with LIKE '%rao%'; the name filter applies even though that field is not selected.
            fields.ForEach(f => f.ISSELECT = f.CFIELDNAME == "C.CCLIENTBOID" || f.CFIELDNAME == "C.NBILLFREQUENCY" || f.CFIELDNAME == "C.DACCOUNTOPENINGDATE");
            fields.Find(f => f.CFIELDNAME == "C.CCLIENTNAME").CSYMBOL = "LIKE";
            fields.Find(f => f.CFIELDNAME == "C.CCLIENTNAME").CDATAVALUE = "%rao%";
            var param = new modClientQueryparam { CList = new ObservableCollection<modClientQuery>(fields) };
            // Each row is keyed by column caption, and billing code 4 is shown as Monthly.
            var row = Assert.Single((List<Dictionary<string, object>>)((ListContainer)query.getFilteredData(param).Data)[0]);
            Assert.Equal(Other, row["BO ID"]);
            Assert.Equal("Monthly", row["Billing Frequency"]);
            Assert.Equal(new DateTime(2024, 4, 1), row["Opening Date"]);

            var list = (ListContainer)query.getClientListData(param).Data;
            Assert.Equal(new[] { 16, 10, 1 }, (int[])list[0]);

            // An unparsable date in a filter gives the no-record fault.
            fields.Find(f => f.CFIELDNAME == "C.DACCOUNTOPENINGDATE").CDATAVALUE = "not a date";
            Assert.Equal("Client Query Record Not Found", Assert.Throws<FaultException>(() => query.getFilteredData(param)).Message);

            // The Excel data gives one row of all 34 fields keyed by caption.
            var excel = (ListContainer)new bllClientMaster(TestDb.User()).getExcel(Boid).Data;
            var whole = Assert.Single((List<Dictionary<string, object>>)excel[0]);
            Assert.Equal(34, whole.Count);
            Assert.Equal("Ramesh Shah", whole["Client Name"]);
        }

        [Fact]
        public void TheQueryFinderFindsClientsOnOneField()
        {
            Save(Client());
            var other = Client(Other, "Kavita Rao");
            other.CITPANNUMBER = "PQRSX9876Z";
            Save(other);
            var finder = new bllQueryFinder(TestDb.User());

            // With no symbol, the value matches as a case-insensitive substring of the field:
            // 'rsx' finds only Other, whose PAN was set to PQRSX9876Z. COTHER carries the searched
            // field's value.
            var found = Assert.Single((List<modQueryFinder>)Serialization.Client.Deserialize(
                finder.GetClientQueryFinder(new modQueryFinderCriteria { CFIELDNAME = "C.CITPANNUMBER", CDATAVALUE = "rsx" })));
            Assert.Equal(new[] { Other, "Kavita Rao", "Head Office", "Registered", "PQRSX9876Z" },
                new[] { found.CCLIENTBOID, found.CCLIENTNAME, found.CBRANCHNAME, found.CSTATUS, found.COTHER });
            // A date field compared with = takes dd/MM/yyyy input and returns COTHER in the same
            // form.
            var opened = (List<modQueryFinder>)Serialization.Client.Deserialize(
                finder.GetClientQueryFinder(new modQueryFinderCriteria { CFIELDNAME = "C.DACCOUNTOPENINGDATE", CSYMBOL = "=", CDATAVALUE = "01/04/2024" }));
            Assert.Equal("01/04/2024", opened[0].COTHER);
            // A search on CPASSWORD returns no result and raises the fault.
            Assert.Equal("Query Finder Details Not Found", Assert.Throws<FaultException>(() =>
                finder.GetClientQueryFinder(new modQueryFinderCriteria { CFIELDNAME = "C.CPASSWORD", CDATAVALUE = "x" })).Message);
        }
    }
}
