/*
 * Checks three pledge reports against one fixed set of stored pledge instructions. The constructor
 * rebuilds the data before each test: one order of 100 shares, a closure of 30 and an invocation
 * of 20, all accepted by the pledgee, plus closing rates on the first and last dates. Each test
 * then calls one report's business class, unpacks the result through TestDb and compares
 * quantities, values and statuses. Some tests add rejected or unconfirmed instructions of their
 * own, to show that the reports leave them out.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.ClientWiseDetails;
using BusinessLogicLayer.MISReports;
using CYLEDOR.MainReports.ClientWiseDetails;
using Model;
using Model.MainReports;
using Model.MISReports;
using Model.Masters;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// Pledge reports built from the stored pledge instructions: order 908, closure 910, invocation 916.
    /// </summary>
    public class PledgeReportTests
    {
        /// <summary>
        /// BoA is the pledgor who owns the shares and BoB is the pledgee client. Every instruction
        /// uses the single ISIN.
        /// </summary>
        private const string BoA = "IN30999900000011", BoB = "IN30999900000012", Isin = "INE000P01011";
        /// <summary>
        /// Closing rates exist only for D1 and D3, so a range ending on D1 values the holding at 10
        /// and a range ending on D3 values it at 12.5.
        /// </summary>
        private static readonly DateTime D1 = new DateTime(2025, 5, 1), D2 = new DateTime(2025, 5, 10), D3 = new DateTime(2025, 5, 20);

        public PledgeReportTests()
        {
            // CASCADE truncation removes rows left by earlier tests, so each test starts from the
            // same data. BPMaster is not truncated, so its insert uses ON CONFLICT DO NOTHING to
            // survive reruns.
            TestDb.Exec("TRUNCATE PledgeInstruction, ClosingRateMaster, Ledger, OpeningBalance, ISINMaster, ClientMaster CASCADE");
            TestDb.Exec("INSERT INTO BPMaster (CBPID, CBPNAME) VALUES ('IN300001', 'Pledgor DP'), ('IN300002', 'Pledgee DP') ON CONFLICT DO NOTHING");
            // This is shared static state that the other test class also sets, so it is reset
            // before any business class runs.
            CYLEDOR.Global.IsBranch = "N";
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p0, 'Pledge Ltd')", Isin);
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p0, @p1, 10), (@p0, @p2, 12.5)", Isin, D1, D3);
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE) VALUES (1, @p0, 'Asha Rao', 'HO'), (1, @p1, 'Lender Bank', 'HO')", BoA, BoB);
            // All three instructions share order reference PO1, so the reports fold them into one
            // pledge: 100 pledged, 30 closed, 20 invoked and 50 still pledged.
            Pledge(1, 908, "PO1", D1, 100);
            Pledge(2, 910, "PO1", D2, 30);
            Pledge(3, 916, "PO1", D3, 20);
        }

        /// <summary>
        /// The date fills both the execution date and the pledge date. The ar value is the
        /// pledgee's accept/reject flag; passing null stores DBNull, which marks the row as not yet
        /// confirmed.
        /// </summary>
        private static void Pledge(long tran, short type, string order, DateTime date, decimal qty, string ar = "A")
        {
            TestDb.Exec(@"INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NFILETYPE, CINSTRUCTIONREFERENCENO, CPLEDGORBOID, CPLEDGORDPID, CPLEDGEEDPID,
                CPLEDGEECLIENTID, CISINCODE, NQUANTITY, DEXECUTIONDATE, DDATEOFPLEDGE, DPLEDGERELEASEDATE, CAGREEMENTNO, CACCEPTED_REJECTED)
                VALUES (1, @p0, @p1, @p2, @p3, 'IN300001', 'IN300002', @p4, @p5, @p6, @p7, @p7, @p8, 'AG1', @p9)",
                tran, type, order, BoA, BoB, Isin, qty, date, new DateTime(2026, 5, 1), (object)ar ?? DBNull.Value);
        }

        [Fact]
        public void PledgeInformationValuesTheQuantityStillPledged()
        {
            // If this unconfirmed closure of 10 were counted, the value would drop to (100 - 30 -
            // 20 - 10) at 12.5, which is 500.
            Pledge(5, 910, "PO1", D2, 10, null); // not yet confirmed by the pledgee
            var list = TestDb.Unpack<List<modPledgeInformation>>(new bllPledgeInfo(TestDb.User()).getPledgeInfo(
                new modPledgeInfoCriteria { FromDate = D1, ToDate = D3 }));
            var row = Assert.Single(list);
            Assert.Equal(BoA, row.CPLEDGEORBOID);
            Assert.Equal("Asha Rao", row.CCLIENTNAME);
            Assert.Equal(625, row.NTOTALVALUE); // (100 - 30 - 20) at 12.5
            // Before the closure and invocation: 100 at 10.
            list = TestDb.Unpack<List<modPledgeInformation>>(new bllPledgeInfo(TestDb.User()).getPledgeInfo(
                new modPledgeInfoCriteria { FromDate = D1, ToDate = D1, FromClientCode = BoA, ToClientCode = BoA }));
            Assert.Equal(1000, list[0].NTOTALVALUE);
            // A range that holds only the pledgee's account unpacks to null rather than an empty
            // list, because only pledgor accounts appear in this report.
            Assert.Null(TestDb.Unpack<List<modPledgeInformation>>(new bllPledgeInfo(TestDb.User()).getPledgeInfo(
                new modPledgeInfoCriteria { FromDate = D1, ToDate = D3, FromClientCode = BoB, ToClientCode = BoB })));
        }

        [Fact]
        public void PledgeTransactionStatementRunsTheBalance()
        {
            var user = TestDb.User();
            user.FinancialYear = "2025-2026";
            TestDb.Exec("INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office') ON CONFLICT DO NOTHING");
            // Stores an opening balance of 250 for the pledgor's account in branch HO. The
            // statement is expected to carry it as BAL.
            new BusinessLogicLayer.Masters.bllOpeningBalance(user).saveOpeningbal(new modBranchwiseOpeningBalance { CBRANCHCODE = "HO" },
                new List<modBranchwiseOpeningBalance> { new modBranchwiseOpeningBalance { CACCOUNTCODE = BoA, NOPENING = 250 } });
            // The range starts at D2, so the order placed on D1 falls before it. The test expects
            // that order as the first row with ORD 0, and the closure and invocation inside the
            // period as ORD 1 rows.
            var container = TestDb.Unpack<ListContainer>(new bllPledgeTransactionStatement(user).getPledgeDetails(
                new modPledgeTransactionParam { FromDate = D2, ToDate = D3 }));
            var rows = (List<modPledgeTransactionStatement>)container[0];
            Assert.Equal(3, rows.Count);
            Assert.Equal(new[] { 0d, 1, 1 }, rows.ConvertAll(r => r.ORD));
            // The quantity runs as a balance: 100, then 100 - 30 = 70 after the closure, then 70 -
            // 20 = 50 after the invocation.
            Assert.Equal(new[] { 100d, 70, 50 }, rows.ConvertAll(r => r.NQUANTITY));
            Assert.Equal("Pledge Invocation", rows[2].CTRANTYPEDESCRIPTION);
            Assert.Equal("Asha Rao", rows[0].CCLIENTNAME);
            Assert.Equal(250, rows[0].BAL);
            // An empty result is not returned as an empty list; filtering on the pledgee account
            // finds no rows and raises a FaultException.
            Assert.Throws<FaultException>(() => new bllPledgeTransactionStatement(TestDb.User()).getPledgeDetails(
                new modPledgeTransactionParam { FromDate = D1, ToDate = D3, FromClientCode = BoB, ToClientCode = BoB }));
        }

        [Fact]
        public void PledgeReportCountsClosedInvokedAndCurrent()
        {
            // The rejected order PO2 and the two unconfirmed PO1 instructions must not add a
            // second row or change the accepted quantities.
            Pledge(4, 908, "PO2", D2, 40, "R");
            Pledge(5, 910, "PO1", D2, 10, null); // closure and invocation not yet confirmed by the pledgee
            Pledge(6, 916, "PO1", D3, 5, null);
            var container = TestDb.Unpack<ListContainer>(new bllPledgeReport(TestDb.User()).getPledgeData(new modpledgeReport { FromDate = D1, ToDate = D3 }));
            var row = Assert.Single((List<PledgeReport>)container[0]);
            // The current quantity is 100 - 30 - 20 = 50. Counting the unconfirmed 10 and 5 would
            // give 35.
            Assert.Equal(new[] { 100d, 30, 20, 50 }, new[] { row.Qty, row.CLosedQty, row.INvokedQty, row.CurrQty });
            Assert.Equal("01/05/2025", row.TranDate);
            // Releasing only part of the shares yields Partly Closed. The closure date comes from
            // the accepted closure on D2, not from the unconfirmed one.
            Assert.Equal("Partly Closed", row.Status);
            Assert.Equal(D2, row.Dclosuredate);
            Assert.Equal("Pledgee DP", row.Pledgeedpname);
            Assert.Equal("Lender Bank", row.PledgeeName);
            // A range that lies after every instruction finds nothing and raises a FaultException.
            Assert.Throws<FaultException>(() => new bllPledgeReport(TestDb.User()).getPledgeData(new modpledgeReport { FromDate = D3.AddDays(1), ToDate = D3.AddDays(2) }));
        }
    }
}
