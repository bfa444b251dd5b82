/*
 * Tests the bill screens and the global bill report against a test database for one client: the
 * per-fee-code client bill, the transaction detail behind a fee code, the list of bill dates and
 * the combined print or Excel report. SaveBill and SaveStatements write the raw rows directly, and
 * the tests then read them back through bllClientWiseBill, bllClientWiseBillDetail and
 * bllGlobalBill. The constructor removes this client's bills, holdings, transactions and ledger
 * and adds the shared masters idempotently, so each test starts from the same rows. Empty results
 * are reported as FaultException messages, which the tests match by substring.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Model;
using Model.MainReports;
using Model.Settings;
using BusinessLogicLayer.MainReports;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class GlobalBillTests
    {
        private const string Boid = "IN30000120000001";

        public GlobalBillTests()
        {
            TestDb.Exec("TRUNCATE BillMaster, BillDetail, FinancialYear CASCADE");
            // Only this client's rows are deleted from these tables, and not the whole tables. ON
            // CONFLICT DO NOTHING keeps the client insert from failing when the row survives from
            // an earlier run.
            TestDb.Exec(@"DELETE FROM Holding WHERE CCLIENTBOID = @p0; DELETE FROM ClientTransaction WHERE CCLIENTBOID = @p0;
                DELETE FROM Ledger WHERE CACCOUNTCODE = @p0;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS) VALUES (1, @p0, 'Gita Iyer', '01') ON CONFLICT DO NOTHING", Boid);
            CYLEDOR.Global.IsBranch = "N";
            // The ISIN, the fee scheme and its charge codes 100, 900 and 901 are inserted
            // idempotently. The bill rows below refer to these codes.
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000G01011', 'Gamma Ltd') ON CONFLICT DO NOTHING;
                INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION) VALUES ('GB', 'Bill scheme') ON CONFLICT DO NOTHING;
                INSERT INTO ChargesMaster (CFEESMAINCODE, NFEESCODE, CFEESDESCRIPTION, DCHARGESTARTDATE) VALUES
                    ('GB', 100, 'Debit charges', '2020-01-01'), ('GB', 900, 'AMC', '2020-01-01'), ('GB', 901, 'AMC GST', '2020-01-01')
                    ON CONFLICT DO NOTHING");
        }

        /// <summary>
        /// A bill of 30 April 2026 for April at 9% CGST and 9% SGST: two debits (fee 100) and the AMC lines
        /// 900/901 of the given value, totalled as the bill run totals it.
        /// </summary>
        private static void SaveBill(double amc)
        {
            decimal taxable = 43 + (decimal)amc, gst = Math.Round(taxable * 0.09m, 2);
            TestDb.Exec(@"INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE, NBILLAMOUNT,
                    NCGSTPERCENT, NSGSTPERCENT, CGSTNUMBER, CCLBRSERVICESTATE, CCORPERSERVICESTATE)
                    VALUES (1, 7, @p0, '2026-04-30', '2026-04-01', '2026-04-30', @p2, 9, 9, '27AAAPL1234C1Z5', 'Maharashtra', 'Maharashtra');
                INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, CISINCODE, CDRCR, NQUANTITY, NVALUE, NFEESCODE, NCHARGES, NSDLCHARGE) VALUES
                    (1, 7, @p0, '2026-04-10', 'INE000G01011', 'D', 10, 1000, 100, 12.5, 4.5),
                    (1, 7, @p0, '2026-04-20', 'INE000G01011', 'D', 5, 500, 100, 12.5, 4.5),
                    (1, 7, @p0, '2026-04-30', NULL, NULL, 0, 0, 900, @p1, 0),
                    (1, 7, @p0, '2026-04-30', NULL, NULL, 0, 0, 901, 18, 0)", Boid, (decimal)amc, taxable + 2 * gst);
        }

        /// <summary>
        /// The requested bill date is the same date that SaveBill writes, so the bill screen finds
        /// bill 7.
        /// </summary>
        private static modClientWiseBill Request()
        {
            return new modClientWiseBill { CCLIENTBOID = Boid, CCLIENTNAME = "Gita Iyer", DSTSRTBILLDATE = new DateTime(2026, 4, 30) };
        }

        [Fact]
        public void ClientBillHasOneLinePerFeeCodeWithTheBillPeriod()
        {
            SaveBill(100);

            var lines = (List<modClientWiseBill>)new bllClientWiseBill(TestDb.User()).getClientWiseBill(Request()).Data;

            // Lines are grouped by fee code and returned in code order.
            Assert.Equal(new[] { 100, 900, 901 }, lines.ConvertAll(l => l.NFEESCODE));
            Assert.Equal(7, lines[0].NBILLNO);
            Assert.Equal("Debit charges", lines[0].CFEESDESCRIPTION);
            // The two debits under code 100 are merged into one line: 12.5 + 12.5 = 25 in value,
            // and 4.5 + 4.5 = 9 in the separate charge column.
            Assert.Equal(25, lines[0].NBILLVALUE);
            Assert.Equal(9, lines[0].NSDLCHARGE);
            // The line carries the bill period start from BillMaster.
            Assert.Equal(new DateTime(2026, 4, 1), lines[0].Dstarttransactiondate);
            Assert.Equal("Gita Iyer", lines[2].CCLIENTNAME);
        }

        [Fact]
        public void ZeroAmcDropsTheAmcLinesAndAMissingBillIsRefused()
        {
            SaveBill(0);
            var bill = new bllClientWiseBill(TestDb.User());

            Assert.Equal(100, Assert.Single((List<modClientWiseBill>)bill.getClientWiseBill(Request()).Data).NFEESCODE);
            var other = Request();
            other.DSTSRTBILLDATE = new DateTime(2026, 5, 31);
            // A bill date that has no bill is refused as a fault.
            Assert.Contains("No Records found", Assert.Throws<FaultException>(() => bill.getClientWiseBill(other)).Message);
        }

        [Fact]
        public void BillDetailListsTheTransactionsOfOneFeeCode()
        {
            SaveBill(100);
            var detail = new bllClientWiseBillDetail(TestDb.User());

            var lines = (List<modClientWiseBillDetail>)detail.getClientWiseBillDetail(
                new modClientWiseBillDetail { NBILLNO = 7, CBOID = Boid, NFEESCODE = 100, DSTSRTBILLDATE = new DateTime(2026, 4, 30) }).Data;

            // Only the rows under fee code 100 are returned, one per transaction and in date
            // order. The ISIN name is joined from ISINMaster.
            Assert.Equal(new[] { 1000.0, 500.0 }, lines.ConvertAll(l => l.NVALUE));
            Assert.Equal("Gamma Ltd", lines[0].CISINNAME);
            Assert.Equal(new DateTime(2026, 4, 10), lines[0].DTRANSACTIONDATE);
            Assert.Equal(new DateTime(2026, 4, 30), lines[1].DBILLDATE);
            Assert.Equal(12.5, lines[1].NCHARGES);
            // The request for an unknown fee code has no bill date, and it is refused because no
            // rows are found.
            Assert.Contains("No Record Found", Assert.Throws<FaultException>(() => detail.getClientWiseBillDetail(
                new modClientWiseBillDetail { NBILLNO = 7, CBOID = Boid, NFEESCODE = 200 })).Message);
        }

        /// <summary>
        /// The client's ledger (50 owed before April, 30 received on 15 April), a holding of 10 at 25 and one
        /// debit transaction in April, and the note lines of the three statements.
        /// </summary>
        private static void SaveStatements()
        {
            // The ledger has 50 owed before the bill period and 30 received inside it. The holding
            // of 10 at a closing rate of 25 is worth 250. On conflict, the ReportNotes upsert
            // clears note columns 2 to 5, so each note begins with its first-column text.
            TestDb.Exec(@"INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, CLEDGERNARRATION, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                    (1, @p0, '2026-03-15', 'JV1', 'March bill', 50, 0), (1, @p0, '2026-04-15', 'RC1', 'Received', 0, 30);
                INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE000G01011', '2026-04-29', 25) ON CONFLICT DO NOTHING;
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, 'INE000G01011', '2026-04-30', 10);
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CNSDLDESCRIPTION, CDRCR, DRNQUANTITY, NQUANTITY)
                    VALUES (1, @p0, 5001, 'INE000G01011', '2026-04-10', 'Debit to CM', 'D', 10, 10);
                INSERT INTO ReportNotes (NFIRMNUMBER, NCODE, CNOTE1) VALUES (1, 1, 'Holding note'), (1, 2, 'Transaction note'), (1, 3, 'Bill note')
                    ON CONFLICT (NFIRMNUMBER, NCODE) DO UPDATE SET CNOTE1 = EXCLUDED.CNOTE1, CNOTE2 = NULL, CNOTE3 = NULL, CNOTE4 = NULL, CNOTE5 = NULL", Boid);
        }

        /// <summary>
        /// Every section flag is switched on, and the client range covers just the one client.
        /// </summary>
        private static GlobalBillReportParam BillRequest(ReportType reportType)
        {
            return new GlobalBillReportParam
            {
                ReportType = reportType, FromDate = new DateTime(2026, 4, 30), ToDate = new DateTime(2026, 4, 30), FromClientCode = Boid, ToClientCode = Boid,
                IsGSTBill = true, IsAccountingInformation = true, IsPrintBillSummary = true, IsHoldingStatement = true, IsPrintFinancialStatement = true,
                IsTransactionStatementAll = true
            };
        }

        [Fact]
        public void BillDatesOfAPeriodAndNoneRaisesItsMessage()
        {
            SaveBill(100);
            var bill = new bllGlobalBill(TestDb.User());

            // The date range is passed as the second and third arguments. The April range yields
            // exactly the one bill date.
            Assert.Equal(new DateTime(2026, 4, 30), Assert.Single((List<modFromToDate>)bill.getGlobalBillDate(null, new DateTime(2026, 4, 1), new DateTime(2026, 4, 30)).Data).Date);
            // A range with no bills is refused with this message.
            Assert.Contains("Record Not Found", Assert.Throws<FaultException>(() => bill.getGlobalBillDate(null, new DateTime(2026, 5, 1), new DateTime(2026, 5, 31))).Message);
        }

        [Fact]
        public void PrintedBillNestsEachClientsSectionsAndTotalsTheChargesWithTheirGst()
        {
            SaveBill(100);
            SaveStatements();

            // The print form returns a ListContainer that holds one nested object per client under
            // "GlobalBill", plus the note strings under their own keys.
            var pack = (ListContainer)new bllGlobalBill(TestDb.User()).getGlobalBillRecord(BillRequest(ReportType.Print)).Data;

            var client = Assert.Single(pack.GetSourceOfKey<List<modClientDetailsX>>("GlobalBill"));
            // The period start is returned as a day/month/year string.
            Assert.Equal("01/04/2026", client.DSTARTDATE);
            Assert.Equal(new[] { 100, 900, 901 }, client.BillDetailsList.ConvertAll(b => b.NFEESCODE));
            // 25 with 9% CGST and 9% SGST gives 25 × 1.18 = 29.5.
            Assert.Equal(29.5, client.BillDetailsList[0].NGSTTOTAL, 2);
            // The place of service is the state name followed by a code in parentheses.
            Assert.Equal("Maharashtra (27)", client.BillDetailsList[0].CPLACEOFSERVICE);
            // 143 × 1.18 = 168.74, which matches the bill total from SaveBill.
            Assert.Equal(168.74, Assert.Single(client.BillSummary).NBILLVALUE, 2);
            var info = Assert.Single(client.BillInformation);
            // Opening 50, the previous bill and the current bill are both 168.74, and receipts are
            // 30.
            Assert.Equal(new[] { 50, 168.74, 30, 168.74 }, new[] { info.OPENING, info.PREVBILL, info.PREVRCPT, info.CURBILLAMT });
            // 50 + 168.74 − 30 = 188.74. A debit balance is labelled "Dr".
            Assert.Equal("188.74 Dr", info.Total);
            // 10 shares × 25 = 250.
            Assert.Equal(250, Assert.Single(client.HoldingList).VALUE);
            Assert.Equal(30, Assert.Single(client.FinancialList).CREDIT);
            Assert.Equal("5001", Assert.Single(client.TransactionAll).NNSDLDPMTRANSACTIONNO);
            // All transactions are listed, but the charged-transaction section stays null with
            // this data.
            Assert.Null(client.TransactionCharged);
            Assert.StartsWith("Bill note", pack.GetSourceOfKey<string>("GlobalBillNotes"));
            Assert.StartsWith("Holding note", pack.GetSourceOfKey<string>("HoldingNotes"));
        }

        [Fact]
        public void ExcelBillGivesFlatListsAndAZeroAmcDropsTheAmcLines()
        {
            SaveBill(0);
            SaveStatements();

            // The Excel form returns flat lists, each under its own key, instead of objects nested
            // per client.
            var pack = (ListContainer)new bllGlobalBill(TestDb.User()).getGlobalBillRecord(BillRequest(ReportType.Excel)).Data;

            var client = Assert.Single(pack.GetSourceOfKey<List<modGlobalClientDetails>>("ClientDetails"));
            Assert.Equal("27AAAPL1234C1Z5", client.CGSTNUMBER);
            Assert.Equal(100, Assert.Single(pack.GetSourceOfKey<List<modGlobalBillDetails>>("BillDetails")).NFEESCODE);
            // With amc 0, the summary is 43 × 1.18 = 50.74, that is, 25 × 1.18 = 29.5 plus 18 ×
            // 1.18 = 21.24.
            Assert.Equal(29.5 + 21.24, Assert.Single(pack.GetSourceOfKey<List<modGlobalBillSummary>>("BillSummary")).NBILLVALUE, 2);
            Assert.Equal(10, Assert.Single(pack.GetSourceOfKey<List<modGlobalBillHoldingStatement>>("HoldingStatement")).QTY);
            // In Excel form, the notes come as the first list of modGlobalBillNotes, and each
            // entry is tagged with its report.
            Assert.Contains(pack.GetSourceOfType<List<modGlobalBillNotes>>(0), n => n.GlobalReportType == ReportName.HoldingStatement && n.Notes.StartsWith("Holding note"));

            // A second client is added whose bill has only AMC lines, with non-zero charges.
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS) VALUES (1, 'IN30000120000002', 'Hari Rao', '01') ON CONFLICT DO NOTHING;
                INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE, NBILLAMOUNT)
                    VALUES (1, 8, 'IN30000120000002', '2026-04-30', '2026-04-01', '2026-04-30', 118);
                INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NFEESCODE, NCHARGES) VALUES
                    (1, 8, 'IN30000120000002', '2026-04-30', 900, 100), (1, 8, 'IN30000120000002', '2026-04-30', 901, 18)");
            var request = BillRequest(ReportType.Excel);
            request.ToClientCode = "IN30000120000002";
            var lines = ((ListContainer)new bllGlobalBill(TestDb.User()).getGlobalBillRecord(request).Data).GetSourceOfKey<List<modGlobalBillDetails>>("BillDetails");
            // The AMC lines of the second client remain because its AMC is non-zero, while the
            // first client's zero AMC lines stay dropped. Lines are listed client by client.
            Assert.Equal(new[] { "100", "900 IN30000120000002", "901 IN30000120000002" }, lines.ConvertAll(l => l.NFEESCODE + (l.CCLIENTBOID == Boid ? "" : " " + l.CCLIENTBOID)));
        }

        [Fact]
        public void StatementOfChargesChargesTheUnbilledDebitsWithoutSavingABill()
        {
            SaveBill(100);
            SaveStatements();
            // The fixed amount and the client's fee scheme let the statement price the May debit,
            // which was never billed.
            TestDb.Exec(@"UPDATE ChargesMaster SET NFIXEDAMOUNT = 12.5 WHERE CFEESMAINCODE = 'GB' AND NFEESCODE = 100;
                DELETE FROM FeesClientDetails WHERE CCLIENTBOID = @p0; INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE) VALUES (@p0, 'GB', '2026-01-01');
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CNSDLDESCRIPTION, CDRCR, DRNQUANTITY, NQUANTITY)
                    VALUES (1, @p0, 5002, 'INE000G01011', '2026-05-12', 'Debit to CM', 'D', 4, 4)", Boid);
            var request = BillRequest(ReportType.Excel);
            // Switching to the statement of charges computes charges for the period instead of
            // reading saved bills.
            request.ReportName = ReportName.StatementofChargesRequest;
            request.FromDate = new DateTime(2026, 5, 1);
            request.ToDate = new DateTime(2026, 5, 31);

            var pack = (ListContainer)new bllGlobalBill(TestDb.User()).getGlobalBillRecord(request).Data;

            var line = Assert.Single(pack.GetSourceOfKey<List<modGlobalBillDetails>>("BillDetails"));
            Assert.Equal(100, line.NFEESCODE);
            // One debit at the fixed 12.5 gives a single line under fee code 100.
            Assert.Equal(12.5, line.NBILLVALUE);
            // The same May period under the bill report is refused, so the statement run did not
            // save a bill.
            request.ReportName = ReportName.GlobalBill;
            Assert.Contains("Record not found", Assert.Throws<FaultException>(() => new bllGlobalBill(TestDb.User()).getGlobalBillRecord(request)).Message);
        }

        [Fact]
        public void APeriodWithoutBillsIsRefused()
        {
            SaveBill(100);
            var request = BillRequest(ReportType.Print);
            request.FromDate = request.ToDate = new DateTime(2026, 5, 31);

            // A period that ends on a day with no bill is refused with this message.
            Assert.Contains("Record not found", Assert.Throws<FaultException>(() => new bllGlobalBill(TestDb.User()).getGlobalBillRecord(request)).Message);
        }
    }
}
