/*
 * Tests the maker-checker flow for instructions. It covers verifying pending lines by type,
 * re-verifying verified lines whose value reaches the company threshold, and the combined screens
 * that verify, reject and re-verify several instruction kinds together. The constructor seeds one
 * client, one ISIN with a closing rate of 50, a free holding of 75, and pending and verified rows
 * in the client, pledge, demat and remat tables. Each test builds a bll object for a login from
 * TestDb.User, then checks the returned message, the listed rows or the table columns afterwards.
 * Refusals surface either as FaultException or, for the combined saves, as a message with a
 * numeric prefix.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessLogicLayer.Transactions;
using Model;
using Model.Settings;
using Model.Transactions;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class VerifyInstructionTests
    {
        /// <summary>
        /// Every seeded row belongs to this single BO id.
        /// </summary>
        private const string Client = "IN30000110000031";
        private const string Isin = "INE000V01011";

        // Lines 1-3: pay-in (S) by maker1, two pending and one already verified by checker1; line 4: a
        // pay-out (T) worth 50 x 100 = 5000 verified by checker1; line 5: a cheap verified pay-out; line
        // 6: a pending off-market transfer. Pledge 11 (911) pending, pledges 12-14 verified and worth
        // 5000; demat 21 a pending lock-in, 22 verified and worth 5000; remat 31 a pending loan offer.
        public VerifyInstructionTests()
        {
            // CompanyMaster and ISINMaster are not in the truncate list, so their inserts use ON
            // CONFLICT to avoid failing on rows already present. The thresholds are 1000 for file
            // types 904 and 908. With the closing rate of 50, 100 units are worth 5000 and 1 unit
            // is worth 50.
            TestDb.Exec(@"TRUNCATE ClientMaster, Holding, ClosingRateMaster, ClientInstruction, PledgeInstruction, DematRequest, RematRequest, CompanyParameter CASCADE;
                INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Sample DP') ON CONFLICT DO NOTHING;
                INSERT INTO CompanyParameter (NFIRMNUMBER, N904REVERIFICATIONAMOUNT) VALUES (1, 1000);
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p1, 'Vega Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS) VALUES (1, @p0, 'Vani Iyer', '01');
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p1, '2026-05-29', 50);
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p1, 11, '2026-05-31', 75);
                INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, NFILETYPE, CCLIENTBOID, CISINCODE, NQUANTITY, DEXECUTIONDATE, CMAKER, CCHECKER, CSTATUS) VALUES
                (1, 1, 501, 'S', 904, @p0, @p1, 10, '2026-06-03', 'maker1', NULL, 'A'),
                (1, 2, 502, 'S', 904, @p0, @p1, 20, '2026-06-03', 'checker1', NULL, 'A'),
                (1, 3, 503, 'S', 904, @p0, @p1, 30, '2026-06-03', 'maker1', 'checker1', 'V'),
                (1, 4, 601, 'T', 904, @p0, @p1, 100, '2026-06-03', 'maker1', 'checker1', 'V'),
                (1, 5, 602, 'T', 904, @p0, @p1, 1, '2026-06-03', 'maker1', 'checker1', 'V'),
                (1, 6, 606, 'L', 904, @p0, @p1, 2, '2026-06-03', 'maker1', NULL, 'A');
                UPDATE CompanyParameter SET N908REVERIFICATIONAMOUNT = 1000;
                INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, NFILETYPE, CPLEDGORBOID, CISINCODE, NQUANTITY, DDATEOFPLEDGE, CMAKER, CCHECKER, CSTATUS, CPLEDGETYPE) VALUES
                (1, 11, 701, 911, @p0, @p1, 10, '2026-06-02', 'maker1', NULL, 'A', NULL),
                (1, 12, 702, 908, @p0, @p1, 100, '2026-06-02', 'maker1', 'checker1', 'V', 'DeclarationProcess'),
                (1, 13, 703, 908, @p0, @p1, 100, '2026-06-02', 'maker1', 'checker1', 'V', 'BenPoolMarking'),
                (1, 14, 704, 908, @p0, @p1, 100, '2026-06-02', 'maker1', 'checker1', 'V', 'ReleasePledge');
                INSERT INTO DematRequest (NTRANSACTION, NFIRMNUMBER, CCLIENTBOID, CISINCODE, CDRFNUMBER, NTOTALQUANTITY, DENTRYDATE, CREQUESTTYPE, CMAKER, CCHECKER, CSTATUSFLAG) VALUES
                (21, 1, @p0, @p1, 'DRF1', 5, '2026-06-01', 'LockIn', 'maker1', NULL, 'A'),
                (22, 1, @p0, @p1, 'DRF2', 100, '2026-06-01', NULL, 'maker1', 'checker1', 'V');
                INSERT INTO RematRequest (NTRANSACTION, NFIRMNUMBER, CCLIENTBOID, CISINCODE, CRRFNUMBER, NTOTALQUANTITY, DENTRYDATE, CMAKER, CSTATUSFLAG) VALUES
                (31, 1, @p0, @p1, 'RRF1', 3, '2026-06-01', 'maker1', 'A')", Client, Isin);
            // This static flag is shared across tests, so it is reset to "N" for each one.
            CYLEDOR.Global.IsBranch = "N";
        }

        private static modVerifyInstruction Selection(InstructionType type, params long[] lines)
        {
            return new modVerifyInstruction { InstructionType = type, Transactions = new List<long>(lines) };
        }

        [Fact]
        public void VerifyListShowsPendingLinesOfTheType()
        {
            // checker1 sees 501 and 502 but not 503, which is already verified. 502 was made by
            // checker1 yet is still listed, because the own-line check is applied only when
            // verifying.
            var list = (ListContainer)new bllVerifyInstruction(TestDb.User("checker1")).GetVerifyInstruction(Selection(InstructionType.PAY_IN), 0).Data;
            var lines = list.GetSourceOfType<List<VInstructionPayIn>>(0);
            Assert.Equal(new[] { "501", "502" }, lines.ConvertAll(l => l.Nserialno));
            Assert.Equal("Vani Iyer", lines[0].Cclientname);
            Assert.Equal("Vega Ltd", lines[0].CisinName);
            // The maker login is shown upper-cased even though it is stored as maker1.
            Assert.Equal("MAKER1", lines[0].Cmaker);
            Assert.Equal("N", lines[0].creverify);
        }

        [Fact]
        public void VerifyListWithoutPendingLinesRaisesMessage()
        {
            // Both seeded pay-out lines are already verified, so the list is refused.
            Assert.Throws<FaultException>(() => new bllVerifyInstruction(TestDb.User()).GetVerifyInstruction(Selection(InstructionType.PAY_OUT), 0));
        }

        [Fact]
        public void VerifySetsCheckerAndStatus()
        {
            // checker2 made neither line, so both pass. Afterwards no pending pay-in lines remain
            // and listing throws.
            string result = new bllVerifyInstruction(TestDb.User("checker2")).GetVInstructionResult(Selection(InstructionType.PAY_IN, 1, 2));
            Assert.Equal("2 instruction(s) verified successfully.", result);
            Assert.Throws<FaultException>(() => new bllVerifyInstruction(TestDb.User("checker2")).GetVerifyInstruction(Selection(InstructionType.PAY_IN), 0));
        }

        [Fact]
        public void VerifyRefusesOwnLineAndEmptyOrStaleSelections()
        {
            var bll = new bllVerifyInstruction(TestDb.User("checker1"));
            var own = Assert.Throws<FaultException>(() => bll.GetVInstructionResult(Selection(InstructionType.PAY_IN, 1, 2)));
            Assert.Contains("own instruction", own.Message);
            // An empty selection is refused.
            Assert.Throws<FaultException>(() => bll.GetVInstructionResult(Selection(InstructionType.PAY_IN)));
            Assert.Throws<FaultException>(() => bll.GetVInstructionResult(Selection(InstructionType.PAY_IN, 3)));
        }

        [Fact]
        public void HoldingDetailsGivesFreeBalance()
        {
            var holding = TestDb.Unpack<List<modHoldingDetail>>(new bllVerifyInstruction(TestDb.User()).GetHoldingDetails(Client, Isin));
            // HOLDING is the NFREEBALANCE of 75 seeded for the client and ISIN.
            Assert.Equal(75, Assert.Single(holding).HOLDING);
        }

        [Fact]
        public void ReVerifyListsVerifiedLinesOverTheAmount()
        {
            var list = (ListContainer)new bllReVerifyInstruction(TestDb.User("rechecker")).GetReVerifyInstruction(Selection(InstructionType.PayOut)).Data;
            var line = Assert.Single(list.GetSourceOfType<List<REInstructionPayOut>>(0));
            Assert.Equal("601", line.Nserialno);
            // The checker login is shown upper-cased.
            Assert.Equal("CHECKER1", line.cchecker);
        }

        [Fact]
        public void ReVerifySetsReChecker()
        {
            string result = new bllReVerifyInstruction(TestDb.User("rechecker")).GetReInstructionResult(Selection(InstructionType.PayOut, 4));
            Assert.Equal("1 instruction(s) re-verified successfully.", result);
            Assert.Throws<FaultException>(() => new bllReVerifyInstruction(TestDb.User("rechecker")).GetReVerifyInstruction(Selection(InstructionType.PayOut)));
        }

        [Fact]
        public void ReVerifyRefusesCheckerAndLinesUnderTheAmount()
        {
            Assert.Throws<FaultException>(() => new bllReVerifyInstruction(TestDb.User("checker1")).GetReInstructionResult(Selection(InstructionType.PayOut, 4)));
            Assert.Throws<FaultException>(() => new bllReVerifyInstruction(TestDb.User("rechecker")).GetReInstructionResult(Selection(InstructionType.PayOut, 5)));
        }

        private static List<modAllVerifyInstruction> AllVerifyRows(string login, params InstructionType[] types)
        {
            // "IN300001" is the DP id of company 1 seeded in CompanyMaster.
            var list = (ListContainer)new bllAllVerifyInstruction(TestDb.User(login)).getVerifyDetails(new List<InstructionType>(types), "IN300001").Data;
            return list.GetSourceOfType<List<modAllVerifyInstruction>>(0);
        }

        /// <summary>
        /// The first container entry is the list of chosen types. The second is the row list stored
        /// under the key naming the action: "VerifyList", "RejectList" or "ReverifyList".
        /// </summary>
        private static ListContainer Save(string key, List<modAllVerifyInstruction> rows, params InstructionType[] types)
        {
            var container = new ListContainer { AllowIndexing = true };
            container.Add(new List<InstructionType>(types));
            container.Add(key, rows);
            return container;
        }

        [Fact]
        public void AllVerifyListsEveryChosenType()
        {
            var rows = AllVerifyRows("checker1", InstructionType.Transfer, InstructionType.RePledge, InstructionType.LockIn, InstructionType.LoanOfferInitiate);
            Assert.Equal(4, rows.Count);
            Assert.Equal("606", rows.Find(r => r.CURRINSTRUCTIONTYPE == InstructionType.Transfer).NSERIALNO);
            Assert.Equal(Client, rows.Find(r => r.CURRINSTRUCTIONTYPE == InstructionType.RePledge).CCLIENTBOID);
            var lockIn = rows.Find(r => r.CURRINSTRUCTIONTYPE == InstructionType.LockIn);
            // The lock-in demat row is reported with file type 901 and carries its DRF number in
            // NSERIALNO.
            Assert.Equal(901, lockIn.NFILETYPE);
            Assert.Equal("DRF1", lockIn.NSERIALNO);
            Assert.Equal("RRF1", rows.Find(r => r.CURRINSTRUCTIONTYPE == InstructionType.LoanOfferInitiate).NSERIALNO);
            // No seeded row is of type Auction, so the list is refused.
            Assert.Throws<FaultException>(() => AllVerifyRows("checker1", InstructionType.Auction));
        }

        [Fact]
        public void AllVerifySaveVerifiesAndRejectsWithReason()
        {
            var rows = AllVerifyRows("checker1", InstructionType.Transfer, InstructionType.RePledge, InstructionType.LockIn);
            var reject = rows.FindAll(r => r.CURRINSTRUCTIONTYPE == InstructionType.RePledge);
            reject[0].CREASONDESCRIPTION = "Signature mismatch";
            var bll = new bllAllVerifyInstruction(TestDb.User("checker1"));
            Assert.Equal("992 instruction(s) verified successfully.", bll.SaveAllDetails(Save("VerifyList", rows.FindAll(r => r.CURRINSTRUCTIONTYPE != InstructionType.RePledge))));
            Assert.Equal("991 instruction(s) rejected successfully.", bll.SaveAllDetails(Save("RejectList", reject)));
            Assert.Equal("V CHECKER1", TestDb.Scalar("SELECT CSTATUS || ' ' || UPPER(CCHECKER) FROM ClientInstruction WHERE NTRANSACTION = 6"));
            Assert.Equal("V", TestDb.Scalar("SELECT CSTATUSFLAG FROM DematRequest WHERE NTRANSACTION = 21"));
            // The reason typed on the row is stored as the rejection reason, with status R.
            Assert.Equal("R Signature mismatch", TestDb.Scalar("SELECT CSTATUS || ' ' || CREJECTIONREASON FROM PledgeInstruction WHERE NTRANSACTION = 11"));
        }

        [Fact]
        public void AllVerifyMovesTheHoldingOfDematAndRematAsTheirApprovalsDo()
        {
            TestDb.Exec("UPDATE Holding SET NFREEBALANCE = 375"); // 75 free beside the 300 pledged
            // Only the pending demat 21 and remat 31 rows are listed for these two types.
            var rows = AllVerifyRows("checker1", InstructionType.LockIn, InstructionType.LoanOfferInitiate);
            Assert.Equal("992 instruction(s) verified successfully.", new bllAllVerifyInstruction(TestDb.User("checker1")).SaveAllDetails(Save("VerifyList", rows)));
            Assert.Equal(377m, TestDb.Scalar("SELECT NFREEBALANCE FROM Holding WHERE NBENACCOUNTTYPE = 11")); // 375 + demat 5 - remat 3
        }

        [Fact]
        public void AllVerifyRefusesMakersOwnRowsAndStaleRows()
        {
            var rows = AllVerifyRows("maker1", InstructionType.Transfer, InstructionType.LockIn);
            Assert.StartsWith("02", new bllAllVerifyInstruction(TestDb.User("maker1")).SaveAllDetails(Save("VerifyList", rows)));
            Assert.Equal("A", TestDb.Scalar("SELECT CSTATUS FROM ClientInstruction WHERE NTRANSACTION = 6"));
            // Rejecting demat 21 directly makes one of the listed rows out of date.
            TestDb.Exec("UPDATE DematRequest SET CSTATUSFLAG = 'R' WHERE NTRANSACTION = 21");
            Assert.StartsWith("05", new bllAllVerifyInstruction(TestDb.User("checker1")).SaveAllDetails(Save("VerifyList", rows)));
            Assert.Equal("A", TestDb.Scalar("SELECT CSTATUS FROM ClientInstruction WHERE NTRANSACTION = 6"));
        }

        [Fact]
        public void AllReVerifyListsHighValueRowsUnderTheirOwnType()
        {
            // Only rows worth at least the 1000 threshold are listed; each seeded verified pledge
            // and demat 22 is worth 100 x 50 = 5000.
            var list = (ListContainer)new bllAllReVerifyInstruction(TestDb.User("rechecker")).getReVerifyDetails(new List<InstructionType> {
                InstructionType.Pledge, InstructionType.DeclarationProcess, InstructionType.BenPoolMarking, InstructionType.DematRequest }, "IN300001").Data;
            var rows = list.GetSourceOfType<List<modAllVerifyInstruction>>(0);
            // Pledge 704 has type ReleasePledge yet is listed under Pledge, while 702 and 703 keep
            // their own pledge types.
            Assert.Equal("704", rows.Find(r => r.CURRINSTRUCTIONTYPE == InstructionType.Pledge).NSERIALNO);
            Assert.Equal("702", rows.Find(r => r.CURRINSTRUCTIONTYPE == InstructionType.DeclarationProcess).NSERIALNO);
            Assert.Equal("703", rows.Find(r => r.CURRINSTRUCTIONTYPE == InstructionType.BenPoolMarking).NSERIALNO);
            Assert.Equal("DRF2", rows.Find(r => r.CURRINSTRUCTIONTYPE == InstructionType.DematRequest).NSERIALNO);
            // Pending pledge 11 and demat 21 are not listed, which leaves four rows.
            Assert.Equal(4, rows.Count);
        }

        [Fact]
        public void AllReVerifySaveSetsReCheckerButNotForTheChecker()
        {
            var bll = new bllAllReVerifyInstruction(TestDb.User("rechecker"));
            var rows = ((ListContainer)bll.getReVerifyDetails(new List<InstructionType> { InstructionType.BenPoolMarking, InstructionType.DematRequest }, "IN300001").Data)
                .GetSourceOfType<List<modAllVerifyInstruction>>(0);
            // checker1 verified these rows, so checker1's re-verification is refused.
            Assert.StartsWith("02", new bllAllReVerifyInstruction(TestDb.User("checker1")).SaveReVerifyAllDetails(Save("ReverifyList", rows)));
            Assert.Equal("992 instruction(s) re-verified successfully.", bll.SaveReVerifyAllDetails(Save("ReverifyList", rows)));
            // The re-checker login is stored as entered, in lower case, in both tables.
            Assert.Equal("rechecker", TestDb.Scalar("SELECT CRECHECKER FROM PledgeInstruction WHERE NTRANSACTION = 13"));
            Assert.Equal("rechecker", TestDb.Scalar("SELECT CRECHECKER FROM DematRequest WHERE NTRANSACTION = 22"));
        }
    }
}
