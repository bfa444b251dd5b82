/*
 * Tests unpledge closure, pledge invocation and their confirmations against one pledge order.
 * Before each test, the pledge, holding and user-settings tables are emptied. The ISIN and client
 * are added only if missing, since those tables are not truncated here. Verified and accepted
 * pledge order 5001 of 100 shares is then inserted, along with a holding of 50 free and 150 ledger
 * shares. Slip builds the one-line request that both the closure and invocation classes save, so
 * the tests can check that closures, invocations, rejections and confirmations all count against
 * the same 100 pledged shares.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.Transactions;
using Model;
using Model.Transactions;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class UnpledgeInvocationTests
    {
        private const string Pledgor = "1200000000000001", Isin = "INE000P01011";

        public UnpledgeInvocationTests()
        {
            TestDb.Exec("TRUNCATE PledgeInstruction, Holding, UserSettings CASCADE");
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p0, 'Pledge Ltd') ON CONFLICT DO NOTHING", Isin);
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, @p0, 'Asha Rao') ON CONFLICT DO NOTHING", Pledgor);
            // Pledge order 5001: 100 shares of the pledgor, verified and accepted by the pledgee.
            TestDb.Exec(@"INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NSUBTRANSACTION, NSERIALNO, NFILETYPE, CINSTRUCTIONREFERENCENO, CPLEDGORBOID,
                    CPLEDGEECLIENTID, CPLEDGEEDPID, CPLEDGORDPID, CISINCODE, NQUANTITY, DDATEOFPLEDGE, CAGREEMENTNO, CSTATUS, CACCEPTED_REJECTED)
                VALUES (1, 10, 1, 700, 908, '5001', @p0, '2200000000000002', 'IN300002', 'IN300001', @p1, 100, '2026-04-01', 'AG1', 'V', 'A')", Pledgor, Isin);
            // No account type is given here. The Holding helper reads type 11 and the tests expect
            // this row's balances there.
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE, NLEDBALANCE) VALUES (1, @p0, @p1, '2026-04-01', 50, 150)", Pledgor, Isin);
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// The slip number later comes back as the save message. Every line is for order 5001
        /// unless another order is passed.
        /// </summary>
        internal static modUnPledgeClosure Slip(long slipNo, double qty, string order = "5001")
        {
            return new modUnPledgeClosure
            {
                SlipNumber = slipNo, CCLIENTBOID = Pledgor, ClosureType = "Normal", ClosureDate = new DateTime(2026, 5, 2), ExecutionDate = new DateTime(2026, 5, 1),
                GridData = new List<modUnPledgeClosureGrid> { new modUnPledgeClosureGrid { CPLEDGEORDERNO = order, CISINCODE = Isin, CLOSUREQTY = qty } }
            };
        }

        /// <summary>
        /// The column name is pasted into the SQL, so it is only called with fixed column names.
        /// </summary>
        private static double Holding(string column, short type = 11)
        {
            return Convert.ToDouble(TestDb.Scalar("SELECT " + column + " FROM Holding WHERE CCLIENTBOID = @p0 AND NBENACCOUNTTYPE = @p1", Pledgor, type));
        }

        [Fact]
        public void ClosureIsSavedAndReadBackBySlipAndOrder()
        {
            TestDb.Exec("INSERT INTO UserSettings (NFIRMNUMBER, CUSERID, CSHOWINSTDET) VALUES (1, 'tester', 'y')");
            var closure = new bllUnPledgeClosure(TestDb.User());
            string msg;
            // Saving returns the slip number in msg and the lines that were made.
            var made = TestDb.Unpack<List<modAfterSaveInst>>(closure.saveUnPledgeClosure(Slip(800, 40), out msg));
            Assert.Equal("800", msg);
            Assert.Equal(40, Assert.Single(made).Nquantity);

            var order = Assert.Single(TestDb.Unpack<List<modUnPledgeClosureGrid>>(closure.getPledgeOrderInfo(new modUnPledgeClosure(), "5001")));
            // After closing 40, the order shows 100 pledged, 40 closed and 0 invoked.
            Assert.Equal(new[] { 100.0, 40, 0 }, new[] { order.NQUANTITY, order.CLOSEDQTY, order.NINVQTY });
            Assert.Equal("Pledge Ltd", order.CISINNAME);

            var slip = TestDb.Unpack<ListContainer>(closure.getPledgeDetailAccSlip(new modUnPledgeClosure { SlipNumber = 800 }));
            var header = Assert.Single((List<modUnPledgeClosure>)slip[0]);
            Assert.Equal(new DateTime(2026, 5, 2), header.ClosureDate);
            Assert.Equal("Normal", header.ClosureType);
            var line = Assert.Single((List<modUnPledgeClosureGrid>)slip[1]);
            Assert.Equal(new[] { 40.0, 40 }, new[] { line.CLOSUREQTY, line.CLOSEDQTY });
            Assert.Equal(Pledgor, line.CPLEDGORBOID);
            // Once the slip has an import batch number, its line shows the pledgor's DP id.
            TestDb.Exec("UPDATE PledgeInstruction SET NIMPBATCHNO = 1 WHERE NSERIALNO = 800");
            slip = TestDb.Unpack<ListContainer>(closure.getPledgeDetailAccSlip(new modUnPledgeClosure { SlipNumber = 800 }));
            Assert.Equal("IN300001", Assert.Single((List<modUnPledgeClosureGrid>)slip[1]).CPLEDGORDPID);

            // Slip number 800 is already used and is refused, while 801 is accepted.
            Assert.Throws<FaultException>(() => closure.getSlipNumber(800));
            closure.getSlipNumber(801);
        }

        [Fact]
        public void ClosureAndInvocationCannotExceedWhatIsLeftPledged()
        {
            string msg;
            // Invoking 70 of 100 leaves 30, so a closure of 31 is refused with a message naming
            // 30.
            new bllPledgeInvocation(TestDb.User()).savePledgeInvocation(Slip(801, 70), out msg);
            var ex = Assert.Throws<FaultException>(() => new bllUnPledgeClosure(TestDb.User()).saveUnPledgeClosure(Slip(802, 31), out msg));
            Assert.Contains("exceeds the balance 30", ex.Message);
            // Slip 801 is already taken, so this invocation is refused even though 1 fits in the
            // 30 left. The count then shows that only the first invocation was saved.
            Assert.Throws<FaultException>(() => new bllPledgeInvocation(TestDb.User()).savePledgeInvocation(Slip(801, 1), out msg));
            Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM PledgeInstruction WHERE NFILETYPE IN (910, 916)"));
            Assert.Throws<FaultException>(() => new bllUnPledgeClosure(TestDb.User()).getPledgeOrderInfo(new modUnPledgeClosure(), "9999"));
        }

        [Fact]
        public void ClosureIsConfirmedOnce()
        {
            string msg;
            new bllUnPledgeClosure(TestDb.User()).saveUnPledgeClosure(Slip(800, 40), out msg);
            var confirm = new bllUnPledgeConfirmation(TestDb.User());
            var detail = TestDb.Unpack<modPledgeConfirmation>(confirm.getPledgeConfirmationDetail(new modPledgeConfirmation { NSLIPNO = 800, CACTION = "Edit" }));
            Assert.Equal(5001, detail.NORDERREFNO);
            Assert.Equal("Asha Rao", detail.CCLIENTNAME);
            Assert.Equal(40, detail.NQUANTITY);

            // Accepting confirms the closure once; a second decision on the same slip faults.
            Assert.Equal("Unpledge closure confirmed.", confirm.SavePledgeConfirmationDetail(new modPledgeConfirmation { NSLIPNO = 800, CACCEPTED_REJECTED = "A" }));
            Assert.Throws<FaultException>(() => confirm.SavePledgeConfirmationDetail(new modPledgeConfirmation { NSLIPNO = 800, CACCEPTED_REJECTED = "R" }));
            // An unknown slip faults instead of returning an empty detail.
            Assert.Throws<FaultException>(() => confirm.getPledgeConfirmationDetail(new modPledgeConfirmation { NSLIPNO = 999 }));
        }

        [Fact]
        public void RejectedClosureFreesTheQuantityAgain()
        {
            string msg;
            // Closing all 100 and then rejecting leaves the free balance at 50 and sets the
            // order's closed quantity back to 0, so the shares can be closed or invoked again.
            new bllUnPledgeClosure(TestDb.User()).saveUnPledgeClosure(Slip(800, 100), out msg);
            Assert.Equal("Unpledge closure rejected.", new bllUnPledgeConfirmation(TestDb.User()).SavePledgeConfirmationDetail(new modPledgeConfirmation { NSLIPNO = 800, CACCEPTED_REJECTED = "R", CREJECTEDNOTES = "No" }));
            Assert.Equal(50, Holding("NFREEBALANCE"));
            var order = Assert.Single(TestDb.Unpack<List<modUnPledgeClosureGrid>>(new bllInvocationRequest(TestDb.User()).getInvocationPledgeOrderInfo(5001)));
            Assert.Equal(0, order.CLOSEDQTY);
            Assert.Equal("IN300001", order.CPLEDGORDPID);
        }

        [Fact]
        public void InvocationIsListedForTheOrderAndConfirmedOutOfTheHolding()
        {
            string msg;
            var invocation = new bllPledgeInvocation(TestDb.User());
            invocation.savePledgeInvocation(Slip(801, 25), out msg);
            Assert.Equal("801", msg);
            Assert.Equal(25, Assert.Single(TestDb.Unpack<List<modUnPledgeClosureGrid>>(invocation.getInvocationOrderInfo(new modUnPledgeClosure(), "5001"))).NINVQTY);

            // A second holding row of type 15 is added so the test can show that confirmation
            // leaves it alone.
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NLEDBALANCE) VALUES (1, @p0, @p1, 15, '2026-04-01', 30)", Pledgor, Isin);
            var confirm = new bllInvocationConfirmation(TestDb.User());
            var pending = Assert.Single(TestDb.Unpack<List<modInvocationConfirmation>>(confirm.getInvokConfirm(Pledgor)));
            Assert.Equal(new[] { 25, 916, 801 }, new[] { pending.NQUANTITY, pending.NFILETYPE, pending.NSERIALNO });
            // Confirming takes the 25 invoked shares out of the type-11 ledger balance: 150 - 25 =
            // 125.
            Assert.Equal("Invocation confirmed.", confirm.SaveInvokConfirm(pending));
            Assert.Equal(125, Holding("NLEDBALANCE"));
            Assert.Equal(30, Holding("NLEDBALANCE", 15)); // the lock-in balance is not invoked
            Assert.Empty(TestDb.Unpack<List<modInvocationConfirmation>>(confirm.getInvokConfirm(Pledgor)));
            // A second confirmation returns this message instead of faulting, and the pending list
            // is then empty.
            Assert.Equal("Invocation not found or already confirmed.", confirm.SaveInvokConfirm(pending));
        }
    }
}
