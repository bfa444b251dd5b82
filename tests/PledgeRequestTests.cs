/*
 * Drives pledges through their life for one client who holds 100 free shares. A maker enters each
 * pledge through the pledge request class, and a checker verifies or rejects it from a text file
 * in the checker's output folder. The pledgee then accepts or rejects it, after which closures and
 * invocations are saved and confirmed. The constructor resets holdings, slips and instructions, so
 * every test starts with slip book 501 to 510 and slip 509 stopped. Helpers build a request, read
 * back the transaction number stored for a slip, write the checker's file, and chain save, verify
 * and accept. Most assertions check how much of the holding remains free for a new pledge at each
 * stage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.ClientWiseDetails;
using BusinessLogicLayer.MISReports;
using BusinessLogicLayer.Transactions;
using BusinessLogicLayer.Transactions.Demat;
using CYLEDOR.MainReports.ClientWiseDetails;
using Model;
using Model.MainReports;
using Model.MISReports;
using Model.Masters;
using Model.Settings;
using Model.Transactions;
using Model.Transactions.Demat;
using Model.User;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class PledgeRequestTests
    {
        private const string Client = "IN30000110000021";
        private const string Isin = "INE000P01011";
        /// <summary>
        /// The release date, the lock-in date and the verification lists are all derived from this
        /// date.
        /// </summary>
        private static readonly DateTime PledgeDate = new DateTime(2026, 6, 3);

        public PledgeRequestTests()
        {
            // CASCADE truncation clears the instructions and holdings left by earlier tests, so
            // free-holding figures start at 100 every time.
            TestDb.Exec(@"TRUNCATE ClientMaster, Holding, ClosingRateMaster, PledgeInstruction, SlipBookIssue, StopSlip CASCADE");
            // Master tables are not truncated, so their rows are upserted or skipped on conflict.
            // Slip 509 is stopped with reason code 1, and that reason's description ends up in the
            // stopped-slip message.
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p1, 'Pledge Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME;
                INSERT INTO BPMaster (CBPID, CBPNAME, CBPROLE) VALUES ('IN300900', 'Lender DP', 'DP') ON CONFLICT DO NOTHING;
                INSERT INTO LockInMaster (NLOCKINCODE, CLOCKINDESCRIPTION) VALUES (1, 'IPO lock-in') ON CONFLICT DO NOTHING;
                INSERT INTO ReasonMaster (CREASONTYPE, NFILETYPE, NREASONCODE, CREASONDESCRIPTION) VALUES ('DS', 0, 1, 'Lost') ON CONFLICT DO NOTHING;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS) VALUES (1, @p0, 'Ravi Pledgor', '01');
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p1, 11, '2026-05-31', 100);
                INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON) VALUES
                (1, @p0, 'P', 1, 501, 510, 10, '2026-05-01');
                INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, NREASONCODE) VALUES (1, @p0, 'P', 509, 509, 1)", Client, Isin);
            // This is shared static state that the report test class also sets, so it is reset for
            // each test here.
            CYLEDOR.Global.IsBranch = "N";
        }

        private static modPledgeRequest Pledge(string slip, double quantity, string action = "I")
        {
            return new modPledgeRequest { CACTION = action, NSLIPNO = slip, CCLIENTBOID = Client, CPLEDGEEDPID = "IN300900", CPLEDGEECLIENTID = "IN30090010000001",
                DDATEOFPLEDGE = PledgeDate, DPLEDGERELEASEDATE = PledgeDate.AddYears(1), CAGREEMENTNO = "AGR-1", NLOCKINCODE = 1, DLOCKINDATE = PledgeDate.AddMonths(6), CISINCODE = Isin, NQUANTITY = quantity };
        }

        /// <summary>
        /// Finds the saved instruction by its slip number, stored as NSERIALNO, and returns its
        /// transaction number. Later steps use that number as the pledge order number.
        /// </summary>
        private static long Transaction(string slip)
        {
            return Convert.ToInt64(TestDb.Scalar("SELECT NTRANSACTION FROM PledgeInstruction WHERE NSERIALNO = @p0", long.Parse(slip)));
        }

        /// <summary>
        /// Writes the transactions to check into a file under the checker's output folder.
        /// </summary>
        private static modUsers Checker(string file, params string[] lines)
        {
            // A separate checker user is used, so verification is not refused as entered by the
            // same person.
            modUsers user = TestDb.User("checker");
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "PledgeRequestTests");
            Directory.CreateDirectory(user.COUTPUTFOLDERPATH);
            // Each line is one record. The tests write a transaction number alone to verify, or
            // transaction, reason code and reason text to reject.
            File.WriteAllLines(Path.Combine(user.COUTPUTFOLDERPATH, file), lines);
            return user;
        }

        [Fact]
        public void PledgeRequestSavesAgainstTheFreeHoldingAndLoadsTheSlip()
        {
            var bll = new bllPledgeRequest(TestDb.User());
            // Loading with quantity 0 saves nothing. Index 0 holds the client header and index 2
            // the holdings, here the single row of 100 free shares.
            var header = (ListContainer)bll.getAllDetail(Pledge("501", 0)).Data;
            Assert.Equal("Ravi Pledgor", ((modPledgeRequest)header[0]).CCLIENTNAME);
            Assert.Equal(100.0, Assert.Single((List<modHoldingDetail>)header[2]).HOLDING);

            Assert.Contains("saved", bll.savePledgeRequest(Pledge("501", 60)));
            // Action U reloads the saved slip for editing. Index 1 holds the instruction lines,
            // with the quantity as text.
            var saved = (ListContainer)bll.getAllDetail(Pledge("501", 0, "U")).Data;
            var request = (modPledgeRequest)saved[0];
            Assert.Equal(Client, request.CCLIENTBOID);
            Assert.Equal("A", request.CSTATUSFLAG);
            Assert.Equal("60", Assert.Single((List<modPledgeRequestInstruction>)saved[1]).NQUANTITY);
            // The list for type 908, the pledge order, holds only the slip just saved.
            Assert.Equal("501", Assert.Single((List<modPledgeRequest>)bll.getAllPledgeRequest(908).Data).NSLIPNO);

            // 40 are left free: a second pledge of 50 is refused, one of 40 is taken.
            var refused = Assert.Throws<FaultException>(() => bll.savePledgeRequest(Pledge("502", 50)));
            // The refusal reports the remaining free figure: 100 - 60 = 40.
            Assert.Contains("more than the free holding 40", refused.Message);
            bll.savePledgeRequest(Pledge("502", 40));
        }

        [Fact]
        public void ADematCreditOfANewIsinLeavesTheOtherHoldingsFreeForPledge()
        {
            // The demat request is deleted first so that reruns can reuse the same form number.
            TestDb.Exec(@"DELETE FROM DematRequest WHERE CDRFNUMBER = '4510022';
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000T01011', 'Teal Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME");
            // The maker credits 10 shares of a second ISIN through a demat entry, and the checker
            // then verifies it with a transaction,V line.
            new bllDematEntry(TestDb.User("maker")).SetDematEntry(new modDematEntry { cDemtReqFormNo = "4510022", CCLIENTBOID = Client, cIsinCode = "INE000T01011",
                SecurityType = "Equity", dDmtDate = PledgeDate, cLockInStatus = "N", lstCertificate = new List<modDematCertificateDetails> {
                    new modDematCertificateDetails { nQunatity = 10, nCertificateNo = "C1", cFolioNo = "F1", nFromDistNo = 1, nToDistNo = 10 } } });
            object demat = TestDb.Scalar("SELECT NTRANSACTION FROM DematRequest WHERE CDRFNUMBER = '4510022'");
            new bllDematVerifyUnverifyReject(Checker("demat.txt", demat + ",V")).SetDematApproval(default(DateTime), "demat.txt", FormType.LoanOfferInitiate);

            var bll = new bllPledgeRequest(TestDb.User());
            var held = TestDb.Unpack<List<modHoldingDetail>>(bll.getPledgeHoldingDetail(Pledge("501", 0)));
            // Each ISIN keeps its own quantity. The new credit must not change the 100 of the
            // pledged ISIN, so a pledge of 60 still passes.
            Assert.Equal(new[] { "Pledge Ltd 100", "Teal Ltd 10" }, held.ConvertAll(h => h.SRCIPNAME + " " + h.HOLDING));
            Assert.Contains("saved", bll.savePledgeRequest(Pledge("501", 60)));
        }

        [Fact]
        public void EditingAPledgeKeepsItsOrderNumber()
        {
            var bll = new bllPledgeRequest(TestDb.User());
            bll.savePledgeRequest(Pledge("501", 10));
            bll.savePledgeRequest(Pledge("502", 10));
            long order = Transaction("501");
            // The edit leaves out the order's own 10 when computing free holding. 100 less the 10
            // on slip 502 leaves 90, not 80, and 900 is refused with that figure.
            Assert.Equal("Quantity 900 of INE000P01011 is more than the free holding 90 of IN30000110000021.", TestDb.Refused(() => bll.savePledgeRequest(Pledge("501", 900, "U"))));
            Assert.Contains("saved", bll.savePledgeRequest(Pledge("501", 20, "U")));
            // After the edit, the instruction reference still equals the transaction number read
            // before it, and the quantity is the new 20.
            Assert.Equal(order + " 20", TestDb.Scalar("SELECT CINSTRUCTIONREFERENCENO || ' ' || NQUANTITY FROM PledgeInstruction WHERE NSERIALNO = 501"));
        }

        [Fact]
        public void PledgeRequestRefusesUsedStoppedAndUnknownSlips()
        {
            var bll = new bllPledgeRequest(TestDb.User());
            bll.savePledgeRequest(Pledge("501", 10));
            // A slip that is already used is refused both when it is loaded and when it is saved.
            Assert.Contains("Already Exist", Assert.Throws<FaultException>(() => bll.getAllDetail(Pledge("501", 0))).Message);
            Assert.Contains("Already Exist", Assert.Throws<FaultException>(() => bll.savePledgeRequest(Pledge("501", 10))).Message);
            // Slip 509 lies inside the stopped range, and the reason description is appended
            // directly to the message text.
            Assert.Contains("Stopped Due toLost", Assert.Throws<FaultException>(() => bll.getAllDetail(Pledge("509", 0))).Message);
            // Slip 999 lies outside the issued book 501 to 510.
            Assert.Contains("not found in Master", Assert.Throws<FaultException>(() => bll.savePledgeRequest(Pledge("999", 10))).Message);
            // A null filter returns every client, and the client saved here is first.
            Assert.Contains("Ravi Pledgor", bll.getAllBoid(null)[0].CCLIENTNAME);
            Assert.Contains(bll.getPledgeeDPName(null), bp => bp.CBPID == "IN300900" && bp.CBPNAME == "Lender DP");
        }

        [Fact]
        public void PledgeListVerifiesByAnotherUserOnly()
        {
            new bllPledgeRequest(TestDb.User()).savePledgeRequest(Pledge("501", 60));
            long tran = Transaction("501");
            var list = new bllPledgeList(TestDb.User("checker"));
            // Lists unverified new pledges of type 908 for the pledge date and the pledgor DP id.
            // The checker should see exactly the one order.
            var pending = Assert.Single(TestDb.Unpack<List<modPledgeRequest>>(list.getPledgeList("908", PledgeDate, Model.Settings.Pledge.Newpledge, "IN300001")));
            Assert.Equal("Ravi Pledgor", pending.CCLIENTNAME);
            Assert.Equal(60.0, pending.NQUANTITY);
            Assert.Equal(new object[] { "IPO lock-in", PledgeDate.AddMonths(6) }, new object[] { pending.CLOCKINDESCRIPTION, pending.DLOCKINDATE });
            // A null filter yields one entry per pledge date, and here there is only one.
            Assert.Equal(PledgeDate, Assert.Single(TestDb.Unpack<List<modPledgeDates>>(list.getPledgeDate(null))).pledgeDate);

            // This uses the same kind of checker file, but with the login name changed. The test
            // expects this login to count as the one that entered the pledge, so verification is
            // refused.
            var maker = Checker("own.txt", tran.ToString());
            maker.LoginName = "tester";
            Assert.Contains("entered by you", Assert.Throws<FaultException>(() => new bllPledgeList(maker).GetVerifyPledgeResult("own.txt", "V", Model.Settings.Pledge.Newpledge)).Message);

            // A checker with a different login verifies the order, and CSTATUS becomes V.
            Assert.Contains("1 pledge(s) verified", new bllPledgeList(Checker("verify.txt", tran.ToString())).GetVerifyPledgeResult("verify.txt", "V", Model.Settings.Pledge.Newpledge));
            Assert.Equal("V", TestDb.Scalar("SELECT CSTATUS FROM PledgeInstruction WHERE NTRANSACTION = @p0", tran));
            // Once verified, the order leaves the pending list, and an empty pending list raises a
            // FaultException.
            Assert.Throws<FaultException>(() => list.getPledgeList("908", PledgeDate, Model.Settings.Pledge.Newpledge, "IN300001"));
        }

        [Fact]
        public void PledgeRejectReleasesTheHolding()
        {
            var bll = new bllPledgeRequest(TestDb.User());
            // This pledges the whole free holding of 100, so nothing is left for another pledge
            // until the order is rejected.
            bll.savePledgeRequest(Pledge("501", 100));
            long tran = Transaction("501");
            // The reject list for today shows the order still unverified, with CVERIFY set to N.
            var row = Assert.Single(TestDb.Unpack<List<modPledgeRequest>>(new bllPledgeList(TestDb.User("checker")).getPledgeRejectList(DateTime.Today)));
            Assert.Equal("N", row.CVERIFY);

            // The file line holds the transaction, reason code 1 and the reason text stored as
            // CREJECTIONREASON.
            var list = new bllPledgeList(Checker("reject.txt", tran + ",1,Wrong agreement"));
            Assert.Contains("rejected", list.SavePledgeReject("R", "reject.txt"));
            Assert.Equal("Wrong agreement", TestDb.Scalar("SELECT CREJECTIONREASON FROM PledgeInstruction WHERE NTRANSACTION = @p0", tran));
            // Replaying the same file fails, because the order is no longer pending.
            Assert.Contains("no longer pending", Assert.Throws<FaultException>(() => list.SavePledgeReject("R", "reject.txt")).Message);
            // The rejection freed all 100 shares, so a new pledge of 100 on slip 502 is taken.
            Assert.Contains("saved", bll.savePledgeRequest(Pledge("502", 100)));
        }

        /// <summary>
        /// Saves the pledge, verified by the checker and accepted for the pledgee; its order number.
        /// </summary>
        private static string Accepted(string slip, double quantity)
        {
            new bllPledgeRequest(TestDb.User()).savePledgeRequest(Pledge(slip, quantity));
            string order = Transaction(slip).ToString();
            // The checker must verify the order first, because confirmation cannot load an
            // unverified order.
            new bllPledgeList(Checker("verify.txt", order)).GetVerifyPledgeResult("verify.txt", "V", Model.Settings.Pledge.Newpledge);
            var confirm = new bllPledgeConfirmation(TestDb.User());
            // The Add action loads the verified order for a first decision, and A records the
            // pledgee's acceptance.
            var loaded = TestDb.Unpack<modPledgeConfirmation>(confirm.getUnPledgeConfirmation(new modPledgeConfirmation { CINSTNO_PLEDGEORDERNO = order, CACTION = "Add" }));
            loaded.CACCEPTED_REJECTED = "A";
            confirm.SaveUnPledgeConfirmation(loaded);
            return order;
        }

        [Fact]
        public void ClosedAndInvokedPledgesLeaveTheHoldingWhatTheClientOwns()
        {
            // Raising both free and ledger balances to 500 leaves room for a pledge of 150 and
            // later checks of the balances.
            TestDb.Exec("UPDATE Holding SET NFREEBALANCE = 500, NLEDBALANCE = 500");
            string order = Accepted("501", 150), msg;
            // This saves a closure of 50 shares against the accepted order on slip 800, and the
            // next line has it accepted.
            new bllUnPledgeClosure(TestDb.User()).saveUnPledgeClosure(UnpledgeInvocationTests.Slip(800, 50, order), out msg);
            new bllUnPledgeConfirmation(TestDb.User()).SavePledgeConfirmationDetail(new modPledgeConfirmation { NSLIPNO = 800, CACCEPTED_REJECTED = "A" });
            // The closure returns shares to the client without moving any, so both balances stay
            // at 500.
            Assert.Equal("500.000 500.000", TestDb.Scalar("SELECT NFREEBALANCE || ' ' || NLEDBALANCE FROM Holding"));
            var bll = new bllPledgeRequest(TestDb.User());
            // Free for pledge is 500 less the 100 still pledged (150 - 50), which is 400, so 401
            // is refused.
            Assert.Contains("more than the free holding 400", TestDb.Refused(() => bll.savePledgeRequest(Pledge("502", 401))));

            // Invoking 30 shares on slip 801 and confirming the single pending invocation
            // transfers them to the pledgee.
            new bllPledgeInvocation(TestDb.User()).savePledgeInvocation(UnpledgeInvocationTests.Slip(801, 30, order), out msg);
            var invocation = new bllInvocationConfirmation(TestDb.User());
            invocation.SaveInvokConfirm(Assert.Single(TestDb.Unpack<List<modInvocationConfirmation>>(invocation.getInvokConfirm(Client))));
            // The invoked shares leave the account, so both balances drop to 500 - 30 = 470.
            Assert.Equal("470.000 470.000", TestDb.Scalar("SELECT NFREEBALANCE || ' ' || NLEDBALANCE FROM Holding"));
            // The amount still pledged is 150 - 50 - 30 = 70, so free for pledge stays at 470 - 70
            // = 400.
            Assert.Contains("more than the free holding 400", TestDb.Refused(() => bll.savePledgeRequest(Pledge("502", 401))));
        }

        [Fact]
        public void APledgeDecisionStandsWhileTheOrderHasAnInvocation()
        {
            // The accepted order of 100 gets an invocation of 20 that stays unconfirmed.
            string order = Accepted("501", 100), msg;
            new bllPledgeInvocation(TestDb.User()).savePledgeInvocation(UnpledgeInvocationTests.Slip(801, 20, order), out msg);
            var confirm = new bllPledgeConfirmation(TestDb.User());
            // The Edit action reloads an order that was already decided, so the acceptance can be
            // changed to a rejection.
            var loaded = TestDb.Unpack<modPledgeConfirmation>(confirm.getUnPledgeConfirmation(new modPledgeConfirmation { CINSTNO_PLEDGEORDERNO = order, CACTION = "Edit" }));
            loaded.CACCEPTED_REJECTED = "R";
            loaded.CREJECTEDNOTES = "Limit exceeded";
            // While the invocation is pending, the order counts as invoked and the pledgee cannot
            // reject it.
            Assert.Contains("already closed or invoked", TestDb.Refused(() => confirm.SaveUnPledgeConfirmation(loaded)));
            // Once the pledgee rejects the invocation, the decision may change.
            var invocation = new bllInvocationConfirmation(TestDb.User());
            var pending = Assert.Single(TestDb.Unpack<List<modInvocationConfirmation>>(invocation.getInvokConfirm(Client)));
            pending.CSTATUSFLAG = "R";
            // The pledgee rejects the invocation, and after that the order has nothing closed or
            // invoked against it.
            invocation.SaveInvokConfirm(pending);
            Assert.Contains("rejected", confirm.SaveUnPledgeConfirmation(loaded));
        }

        [Fact]
        public void ACheckerRejectedPledgeIsNeitherClosedNorReported()
        {
            new bllPledgeRequest(TestDb.User()).savePledgeRequest(Pledge("501", 100));
            string order = Transaction("501").ToString(), msg;
            // The checker rejects the order before the pledgee sees it.
            new bllPledgeList(Checker("reject.txt", order + ",1,Wrong agreement")).SavePledgeReject("R", "reject.txt");
            // A closure of a checker-rejected order does not find the order.
            Assert.Contains("not found", TestDb.Refused(() => new bllUnPledgeClosure(TestDb.User()).saveUnPledgeClosure(UnpledgeInvocationTests.Slip(800, 10, order), out msg)));

            DateTime to = DateTime.Today.AddDays(1);
            // Every report leaves out the rejected order. The information report unpacks to null,
            // and the other two refuse with their own not-found messages.
            Assert.Null(TestDb.Unpack<List<modPledgeInformation>>(new bllPledgeInfo(TestDb.User()).getPledgeInfo(new modPledgeInfoCriteria { FromDate = PledgeDate, ToDate = to })));
            Assert.Equal("Pledge Report Details Not Found", TestDb.Refused(() => new bllPledgeReport(TestDb.User()).getPledgeData(new modpledgeReport { FromDate = PledgeDate, ToDate = to })));
            Assert.Equal("No Records Found.", TestDb.Refused(() => new bllPledgeTransactionStatement(TestDb.User()).getPledgeDetails(new modPledgeTransactionParam { FromDate = PledgeDate, ToDate = to })));
        }

        [Fact]
        public void PledgeConfirmationAcceptsOrRejectsVerifiedOrders()
        {
            var bll = new bllPledgeRequest(TestDb.User());
            bll.savePledgeRequest(Pledge("501", 30));
            long tran = Transaction("501");
            var confirm = new bllPledgeConfirmation(TestDb.User());
            var order = new modPledgeConfirmation { CINSTNO_PLEDGEORDERNO = tran.ToString(), CACTION = "Add" };
            // Before the checker verifies the order, confirmation cannot load it.
            Assert.Contains("No Record Found", Assert.Throws<FaultException>(() => confirm.getUnPledgeConfirmation(order)).Message);

            new bllPledgeList(Checker("verify.txt", tran.ToString())).GetVerifyPledgeResult("verify.txt", "V", Model.Settings.Pledge.Newpledge);
            var loaded = TestDb.Unpack<modPledgeConfirmation>(confirm.getUnPledgeConfirmation(order));
            Assert.Equal("Ravi Pledgor", loaded.CCLIENTNAME);
            Assert.Equal(30.0, loaded.NQUANTITY);
            Assert.Equal("IPO lock-in", loaded.CLOCKINREASON);
            // The transaction and sub-transaction are joined with a tilde, and the single
            // instruction is sub-transaction 1.
            Assert.Equal(tran + "~1", loaded.CTRAN_SUBTRAN);

            loaded.CACCEPTED_REJECTED = "R";
            // A rejection without notes is refused.
            Assert.Contains("notes", Assert.Throws<FaultException>(() => confirm.SaveUnPledgeConfirmation(loaded)).Message);
            loaded.CREJECTEDNOTES = "Limit exceeded";
            Assert.Contains("rejected", confirm.SaveUnPledgeConfirmation(loaded));
            // Saving a decision a second time is refused, because the order now carries one.
            Assert.Contains("already confirmed", Assert.Throws<FaultException>(() => confirm.SaveUnPledgeConfirmation(loaded)).Message);
            // The rejected order no longer holds the pledgor's 100 shares.
            Assert.Contains("saved", bll.savePledgeRequest(Pledge("502", 100)));
        }
    }
}
