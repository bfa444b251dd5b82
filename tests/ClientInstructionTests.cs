/*
 * Runs the slip-entry business classes against a PostgreSQL test database through Npgsql and
 * checks what they save, load and refuse, for plain client slips, combined slips, POA slips and
 * POA inter-depository slips. The constructor empties the transactional tables and seeds one small
 * world before each test: three clients, two ISINs, slip books, a stopped slip, a settlement
 * window and a POA with its mapped clients. Slip and POASlip build request objects over that data,
 * and each fact saves through one class, then reads back with the matching load method. Expected
 * refusal messages are compared with the text TestDb.Refused gives back.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using BusinessLogicLayer.Transactions;
using Model;
using Model.Masters;
using Model.Transactions;
using Npgsql;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class ClientInstructionTests
    {
        /// <summary>
        /// The client every saving test uses: status '01', not frozen, LD code LD011, holdings in
        /// both ISINs and slip books 1001–1010 ('L') and 2001–2010 ('LN').
        /// </summary>
        private const string Client = "IN30000110000011";
        /// <summary>
        /// DP-side frozen with reason 'Court order'; its slip book runs 1011–1020.
        /// </summary>
        private const string Frozen = "IN30000110000012";
        /// <summary>
        /// Status '05' in the seed; its slip book runs 1021–1030.
        /// </summary>
        private const string Closed = "IN30000110000013";
        private const string IsinA = "INE000A01011";
        private const string IsinB = "INE000B01012";
        private const string CC = "IN001002";
        /// <summary>
        /// Falls inside the seeded settlement 2026101 (2026-06-01 to 2026-06-05), so on-market
        /// lines find that settlement.
        /// </summary>
        private static readonly DateTime Execution = new DateTime(2026, 6, 3);

        /// <summary>
        /// xUnit builds a new instance per fact, so this reset and seed run before every test and
        /// facts do not see each other's rows.
        /// </summary>
        public ClientInstructionTests()
        {
            // CASCADE also clears rows in tables that reference these; the master tables below are
            // not truncated, hence their upserts.
            TestDb.Exec(@"TRUNCATE ClientMaster, Holding, ClosingRateMaster, ClientTransaction, ClientInstruction, InstructionScan, SlipBookIssue, StopSlip,
                POADetails, POATargetClientMapping, SettlementMaster, CompanyParameter, BillMaster CASCADE");
            // Parameters bind by position: @p0–@p2 the three clients, @p3/@p4 the ISINs, @p5 the
            // CC id. Masters kept across runs use ON CONFLICT so reruns do not fail, while
            // truncated tables get plain inserts. Client holds 100 of IsinA and 40 of IsinB in
            // account type 11 plus 500 of IsinB in type 14; slip 1005 is stopped with reason code
            // 1 ('Lost' in the 'DS' reasons); POA0001 owns books 3001–3010 ('POA') and 4001–4010
            // ('N') and has Client from 2026-01-01.
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p3, 'Alpha Ltd'), (@p4, 'Beta Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME;
                INSERT INTO ReasonMaster (CREASONTYPE, NFILETYPE, NREASONCODE, CREASONDESCRIPTION) VALUES ('T', 904, 1, 'Gift'), ('T', 904, 2, 'Sale'),
                ('T', 925, 1, 'Transfer to own account'), ('DS', 0, 1, 'Lost') ON CONFLICT DO NOTHING;
                INSERT INTO ModeMaster (NMODECODE, CMODEDESCRIPTION) VALUES (1, 'Cheque'), (2, 'NEFT') ON CONFLICT DO NOTHING;
                INSERT INTO InstructionModeMaster (NINSTRUCTIONMODE, CINSTMODEDESCRIPTION) VALUES (1, 'Physical Slip'), (3, 'Email') ON CONFLICT DO NOTHING;
                INSERT INTO MarketTypeMaster (CCCID, CMARKETCODE, CMARKETTYPEDESC) VALUES (@p5, '01', 'Normal') ON CONFLICT DO NOTHING;
                INSERT INTO BPMaster (CBPID, CBPNAME, CBPROLE) VALUES ('IN555555', 'Zen Brokers CM', 'CM') ON CONFLICT DO NOTHING;
                INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('POA0001', 'Trust POA Services') ON CONFLICT DO NOTHING;
                INSERT INTO SettlementMaster (CCCID, CMARKETCODE, CSETTLEMENTNO, DSTARTTRADEDATE, DENDTRADEDATE) VALUES (@p5, '01', '2026101', '2026-06-01', '2026-06-05');
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS, CLDCLIENTCODE, CFREEZEACCOUNT, CFREEZEREASON) VALUES
                (1, @p0, 'Asha Rao', '01', 'LD011', 'N', NULL), (1, @p1, 'Frozen Client', '01', NULL, 'Y', 'Court order'), (1, @p2, 'Closed Client', '05', NULL, 'N', NULL);
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES
                (1, @p0, @p3, 11, '2026-05-31', 100), (1, @p0, @p4, 11, '2026-05-31', 40), (1, @p0, @p4, 14, '2026-05-31', 500), (1, @p1, @p3, 11, '2026-05-31', 100);
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p3, '2026-05-29', 12.5);
                INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON) VALUES
                (1, @p0, 'L', 1, 1001, 1010, 10, '2026-05-01'), (1, @p1, 'L', 2, 1011, 1020, 10, '2026-05-01'), (1, @p2, 'L', 3, 1021, 1030, 10, '2026-05-01'),
                (1, @p0, 'LN', 4, 2001, 2010, 10, '2026-05-01'), (1, 'POA0001', 'POA', 5, 3001, 3010, 10, '2026-05-02'),
                (1, 'POA0001', 'N', 6, 4001, 4010, 10, '2026-05-02');
                INSERT INTO POATargetClientMapping (CPOAID, CCDSLCLIENTCODE, CCMBPID, CACTIVEINACTIVE) VALUES ('POA0001', '1201090000000001', 'IN555555', 'A');
                INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, NREASONCODE) VALUES (1, @p0, 'L', 1005, 1005, 1);
                INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, CADDDELFLAG, DCREATIONDATE) VALUES (@p0, 'F', 'POA0001', 'A', '2026-01-01')",
                Client, Frozen, Closed, IsinA, IsinB, CC);
            // Set before every fact, since a static member set by one test would otherwise carry
            // into the next.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Builds a client slip dated 2026-06-01, mode 1 ('Physical Slip'), blank prefix, no
        /// on-market lines and the given off-market lines; action "I" inserts and "U" edits.
        /// </summary>
        private static modClientInstruction Slip(long slipNo, string action, params modOffMarket[] off)
        {
            return new modClientInstruction
            {
                CACTION = action, SLIPNO = slipNo, CSERIALNOPFX = "", ISSUEDATE = new DateTime(2026, 6, 1), EXECUTIONDATE = Execution, INSTRUCTIONMODEID = 1,
                ONMARKET = new List<modOnMarket>(), OFFMARKET = new List<modOffMarket>(off)
            };
        }

        /// <summary>
        /// One off-market line to a fixed counter BOID with the quantity as text and cnt 1.
        /// </summary>
        private static modOffMarket Off(string isin, string quantity)
        {
            return new modOffMarket { CISINCODE = isin, NQUANTITY = quantity, COTHERDPID = "IN300002", COTHERCLIENTBOID = "IN30000210000009", cnt = 1 };
        }

        [Fact]
        public void ASavedClientSlipLoadsWithItsHeaderLinesAndHoldings()
        {
            // The LD ledger lives in its own database; its rows for firm LD9 are wiped and
            // reseeded here because the constructor only resets the DP database.
            using (var connection = new NpgsqlConnection(ConfigurationManager.AppSettings["LDConnectionString"]))
            {
                connection.Open();
                // LD011 gets a debit of 300 and a credit of 75, so its LD balance is 225 debit.
                new NpgsqlCommand(@"DELETE FROM JournalVoucher WHERE FIRMNUMBER = 'LD9';
                    INSERT INTO JournalVoucher (FIRMNUMBER, SERIESCODE, VOUCHERNO, LINENO, VOUCHERDATE, OOWNCODE, DEBIT, CREDIT)
                    VALUES ('LD9', 'JV', 1, 1, '2026-05-01', 'LD011', 300, 0), ('LD9', 'JV', 1, 2, '2026-05-02', 'LD011', 0, 75)", connection).ExecuteNonQuery();
            }
            // CompanyParameter links DP firm 1 to LD firm LD9, which is how the client's LD011
            // balance is looked up; bills dated 2026-04-30 and 2026-05-31 give the last bill date.
            TestDb.Exec(@"INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Sample DP') ON CONFLICT DO NOTHING;
                INSERT INTO CompanyParameter (NFIRMNUMBER, CLDFIRMNUMBER) VALUES (1, 'LD9');
                INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE) VALUES (1, 9101, @p0, '2026-04-30'), (1, 9102, @p0, '2026-05-31')", Client);
            var user = TestDb.User();
            // Without the LD connection string on the user, the load could not read the LD balance
            // asserted below.
            user.CLDCONNECTIONSTRING = ConfigurationManager.AppSettings["LDConnectionString"];
            var slips = new bllClientInstruction(user);
            // cnt = 2 on this line matches ReasonMaster ('T', 904, 2, 'Sale'), the transfer reason
            // the header reports.
            modClientInstruction slip = Slip(1001, "I", new modOffMarket
            {
                CISINCODE = IsinB, NQUANTITY = "15", COTHERDPID = "IN300002", COTHERCLIENTBOID = "IN30000210000009", cnt = 2, OFFCONSIDARATIONAMOUNT = 4500,
                NMODEOFPAYMENT = 2, CBUYERSNAMES = "Ravi Kumar", DPAYMENTINSTRUMENTDATE = new DateTime(2026, 6, 2)
            });
            slip.ONMARKET.Add(new modOnMarket { CISINCODE = IsinA, NQUANTITY = "30", CMARKETCODE = "01", CCCID = CC, CSETTLEMENTNO = "2026101", COTHERDPID = "IN555555" });
            // Stored in InstructionScan together with the slip book tag checked at the end.
            slip.ScannedImage = new byte[] { 1, 2, 3 };

            Assert.Equal("Slip No 1001 saved successfully.", slips.saveClientInstruction(slip));

            string status;
            // "U" loads an existing slip; the result is a ListContainer of header, off-market
            // lines, on-market lines and holdings, in that order.
            var loaded = (ListContainer)slips.getAllSerialDetail(new modClientInstruction { CACTION = "U", SLIPNO = 1001, CSERIALNOPFX = "" }, out status).Data;
            var header = (modClientInstruction)loaded[0];
            // Worked values: 2 instructions (one off, one on); total quantity 15 + 30 = 45; LD
            // balance 300 - 75 = 225, marked "Dr" as a debit balance; issue date and mode as given
            // on the slip.
            Assert.Equal(new object[] { "Asha Rao", 2, 45d, 225d, "Dr", Execution, new DateTime(2026, 6, 1), 1, "Sale", 4500 },
                new object[] { header.CCLIENTNAME, header.NOOFINSTRUCTION, header.TOTALQUANTITY, header.LDFINANCE, header.FINANCIALBALANCELD,
                    header.EXECUTIONDATE, header.ISSUEDATE, header.INSTRUCTIONMODEID, header.CTRANSFERREASON, header.CONSIDARATIONAMOUNT });
            Assert.Equal("This is the first Transaction for this Account.", header.RESULTMESSAGE);
            // The later of the two seeded bills, 2026-04-30 and 2026-05-31.
            Assert.Equal(new DateTime(2026, 5, 31), header.LASTBILL);
            // A slip not yet batched is reported as PENDING.
            Assert.Equal("PENDING", status);
            var off = Assert.Single((List<modOffMarket>)loaded[1]);
            Assert.Equal(new object[] { "15", "Ravi Kumar", 2, 4500L, "IN30000210000009" },
                new object[] { off.NQUANTITY, off.CBUYERSNAMES, off.NMODEOFPAYMENT, off.OFFCONSIDARATIONAMOUNT, off.COTHERCLIENTBOID });
            var on = Assert.Single((List<modOnMarket>)loaded[2]);
            // Market type is description#market code-CCID ("Normal" + "01" + "IN001002"); the
            // broker name comes from BPMaster by the on-market COTHERDPID.
            Assert.Equal(new[] { "Normal#01-IN001002", "Zen Brokers CM", "Alpha Ltd" }, new[] { on.CMarketType, on.CBPNAME, on.CCOMPANYNAME });
            var holdings = (List<modHoldingDetail>)loaded[3];
            Assert.Equal(new[] { "Alpha Ltd", "Beta Ltd" }, holdings.ConvertAll(h => h.SRCIPNAME));
            // 100 free of IsinA times the closing rate 12.5 = 1250.
            Assert.Equal(1250d, holdings[0].VALUE);
            // Slip 1001 falls in Client's 'L' book (1001–1010), so the scan row carries that tag.
            Assert.Equal("L", TestDb.Scalar("SELECT CSLIPBOOKTAG FROM InstructionScan WHERE CSERIALNO = '1001' AND CINSTTYPE = '904'"));
        }

        [Fact]
        public void ASlipIsUsedOnceAndOnlyWhileEnteredCanItBeEdited()
        {
            var slips = new bllClientInstruction(TestDb.User());
            slips.saveClientInstruction(Slip(1002, "I", Off(IsinA, "10")));

            // Saving a slip number a second time with "I" is refused, and so is opening it again
            // for a new entry.
            Assert.Equal("Instruction for this Serial No Already Exist", TestDb.Refused(() => slips.saveClientInstruction(Slip(1002, "I", Off(IsinA, "10")))));
            string status;
            Assert.Equal("Instruction for this Serial No Already Exist",
                TestDb.Refused(() => slips.getAllSerialDetail(new modClientInstruction { CACTION = "I", SLIPNO = 1002, CSERIALNOPFX = "" }, out status)));

            // 900 against 100 free of IsinA; an edit is checked against the holding just as an
            // insert is.
            Assert.Equal("Quantity 900 of INE000A01011 is more than the free holding 100.", TestDb.Refused(() => slips.saveClientInstruction(Slip(1002, "U", Off(IsinA, "900")))));
            // The edit replaces the slip's lines: afterwards only the two new lines remain, 20 +
            // 5.
            slips.saveClientInstruction(Slip(1002, "U", Off(IsinA, "20"), Off(IsinB, "5")));
            // TRIM_SCALE drops trailing zeros of the numeric sum, so the text reads "25" rather
            // than "25.000" and the like.
            Assert.Equal("2~25", TestDb.Scalar("SELECT COUNT(*) || '~' || TRIM_SCALE(SUM(NQUANTITY)) FROM ClientInstruction WHERE NSERIALNO = 1002"));

            // A batch number marks the slip as exported, after which edits are refused.
            TestDb.Exec("UPDATE ClientInstruction SET NBATCHNO = 1 WHERE NSERIALNO = 1002");
            Assert.Equal("Slip no. is not exists or Already Exported/Verified.Cannot Edit", TestDb.Refused(() => slips.saveClientInstruction(Slip(1002, "U", Off(IsinA, "1")))));
            // A slip that was never saved gets the same refusal as an exported one.
            Assert.Equal("Slip no. is not exists or Already Exported/Verified.Cannot Edit", TestDb.Refused(() => slips.saveClientInstruction(Slip(1003, "U", Off(IsinA, "1")))));
        }

        [Fact]
        public void StoppedUnknownFrozenAndClosedSlipsAndTooLargeQuantitiesAreRefused()
        {
            var slips = new bllClientInstruction(TestDb.User());
            string status;

            // 1005 lies in the stopped range 1005–1005 with reason code 1, whose description
            // 'Lost' is appended to the message.
            Assert.Equal("Serial No is Stopped Due toLost", TestDb.Refused(() => slips.getAllSerialDetail(new modClientInstruction { CACTION = "I", SLIPNO = 1005, CSERIALNOPFX = "" }, out status)));
            Assert.Equal("Serial No is Stopped Due toLost", TestDb.Refused(() => slips.saveClientInstruction(Slip(1005, "I", Off(IsinA, "1")))));
            // 9999 lies in no seeded slip book.
            Assert.Equal("Slip no. not found in Master", TestDb.Refused(() => slips.getAllSerialDetail(new modClientInstruction { CACTION = "I", SLIPNO = 9999, CSERIALNOPFX = "" }, out status)));
            Assert.Equal("Slip no. not found in Master", TestDb.Refused(() => slips.saveClientInstruction(Slip(9999, "I", Off(IsinA, "1")))));
            Assert.Equal("This Account is Closed.", TestDb.Refused(() => slips.getAllSerialDetail(new modClientInstruction { CACTION = "I", SLIPNO = 1021, CSERIALNOPFX = "" }, out status)));
            // Status '10' is expected to be refused as closed just like '05'.
            TestDb.Exec("UPDATE ClientMaster SET CCLIENTSTATUS = '10' WHERE CCLIENTBOID = @p0", Closed);
            Assert.Equal("This Account is Closed.", TestDb.Refused(() => slips.saveClientInstruction(Slip(1021, "I", Off(IsinA, "1")))));

            // Unlike closure, a freeze does not stop the slip from loading: the header carries the
            // freeze text and saving is what gets refused.
            var frozen = (modClientInstruction)((ListContainer)slips.getAllSerialDetail(new modClientInstruction { CACTION = "I", SLIPNO = 1011, CSERIALNOPFX = "" }, out status).Data)[0];
            Assert.Equal("Client is freezed for Court order", frozen.CISFREEZE);
            // No issue date was sent, so the date comes from the slip book, issued 2026-05-01.
            Assert.Equal(new DateTime(2026, 5, 1), frozen.ISSUEDATE);
            Assert.Equal("Client is freezed for Court order", TestDb.Refused(() => slips.saveClientInstruction(Slip(1011, "I", Off(IsinA, "1")))));

            // Two lines of the same ISIN add up: 40 + 5 = 45 against free 40. The 500 of IsinB
            // under account type 14 is not counted in the free holding.
            Assert.Equal("Quantity 45 of INE000B01012 is more than the free holding 40.",
                TestDb.Refused(() => slips.saveClientInstruction(Slip(1001, "I", Off(IsinB, "40"), Off(IsinB, "5")))));
            // The refused saves above leave no rows behind.
            Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM ClientInstruction"));
            Assert.Equal("Slip No 1002 saved successfully.", slips.saveClientInstruction(Slip(1002, "I", Off(IsinB, "30"))));
            // After slip 1002 takes 30 of IsinB, only 40 - 30 = 10 stays free, so a pending
            // instruction already reduces what a later slip may use.
            Assert.Equal("Quantity 20 of INE000B01012 is more than the free holding 10.", TestDb.Refused(() => slips.saveClientInstruction(Slip(1003, "I", Off(IsinB, "20")))));
        }

        [Fact]
        public void TheEntryLookUpsListModesMarketTypesAndFindTheSettlement()
        {
            var slips = new bllClientInstruction(TestDb.User());

            // Modes come back in the order Cheque, NEFT.
            Assert.Equal(new[] { "Cheque", "NEFT" }, TestDb.Unpack<List<modPaymentMode>>(slips.getModeOfPayment()).ConvertAll(m => m.CMODEDESCRIPTION));
            var market = TestDb.Unpack<List<modInterDepositoryInstructionsMarketType>>(slips.getMarketType(TestDb.User()))
                .Find(m => m.Cccid == CC && m.Cmarketcode == "01");
            // The look-up list can hold other market types, so the seeded one is found by its CC
            // id and market code.
            Assert.Equal(new[] { "Normal#01-IN001002", "01#IN001002" }, new[] { market.CMarketType, market.CCCIDMARKETCODE });
            string settlement;
            // 2026-06-03 lies within 2026-06-01 to 2026-06-05 of settlement 2026101.
            Assert.Equal("2026101", slips.getSettlement("01", CC, Execution, out settlement));
            // 2026-07-01 is outside every seeded settlement window.
            Assert.Equal("No Settlement no. Found", TestDb.Refused(() => slips.getSettlement("01", CC, new DateTime(2026, 7, 1), out settlement)));
            Assert.Equal("2026101", new bllClientCombinedInstructions(TestDb.User()).getSettlement("01", CC, Execution));
        }

        [Fact]
        public void ACombinedSlipSavesItsThreePartsAndAnInterDepositoryOnlySlipKeepsItsMode()
        {
            var combined = new bllClientCombinedInstructions(TestDb.User());
            // Slip 2001 falls in Client's 'LN' book (2001–2010); the slip carries one on-market,
            // one off-market and one inter-depository line.
            var slip = new modClientCombinedInstructions
            {
                CACTION = "I", SLIPNO = 2001, CSERIALNOPFX = "", ISSUEDATE = new DateTime(2026, 6, 1), EXECUTIONDATE = Execution, INSTRUCTIONMODEID = 1,
                ONCONSIDARATIONAMOUNT = 700, ScannedImage = new byte[] { 9 },
                ONMARKET = new List<modClientCombinedOnMarket> { new modClientCombinedOnMarket { CISINCODE = IsinA, NQUANTITY = "10", CMARKETCODE = "01", CCCID = CC,
                    CSETTLEMENTNO = "2026101", COTHERDPID = "IN555555", modbuyersdetailsOn = new modBuyersDetails { NMODEOFPAYMENT = 1, CBUYERSNAMES = "CM Desk" } } },
                OFFMARKET = new List<modClientCombinedOffMarket> { new modClientCombinedOffMarket { CISINCODE = IsinA, NQUANTITY = "20", COTHERDPID = "IN300002",
                    COTHERCLIENTBOID = "IN30000210000009", cnt = 2, OFFCONSIDARATIONAMOUNT = 900 } },
                INTERDEPOSITORY = new List<modClientInterDepository> { new modClientInterDepository { CISINCODE = IsinB, QUANTITY = "5", CLIENTID = "1201090000000001",
                    CINSTRUCTIONREFERENCENO = "ID-1", cnt = 1 } }
            };
            Assert.Equal("Slip No 2001 saved successfully.", combined.saveClientCombinedInstruction(slip));

            string status;
            var loaded = (ListContainer)combined.getAllSerialDetail(new modClientCombinedInstructions { CACTION = "U", SLIPNO = 2001, CSERIALNOPFX = "" }, out status).Data;
            var header = (modClientCombinedInstructions)loaded[0];
            // Off-market reason 'Sale' is type 904 code 2 (cnt 2); the inter-depository reason is
            // type 925 code 1 (cnt 1); the two consideration amounts come back as saved.
            Assert.Equal(new object[] { "Asha Rao", 700L, 900L, "Sale", "Transfer to own account", 1, Execution },
                new object[] { header.CCLIENTNAME, header.ONCONSIDARATIONAMOUNT, header.OFFCONSIDARATIONAMOUNT, header.COFFTRANSFERREASON, header.CIDTRANSFERREASON,
                    header.INSTRUCTIONMODEID, header.EXECUTIONDATE });
            // For a combined slip the holdings are the second entry, ahead of the three line
            // lists.
            Assert.Equal(2, ((List<modHoldingDetail>)loaded[1]).Count);
            Assert.Equal("CM Desk", Assert.Single((List<modClientCombinedOnMarket>)loaded[2]).modbuyersdetailsOn.CBUYERSNAMES);
            Assert.Equal("20", Assert.Single((List<modClientCombinedOffMarket>)loaded[3]).NQUANTITY);
            var inter = Assert.Single((List<modClientInterDepository>)loaded[4]);
            // The inter-depository line shows its mode by description (mode 1, 'Physical Slip')
            // and a status flag of "A".
            Assert.Equal(new[] { "1201090000000001", "Physical Slip", "A" }, new[] { inter.CLIENTID, inter.CINSTMODEDESCRIPTION, inter.CSTATUSFLAG });
            // The scanned image is stored against the 'LN' book the slip belongs to; its single
            // byte was 9.
            Assert.Equal("9", Convert.ToString(((byte[])TestDb.Scalar("SELECT PSCANNEDIMAGE FROM InstructionScan WHERE CSLIPBOOKTAG = 'LN'"))[0]));

            // With the on- and off-market lists set to null, the update sends only the
            // inter-depository part.
            slip.CACTION = "U";
            slip.INSTRUCTIONMODEID = 3;
            slip.ONMARKET = null;
            slip.OFFMARKET = null;
            combined.saveClientCombinedInstruction(slip);
            header = (modClientCombinedInstructions)((ListContainer)combined.getAllSerialDetail(new modClientCombinedInstructions { CACTION = "U", SLIPNO = 2001, CSERIALNOPFX = "" }, out status).Data)[0];
            // The edit changed the mode from 1 to 3 and the stored header follows it.
            Assert.Equal(3, header.INSTRUCTIONMODEID);
            // An on-market-only slip keeps its own mode and dates, and each line its own buyer.
            combined.saveClientCombinedInstruction(new modClientCombinedInstructions { CACTION = "I", SLIPNO = 2002, CSERIALNOPFX = "", ISSUEDATE = new DateTime(2026, 6, 2),
                EXECUTIONDATE = Execution.AddDays(1), INSTRUCTIONMODEID = 3, ONMARKET = new List<string> { "CM Desk", "Desk Two" }.ConvertAll(b => new modClientCombinedOnMarket {
                    CISINCODE = IsinA, NQUANTITY = "1", CMARKETCODE = "01", CCCID = CC, modbuyersdetailsOn = new modBuyersDetails { NMODEOFPAYMENT = 1, CBUYERSNAMES = b } }) });
            loaded = (ListContainer)combined.getAllSerialDetail(new modClientCombinedInstructions { CACTION = "U", SLIPNO = 2002, CSERIALNOPFX = "" }, out status).Data;
            header = (modClientCombinedInstructions)loaded[0];
            Assert.Equal(new object[] { 3, Execution.AddDays(1), new DateTime(2026, 6, 2) }, new object[] { header.INSTRUCTIONMODEID, header.EXECUTIONDATE, header.ISSUEDATE });
            Assert.Equal(new[] { "CM Desk", "Desk Two" }, ((List<modClientCombinedOnMarket>)loaded[2]).ConvertAll(o => o.modbuyersdetailsOn.CBUYERSNAMES));
            // 900 of IsinB is more than Client's free 40, so the edit is refused.
            slip.INTERDEPOSITORY[0].QUANTITY = "900";
            Assert.StartsWith("Quantity 900", TestDb.Refused(() => combined.saveClientCombinedInstruction(slip)));

            // Once every instruction is batched, slip 2001 can no longer be opened for edit.
            TestDb.Exec("UPDATE ClientInstruction SET NBATCHNO = 1");
            Assert.Equal("Slip No is Already Exported/Verified.Cannot Edit",
                TestDb.Refused(() => combined.getAllSerialDetail(new modClientCombinedInstructions { CACTION = "U", SLIPNO = 2001, CSERIALNOPFX = "" }, out status)));
        }

        [Fact]
        public void TheFreezeCheckTellsTheReasonOfEitherSide()
        {
            // Client gets a back-office freeze on top of its unfrozen DP status, so both freeze
            // sources are covered.
            TestDb.Exec("UPDATE ClientMaster SET CBACKOFFICEFREEZE = 'Y', CBACKOFFICEFREEZEREASON = 'Dues' WHERE CCLIENTBOID = @p0", Client);
            var combined = new bllClientCombinedInstructions(TestDb.User());

            // The DP-side reason for the frozen client, the back-office reason for Client, and an
            // empty string for a client with neither, whatever its status.
            Assert.Equal("Client is freezed for Court order", combined.CheckFreeze(Frozen));
            Assert.Equal("Client is freezed for Dues", combined.CheckFreeze(Client));
            Assert.Equal("", combined.CheckFreeze(Closed));
        }

        /// <summary>
        /// A POA slip in book 3001 of POA0001 ('POA' tag), dated from 2026-06-01, reason code 1
        /// ('Gift'), zero consideration; the prefix is two spaces, which the load below is expected
        /// to return unchanged.
        /// </summary>
        private static modPOAInstructionParam POASlip(string action, params modPOAInstruction[] lines)
        {
            return new modPOAInstructionParam
            {
                CACTION = action, SLIPNO = 3001, CSERIALNOPFX = "  ", CSLIPBOOKTAG = "POA", CCLIENTBOID = "POA0001", DISSUEDON = new DateTime(2026, 6, 1),
                DEXECUTIONDATE = Execution, INSTRUCTIONMODEID = 1, NREASONCODE = 1, CONSIDARATIONAMOUNT = 0, POAINSTRUCTIONS = new List<modPOAInstruction>(lines)
            };
        }

        [Fact]
        public void APOASlipIsFoundInThePOABookAndOffersTheClientsGivenToThePOA()
        {
            var poa = new bllPOAInstructionDetails(TestDb.User());
            int count;

            // Only the SLIPNO is sent; the POA, its name, book tag and prefix all come from the
            // slip book.
            var book = Assert.Single(TestDb.Unpack<List<modPOAInstructionParam>>(poa.getAllSerialDetail(new modPOAInstructionParam { SLIPNO = 3001 }, out count)));
            Assert.Equal(new object[] { 1, "POA0001", "Trust POA Services", "POA", "  " }, new object[] { count, book.CCLIENTBOID, book.CCLIENTNAME, book.CSLIPBOOKTAG, book.CSERIALNOPFX });
            // 1001 exists, but in a client book rather than a POA book, so the POA search refuses
            // it.
            Assert.Equal("Slip No does not Exist in the Master.", TestDb.Refused(() => poa.getAllSerialDetail(new modPOAInstructionParam { SLIPNO = 1001 }, out count)));

            // POADetails gives Client to POA0001 from 2026-01-01, so at the execution date Client
            // is offered; the day before that date no client is.
            Assert.Equal(Client, Assert.Single(TestDb.Unpack<List<modCustomerBOID>>(poa.getBOIDDetails(Execution, "POA0001", ""))).CCLIENTBOID);
            Assert.Equal("No Client is given to POA.", TestDb.Refused(() => poa.getBOIDDetails(new DateTime(2025, 12, 31), "POA0001", "")));

            string remark;
            // An unused, unstopped POA slip gives an empty message.
            Assert.Equal("", poa.getSerialIsStop(POASlip("I"), out remark));
            // A known client passes with no refusal; an unknown one is refused with its id in the
            // message.
            poa.verifyclient(Client);
            Assert.Equal("Client ID not found. Client ID:IN39999999999999", TestDb.Refused(() => poa.verifyclient("IN39999999999999")));
        }

        [Fact]
        public void APOASlipSavesLinesWithTheirPOAReferenceAndLoadsForEdit()
        {
            var poa = new bllPOAInstructionDetails(TestDb.User());
            // Frozen is not in POADetails for POA0001, so a line for it is refused before anything
            // is saved.
            Assert.Equal("Client IN30000110000012 is not given to POA POA0001.",
                TestDb.Refused(() => poa.savedetails(POASlip("I", new modPOAInstruction { BOID = Frozen, ISINCODE = IsinA, NQUANTITY = 1 }))));

            Assert.Equal("Slip No 3001 saved successfully.", poa.savedetails(POASlip("I",
                new modPOAInstruction { BOID = Client, ISINCODE = IsinA, NQUANTITY = 25, COTHERDPID = "IN300002", COTHERCLIENTBOID = "IN30000210000009" })));
            // 900 of IsinA exceeds Client's free 100 on the edit.
            Assert.StartsWith("Quantity 900", TestDb.Refused(() => poa.savedetails(POASlip("U", new modPOAInstruction { BOID = Client, ISINCODE = IsinA, NQUANTITY = 900 }))));

            // Nquantity 25 is the saved line; the reference starts with the POA id and a slash.
            var saved = Assert.Single(TestDb.Unpack<List<modAfterSaveInst>>(poa.instructiondetails(POASlip("U"))));
            Assert.Equal(new object[] { "Alpha Ltd", 25d, "Asha Rao", 3001L }, new object[] { saved.Cisinname, saved.Nquantity, saved.CBONAME, saved.NSLIPNO });
            Assert.StartsWith("POA0001/", saved.Crefrence);

            // For edit the lines come first and the header second, the reverse of the client slip
            // load.
            var edit = (ListContainer)poa.getSerialDetailsforEdit(POASlip("U")).Data;
            Assert.Equal("IN30000210000009", Assert.Single((List<modPOAInstruction>)edit[0]).COTHERCLIENTBOID);
            var header = (modPOAInstructionParam)edit[1];
            // Reason code 1 with type 904 reads as 'Gift'.
            Assert.Equal(new object[] { "Gift", Execution, 3001L }, new object[] { header.CTRANSFERREASON, header.DEXECUTIONDATE, header.SLIPNO });

            string remark;
            // Once saved, the slip can no longer be started as a new entry.
            Assert.Equal("Instruction for this Serial No Already Exist", TestDb.Refused(() => poa.getSerialIsStop(POASlip("I"), out remark)));
            TestDb.Exec("UPDATE ClientInstruction SET NBATCHNO = 1");
            Assert.Equal("Slip No is Already Exported or Verified.Cannot Edit", TestDb.Refused(() => poa.instructiondetails(POASlip("U"))));
        }

        [Fact]
        public void APOAInterDepositorySlipGoesToTheTargetClientMappedToThePOAAndLoadsForEdit()
        {
            var poa = new bllInterDPPOA(TestDb.User());
            // The slip is in POA0001's 'N' book (4001–4010); the target client ...0009 is not in
            // POATargetClientMapping, unlike ...0001.
            var slip = new modInterDepositoryInstructions
            {
                CACTION = "I", SLIPNO = 4001, CSERIALNOPFX = "", CCLIENTBOID = "POA0001", EXECUTIONDATE = Execution, INSTRUCTIONMODEID = 1,
                CONSIDARATIONAMOUNT = 1500, CCDSLCLIENTID = "1201090000000009",
                INTERDEPOSITORYDETAILS = new List<modInterDepositoryInstructionsDetail> { new modInterDepositoryInstructionsDetail { CBOID = Client, CISINCODE = IsinA,
                    QUANTITY = "12", CINSTRUCTIONREFERENCENO = "R1", NTRANSFERREASONCODE = 1 } }
            };
            // The result is text with a leading code: "12" before a refusal, "99" before the
            // success message.
            Assert.Equal("12Target client 1201090000000009 is not mapped to POA POA0001.", poa.ConfigInterDPPOA(slip));
            slip.CCDSLCLIENTID = "1201090000000001";
            Assert.Equal("99Slip No 4001 saved successfully.", poa.ConfigInterDPPOA(slip));

            // With true the saved slip loads; the ListContainer holds the lines first and the
            // header third.
            var loaded = (ListContainer)poa.getSerialData(new modInterDepositoryInstructions { SLIPNO = 4001, CSERIALNOPFX = "" }, true).Data;
            var line = Assert.Single((List<modInterDepositoryInstructionsDetail>)loaded[0]);
            Assert.Equal(new object[] { Client, "Asha Rao", "12", "Transfer to own account", true }, new object[] { line.CBOID, line.CCLIENTNAME, line.QUANTITY, line.CTRANSFERREASON, line.ISPOA });
            var header = (modInterDepositoryInstructions)loaded[2];
            // Issue date 2026-05-02 comes from the 'N' slip book; the header name is the POA's
            // name from POAMaster.
            Assert.Equal(new object[] { "Trust POA Services", new DateTime(2026, 5, 2), Execution, 1500d, "1201090000000001" },
                new object[] { header.CCLIENTNAME, header.ISSUEDATE, header.EXECUTIONDATE, header.CONSIDARATIONAMOUNT, header.CCDSLCLIENTID });
            slip.CACTION = "U";
            slip.CCDSLCLIENTID = "1201090000000009";
            // The mapping check applies to edits as well as inserts.
            Assert.StartsWith("12Target client", poa.ConfigInterDPPOA(slip));
            // With false, an existing slip number is refused as already existing instead of being
            // loaded.
            Assert.Equal("Instruction for this Serial No Already Exist",
                TestDb.Refused(() => poa.getSerialData(new modInterDepositoryInstructions { SLIPNO = 4001, CSERIALNOPFX = "" }, false)));
        }
    }
}
