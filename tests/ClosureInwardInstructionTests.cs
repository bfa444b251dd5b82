/*
 * Integration tests for account-closure, client-close, inward and common instruction entry. The
 * constructor truncates the database before every test and seeds one active client holding two
 * securities, one frozen client and one closed client. Helpers add slip books, stop ranges and
 * instruction lines so each test sets up the slip state it checks: saving, loading for edit,
 * searching, and the exact FaultException text for used, stopped, unknown, exported, frozen or
 * closed cases. One test also writes journal vouchers to a second database named by the
 * LDConnectionString setting and reads the balances back through the closure screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.ServiceModel;
using BusinessLogicLayer.Transactions;
using Model.Helper;
using Model.Transactions;
using Npgsql;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class ClosureInwardInstructionTests
    {
        /// <summary>
        /// Three accounts seeded by the constructor: an active one with holdings and a ledger code,
        /// a frozen one with a reason, and one in status 05.
        /// </summary>
        private const string Client = "IN30000110000001";
        private const string Frozen = "IN30000110000002";
        private const string Closed = "IN30000110000003";
        /// <summary>
        /// Connection string for the second database, which holds the JournalVoucher table, read
        /// from app settings.
        /// </summary>
        private static readonly string LDConnectionString = ConfigurationManager.AppSettings["LDConnectionString"];

        /// <summary>
        /// Runs before every test. Seeds two ISINs, reasons 1 and 3 for file type 940, and the
        /// three accounts. The latest holding date has 100 of the first ISIN and 40 of the second
        /// under type 11, plus 5 of the second under type 14; an older row has 999. The first
        /// ISIN's only closing rate predates the holding date, and the ledger credits the client
        /// 250.
        /// </summary>
        public ClosureInwardInstructionTests()
        {
            TestDb.Exec(@"TRUNCATE ClientMaster, Holding, ClosingRateMaster, Ledger, ClientInstruction, SlipBookIssue, StopSlip, InwardInstruction,
                AccountClosureRequest, CompanyParameter, OpeningBalance CASCADE");
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000A01011', 'Alpha Ltd'), ('INE000B01012', 'Beta Ltd')
                ON CONFLICT DO NOTHING;
                INSERT INTO ReasonMaster (CREASONTYPE, NFILETYPE, NREASONCODE, CREASONDESCRIPTION) VALUES ('T', 940, 1, 'Closure at the request of the client'),
                ('T', 940, 3, 'Transmission on the death of a holder') ON CONFLICT DO NOTHING;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS, CLDCLIENTCODE, CFREEZEACCOUNT, CFREEZEREASON) VALUES
                (1, @p0, 'Asha Rao', '01', 'LD001', 'N', NULL), (1, @p1, 'Frozen Client', '01', NULL, 'Y', 'Court order'),
                (1, @p2, 'Closed Client', '05', NULL, 'N', NULL);
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES
                (1, @p0, 'INE000A01011', 11, '2026-05-31', 100), (1, @p0, 'INE000B01012', 11, '2026-05-31', 40),
                (1, @p0, 'INE000B01012', 14, '2026-05-31', 5), (1, @p0, 'INE000A01011', 11, '2026-04-30', 999);
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE000A01011', '2026-05-29', 12.5),
                ('INE000B01012', '2026-05-31', 10);
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                (1, @p0, '2026-05-01', 'JV1', 0, 250)", Client, Frozen, Closed);
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Builds a new closure on a slip of book L for file type 940. It moves the holdings to a
        /// fixed target account with reason 3, marks the second holder and sets the initial-closure
        /// flag.
        /// </summary>
        private static modAccountClosureInstructions Closure(string boid, long slip)
        {
            return new modAccountClosureInstructions
            {
                IMUACT = "I", Slipno1 = slip, InstructionType = 940, CCLIENTBOID = boid, IssueDate = new DateTime(2026, 6, 1),
                ExecDate = new DateTime(2026, 6, 3), OtherDPID = "IN300002", OtherClientID = "IN30000210000009", TransferReason = "3",
                SecondHolder = true, InitialClosure = true
            };
        }

        [Fact]
        public void AccountClosureMovesEachFreeHoldingAndClosesTheAccount()
        {
            // The closure slip must come from a book issued to the client, here slips 101 to 150.
            IssueBook();
            var closure = new bllAccountClosureInstructions(TestDb.User());
            // Each ISIN's free balance on the latest holding date is expected as one line of the
            // slip: 100 and 40 units under type 11. The type-14 units and the older 999 are not
            // moved.
            Assert.Equal("Account closure instruction saved. Transaction No. 1", closure.SetProcedure(Closure(Client, 101)));

            Assert.Equal("INE000A01011 100.000 IN30000210000009|INE000B01012 40.000 IN30000210000009", TestDb.Scalar(@"SELECT STRING_AGG(CISINCODE || ' ' ||
                NQUANTITY || ' ' || COTHERCLIENTBOID, '|' ORDER BY NSUBTRANSACTION) FROM ClientInstruction WHERE NSERIALNO = 101 AND CSLIPBOOKTAG = 'L'"));
            // Saving also closes the account: status 05, and the closure date set to the execution
            // date.
            Assert.Equal("05 2026-06-03", TestDb.Scalar("SELECT CCLIENTSTATUS || ' ' || DACCOUNTCLOSUREDATE FROM ClientMaster WHERE CCLIENTBOID = @p0", Client));

            // Loading the slip for edit turns the stored flag back into holder check boxes and
            // brings back the reason, transaction number and the Cr side of the 250 ledger credit.
            var loaded = Assert.Single(TestDb.Unpack<List<modAccountClosureInstructions>>(closure.EditAccDetails(new modAccountClosureInstructions { IMUACT = "U", Slipno1 = 101 })));
            Assert.Equal(new[] { false, true, false }, new[] { loaded.FirstHolder, loaded.SecondHolder, loaded.ThirdHolder });
            Assert.Equal("3", loaded.TransferReason);
            Assert.Equal(1, loaded.TransactionNO);
            Assert.True(loaded.InitialClosure);
            Assert.Equal("Cr", loaded.FINANCIALBALANCEDP);

            // The execution date changes and the third holder is added. Every line is expected to
            // be rewritten: the flag reads N, Y, Y for the three holders, and MIN over the dates
            // equals the later date, so no line keeps the old one.
            loaded.ExecDate = new DateTime(2026, 6, 5);
            loaded.ThirdHolder = true;
            Assert.Equal("Account closure instruction updated.", closure.SetProcedure(loaded));
            Assert.Equal("NYY 2026-06-05", TestDb.Scalar("SELECT MIN(CDEMISEINDICATORFLAG) || ' ' || MIN(DEXECUTIONDATE) FROM ClientInstruction WHERE NTRANSACTION = 1"));
        }

        [Fact]
        public void AccountClosureRefusesAUsedSlipAFrozenOrClosedAccountAndAnExportedEdit()
        {
            IssueBook();
            var closure = new bllAccountClosureInstructions(TestDb.User());
            // The frozen account is refused with its freeze reason and the closed account with the
            // closed text.
            Assert.Equal("Client is freezed for Court order", Assert.Throws<FaultException>(() => closure.SetProcedure(Closure(Frozen, 101))).Message);
            Assert.Equal("This Account is Closed.", Assert.Throws<FaultException>(() => closure.SetProcedure(Closure(Closed, 101))).Message);

            // After the first save the status is set back to 01, so the repeat save of slip 101
            // reaches the serial-number check instead of the closed-account check.
            closure.SetProcedure(Closure(Client, 101));
            TestDb.Exec("UPDATE ClientMaster SET CCLIENTSTATUS = '01' WHERE CCLIENTBOID = @p0", Client);
            Assert.Equal("Instruction for this Serial No Already Exist", Assert.Throws<FaultException>(() => closure.SetProcedure(Closure(Client, 101))).Message);
            // A new slip with an empty target client id is refused with the target message.
            var noTarget = Closure(Client, 102);
            noTarget.OtherClientID = "";
            Assert.Equal("Enter the other DP ID and client ID to transfer the holding to.", Assert.Throws<FaultException>(() => closure.SetProcedure(noTarget)).Message);

            // A batch number on just one line of transaction 1 is enough to block editing the
            // whole slip.
            TestDb.Exec("UPDATE ClientInstruction SET NBATCHNO = 1 WHERE NSUBTRANSACTION = 2");
            var edit = Closure(Client, 101);
            edit.IMUACT = "U";
            edit.TransactionNO = 1;
            Assert.Equal("Slip No is Already Exported or Verified.Cannot Edit", Assert.Throws<FaultException>(() => closure.SetProcedure(edit)).Message);
            // Loading a slip that holds no closure gives Record Not Found.
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => closure.EditAccDetails(new modAccountClosureInstructions { Slipno1 = 777 })).Message);
        }

        [Fact]
        public void AccountClosureRunsTheSlipHoldingAndTargetChecksOfTheEntryScreens()
        {
            IssueBook();
            // Slips 6001 to 6050 are issued to the frozen account, not this client, and slips 120
            // to 125 of the client's book are stopped.
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES)
                VALUES (1, @p0, 'L', 2, 6001, 6050, 50); INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, CREMARKS)
                VALUES (1, @p1, 'L', 120, 125, 'Lost')", Frozen, Client);
            // A pending line of 30 units of the first ISIN on slip 301, so the free 100 counts as
            // 70 for the holding check.
            Line(1, 904, null, 1, 30);
            var closure = new bllAccountClosureInstructions(TestDb.User());
            // Each slip fails one check: not issued to this client, inside the stopped range, or
            // asking for 100 units against 100 − 30 = 70 free.
            Assert.Equal("Slip no. not found in Master", TestDb.Refused(() => closure.SetProcedure(Closure(Client, 6019))));
            Assert.Equal("Serial No is Stopped Due toLost", TestDb.Refused(() => closure.SetProcedure(Closure(Client, 122))));
            Assert.Equal("Quantity 100 of INE000A01011 is more than the free holding 70.", TestDb.Refused(() => closure.SetProcedure(Closure(Client, 105))));

            // Once the pending line carries a batch number, the test expects the same closure to
            // save.
            TestDb.Exec("UPDATE ClientInstruction SET NBATCHNO = 1");
            closure.SetProcedure(Closure(Client, 105));
            var edit = Closure(Client, 105);
            edit.IMUACT = "U";
            edit.TransactionNO = 2;
            edit.OtherDPID = " ";
            Assert.Equal("Enter the other DP ID and client ID to transfer the holding to.", TestDb.Refused(() => closure.SetProcedure(edit)));
        }

        [Fact]
        public void AccountClosureShowsTheBalancesHoldingValueAndReasons()
        {
            // Journal vouchers go into the second database: two lines for LD001 in firm LD1, and
            // one in LD2 that must not reach the closure balance.
            using (var connection = new NpgsqlConnection(LDConnectionString))
            {
                connection.Open();
                new NpgsqlCommand(@"TRUNCATE JournalVoucher; INSERT INTO JournalVoucher (FIRMNUMBER, SERIESCODE, VOUCHERNO, LINENO, VOUCHERDATE, OOWNCODE, DEBIT, CREDIT)
                    VALUES ('LD1', 'JV', 1, 1, '2026-05-01', 'LD001', 300, 0), ('LD1', 'JV', 1, 2, '2026-05-02', 'LD001', 0, 75),
                    ('LD2', 'JV', 1, 1, '2026-05-01', 'LD001', 999, 0)", connection).ExecuteNonQuery();
            }
            // CompanyParameter ties firm 1 to LD1, which selects the vouchers counted.
            TestDb.Exec(@"INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Sample DP') ON CONFLICT DO NOTHING;
                INSERT INTO CompanyParameter (NFIRMNUMBER, CLDFIRMNUMBER) VALUES (1, 'LD1')");
            var user = TestDb.User();
            user.CLDCONNECTIONSTRING = LDConnectionString;
            var closure = new bllAccountClosureInstructions(user);

            // LD side: 300 − 75 = 225 Dr, from LD1 only. DP side: the 250 ledger credit, shown Cr.
            // Holding value at the latest date: 100 × 12.5 + 40 × 10 = 1650, leaving out the
            // type-14 units and the older 999.
            var finance = Assert.Single(TestDb.Unpack<List<modAccountClosureInstructions>>(closure.getFinance(new modAccountClosureInstructions { CCLIENTBOID = Client })));
            Assert.Equal(new object[] { 225d, "Dr", 250d, "Cr", 1650d }, new object[] { finance.LDFINANCE, finance.FINANCIALBALANCELD, finance.DPFINANCE,
                finance.FINANCIALBALANCEDP, finance.HOLDINGVALUE });

            // Reasons come as combo entries keyed by the code as text; the first is code 1, and
            // code 3 shows its description.
            var reasons = TestDb.Unpack<List<FillAllComboBox>>(closure.getTransferReasonDetails());
            Assert.Equal("1", reasons[0].StringValueMember);
            Assert.Equal("Transmission on the death of a holder", reasons.Find(r => r.StringValueMember == "3").DISPLAYMEMBER);
        }

        [Fact]
        public void TheInstructionScreensShowTheDPBalanceWithTheYearsOpening()
        {
            IssueSlipBooks();
            // A line on pay-in slip 201 gives the verify screen an instruction to show. The update
            // below sets its status and maker and adds branch HO.
            SlipLine(1, "S", 201, 904, "NR");
            TestDb.Exec(@"UPDATE ClientInstruction SET CSTATUS = 'A', CMAKER = 'maker1';
                INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office') ON CONFLICT DO NOTHING");
            // An opening of 400 Debit for the client is saved for branch HO through the
            // opening-balance screen.
            new Masters.bllOpeningBalance(TestDb.User()).saveOpeningbal(new Model.Masters.modBranchwiseOpeningBalance { CBRANCHCODE = "HO" }, new List<Model.Masters.modBranchwiseOpeningBalance>
                { new Model.Masters.modBranchwiseOpeningBalance { CACCOUNTCODE = Client, NOPENING = 400, CDEBITCREDIT = "Debit" } });

            // The 400 Dr opening less the 250 Cr posted in May.
            string bp, status;
            // Four screens are read for the same client: pay-in slip 205, combined slip 505, the
            // closure finance and the pay-in verify list.
            var payIn = (modPayInInstruction)((Model.ListContainer)new bllPayInInstruction(TestDb.User()).getSerialNoDetail(205, "S", Model.Settings.Action.Add, "", "", out bp, out status).Data)[0];
            var combined = (modClientCombinedInstructions)((Model.ListContainer)new bllClientCombinedInstructions(TestDb.User()).getAllSerialDetail(
                new modClientCombinedInstructions { CACTION = "I", SLIPNO = 505, CSERIALNOPFX = "" }, out status).Data)[0];
            var closure = Assert.Single(TestDb.Unpack<List<modAccountClosureInstructions>>(new bllAccountClosureInstructions(TestDb.User()).getFinance(
                new modAccountClosureInstructions { CCLIENTBOID = Client })));
            var verify = ((Model.ListContainer)new bllVerifyInstruction(TestDb.User()).GetVerifyInstruction(new modVerifyInstruction { InstructionType = Model.Settings.InstructionType.PAY_IN }, 0).Data)
                .GetSourceOfType<List<VInstructionPayIn>>(0);
            // All four are expected to show the same 150 Dr; the verify list shows it as text with
            // two decimals.
            Assert.Equal(new object[] { 150d, 150d, 150d, "Dr", "150.00" }, new object[] { payIn.DPFINANCE, combined.DPFINANCE, closure.DPFINANCE, closure.FINANCIALBALANCEDP,
                Assert.Single(verify).LedgerBal });
        }

        /// <summary>
        /// A line of the client on slip 300 + transaction executed days from today.
        /// </summary>
        private static void Line(long transaction, int fileType, string market, int days, int quantity, string status = "A")
        {
            // The issue date is five days back. A null market goes in as DBNull, and only status E
            // gives the line batch number 1, which the edit checks treat as exported.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY,
                CMARKETCODE, DDATEOFISSUE, DEXECUTIONDATE, CTARGETCLIENTID, NINSTRUCTIONMODE, NBATCHNO) VALUES (1, @p0, 300 + @p0, 'L', @p1, @p2,
                'INE000A01011', @p3, @p4, CURRENT_DATE - 5, CURRENT_DATE + @p5, '1201090000000001', 1, CASE WHEN @p6 = 'E' THEN 1 END)",
                transaction, fileType, Client, quantity, (object)market ?? DBNull.Value, days, status);
        }

        /// <summary>
        /// Close request for the given action, issued today and executing the given number of days
        /// ahead, 7 by default.
        /// </summary>
        private static modClientCloseInstruction Close(string boid, string action, int days = 7)
        {
            return new modClientCloseInstruction { CCLIENTBOID = boid, CACTION = action, ISSUEDATE = DateTime.Today, EXECUTIONDATE = DateTime.Today.AddDays(days) };
        }

        [Fact]
        public void ClientCloseIsEnteredOnceAndShowsTheClientPendingInstructionsAndHoldings()
        {
            // Four lines: on-market in two days, off-market tomorrow, file type 925 in three days,
            // and one executed yesterday.
            Line(1, 904, "NR", 2, 10);
            Line(2, 904, null, 1, 15);
            Line(3, 925, null, 3, 20);
            Line(4, 904, null, -1, 99);
            var close = new bllClientCloseInstruction(TestDb.User());
            // One closure request per BO id: a second add is refused, while U updates the stored
            // request, here to nine days ahead.
            Assert.Equal("Closure instruction of BO ID IN30000110000001 saved.", close.saveClientCloseInstruction(Close(Client, "I")));
            Assert.Equal("Closure instruction for this BO ID Already Exist", Assert.Throws<FaultException>(() => close.saveClientCloseInstruction(Close(Client, "I"))).Message);
            Assert.Equal("Closure instruction of BO ID IN30000110000001 updated.", close.saveClientCloseInstruction(Close(Client, "U", 9)));
            Assert.Equal(DateTime.Today.AddDays(9), TestDb.Scalar("SELECT DEXECUTIONDATE FROM AccountClosureRequest WHERE CCLIENTBOID = @p0", Client));

            // Loaded for edit, the container holds the client, then the on-market, off-market and
            // inter-depository lines, then the holdings.
            var loaded = TestDb.Unpack<Model.ListContainer>(close.getAllBOIDDetail(Close(Client, "U")));
            var client = (modClientCloseInstruction)loaded[0];
            // Only the three lines still to execute count: 10 + 15 + 20 = 45; the line dated
            // yesterday is left out.
            Assert.Equal(new object[] { "Asha Rao", 3, 45, "Cr", "E", "Active" }, new object[] { client.CCLIENTNAME, client.NOOFINSTRUCTION, client.TOTALQUANTITY,
                client.FINANCIALBALANCEDP, client.CDORMANT, client.CLIENTSTATUS });
            Assert.Equal("10", Assert.Single((List<modClientCloseOnMarket>)loaded[1]).NQUANTITY);
            Assert.Equal("15", Assert.Single((List<modClientCloseOffMarket>)loaded[2]).NQUANTITY);
            // The inter-depository entry is the 925 line and shows its target client id.
            Assert.Equal("1201090000000001", Assert.Single((List<modClientCloseInterDepository>)loaded[3]).CLIENTID);
            // Two holding rows are expected out of the four seeded.
            Assert.Equal(2, ((List<modHoldingDetail>)loaded[4]).Count);
            // The execution date shown is that of the latest pending line, three days ahead, not
            // the nine days saved on the request.
            Assert.Equal(DateTime.Today.AddDays(3), client.EXECUTIONDATE);

            Assert.Equal(2, TestDb.Unpack<Model.ListContainer>(new bllClientCloseInstruction(TestDb.User()).getAllBOIDDetail(Close(Client, "I"))).Count);
        }

        [Fact]
        public void ClientCloseRefusesUnknownClosedFrozenAndPOAAccountsAndAnExportedSlip()
        {
            var close = new bllClientCloseInstruction(TestDb.User());
            // Refusal texts for an unknown BO id, a closed account on both load and save, a frozen
            // account with its reason, and an edit with no saved request.
            Assert.Equal("BO ID does not Exist in the Master.", Assert.Throws<FaultException>(() => close.getAllBOIDDetail(Close("IN30000119999999", "I"))).Message);
            Assert.Equal("This Account is Closed.", Assert.Throws<FaultException>(() => close.getAllBOIDDetail(Close(Closed, "I"))).Message);
            Assert.Equal("This Account is Closed.", Assert.Throws<FaultException>(() => close.saveClientCloseInstruction(Close(Closed, "I"))).Message);
            Assert.Equal("Client is freezed for Court order", Assert.Throws<FaultException>(() => close.saveClientCloseInstruction(Close(Frozen, "I"))).Message);
            Assert.Equal("Closure instruction does not exist or is Already Exported/Verified.Cannot Edit",
                Assert.Throws<FaultException>(() => close.saveClientCloseInstruction(Close(Client, "U"))).Message);

            // Status 02 gives the suspended-account refusal on load. With the name cleared as
            // well, the POA refusal comes instead, so the empty-name check is met before the
            // status check.
            TestDb.Exec("UPDATE ClientMaster SET CCLIENTSTATUS = '02' WHERE CCLIENTBOID = @p0", Frozen);
            Assert.StartsWith("This Account Status is Suspended for Debit and Credit", Assert.Throws<FaultException>(() => close.getAllBOIDDetail(Close(Frozen, "I"))).Message);
            TestDb.Exec("UPDATE ClientMaster SET CCLIENTNAME = NULL WHERE CCLIENTBOID = @p0", Frozen);
            Assert.Equal("This client is given to POA", Assert.Throws<FaultException>(() => close.getAllBOIDDetail(Close(Frozen, "I"))).Message);

            // An exported line (batch 1, from status E) makes loading for edit refuse.
            Line(3, 925, null, 3, 20, "E");
            Assert.Equal("Slip No is Already Exported/Verified.Cannot Edit", Assert.Throws<FaultException>(() => close.getAllBOIDDetail(Close(Client, "U"))).Message);
        }

        private static void IssueBook()
        {
            // Issues book L, slips 101 to 150, to the client.
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON)
                VALUES (1, @p0, 'L', 1, 101, 150, 50, DATE '2026-05-04')", Client);
        }

        /// <summary>
        /// Inward model for the client: two instructions of the given total quantity, dated today.
        /// </summary>
        private static modInwardInstruction Inward(long slip, string bookType, Model.Settings.Action action, int quantity)
        {
            return new modInwardInstruction { NSERIALNO = slip, CBOOKTYPE = bookType, CCLIENTBOID = Client, NNOOFINSTRUCTION = 2, NTOTALQTY = quantity,
                DDATEOFISSUE = DateTime.Today, Action = action };
        }

        [Fact]
        public void InwardOfAReceivedSlipIsEnteredOnceEditedAndSearched()
        {
            IssueBook();
            var inward = new bllInwardInstruction(TestDb.User());
            // A new slip from the issued book loads the client name and book type, with zero
            // instructions and today as the issue date.
            var fresh = (modInwardInstruction)TestDb.Unpack<Model.ListContainer>(inward.getSerialDetail(105, "L", Model.Settings.Action.Add, ""))[0];
            Assert.Equal(new object[] { Client, "Asha Rao", "L", 0, DateTime.Today }, new object[] { fresh.CCLIENTBOID, fresh.CCLIENTNAME, fresh.CBOOKTYPE,
                fresh.NNOOFINSTRUCTION, fresh.DDATEOFISSUE.Date });

            fresh.NNOOFINSTRUCTION = 2;
            fresh.NTOTALQTY = 150;
            // After the save, the same slip can neither be loaded for add nor saved again.
            Assert.Equal("Inward instruction saved.", inward.SaveInwardInstruction(fresh));
            Assert.Equal("Instruction for this Serial No Already Exist", Assert.Throws<FaultException>(() => inward.getSerialDetail(105, "L", Model.Settings.Action.Add, "")).Message);
            Assert.Equal("Instruction for this Serial No Already Exist", Assert.Throws<FaultException>(() => inward.SaveInwardInstruction(fresh)).Message);

            // Loaded for edit, it carries the saved count and quantity plus the book-type
            // description for L.
            var saved = (modInwardInstruction)TestDb.Unpack<Model.ListContainer>(inward.getSerialDetail(105, "L", Model.Settings.Action.Edit, ""))[0];
            Assert.Equal(new object[] { 2, 150d, "Account Transfer" }, new object[] { saved.NNOOFINSTRUCTION, saved.NTOTALQTY, saved.CBookTypeDesc });
            saved.NTOTALQTY = 200;
            Assert.Equal("Inward instruction updated.", inward.SaveInwardInstruction(saved));

            // A second inward on slip 7 of book RP. The search from yesterday to today lists both,
            // the first with its edited quantity.
            inward.SaveInwardInstruction(Inward(7, "RP", Model.Settings.Action.Add, 30));
            var found = TestDb.Unpack<List<modInwardInstruction>>(inward.getSearchDetails(DateTime.Today.AddDays(-1), DateTime.Today));
            Assert.Equal(new[] { "105 L Account Transfer 200", "7 RP Repurchase Inst 30" },
                found.ConvertAll(f => string.Format("{0} {1} {2} {3}", f.NSERIALNO, f.CBOOKTYPE, f.CBookTypeDesc, f.NTOTALQTY)));
        }

        [Fact]
        public void InwardRefusesAPunchedStoppedOrUnknownSlipAndAnEmptySearch()
        {
            IssueBook();
            // Slips 120 to 125 of the book are stopped, and a line on slip 301 of book L is
            // already entered.
            TestDb.Exec(@"INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, CREMARKS) VALUES (1, @p0, 'L', 120, 125, 'Lost in transit')", Client);
            Line(1, 904, null, 1, 10);
            var inward = new bllInwardInstruction(TestDb.User());
            // An entered slip is refused on load and on save with the same text; that check is met
            // for 301 even though it lies outside the issued 101 to 150.
            Assert.Equal("Instruction already punched for this serial No.", Assert.Throws<FaultException>(() => inward.getSerialDetail(301, "L", Model.Settings.Action.Edit, "")).Message);
            Assert.Equal("Instruction already punched for this serial No.", Assert.Throws<FaultException>(() => inward.SaveInwardInstruction(Inward(301, "L", Model.Settings.Action.Add, 5))).Message);
            Assert.Equal("Serial No is Stopped Due toLost in transit", Assert.Throws<FaultException>(() => inward.getSerialDetail(122, "L", Model.Settings.Action.Add, "")).Message);
            // Slip 999 is outside the book, and 106 is inside it but has no inward to edit. Both
            // give the not-in-master text, as does a search with no inwards today.
            Assert.Equal("Slip No does not Exist in the Master", Assert.Throws<FaultException>(() => inward.getSerialDetail(999, "L", Model.Settings.Action.Add, "")).Message);
            Assert.Equal("Slip No does not Exist in the Master", Assert.Throws<FaultException>(() => inward.getSerialDetail(106, "L", Model.Settings.Action.Edit, "")).Message);
            Assert.Equal("Slip No does not Exist in the Master", Assert.Throws<FaultException>(() => inward.getSearchDetails(DateTime.Today, DateTime.Today)).Message);
        }

        /// <summary>
        /// Books of the client: pay-in S 201-210, pay-out T 301-310, inter-depository N 401-410, combined LN 501-510, inter-settlement SS 601-610.
        /// </summary>
        private static void IssueSlipBooks()
        {
            // One INSERT … SELECT builds every book from the VALUES list. The same call sets the
            // client's BP and CC ids and adds reason 1 for file types 904 and 925.
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON)
                SELECT 1, @p0, T, 1, S, S + 9, 10, DATE '2026-05-04' FROM (VALUES ('S', 201), ('T', 301), ('N', 401), ('LN', 501), ('SS', 601)) B (T, S);
                UPDATE ClientMaster SET CCORRESPONDINGBPID = 'IN555001', CCCID = 'IN001002' WHERE CCLIENTBOID = @p0;
                INSERT INTO ReasonMaster (CREASONTYPE, NFILETYPE, NREASONCODE, CREASONDESCRIPTION) VALUES ('T', 904, 1, 'Gift'), ('T', 925, 1, 'Transfer to own account')
                ON CONFLICT DO NOTHING", Client);
        }

        private static void SlipLine(long transaction, string tag, long slip, int fileType, string market, string status = "A")
        {
            // Writes one line of 10 units of the first ISIN on the given slip and tag. It has
            // fixed issue and execution dates, settlement, target, reason 1 and consideration
            // 1500. The client id also fills the pool account column, and status E stamps batch 1.
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY,
                CMARKETCODE, CCCID, CSETTLEMENTNO, DDATEOFISSUE, DEXECUTIONDATE, COTHERDPID, COTHERCLIENTBOID, CTARGETCLIENTID, NTRANSFERREASONCODE,
                NCONSIDERATION, NINSTRUCTIONMODE, NBATCHNO, CPOOLACCOUNTNO, CFROMMARKETCODE, CTOMARKETCODE, COTHERCCID) VALUES (1, @p0, @p1, @p2, @p3,
                @p4, 'INE000A01011', 10, @p5, 'IN001002', '2026101', DATE '2026-06-01', DATE '2026-06-02', 'IN300002', 'IN30000210000009',
                '1201090000000001', 1, 1500, 1, CASE WHEN @p6 = 'E' THEN 1 END, @p4, 'NR', 'NR', 'IN001002')", transaction, slip, tag, fileType, Client, (object)market ?? DBNull.Value, status);
        }

        /// <summary>
        /// Loads a slip through the common form with an empty prefix and empty LD connection and
        /// returns the container; the out values are discarded.
        /// </summary>
        private static Model.ListContainer Common(Model.Settings.InstructionType type, Model.Settings.Action action, long slip, string tag)
        {
            string bpId, status;
            return TestDb.Unpack<Model.ListContainer>(new bllCommonInstruction(TestDb.User()).getCommonSerialNoDetail(new modCommonInstructionParam
            {
                SELECTEDINSTRUCTIONTYPE = type, CACTION = action, NSLIPNO = slip, CSLIPBOOKTAG = tag, CSERIALNOPFX = "", CLDCONNECTION = ""
            }, out bpId, out status));
        }

        [Fact]
        public void CommonFormLoadsANewPayInSlipWithItsClientAndHoldings()
        {
            IssueSlipBooks();
            // A new pay-in slip loads the client header first and the two holding rows next.
            var loaded = Common(Model.Settings.InstructionType.PayIN, Model.Settings.Action.Add, 205, "S");
            var header = (modCommonInstructionParam)loaded[0];
            Assert.Equal(new object[] { Client, "Asha Rao", "E", Model.Settings.InstructionType.PayIN }, new object[] { header.CCLIENTBOID, header.CCLIENTNAME,
                header.CDORMANT, header.SELECTEDINSTRUCTIONTYPE });
            Assert.Equal(2, ((System.Collections.ICollection)loaded[1]).Count);
        }

        [Fact]
        public void CommonFormEditsAPayOutSlipWithItsReasonAndConsideration()
        {
            IssueSlipBooks();
            // Pay-out slip 305 with one line, loaded for edit.
            SlipLine(1, "T", 305, 904, "NR");
            string bpId, status;
            var common = new bllCommonInstruction(TestDb.User());
            var loaded = TestDb.Unpack<Model.ListContainer>(common.getCommonSerialNoDetail(new modCommonInstructionParam { SELECTEDINSTRUCTIONTYPE = Model.Settings.InstructionType.PayOut,
                CACTION = Model.Settings.Action.Edit, NSLIPNO = 305, CSLIPBOOKTAG = "T", CSERIALNOPFX = "" }, out bpId, out status));

            // The consideration appears on the line and in the header, with the reason code
            // resolved to its description from ReasonMaster.
            Assert.Equal(1500, Assert.Single((List<modCommonInstruction>)loaded[0]).OFFCONSIDARATIONAMOUNT);
            var header = (modCommonInstructionParam)loaded[1];
            Assert.Equal(new object[] { "Gift", 1, 1500d, Client }, new object[] { header.CTRANSFERREASON, header.NTRANSFERREASONCODE, header.ONCONSIDARATIONAMOUNT,
                header.CCLIENTBOID });
            // The BP id comes back through the out parameter, matching the client's
            // CCORRESPONDINGBPID.
            Assert.Equal("IN555001", bpId);
            Assert.Equal(2, ((System.Collections.ICollection)loaded[2]).Count);
        }

        [Fact]
        public void CommonFormEditsAnInterDepositorySlipWithItsLinesAndDates()
        {
            IssueSlipBooks();
            SlipLine(2, "N", 405, 925, null);
            // For inter-depository the line shows the target client id, and the third entry is the
            // client's CC id as a plain string.
            var loaded = Common(Model.Settings.InstructionType.InterDepositoryDelivery, Model.Settings.Action.Edit, 405, "N");

            Assert.Equal("1201090000000001", Assert.Single((List<modCommonInstruction>)loaded[0]).CCLIENTBOID);
            Assert.Equal(2, ((System.Collections.ICollection)loaded[1]).Count);
            Assert.Equal("IN001002", loaded[2]);
            var header = (modCommonInstructionParam)loaded[3];
            Assert.Equal(new object[] { Client, new DateTime(2026, 6, 2), 1, 1500d }, new object[] { header.CCLIENTBOID, header.DEXECUTIONDATE,
                header.INSTRUCTIONMODEID, header.ONCONSIDARATIONAMOUNT });
        }

        [Fact]
        public void CommonFormEditsACombinedSlipWithItsThreeKindsOfLines()
        {
            IssueSlipBooks();
            // Three lines on one combined slip: on-market, off-market and a 925 line.
            SlipLine(3, "LN", 505, 904, "NR");
            SlipLine(4, "LN", 505, 904, null);
            SlipLine(5, "LN", 505, 925, null);
            var loaded = Common(Model.Settings.InstructionType.CombinedDebitCredit, Model.Settings.Action.Edit, 505, "LN");

            var header = (modCommonInstructionParam)loaded[0];
            // The header carries the slip's highest transaction number, 5, and the off-market
            // reason and consideration.
            Assert.Equal(new object[] { Client, 5, "Gift", 1500L }, new object[] { header.CCLIENTBOID, header.NTRANCTIONNOEDIT, header.COFFTRANSFERREASON,
                header.OFFCONSIDARATIONAMOUNT });
            Assert.Equal(new object[] { 1, new DateTime(2026, 6, 2), new DateTime(2026, 6, 1) }, new object[] { header.INSTRUCTIONMODEID, header.DEXECUTIONDATE, header.DISSUEDATE });
            // Entries 1 to 4 are expected to hold 2, 1, 1 and 1 rows, and entry 5 the CC id.
            Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { 1, 2, 3, 4 }.Select(i => ((System.Collections.ICollection)loaded[i]).Count));
            Assert.Equal("IN001002", loaded[5]);
        }

        [Fact]
        public void CommonFormRefusesAUsedStoppedOrExportedSlip()
        {
            IssueSlipBooks();
            SlipLine(1, "S", 201, 904, "NR");
            SlipLine(2, "SS", 601, 907, null, "E");
            // Slip 201 is used, slip 601 is exported through status E, and slips 408 and 409 of
            // book N are stopped.
            TestDb.Exec(@"INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, CREMARKS) VALUES (1, @p0, 'N', 408, 409, 'Lost')", Client);

            Assert.Equal("Instruction for this Serial No Already Exist", Assert.Throws<FaultException>(() => Common(Model.Settings.InstructionType.PayIN,
                Model.Settings.Action.Add, 201, "S")).Message);
            Assert.Equal("Serial No is Stopped Due toLost", Assert.Throws<FaultException>(() => Common(Model.Settings.InstructionType.InterDepositoryDelivery,
                Model.Settings.Action.Add, 408, "N")).Message);
            // The exported check is met even though slip 601 is in book SS and the type asked for
            // is pay-out.
            Assert.Equal("Slip No is Already Exported or Verified.Cannot Edit", Assert.Throws<FaultException>(() => Common(Model.Settings.InstructionType.PayOut,
                Model.Settings.Action.Edit, 601, "SS")).Message);
            // Slip 506 is issued but has no lines, so editing it finds no entry.
            Assert.Equal("No Entry found for this Slip No. ", Assert.Throws<FaultException>(() => Common(Model.Settings.InstructionType.CombinedDebitCredit,
                Model.Settings.Action.Edit, 506, "LN")).Message);
        }
    }
}
