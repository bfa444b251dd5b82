/*
 * Drives the instruction-entry business classes (pay-in, pay-out, inter-settlement,
 * inter-depository, pool-to-pool and CM pool transfer slips) and the checker's verify, unverify
 * and reject steps against a test database. Before each test the constructor empties the
 * transaction tables and seeds four clients (a clearing-member pool account, a frozen one, a
 * closed one and a plain one) together with holdings, a closing rate, lookup rows and issued slip
 * books. LoadPayIn and SavePayIn wrap the pay-in calls so each test states only the slip, quantity
 * and action. Refusals arrive as FaultException and are compared by message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using BusinessLogicLayer.Transactions;
using Model;
using Model.Helper;
using Model.Settings;
using Model.Transactions;
using Npgsql;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class PayInPoolInstructionTests
    {
        /// <summary>
        /// All four BOIDs share the same DP prefix and differ only in the last digit. Their roles
        /// come from the constructor's ClientMaster rows, not from these names.
        /// </summary>
        private const string Pool = "IN30000110000001", Frozen = "IN30000110000002", Closed = "IN30000110000003", Plain = "IN30000110000004";
        private const string Alpha = "INE000A01001", Beta = "INE000B01002";

        public PayInPoolInstructionTests()
        {
            // The lookup tables seeded below are not in this list. Their inserts use ON CONFLICT,
            // so rows left from earlier runs neither fail nor duplicate.
            TestDb.Exec("TRUNCATE ClientMaster, SlipBookIssue, StopSlip, ClientInstruction, InstructionScan, Holding, ClosingRateMaster, ClientTransaction, Ledger CASCADE");
            // Only the pool account has status code 6, a CCID, a corresponding BP and an LD client
            // code. The clearing-member, BP and LD-balance tests depend on this. The frozen
            // client's reason text appears verbatim in its refusal.
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS, NCUSTOMERSTATUSCODE, CCCID, CCORRESPONDINGBPID, CLDCLIENTCODE,
                CFREEZEACCOUNT, CFREEZEREASON) VALUES (1, @p0, 'Pool Account', '01', 6, 'NSCCL', 'IN577001', 'LD01', 'N', NULL),
                (1, @p1, 'Frozen Client', '01', 1, NULL, NULL, NULL, 'Y', 'court order'), (1, @p2, 'Closed Client', '05', 1, NULL, NULL, NULL, 'N', NULL),
                (1, @p3, 'Plain Client', '01', 1, NULL, NULL, NULL, 'N', NULL)", Pool, Frozen, Closed, Plain);
            // The upsert rewrites the company names if the ISINs already exist, since ISINMaster
            // is not truncated here.
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p0, 'Alpha Ltd'), (@p1, 'Beta Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME", Alpha, Beta);
            // unnest expands the four BOIDs into rows, so every client starts with 100 free Alpha.
            // The free-holding checks count against that 100.
            TestDb.Exec(@"INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) SELECT 1, B, @p4, DATE '2026-05-01', 100
                FROM unnest(ARRAY[@p0, @p1, @p2, @p3]) B", Pool, Frozen, Closed, Plain, Alpha);
            // Only the pool account holds Beta, 50 units, which covers the pay-out and CM pool
            // slips that use Beta.
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p1, DATE '2026-05-01', 50)", Pool, Beta);
            // At 12.5 per unit, the pool's 100 Alpha are valued at 1250 in the first test.
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p0, DATE '2026-04-30', 12.5)", Alpha);
            TestDb.Exec(@"INSERT INTO MarketTypeMaster (CCCID, CMARKETCODE, CMARKETTYPEDESC) VALUES ('NSCCL', 'N', 'Normal'), ('NSCCL', 'A', 'Auction') ON CONFLICT DO NOTHING;
                INSERT INTO SettlementMaster (CCCID, CMARKETCODE, CSETTLEMENTNO, DSTARTTRADEDATE, DENDTRADEDATE) VALUES
                    ('NSCCL', 'N', '2026085', DATE '2026-05-04', DATE '2026-05-08') ON CONFLICT DO NOTHING;
                INSERT INTO BPMaster (CBPID, CBPNAME, CBPROLE) VALUES ('IN577001', 'First Broking', 'CM'), ('IN577002', 'Second Broking', 'CM') ON CONFLICT DO NOTHING;
                INSERT INTO InstructionModeMaster (NINSTRUCTIONMODE, CINSTMODEDESCRIPTION) VALUES (1, 'Physical Slip') ON CONFLICT DO NOTHING;
                INSERT INTO ReasonMaster (CREASONTYPE, NFILETYPE, NREASONCODE, CREASONDESCRIPTION) VALUES ('T', 904, 1, 'Gift'), ('DS', 0, 1, 'Lost')
                    ON CONFLICT DO NOTHING");
            // Slips 101 to 150 of every tag issued to the pool account; the other clients' books.
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON)
                SELECT 1, @p0, T, 1, 101, 150, 50, DATE '2026-05-04' FROM unnest(ARRAY['S', 'T', 'SS', 'N', 'ST']) T;
                INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES) VALUES
                    (1, @p1, 'N', 2, 201, 210, 10), (1, @p2, 'S', 3, 301, 310, 10), (1, @p3, 'SS', 4, 201, 210, 10)", Pool, Frozen, Closed, Plain);
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Each call builds a new instance under the default test user, so no state is held between
        /// calls.
        /// </summary>
        private static bllPayInInstruction PayIn() { return new bllPayInInstruction(TestDb.User()); }

        /// <summary>
        /// The BP and status out values are thrown away; the pay-out test reads them directly.
        /// </summary>
        private static ListContainer LoadPayIn(long slip, string tag, Model.Settings.Action action)
        {
            string bp, status;
            return (ListContainer)PayIn().getSerialNoDetail(slip, tag, action, "", "", out bp, out status).Data;
        }

        /// <summary>
        /// The instruction type is fixed at 904. A null image when scanned is false lets a test
        /// save a slip without attaching a scan.
        /// </summary>
        private static string SavePayIn(long slip, double quantity, Model.Settings.Action action = Model.Settings.Action.Add, string isin = Alpha, bool scanned = true)
        {
            return PayIn().SavePayinInst(new modPayInInstruction
            {
                NSLIPNO = slip, INSTRUCTIONTYPE = 904, DISSUEDATE = new DateTime(2026, 5, 5), DEXECUTIONDATE = new DateTime(2026, 5, 6), INSTRUCTIONMODEID = 1,
                ScannedImage = scanned ? new byte[] { 1, 2, 3 } : null,
                PAYINDETAILS = new List<modPayInInstDetail> { new modPayInInstDetail { CISINCODE = isin, NQUANTITY = quantity, CMARKETCODE = "N", CCCID = "NSCCL", CSETTLEMENTNO = "2026085" } }
            }, action);
        }

        [Fact]
        public void PayInSlipIsSavedWithItsScanAndLoadedForEdit()
        {
            // Loading an unused serial for Add gives the account header, the clearing details
            // (found by the "CCID" key) and, in the third element, the holdings with their values.
            var fresh = LoadPayIn(101, "S", Model.Settings.Action.Add);
            var header = (modPayInInstruction)fresh[0];
            Assert.Equal(Pool, header.CCLIENTBOID);
            Assert.Equal(new DateTime(2026, 5, 4), header.ENTRYDATE);
            Assert.Equal("This is the first Transaction for this Account.", header.CRESULTMESSAGE);
            // The container's Indexer maps a key name to a position.
            Assert.Equal("NSCCL", fresh[fresh.Indexer["CCID"]]);
            Assert.Equal(1250, ((List<modInterDepositoryInstructionsHolding>)fresh[2]).Find(h => h.ISINCODE == Alpha).VALUE);

            // The Modify overwrites the first save instead of adding to it: the edit view below
            // shows a single line of 40.
            Assert.Equal("Slip 101 saved successfully.", SavePayIn(101, 60));
            Assert.Equal("Slip 101 saved successfully.", SavePayIn(101, 40, Model.Settings.Action.Modify));

            var edit = LoadPayIn(101, "S", Model.Settings.Action.Modify);
            var line = Assert.Single((List<modPayInInstDetail>)edit[0]);
            // The market type is shown as description#code-CCID, here "Normal#N-NSCCL".
            Assert.Equal("Normal#N-NSCCL", line.CMARKETTYPE);
            Assert.Equal(40, line.NQUANTITY);
            Assert.Equal(new DateTime(2026, 5, 6), line.DEXECUTIONDATE);
            Assert.Equal("Physical Slip", line.CINSTMODEDESCRIPTION);
            Assert.Equal(1, ((modPayInInstruction)edit[1]).NOOFINSTRUCTION);
            // The scan row stores the instruction type as text. Its count stays at 1 after the
            // Modify, so the edit replaced the scan rather than adding a second.
            Assert.Equal("904", TestDb.Scalar("SELECT CINSTTYPE FROM InstructionScan WHERE CSERIALNO = '101' AND CSLIPBOOKTAG = 'S'"));
            Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM InstructionScan"));

            // Once a slip exists, both loading and saving it as a new Add are refused with the
            // same message.
            Assert.Equal("Instruction for this Serial No Already Exist", Assert.Throws<FaultException>(() => LoadPayIn(101, "S", Model.Settings.Action.Add)).Message);
            Assert.Equal("Instruction for this Serial No Already Exist", Assert.Throws<FaultException>(() => SavePayIn(101, 10)).Message);
        }

        [Fact]
        public void EditedPayInAndClientSlipsKeepTheScansFiledThroughTheScanScreen()
        {
            // A book with tag 'L' over 101–150 is issued to the pool account so the
            // client-instruction slip 110 below is a valid serial.
            TestDb.Exec("INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES) VALUES (1, @p0, 'L', 9, 101, 150, 50)", Pool);
            SavePayIn(101, 60);
            var client = new bllClientInstruction(TestDb.User());
            var slip = new modClientInstruction { CACTION = "I", SLIPNO = 110, CSERIALNOPFX = "", EXECUTIONDATE = new DateTime(2026, 5, 6), ONMARKET = new List<modOnMarket>(),
                OFFMARKET = new List<modOffMarket> { new modOffMarket { CISINCODE = Beta, NQUANTITY = "10", COTHERDPID = "IN300002", COTHERCLIENTBOID = "IN30000210000009" } } };
            client.saveClientInstruction(slip);
            var scan = new bllInstructionsScan(TestDb.User());
            var param = new InstructionsScanParam { DFROMDATE = new DateTime(2026, 5, 1), DTODATE = new DateTime(2026, 5, 31) };
            // Every slip dated in May is fetched, marked as a successful scan with a file named
            // after its serial, and filed back through the scan screen.
            param.INSTRUCTIONLIST = TestDb.Unpack<List<modInstructionsScan>>(scan.GetInstrutionsDetails(param));
            param.INSTRUCTIONLIST.ForEach(s => { s.CSTATUS = "Success"; s.CFILENAME = s.CSERIALNO + ".tif"; s.PSCANNEDIMAGE = new byte[] { 1 }; });
            scan.SetInstrutionsDetails(param);

            // Slip 102 is saved after the filing with an image of its own. The modify of 101 and
            // the update of 110 come after the filing too. The result expects 101 and 110 to keep
            // their ".tif" names and 102 to have none.
            SavePayIn(102, 10);
            SavePayIn(101, 50, Model.Settings.Action.Modify, scanned: false);
            slip.CACTION = "U";
            client.saveClientInstruction(slip);
            Assert.Equal(new[] { "101.tif", "", "110.tif" }, TestDb.Unpack<List<modInstructionsScan>>(scan.GetInstrutionsDetails(param)).ConvertAll(s => s.CFILENAME));
        }

        [Fact]
        public void PayOutSlipCarriesReasonConsiderationAndTheClearingMembersBp()
        {
            // The pay-out is saved under the tag "T" that the load below uses.
            Assert.Equal("Slip 101 saved successfully.", PayIn().SavePayOutInst(new modPayInInstruction
            {
                NSLIPNO = 101, DISSUEDATE = new DateTime(2026, 5, 5), DEXECUTIONDATE = new DateTime(2026, 5, 6), CONSIDARATIONAMOUNT = 1500,
                PAYOUTDETAILS = new List<modPayOutInstDetail> { new modPayOutInstDetail { CISINCODE = Beta, NQUANTITY = 50, CMARKETCODE = "N", CCCID = "NSCCL",
                    COTHERDPID = "IN300999", COTHERCLIENTBOID = "10000009", cnt = 1, NMODEOFPAYMENT = 2, CBUYERSNAMES = "Ravi" } }
            }, Model.Settings.Action.Add));

            string bp, status;
            var container = (ListContainer)PayIn().getSerialNoDetail(101, "T", Model.Settings.Action.Modify, "", "", out bp, out status).Data;
            var line = Assert.Single((List<modPayOutInstDetail>)container[0]);
            Assert.Equal("10000009", line.COTHERCLIENTBOID);
            Assert.Equal("Ravi", line.CBUYERSNAMES);
            var header = (modPayInInstruction)container[1];
            // The transfer reason "Gift" matches ReasonMaster's type 'T', file type 904, code 1
            // row.
            Assert.Equal("Gift", header.CTRANSFERREASON);
            Assert.Equal(1500, header.CONSIDARATIONAMOUNT);
            // The BP out value is the pool account's corresponding BP, IN577001, and the status
            // out value reads "PENDING".
            Assert.Equal("IN577001", bp);
            Assert.Equal("PENDING", status);
        }

        [Fact]
        public void InterSettlementIsForClearingMemberAccountsOnly()
        {
            var slip = new modPayInInstruction
            {
                NSLIPNO = 101, DISSUEDATE = new DateTime(2026, 5, 5), DEXECUTIONDATE = new DateTime(2026, 5, 6),
                INTERSETTELMENTDETAILS = new List<modInterSettelmentDetail> { new modInterSettelmentDetail { CISINCODE = Alpha, NQUANTITY = 10, CCCID = "NSCCL",
                    COTHERCCID = "NSCCL", CFROMMARKETCODE = "N", CFROMSETTLEMENTNO = "2026085", CTOMARKETCODE = "A", CTOSETTLEMENTNO = "2026A01" } }
            };
            Assert.Equal("Slip 101 saved successfully.", PayIn().SaveInterSettelment(slip, Model.Settings.Action.Add));

            var line = Assert.Single((List<modInterSettelmentDetail>)LoadPayIn(101, "SS", Model.Settings.Action.Modify)[0]);
            // The from-market is shown as code#CCID, while the to-market is shown by its
            // description, "Auction".
            Assert.Equal("N#NSCCL", line.CFROMMARKETTYPE);
            Assert.Equal("Auction", line.CTOMARKET);

            // Serial 201 under tag 'SS' belongs to the plain client, whose status code is 1, not
            // 6. Both saving and loading are refused.
            slip.NSLIPNO = 201;
            Assert.Equal("Not a Clearing Member Client", Assert.Throws<FaultException>(() => PayIn().SaveInterSettelment(slip, Model.Settings.Action.Add)).Message);
            Assert.Equal("Not a Clearing Member Client", Assert.Throws<FaultException>(() => LoadPayIn(201, "SS", Model.Settings.Action.Add)).Message);
        }

        [Fact]
        public void InterDepositorySlipIsLoadedWithTheLDBalanceSavedAndEdited()
        {
            // With the LD firm number cleared, the balance below is read from the JournalVoucher
            // rows written here.
            TestDb.Exec("UPDATE CompanyParameter SET CLDFIRMNUMBER = NULL WHERE NFIRMNUMBER = 1");
            using (var ld = new NpgsqlConnection(ConfigurationManager.AppSettings["LDConnectionString"]))
            {
                ld.Open();
                // Debit 300 and credit 50 for code LD01 give the balance of 250 marked "Dr".
                new NpgsqlCommand(@"TRUNCATE JournalVoucher; INSERT INTO JournalVoucher (FIRMNUMBER, SERIESCODE, VOUCHERNO, LINENO, VOUCHERDATE, OOWNCODE, DEBIT, CREDIT)
                    VALUES ('1', 'JV', 1, 1, DATE '2026-04-01', 'LD01', 300, 0), ('1', 'JV', 2, 1, DATE '2026-04-02', 'LD01', 0, 50)", ld).ExecuteNonQuery();
            }
            var bll = new bllInterDepositoryInstructions(TestDb.User());
            var slip = new modInterDepositoryInstructions { SLIPNO = 101, CACTION = "I", CLDCONNECTION = ConfigurationManager.AppSettings["LDConnectionString"] };
            string status;

            var fresh = (List<object>)bll.getSerialNoList(slip, false, out status).Data;
            var header = (modInterDepositoryInstructions)fresh[0];
            Assert.Equal(250, header.LDFINANCE);
            Assert.Equal("Dr", header.FINANCIALBALANCELD);
            // An empty freeze text means the pool account is not frozen.
            Assert.Equal("", header.CISFREEZE);

            slip.ISSUEDATE = new DateTime(2026, 5, 5);
            slip.EXECUTIONDATE = new DateTime(2026, 5, 6);
            slip.INSTRUCTIONMODEID = 1;
            slip.INTERDEPOSITORYDETAILS = new List<modInterDepositoryInstructionsDetail> { new modInterDepositoryInstructionsDetail { CISINCODE = Alpha, QUANTITY = "40",
                CMARKETCODE = "N", CCCID = "NSCCL", SETTELMENTNO = "2026085", CLIENTID = "1201090000000001" } };
            // The inter-depository save answers with the "99" prefix, unlike the pay-in save.
            Assert.Equal("99Slip 101 saved successfully.", bll.InterDepository(slip));
            slip.CACTION = "U";
            slip.INTERDEPOSITORYDETAILS[0].QUANTITY = "30";
            Assert.Equal("99Slip 101 saved successfully.", bll.InterDepository(slip));

            // The fourth element of the edit container is the header with the saved execution date
            // and mode.
            var edit = (ListContainer)bll.getSerailDetailEdit(slip, true, out status).Data;
            var line = Assert.Single((List<modInterDepositoryInstructionsDetail>)edit[0]);
            Assert.Equal("30", line.QUANTITY);
            Assert.Equal("1201090000000001", line.CLIENTID);
            Assert.Equal("Normal#N-NSCCL", line.MARKETTYPE);
            Assert.Equal(new DateTime(2026, 5, 6), ((modInterDepositoryInstructions)edit[3]).EXECUTIONDATE);
            Assert.Equal(1, ((modInterDepositoryInstructions)edit[3]).INSTRUCTIONMODEID);
        }

        [Fact]
        public void EntryLookUpsGiveModesMarketsAndTheSettlementOfTheExecutionDate()
        {
            var bll = new bllInterDepositoryInstructions(TestDb.User());
            Assert.Contains(TestDb.Unpack<List<FillAllComboBox>>(bll.getInstructionMode()), m => m.VALUEMEMBER == 1 && m.DISPLAYMEMBER == "Physical Slip");
            Assert.Contains(TestDb.Unpack<List<modInterDepositoryInstructionsMarketType>>(bll.getMarketType(TestDb.User())), m => m.CMarketType == "Auction#A-NSCCL");
            // 2026-05-06 falls within settlement 2026085's trade dates, 2026-05-04 to 2026-05-08,
            // for the Normal market.
            Assert.Equal("2026085", bll.getSettlement("Normal#N-NSCCL", new DateTime(2026, 5, 6)));
            // No settlement covers 2026-06-30, so the lookup is refused.
            Assert.Equal("No Settelment no. found", Assert.Throws<FaultException>(() => bll.getSettlement("N", new DateTime(2026, 6, 30))).Message);
        }

        [Fact]
        public void PoolToPoolSlipIsSavedAndLoadedForUpdateToAKnownClearingMember()
        {
            var bll = new bllPoolToPoolInstruction(TestDb.User());
            var slip = new modPoolToPoolInstruction
            {
                SLIPNO = 101, CACTION = "I", CSERIALNOPFX = "  ", ScannedImage = new byte[] { 9 },
                POOLDETAILS = new List<modPoolTransInst> { new modPoolTransInst { CISINCODE = Alpha, NQUANTITY = 20, CMARKETCODE = "N", CCCID = "NSCCL",
                    CSETTLEMENTNO = "2026085", CCCMID = "IN577009", DDATEOFISSUE = new DateTime(2026, 5, 5), DEXECUTIONDATE = new DateTime(2026, 5, 6) } }
            };
            // IN577009 is not in BPMaster, so the clearing member is refused before the slip is
            // saved. IN577002 is seeded and passes.
            Assert.Equal("Clearing member IN577009 not found.", Assert.Throws<FaultException>(() => bll.SavePoolToPoolInstruction(slip)).Message);
            slip.POOLDETAILS[0].CCCMID = "IN577002";
            Assert.Equal("Slip 101 saved successfully.", bll.SavePoolToPoolInstruction(slip));

            slip.CACTION = "U";
            var container = (ListContainer)bll.getSerialNoDetail(slip).Data;
            var header = Assert.Single((List<modPoolToPoolInstruction>)container[0]);
            // Status code 6 is the pool account's, from the seeded ClientMaster row.
            Assert.Equal(6, header.CLIENTSTATUSCODE);
            Assert.Equal(20, header.TOTALQUANTITY);
            Assert.Equal("IN577002", Assert.Single((List<modPoolTransInst>)container[2]).CCCMID);
            // The pool-to-pool scan is filed with instruction type 801 under tag 'ST'.
            Assert.Equal("801", TestDb.Scalar("SELECT CINSTTYPE FROM InstructionScan WHERE CSERIALNO = '101' AND CSLIPBOOKTAG = 'ST'"));
        }

        [Fact]
        public void CMPoolTransferSlipIsSavedAndLoadedForUpdateAndClearingMembersLookedUp()
        {
            var bll = new bllCMPoolTransferInstruction(TestDb.User());
            var slip = new modCMPoolTransferInstruction
            {
                SLIPNO = 102, CACTION = "I",
                CMPOOLDETAILS = new List<modCMPoolTransInst> { new modCMPoolTransInst { CISINCODE = Beta, NQUANTITY = 5, CMARKETCODE = "N", CCCID = "NSCCL",
                    CSETTLEMENTNO = "2026085", COTHERCMBPID = "IN577002", COTHERMARKETCODE = "A", COTHERCCID = "NSCCL", COTHERSETTLEMENTNO = "2026A01",
                    DDATEOFISSUE = new DateTime(2026, 5, 5), DEXECUTIONDATE = new DateTime(2026, 5, 6) } }
            };
            Assert.Equal("Slip 102 saved successfully.", bll.SaveCMPoolTransferInstruction(slip));

            slip.CACTION = "U";
            string status;
            var container = (ListContainer)bll.getSerialNoDetail(slip, out status).Data;
            Assert.Equal(5, Assert.Single((List<modCMPoolTransferInstruction>)container[0]).TOTALQUANTITY);
            var line = Assert.Single((List<modCMPoolTransInst>)container[2]);
            // The other market's description "Auction" is returned in CMARKETTYPEDESCTO, while the
            // own market code stays "N".
            Assert.Equal("Auction", line.CMARKETTYPEDESCTO);
            Assert.Equal("N", line.CMARKETCODE);
            // The lookup matches the id prefix "IN5770" together with the lowercase name "second",
            // and finds Second Broking.
            Assert.Equal("Second Broking", Assert.Single(TestDb.Unpack<List<modBPIDDetail>>(bll.getCMPoolInstDetailBPId("IN5770", "second"))).Cbpname);
        }

        [Fact]
        public void AQuantityAboveTheFreeHoldingLessOtherPendingSlipsIsRefused()
        {
            // Free Alpha is 100, so 101 is refused.
            Assert.Equal("Quantity 101 of INE000A01001 is more than the free holding 100.", Assert.Throws<FaultException>(() => SavePayIn(102, 101)).Message);
            SavePayIn(102, 60);
            // Slip 102's pending 60 is taken off the 100, leaving 40 for a new slip.
            Assert.Equal("Quantity 50 of INE000A01001 is more than the free holding 40.", Assert.Throws<FaultException>(() => SavePayIn(103, 50)).Message);
            // Modifying 102 to 100 passes because its own pending 60 is not counted against it.
            Assert.Equal("Slip 102 saved successfully.", SavePayIn(102, 100, Model.Settings.Action.Modify));
        }

        [Fact]
        public void StoppedAndUnissuedSlipsAreRefused()
        {
            // Only serial 150 is stopped. Reason code 1 matches the 'DS' reason "Lost", which is
            // joined into the message without a space.
            TestDb.Exec(@"INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, NREASONCODE) VALUES (1, @p0, 'S', 150, 150, 1)", Pool);

            Assert.Equal("Serial No is Stopped Due toLost", Assert.Throws<FaultException>(() => LoadPayIn(150, "S", Model.Settings.Action.Add)).Message);
            Assert.Equal("Serial No is Stopped Due toLost", Assert.Throws<FaultException>(() => SavePayIn(150, 1)).Message);
            // Serial 999 lies outside the issued 101–150 book, so loading and saving are both
            // refused.
            Assert.Equal("Slip No does not Exist in the Master", Assert.Throws<FaultException>(() => LoadPayIn(999, "S", Model.Settings.Action.Add)).Message);
            Assert.Equal("Slip No does not Exist in the Master", Assert.Throws<FaultException>(() => SavePayIn(999, 1)).Message);
        }

        [Fact]
        public void FrozenAndClosedAccountsAreRefused()
        {
            var interDep = new bllInterDepositoryInstructions(TestDb.User());
            var frozen = new modInterDepositoryInstructions { SLIPNO = 201, CACTION = "I", ISSUEDATE = new DateTime(2026, 5, 5), EXECUTIONDATE = new DateTime(2026, 5, 6),
                INTERDEPOSITORYDETAILS = new List<modInterDepositoryInstructionsDetail> { new modInterDepositoryInstructionsDetail { CISINCODE = Alpha, QUANTITY = "1", CLIENTID = "1201090000000001" } } };
            string status;
            // Loading a frozen client's slip is not refused; the freeze reason comes back in
            // CISFREEZE. Only the save throws.
            Assert.Equal("Client is freezed for court order", ((modInterDepositoryInstructions)((List<object>)interDep.getSerialNoList(frozen, false, out status).Data)[0]).CISFREEZE);
            Assert.Equal("Client is freezed for court order", Assert.Throws<FaultException>(() => interDep.InterDepository(frozen)).Message);

            // Serial 301 belongs to the closed client (status '05').
            Assert.Equal("This Account is Closed.", Assert.Throws<FaultException>(() => LoadPayIn(301, "S", Model.Settings.Action.Add)).Message);
            Assert.Equal("This Account is Closed.", Assert.Throws<FaultException>(() => SavePayIn(301, 1)).Message);
        }

        [Fact]
        public void AnEnteredSlipReachesTheCheckerOnceVerifiedCannotBeEditedAndOnceRejectedFreesItsQuantity()
        {
            SavePayIn(101, 60);
            var check = new modVerifyInstruction { InstructionType = InstructionType.PAY_IN };
            // The checker's list of pending pay-ins holds the saved slip. Its transaction number
            // is what verification acts on.
            var line = Assert.Single(((ListContainer)new bllVerifyInstruction(TestDb.User("checker1")).GetVerifyInstruction(check, 0).Data).GetSourceOfType<List<VInstructionPayIn>>(0));
            Assert.Equal("101", line.Nserialno);
            check.Transactions = new List<long> { long.Parse(line.Ntransaction) };
            Assert.Equal("1 instruction(s) verified successfully.", new bllVerifyInstruction(TestDb.User("checker1")).GetVInstructionResult(check));

            Assert.Equal("Slip No is Already Exported or Verified.Cannot Edit", Assert.Throws<FaultException>(() => LoadPayIn(101, "S", Model.Settings.Action.Modify)).Message);
            Assert.Equal("Slip No is Already Exported or Verified.Cannot Edit", Assert.Throws<FaultException>(() => SavePayIn(101, 5, Model.Settings.Action.Modify)).Message);
            // A verified slip still holds its 60, so a new slip can take only 40.
            Assert.Equal("Quantity 50 of INE000A01001 is more than the free holding 40.", Assert.Throws<FaultException>(() => SavePayIn(102, 50)).Message);

            Assert.Equal("1 instruction(s) unverified successfully.", new bllUnVerifyTransaction(TestDb.User("checker1")).UnVInstructionResult(check));
            TestDb.Exec("INSERT INTO RejectionMaster (CREJECTIONCODE, CREJECTIONREASON) VALUES ('R1', 'Signature mismatch') ON CONFLICT DO NOTHING");
            check.RejectionCodes = new List<string> { "R1" };
            // Rejection needs a code present in RejectionMaster, seeded just above.
            Assert.Equal("1 instruction(s) rejected successfully.", new bllRejectInstruction(TestDb.User("checker1")).GetRejInstructionResult(check));
            Assert.Equal("Slip No is Already Exported or Verified.Cannot Edit", Assert.Throws<FaultException>(() => SavePayIn(101, 5, Model.Settings.Action.Modify)).Message);
            // After rejection the slip still cannot be edited, but its 60 no longer counts, so
            // slip 102 can take the full 100.
            Assert.Equal("Slip 102 saved successfully.", SavePayIn(102, 100));
        }
    }
}
