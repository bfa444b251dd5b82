/*
 * Checks the combined bill, global bill, obligation bill and fees-details reports against one
 * seeded April 2026 bill. The constructor empties the billing tables before each test. SaveBill
 * writes one client with fee lines, transactions, holdings, ledger entries and report notes. Each
 * test then calls a business-logic class with TestDb.User() and asserts on the lists it returns.
 * Some tests add a second client after the first call and call the report again, so that second
 * call has to see both clients. The expected amounts follow from the seeded rows, for example a
 * bill of 147.50 made of 25 + 100 + 22.50.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Model;
using Model.MainReports;
using Model.MainReports.Masters;
using Model.Masters;
using Model.Transactions.BillDataGeneration;
using BusinessLogicLayer.MainReports;
using BusinessLogicLayer.MainReports.Masters;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class CombinedBillTests
    {
        public CombinedBillTests()
        {
            // xUnit builds a new instance for each test, so this truncate runs before every test,
            // and CASCADE also clears rows that reference the listed tables.
            TestDb.Exec("TRUNCATE FeesClientDetails, ChargesMaster, ClientMaster, BillMaster, BillDetail, ClientTransaction, Holding, Ledger, ReportNotes, OpeningBalance, AdditionalCharges, FinancialYear CASCADE");
            // FeesCodeMaster is not in the truncate list, so the two fee plans may already exist,
            // and ON CONFLICT DO NOTHING keeps the insert from failing.
            TestDb.Exec(@"INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION) VALUES ('STD', 'Standard'), ('GOLD', 'Gold')
                ON CONFLICT DO NOTHING");
            // The flag is static and shared by the whole process, so it is set to "N" before every
            // test instead of being taken from whatever ran before.
            CYLEDOR.Global.IsBranch = "N";
        }

        private const string Boid = "IN30000150000001";

        /// <summary>
        /// An April 2026 bill of two debit charges (12.50 each), an AMC of 100 and GST at 9% + 9%, with the
        /// debits' transactions, the holding on 30 April, a ledger (50 Dr before April, 40 Cr in April)
        /// and the notes of holding, transaction and bill.
        /// </summary>
        private static void SaveBill()
        {
            // All the inserts run as one command. The fee lines add up to the bill: 12.50 + 12.50
            // + 100 = 125, and CGST and SGST at 9% each give 11.25 + 11.25 = 22.50, so NBILLAMOUNT
            // is 147.50. The AMC line has no transaction number and no ISIN, so no
            // ClientTransaction row matches it.
            TestDb.Exec(@"INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE000G01011', 'Gamma Ltd') ON CONFLICT DO NOTHING;
                INSERT INTO ChargesMaster (CFEESMAINCODE, NFEESCODE, CFEESDESCRIPTION, DCHARGESTARTDATE) VALUES
                    ('STD', 100, 'Transaction charges', '2020-01-01'), ('STD', 900, 'AMC', '2020-01-01') ON CONFLICT DO NOTHING;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CLDCLIENTCODE) VALUES (1, @p0, 'Gita Iyer', 'LD7');
                INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE) VALUES (@p0, 'STD', '2025-04-01');
                INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE, NBILLAMOUNT, NCGSTPERCENT, NSGSTPERCENT,
                    NCGSTVALUE, NSGSTVALUE, CGSTNUMBER, CCLBRSERVICESTATE) VALUES (1, 11, @p0, '2026-04-30', '2026-04-01', '2026-04-30', 147.5, 9, 9, 11.25, 11.25, '27AAACB1234C1Z5', 'Maharashtra');
                INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NNSDLDPMTRANSACTIONNO, CISINCODE, NFEESCODE, NCHARGES) VALUES
                    (1, 11, @p0, '2026-04-10', 501, 'INE000G01011', 100, 12.5), (1, 11, @p0, '2026-04-20', 502, 'INE000G01011', 100, 12.5),
                    (1, 11, @p0, '2026-04-30', NULL, NULL, 900, 100);
                INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CNSDLDESCRIPTION, DRNQUANTITY) VALUES
                    (1, @p0, 501, 'INE000G01011', '2026-04-10', 'Delivery out to settlement 2026071', 10),
                    (1, @p0, 502, 'INE000G01011', '2026-04-20', 'Off market transfer', 5);
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES
                    (1, @p0, 'INE000G01011', 11, '2026-04-30', 20), (1, @p0, 'INE000G01011', 14, '2026-04-30', 5);
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, CLEDGERNARRATION, CLEDGERDEBITCREDIT, NLEDGERDEBITAMT, NLEDGERCREDITAMT) VALUES
                    (1, @p0, '2026-03-31', 'JV1', 'March bill', 'D', 50, 0), (1, @p0, '2026-04-15', 'BR1', 'Cheque received', 'C', 0, 40);
                INSERT INTO ReportNotes (NFIRMNUMBER, NCODE, CNOTE1, CNOTE2) VALUES (1, 1, 'Holding as per NSDL', NULL),
                    (1, 2, 'Transactions of the period', NULL), (1, 3, 'Pay within 15 days', 'Thank you')", Boid);
        }

        [Fact]
        public void CombinedBillAddsTheBillToTheLedgerForTheNetDue()
        {
            SaveBill();

            // The XtraReport type returns a dictionary keyed by data source name, and each
            // client's bill, transaction and ledger lines are nested under that client.
            var report = new bllCombinedBill(TestDb.User()).getCombinedBillRecord(new modCombinedBillParam { ReportType = Model.Settings.ReportType.XtraReport });

            var client = Assert.Single((List<modClientDetailsX>)report["CombinedBill"]);
            Assert.Equal("LD7", client.CLDCLIENTCODE);
            // The two fee-code-100 lines are summed into one "Transaction charges" line of 25, and
            // GST appears as its own line of 11.25 + 11.25 = 22.50.
            Assert.Equal(new[] { "Transaction charges", "AMC", "GST" }, client.CombinedBillDetails.ConvertAll(b => b.CFEESDESCRIPTION));
            Assert.Equal(new[] { 25.0, 100.0, 22.5 }, client.CombinedBillDetails.ConvertAll(b => b.NTOTAL));
            // Every detail line carries the bill total and the opening balance. The opening 50 is
            // the March debit, the only ledger entry dated before the 1 April start.
            Assert.Equal(147.5, client.CombinedBillDetails[0].NCURRENTTOTAL);
            Assert.Equal(50, client.CombinedBillDetails[0].NOPENINGBALANCE);
            // The expected text pairs the service state with 27, which is also the first two
            // characters of the bill's GST number.
            Assert.Equal("Maharashtra (27)", client.CombinedBillDetails[0].CPLACEOFSERVICE);

            // The two debits come first, then one line numbered 0 that carries the holding and the
            // charges not tied to a transaction.
            Assert.Equal(new[] { 501L, 502L, 0L }, client.CombinedBillTrans.ConvertAll(t => t.NTRANSNO));
            // The holding row of account type 11 appears as free (20), and the row of type 14
            // appears as pledged (5).
            Assert.Equal(20, client.CombinedBillTrans[2].NFREE);
            Assert.Equal(5, client.CombinedBillTrans[2].NPLEDGE);
            // The debit of 10 shares appears as a negative free quantity.
            Assert.Equal(-10, client.CombinedBillTrans[0].NFREE);
            Assert.Equal(12.5, client.CombinedBillTrans[1].NCHARGES);
            // Other charges on the last line are AMC plus GST, 100 + 22.50 = 122.50, so the total
            // there is 12.50 + 12.50 + 122.50 = 147.50.
            Assert.Equal(122.5, client.CombinedBillTrans[2].NOTHERCHARGER);
            Assert.Equal(147.5, client.CombinedBillTrans[2].NTRANTOTAL);

            // Only the April ledger entry is listed, because the March entry is already counted in
            // the opening balance.
            var ledger = Assert.Single(client.CombinedBillFinancial);
            Assert.Equal("15/04/2026", ledger.DLEDGERDATE.Replace('-', '/'));
            // A credit is shown as a negative amount.
            Assert.Equal(-40, ledger.NFINBALANCE);
            // Net due is opening plus bill minus credits: 50 + 147.50 - 40 = 157.50.
            Assert.Equal(157.5, ledger.NNETDUEAMOUNT);
            // The bill notes are the text of note code 3, with its second line added after a line
            // break.
            Assert.StartsWith("Pay within 15 days" + Environment.NewLine + "Thank you", (string)report["GlobalBillNotes"]);

            // a client with holding and ledger rows but no fee lines takes no charges or bill of the client before it
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, @p0, 'Hari Das');
                INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE) VALUES (1, 12, @p0, '2026-04-30', '2026-04-01', '2026-04-30');
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, 'INE000G01011', '2026-04-30', 7);
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, CLEDGERDEBITCREDIT, NLEDGERDEBITAMT) VALUES (1, @p0, '2026-04-20', 'JV2', 'D', 30)", "IN30000150000002");
            // The report is run again, and the test expects the seeded client first and the new
            // client at index 1.
            var second = ((List<modClientDetailsX>)new bllCombinedBill(TestDb.User()).getCombinedBillRecord(new modCombinedBillParam { ReportType = Model.Settings.ReportType.XtraReport })["CombinedBill"])[1];
            // The new client has no BillDetail rows, so it gets no bill detail list at all rather
            // than an empty one.
            Assert.Null(second.CombinedBillDetails);
            // Its one transaction line holds only its 7 shares of holding and a total of 0, so the
            // first client's charges do not carry over to it.
            Assert.Equal(0, Assert.Single(second.CombinedBillTrans).NTRANTOTAL);
            // Net due is just the April debit of 30, because this client has no earlier ledger
            // entry and no bill amount.
            Assert.Equal(30, Assert.Single(second.CombinedBillFinancial).NNETDUEAMOUNT);
        }

        [Fact]
        public void TheBillsPreviousBalanceAddsTheYearsOpeningBalance()
        {
            SaveBill();
            // The branch, company and 2026-2027 financial year rows are inserted before the
            // opening balance is saved below.
            TestDb.Exec(@"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('HO', 'Head Office') ON CONFLICT DO NOTHING;
                INSERT INTO CompanyMaster (NFIRMNUMBER, CDPID, CCOMPANYNAME) VALUES (1, 'IN300001', 'Sample DP') ON CONFLICT DO NOTHING;
                INSERT INTO FinancialYear VALUES (1, '2026-2027', '2026-04-01', '2027-03-31');
                INSERT INTO AdditionalCharges (CCLIENTBOID, DTRANSACTIONDATE, NFEESCODE, NMANUALRATE) VALUES (@p0, '2026-04-12', 950, 15)", Boid);
            // The opening of 500 Debit is saved for branch HO through the opening-balance class
            // rather than inserted directly.
            new Masters.bllOpeningBalance(TestDb.User()).saveOpeningbal(new modBranchwiseOpeningBalance { CBRANCHCODE = "HO" },
                new List<modBranchwiseOpeningBalance> { new modBranchwiseOpeningBalance { CACCOUNTCODE = Boid, NOPENING = 500, CDEBITCREDIT = "Debit" } });

            // The year's opening, 500 Dr, stands for the 50 Dr posted in March, the year before.
            var combined = new bllCombinedBill(TestDb.User()).getCombinedBillRecord(new modCombinedBillParam { ReportType = Model.Settings.ReportType.XtraReport });
            // The expected 500, rather than 550, shows that the March ledger debit is not added on
            // top of the year's opening.
            Assert.Equal(500, Assert.Single((List<modClientDetailsX>)combined["CombinedBill"]).CombinedBillDetails[0].NOPENINGBALANCE);
            // IsAccountingInformation is set here; without it the global bill leaves its financial
            // list null, as a later test shows.
            var global = new bllGlobalBillX(TestDb.User()).getGlobalBillRecords(new GlobalBillReportParam { ReportName = Model.Settings.ReportName.GlobalBill,
                FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30), IsAccountingInformation = true });
            Assert.Equal(500, Assert.Single(Assert.Single((List<modClientDetailsX>)global["GlobalBill"]).BillInformation).OPENING);
            // The obligation bill result is unpacked into a ListContainer, and its first list
            // holds the client's previous balance.
            var obligation = TestDb.Unpack<ListContainer>(new MainReports.ClientWiseDetails.bllObligationBill(TestDb.User()).getObligationReport(
                new BillPreparationParam { FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30) }));
            // All three reports give the same previous balance of 500.
            Assert.Equal(500, Assert.Single((List<modObligationBill>)obligation[0]).NPREVIOUSBAL);
        }

        [Fact]
        public void CombinedBillForMailSendsFlatListsWithWrappedParticulars()
        {
            SaveBill();

            // The Email report type goes through getCombinedBillRecordFile. It returns a
            // ListContainer of flat lists: clients, bill lines, transactions and ledger lines,
            // followed by the notes string.
            var container = (ListContainer)new bllCombinedBill(TestDb.User()).getCombinedBillRecordFile(new modCombinedBillParam { ReportType = Model.Settings.ReportType.Email }).Data;

            // The client rows carry no nested detail lists, and the three bill lines sit in a list
            // of their own.
            Assert.Null(Assert.Single((List<modClientDetailsX>)container[0]).CombinedBillDetails);
            Assert.Equal(3, ((List<modCombinedBillDetails>)container[1]).Count);
            var trans = (List<modCombinedBillTrans>)container[2];
            // The expected particulars are built with the same FormateNotes call at width 28, so
            // the test does not hard-code the wrapped text.
            Assert.Equal(bllHolding.FormateNotes("Delivery out to settlement 2026071", 28), trans[0].CPARTICULARS);
            // The net due is the same 50 + 147.50 - 40 = 157.50 as in the nested form.
            Assert.Equal(157.5, Assert.Single((List<modCombinedBillFinancial>)container[3]).NNETDUEAMOUNT);
            Assert.StartsWith("Pay within 15 days", (string)container[4]);

            // a second client's lines carry its own bill, opening and ledger: 100 + 20 Dr before April + 30 Dr in April
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, @p0, 'Hari Das');
                INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE, NBILLAMOUNT) VALUES (1, 12, @p0, '2026-04-30', '2026-04-01', '2026-04-30', 100);
                INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NFEESCODE, NCHARGES) VALUES (1, 12, @p0, '2026-04-30', 900, 100);
                INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, CLEDGERDEBITCREDIT, NLEDGERDEBITAMT) VALUES
                    (1, @p0, '2026-03-31', 'JV2', 'D', 20), (1, @p0, '2026-04-20', 'JV3', 'D', 30)", "IN30000150000002");
            container = (ListContainer)new bllCombinedBill(TestDb.User()).getCombinedBillRecordFile(new modCombinedBillParam { ReportType = Model.Settings.ReportType.Email }).Data;
            // With a second client added, the clients are numbered 1 and 2 in INDEX.
            Assert.Equal(new[] { 1, 2 }, ((List<modClientDetailsX>)container[0]).ConvertAll(c => c.INDEX));
            // The flat list holds the lines of both clients, so this client's lines are picked out
            // by BO id.
            var bill = ((List<modCombinedBillDetails>)container[1]).FindAll(b => b.CCLIENTBOID == "IN30000150000002");
            // Its one bill line shows its own bill of 100 and its own opening of 20 from its March
            // debit.
            Assert.Equal(new[] { 100.0, 20.0 }, new[] { Assert.Single(bill).NCURRENTTOTAL, bill[0].NOPENINGBALANCE });
            // The first client's bill line is unchanged at 147.50.
            Assert.Equal(147.5, ((List<modCombinedBillDetails>)container[1])[0].NCURRENTTOTAL);
            // Net due for each client: 50 + 147.50 - 40 = 157.50, and 20 + 100 + 30 = 150.
            Assert.Equal(new[] { 157.5, 150.0 }, ((List<modCombinedBillFinancial>)container[3]).ConvertAll(f => f.NNETDUEAMOUNT));
        }

        [Fact]
        public void GlobalBillXKeepsThePaiseOfTheBillSummaryAndSplitsTheNotes()
        {
            SaveBill();

            // Bill summary and holding statement are switched on; accounting information is not.
            var report = new bllGlobalBillX(TestDb.User()).getGlobalBillRecords(new GlobalBillReportParam
            {
                ReportName = Model.Settings.ReportName.GlobalBill, FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30),
                IsPrintBillSummary = true, IsHoldingStatement = true
            });

            var client = Assert.Single((List<modClientDetailsX>)report["GlobalBill"]);
            // The summary keeps 147.50 with its fraction rather than a rounded value.
            Assert.Equal(147.5, Assert.Single(client.BillSummary).NBILLVALUE);
            // Bill details come one per fee code, so the two code-100 lines give one entry,
            // followed by the AMC's 900.
            Assert.Equal(new[] { 100, 900 }, client.BillDetailsList.ConvertAll(b => b.NFEESCODE));
            // Both holding rows, of account types 11 and 14, are listed.
            Assert.Equal(2, client.HoldingList.Count);
            // The financial list stays null because IsAccountingInformation was not set.
            Assert.Null(client.FinancialList);
            // The notes are split into three entries by note code: 1 for holding, 2 for
            // transactions and 3 for the bill.
            Assert.StartsWith("Holding as per NSDL", (string)report["HoldingNotes"]);
            Assert.StartsWith("Transactions of the period", (string)report["TransactionNotes"]);
            Assert.StartsWith("Pay within 15 days", (string)report["GlobalBillNotes"]);
            Assert.Equal("tester", report["UserName"]);
        }

        [Fact]
        public void CombinedBillWithoutBillsIsRefused()
        {
            // After the constructor no BillMaster rows exist, so the default parameter finds no
            // bill and a FaultException carries the message.
            var ex = Assert.Throws<FaultException>(() => new bllCombinedBill(TestDb.User()).getCombinedBillRecord(new modCombinedBillParam()));
            Assert.Equal("Record not Found for given Client", ex.Message);
        }

        [Fact]
        public void FeesDetailsListEachClientsTariffPeriods()
        {
            // The client is written with a branch, a family code and an LD code, so the report has
            // these details to show.
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CLDCLIENTCODE)
                VALUES (1, '1203320000000011', 'Asha Rao', 'HO', 'F1', 'LD11')");
            // The client has two tariff periods: STD ends on 31 March 2025, and GOLD starts on 1
            // April 2025 with no end date.
            TestDb.Exec(@"INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE, DTODATE) VALUES
                ('1203320000000011', 'STD', '2024-04-01', '2025-03-31'), ('1203320000000011', 'GOLD', '2025-04-01', NULL)");

            var fees = (List<modFeesCodeReport>)new bllFeesDetails(TestDb.User()).getFeesDetails(new modFeesCodeReportParam()).Data;

            // Each FeesClientDetails row gives one report row, STD first and then GOLD, and each
            // row carries the client's name and LD code.
            Assert.Equal(new[] { "STD", "GOLD" }, fees.ConvertAll(f => f.CFEESMAINCODE));
            Assert.Equal("Asha Rao", fees[0].CCLIENTNAME);
            Assert.Equal("LD11", fees[0].CLDCLIENTCODE);
            Assert.Equal(new DateTime(2025, 3, 31), fees[0].DCHARGESEND);
            Assert.Equal(new DateTime(2025, 4, 1), fees[1].DCHARGESTARTDATE);
            // A NULL end date comes back as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, fees[1].DCHARGESEND);
        }

        [Fact]
        public void FeesDetailsWithoutAssignmentsSendTheirMessage()
        {
            // The constructor emptied FeesClientDetails, so no client has a plan and the class
            // refuses with this message.
            var ex = Assert.Throws<FaultException>(() => new bllFeesDetails(TestDb.User()).getFeesDetails(new modFeesCodeReportParam()));
            Assert.Equal("Fees Code Details not found.", ex.Message);
        }
    }
}
