/*
 * Runs each flat-file import of the business layer against a real database and checks the rows it
 * returns, the summary text it reports and the table rows it leaves behind. The constructor resets
 * the shared tables and seeds one client and one ISIN before every test. Upload writes a file's
 * lines into the Downloads folder under the base directory, and Import or Instructions then pass
 * only the bare file name to the import call. Assertions read database state back through Scalar,
 * so each test depends on the seed and on its own earlier steps in the same method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.IsinWiseDetails;
using BusinessLogicLayer.MISReports;
using BusinessLogicLayer.Transactions.BillDataGeneration;
using Model.Files;
using Model.Helper;
using Model.MainReports.IsinWiseDetails;
using Model.MISReports;
using Model.Transactions.BillDataGeneration;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so the constructor's reset runs before each one
    /// and no test can rely on rows left by another.
    /// </summary>
    public class ImportFilesTests
    {
        /// <summary>
        /// The seeded client's BO id; several SQL strings repeat this literal, so both must change
        /// together.
        /// </summary>
        private const string Client = "1209990000000001";
        /// <summary>
        /// The seeded ISIN; its master row is upserted in the constructor, and tests that touch the
        /// ban flag or RTA code depend on that reset.
        /// </summary>
        private const string Isin = "INE999A01011";

        public ImportFilesTests()
        {
            // Truncates with CASCADE so dependent rows go too, then deletes only rows whose keys
            // carry the test prefixes or numbers used below, such as IMPRTA, IMPPOA, tag IMP and
            // transaction 990001. The ISIN upsert clears CISBANNED and CRTACODE again, since the
            // banned-list and RTA tests set them, and the client upsert resets its name and
            // branch.
            TestDb.Exec(@"TRUNCATE ImpExpLog, BPMaster, BankMaster, SettlementMaster, ClosingRateMaster, POATargetClientMapping, FeesCodeChangeLog,
                FeesClientDetails, BankStatement, Holding, ClientTransaction, POADetails, CorpSignatory, CorpSign, CorpSignClient, ACAMaster, CorporateActionMaster, DISScanImage, DISResponse CASCADE; DELETE FROM RTAMaster WHERE CRTACODE LIKE 'IMPRTA%';
                DELETE FROM ClientInstruction WHERE NTRANSACTION = 990001;
                DELETE FROM PledgeInstruction WHERE CPLEDGORBOID = '1209990000000001' OR NTRANSACTION = 990001;
                DELETE FROM SlipBookIssue WHERE CSLIPBOOKTAG = 'IMP'; DELETE FROM CustomerSignMaster WHERE CCLIENTBOID = '1209990000000001';
                DELETE FROM ClientMaster WHERE CCLIENTBOID = '1209990000000002'; DELETE FROM SlipBook WHERE CSLIPBOOKTAG = 'IMP';
                DELETE FROM ISINMaster WHERE CISINCODE LIKE 'INE999%' AND CISINCODE <> 'INE999A01011'; DELETE FROM POASignatory WHERE CPOAID LIKE 'IMPPOA%'; DELETE FROM POAMaster WHERE CPOAID LIKE 'IMPPOA%';
                INSERT INTO ClientStatusMaster (CDPSTATUS, CDPSTATUSDESCRIPTION) VALUES ('01', 'Active') ON CONFLICT DO NOTHING;
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES ('INE999A01011', 'Import Test Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = 'Import Test Ltd', CISBANNED = 'N', CRTACODE = NULL;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE) VALUES (1, '1209990000000001', 'Import Client', NULL)
                ON CONFLICT (NFIRMNUMBER, CCLIENTBOID) DO UPDATE SET CCLIENTNAME = 'Import Client', CBRANCHCODE = NULL");
            // Every test starts with the global IsBranch flag set to N, whatever an earlier test
            // left in it.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Writes the given lines to Downloads and returns only the file name, which is what the
        /// import models receive in icfilename.
        /// </summary>
        private static string Upload(string name, params string[] lines)
        {
            // CreateDirectory does nothing if the folder already exists, so repeated uploads in
            // one run are fine.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads");
            Directory.CreateDirectory(folder);
            // Lines are joined with the platform newline and one more newline is appended, so the
            // last line ends like the others; an existing file of the same name is overwritten.
            File.WriteAllText(Path.Combine(folder, name), string.Join(Environment.NewLine, lines) + Environment.NewLine);
            return name;
        }

        /// <summary>
        /// Sends one file through InsertCommonImportFiles and returns its payload as T, passing the
        /// summary text out through result.
        /// </summary>
        private static T Import<T>(modTypes.ImportTypes type, string file, out string result)
        {
            // icfiletime is fixed for every import made here; the DIS valuation test relies on
            // that value as the rate date it stores.
            var import = new modImportFiles { FileType = type, icfilename = file, icfiletime = "12/12/2026" };
            var zip = new bllImportFiles(TestDb.User()).InsertCommonImportFiles(import, null, out result);
            // When the returned object already holds Data it is cast straight to T; otherwise
            // TestDb.Unpack is asked to produce T from it.
            return zip.Data != null ? (T)zip.Data : TestDb.Unpack<T>(zip);
        }

        [Fact]
        public void CorporateActionRateFilesMarkTheirTransactions()
        {
            // Two credit transactions, 6001 and 6002, are seeded so the rate files have something
            // to mark.
            TestDb.Exec(@"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, DTRANSACTIONDATE, CDRCR, CRNQUANTITY, NQUANTITY)
                VALUES (1, '1209990000000001', 6001, 'INE999A01011', '2026-12-10', 'C', 20, 20), (1, '1209990000000001', 6002, 'INE999A01011', '2026-12-10', 'C', 5, 5)");
            // Line one names 6001, line two names 6009 which has no transaction, and line three
            // has x where the transaction number goes.
            Upload("calt.csv", "1," + Isin + ",6001,20,10/12/2026", "2," + Isin + ",6009,20,10/12/2026", "3," + Isin + ",x,20,10/12/2026");
            string result;
            var rows = Import<List<modImportTransactionCOD>>(modTypes.ImportTypes.imImpCorpActionLessThanRate, "calt.csv", out result);
            Assert.Equal(new[] { "Success", "Failed", "Failed" }, rows.ConvertAll(r => r.Result));
            // Successful rows carry an empty Reason, not null, so the arrays compare element by
            // element.
            Assert.Equal(new[] { "", "Transaction not found.", "DPM transaction number must be a number." }, rows.ConvertAll(r => r.Reason));

            Upload("camt.csv", "1," + Isin + ",6002,5,10/12/2026");
            // A second file of the more-than-rate type marks 6002, so both types of corporate
            // action rate land in the same table.
            Assert.Equal("Success", Assert.Single(Import<List<modImportTransactionCOD>>(modTypes.ImportTypes.imImpCorpActionMoreThanRate, "camt.csv", out result)).Result);
            // STRING_AGG concatenates each transaction number with its stored rate flag, giving
            // 6001L from the less-than file and 6002M from the more-than file.
            Assert.Equal("6001L,6002M", Scalar("SELECT STRING_AGG(NNSDLDPMTRANSACTIONNO || CCORPACTIONRATE, ',' ORDER BY NNSDLDPMTRANSACTIONNO) FROM ClientTransaction"));
        }

        [Fact]
        public void BoResponseForCorporatesUpdatesTheirClients()
        {
            // The second line names a BO id that is not in ClientMaster and leaves the maker and
            // checker fields empty.
            Upload("boresp.csv", Client + ",DPREF77,HO,Import Client,A,01,MAKER1,CHECKER1", "1209990000000009,DPREF78,HO,Nobody,A,01,,");
            string result;
            var rows = Import<List<modImportBoresponseCorporate>>(modTypes.ImportTypes.imBOResponseCorporate, "boresp.csv", out result);
            Assert.Equal(new[] { "Success", "Failed" }, rows.ConvertAll(r => r.Result));
            Assert.Equal("Client not found.", rows[1].Reason);
            // Reads back the internal reference, status flag and checker written onto the seeded
            // client by the first line.
            Assert.Equal("DPREF77:A:CHECKER1", Scalar("SELECT CDPINTERNALREFERENCENO || ':' || CSTATUSFLAG || ':' || CCHECKER FROM ClientMaster WHERE CCLIENTBOID = '1209990000000001'"));
        }

        [Fact]
        public void ClientModificationResponsesAreStoredOnTheExportedRequests()
        {
            // Seeds one modification request in status V with batch number 1 for the import to
            // find.
            TestDb.Exec(@"DELETE FROM ClientModificationRequest WHERE CCLIENTBOID = '1209990000000001';
                INSERT INTO ClientModificationRequest (NFIRMNUMBER, CREFERENCENO, CCLIENTBOID, CSTATUS, NBATCHNO) VALUES (1, 'IMPMOD1', '1209990000000001', 'V', 1)");
            // Three response lines for the same client: R with a reason, A, and X.
            Upload("cmresp.csv", Client + ",Import Client,IMPCL,R,Address proof missing", Client + ",Import Client,IMPCL,A,", Client + ",Import Client,IMPCL,X,");
            string result;
            var rows = Import<List<modImportResponseClientModfi>>(modTypes.ImportTypes.imResponseClientMaster, "cmresp.csv", out result);
            Assert.Equal(new[] { "Success", "Failed", "Failed" }, rows.ConvertAll(r => r.Result));
            // The first line uses up the only waiting request, so the A line finds none left, and
            // X fails its own status check.
            Assert.Equal(new[] { "", "No exported modification request of the client awaits a response.", "Status must be A or R." }, rows.ConvertAll(r => r.Reason));
            // The rejection status and reason from the first line are stored on request IMPMOD1.
            Assert.Equal("R:Address proof missing", Scalar("SELECT CRESPONSESTATUS || ':' || CRESPONSEREASON FROM ClientModificationRequest WHERE CREFERENCENO = 'IMPMOD1'"));
        }

        [Fact]
        public void FeeChangePreviewListsTheRowsOfTheUploadedFile()
        {
            // The second line holds only blanks and commas and does not appear in the preview,
            // while the X line with empty fee codes does.
            Upload("feepreview.csv", Client + ",F1,F2,01/10/2026", " , , , ", "X,,,");
            var rows = (List<modImportFeesCodeChange>)new bllImportFiles(TestDb.User()).getOpeningImportData(
                new modImportFiles { icfilename = "feepreview.csv", icsrcfile = "feepreview" }).Data;

            // Preview rows come straight from the file through getOpeningImportData; nothing is
            // asked of the database here.
            Assert.Equal(new[] { Client, "X" }, rows.ConvertAll(r => r.ClientBOID));
            Assert.Equal("F2", rows[0].NewFeesCode);
            // A new file is written without the trailing newline that Upload adds, and the single
            // line is still read.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads", "feelast.csv"), Client + ",F1,F3,01/10/2026");
            Assert.Equal("F3", Assert.Single((List<modImportFeesCodeChange>)new bllImportFiles(TestDb.User()).getOpeningImportData(
                new modImportFiles { icfilename = "feelast.csv", icsrcfile = "feelast" }).Data).NewFeesCode);
        }

        [Fact]
        public void FeeChangePreviewRefusesOtherExtensionsAndBlankFiles()
        {
            var files = new bllImportFiles(TestDb.User());
            // The extension is checked before the file is opened, so a .pdf name fails even though
            // no such file exists.
            Assert.Equal("Wrong file Extension.", Assert.Throws<FaultException>(() => files.getOpeningImportData(new modImportFiles { icfilename = "a.pdf", icsrcfile = "a" })).Message);
            // A file whose only line is blank fields gives the same Records not found fault as an
            // empty one.
            Upload("blank.txt", " , , , ");
            Assert.Equal("Records not found.", Assert.Throws<FaultException>(() => files.getOpeningImportData(new modImportFiles { icfilename = "blank.txt", icsrcfile = "blank" })).Message);
        }

        [Fact]
        public void IsinMasterLinesAreStoredOrRefusedOneByOne()
        {
            // Line two has a six-character ISIN and line three has only two fields.
            Upload("isin.csv", "INE999B01012,NEWCO,C1,New Co Ltd,1", "INE999,BAD,C2,Bad Isin,1", "INE999C01013,SHORT");
            string result;
            var rows = Import<List<modImportISINMaster>>(modTypes.ImportTypes.imISINMaster, "isin.csv", out result);

            // The summary is 99 followed by the count text, here 1 of 3, since only the first line
            // is stored.
            Assert.Equal("99" + "1 of 3 record(s) imported.", result);
            // The rows come back ordered by ISIN code, so the short INE999 line is first though it
            // was second in the file.
            Assert.Equal(new[] { "INE999", "INE999B01012", "INE999C01013" }, rows.ConvertAll(r => r.ISINCode));
            Assert.Equal(new[] { "Failed", "Success", "Failed" }, rows.ConvertAll(r => r.Result));
            // Each failing row carries its own reason, so a bad line does not stop the lines after
            // it.
            Assert.Equal(new[] { "ISIN must have 12 characters.", "", "Expected 5 fields." }, rows.ConvertAll(r => r.Reason));
            Assert.Equal("New Co Ltd", Scalar("SELECT CCOMPANYNAME FROM ISINMaster WHERE CISINCODE = 'INE999B01012'"));
        }

        [Fact]
        public void ClosingRatesAreStoredForKnownIsinsOnly()
        {
            // The second line names an ISIN absent from ISINMaster.
            Upload("rates.csv", "11/12/2026," + Isin + ",Import Test Ltd,125.50", "11/12/2026,INE999Z99999,Unknown,10");
            string result;
            var rows = Import<List<modImportClosingRateMaster>>(modTypes.ImportTypes.imClosingRateMaster, "rates.csv", out result);

            Assert.Equal(new[] { "Success", "Failed" }, rows.ConvertAll(r => r.Result));
            Assert.Equal("Not stored.", rows[1].Reason);
            // The rate is stored with four decimal places, so 125.50 reads back as 125.5000.
            Assert.Equal("125.5000", Scalar("SELECT CLOSINGRATE::TEXT FROM ClosingRateMaster WHERE CISINCODE = 'INE999A01011' AND DTRANSACTIONDATE = '2026-12-11'"));
        }

        [Fact]
        public void BrokersBanksAndSettlementsAreStored()
        {
            string result;
            // One broker line with three empty address fields.
            Upload("bp.csv", "IN565999,Test Broker,Street 1,,,Mumbai,400001,022123,022124");
            var brokers = Import<List<modImportList>>(modTypes.ImportTypes.imBrokerList, "bp.csv", out result);
            Assert.Equal("Success", Assert.Single(brokers).Result);
            Assert.Equal("Test Broker", Scalar("SELECT CBPNAME FROM BPMaster WHERE CBPID = 'IN565999'"));

            // The first bank line is complete and the second has most fields empty and X as its
            // last field; only the first is stored.
            Upload("bank.csv", "B1,State Bank,Fort,SBIN0000001,400002001,Addr1,,,,400001,1", "B2,Other Bank,Fort,,,,,,,,X");
            var banks = Import<List<modImportBankMaster>>(modTypes.ImportTypes.imBankMaster, "bank.csv", out result);
            Assert.Equal(new[] { "Success", "Failed" }, banks.ConvertAll(b => b.Result));
            Assert.Equal("SBIN0000001", Scalar("SELECT CBANKIFSC FROM BankMaster WHERE CBANKID = 'B1'"));

            // Nine fields with day-first dates; the last one becomes PayOutDate.
            Upload("sett.csv", "IN001002,NR,2026240,10/12/2026,10/12/2026,11/12/2026,10:30,11/12/2026,12/12/2026");
            var settlements = Import<List<modImportSettlementMaster>>(modTypes.ImportTypes.imSettlementMaster, "sett.csv", out result);
            // The expected DateTime is year, month, day, which checks that the file's dates are
            // read day first.
            Assert.Equal(new DateTime(2026, 12, 12), Assert.Single(settlements).PayOutDate);
            Assert.Equal("2026-12-11", Scalar("SELECT DPAYINDATE::TEXT FROM SettlementMaster WHERE CSETTLEMENTNO = '2026240'"));
        }

        [Fact]
        public void AcaAndCorporateActionMastersAreStored()
        {
            string result;
            // The second line has x where the transaction number goes and empty ISINs.
            Upload("aca.csv", "7001," + Isin + "," + Isin + ",INE999B01012,Bonus 1:1", "x,,,,");
            var aca = Import<List<modImportACAMaster>>(modTypes.ImportTypes.imACAMaster, "aca.csv", out result);
            Assert.Equal(new[] { "Success", "Failed" }, aca.ConvertAll(a => a.Result));
            Assert.Equal("INE999B01012", Scalar("SELECT CCREDITISIN FROM ACAMaster WHERE NDMTRANSACTIONNO = 7001"));

            // The second corporate action has Z in its debit/credit field.
            Upload("ca.csv", "7001,C," + Isin + ",Bonus credit", "7002,Z," + Isin + ",Bad");
            var ca = Import<List<modImportCorporateMaster>>(modTypes.ImportTypes.imCorporateMaster, "ca.csv", out result);
            Assert.Equal("DC must be D or C.", ca[1].Reason);
            Assert.Equal("C", Scalar("SELECT CDRCR FROM CorporateActionMaster WHERE NDMTRANSACTIONNO = 7001"));
        }

        [Fact]
        public void SlipBooksAreIssuedToTheirClients()
        {
            // One book, number 1, slips 101 to 110, is seeded under tag IMP for the issue file to
            // hand out.
            TestDb.Exec(@"INSERT INTO SlipBookTagMaster (CSLIPBOOKTAG, CSLIPBOOKTAGCODE, CSLIPBOOK) VALUES ('IMP', 'IM', 'Import books') ON CONFLICT DO NOTHING;
                INSERT INTO SlipBook (NFIRMNUMBER, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTSLIPNO, NENDSLIPNO, NOOFSLIPS) VALUES (1, 'IMP', 1, 101, 110, 10)");
            // The same book is listed twice for the same client.
            Upload("slips.csv", Client + ",01/12/2026,1,IMP", Client + ",01/12/2026,1,IMP");
            string result;
            var rows = Import<List<modSlipBookIssue>>(modTypes.ImportTypes.imSlipBookIssue, "slips.csv", out result);

            Assert.Equal(new[] { "Issued", "Failed" }, rows.ConvertAll(r => r.Status));
            // The second line fails because the first has already issued book 1, so duplicates
            // inside one file are caught.
            Assert.Equal(new[] { "", "Book 1 is already issued." }, rows.ConvertAll(r => r.Reason));
            Assert.Equal("Import Client", rows[0].ClientName);
            // Issuing a book sets its CALLOTED flag to Y.
            Assert.Equal("Y", Scalar("SELECT CALLOTED FROM SlipBook WHERE CSLIPBOOKTAG = 'IMP' AND NBOOKNUMBER = 1"));
        }

        [Fact]
        public void IndividualAndCorporatePoasAreStoredWithTheirType()
        {
            string result;
            // The individual POA line ends with an empty closure date.
            Upload("poai.csv", "IMPPOA1,Ravi Shah,RAVI,01,01/04/2026,");
            var individual = Import<List<modImportPOAMasterIndividual>>(modTypes.ImportTypes.imPOAMasterIndividual, "poai.csv", out result);
            Assert.Equal(new DateTime(2026, 4, 1), Assert.Single(individual).ActivationDt);
            // An empty closure date gives null, not a default date.
            Assert.Null(individual[0].ClosureDt);

            // The second corporate line has x where the minimum signatory count goes.
            Upload("poac.csv", "IMPPOA2,ACME,Acme Brokers Ltd,2,3,01,01/04/2026,,New", "IMPPOA3,BAD,Bad,x,3,01,,,");
            var corporate = Import<List<modImportPOAMasterCorporate>>(modTypes.ImportTypes.imPOAMasterCorporate, "poac.csv", out result);
            Assert.Equal(new[] { "Success", "Failed" }, corporate.ConvertAll(p => p.Result));
            Assert.Equal("I,C", Scalar("SELECT STRING_AGG(CPOAIDTYPE, ',' ORDER BY CPOAID) FROM POAMaster WHERE CPOAID IN ('IMPPOA1', 'IMPPOA2')"));
            // The fourth field of the corporate line, 2, is stored as the minimum number of
            // signatories.
            Assert.Equal("2", Scalar("SELECT NMINNOOFSIGN::TEXT FROM POAMaster WHERE CPOAID = 'IMPPOA2'"));
        }

        [Fact]
        public void RtasAndClientPoaMappingsAreStored()
        {
            string result;
            // The RTA line carries the seeded ISIN as its second field.
            Upload("rta.csv", "IMPRTA1," + Isin + ",Link Intime,Mr Rao,Manager,Street,,,Mumbai,400001,022555,,rta@example.com");
            var rtas = Import<List<modImportRTAMaster>>(modTypes.ImportTypes.imRTAMaster, "rta.csv", out result);
            Assert.Equal("Link Intime", Assert.Single(rtas).RTAName);
            // Importing the RTA also writes its code onto the named ISIN, which is why the
            // constructor sets CRTACODE back to null.
            Assert.Equal("IMPRTA1", Scalar("SELECT CRTACODE FROM ISINMaster WHERE CISINCODE = 'INE999A01011'"));

            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('IMPPOA7', 'Mapped POA')");
            // The first mapping names IMPPOA7, seeded just above; the second names IMPPOA6, which
            // is not in POAMaster.
            Upload("poamap.csv", Client + ",01/04/2026,,Active,F,IMPPOA7,I", Client + ",01/04/2026,,Active,F,IMPPOA6,I");
            var maps = Import<List<modImportPOAMapping>>(modTypes.ImportTypes.imPOAMapping, "poamap.csv", out result);
            Assert.Equal(new[] { "Success", "Failed" }, maps.ConvertAll(m => m.Result));
            Assert.Equal("Active", Scalar("SELECT CPOASTATUS FROM POADetails WHERE CCLIENTBOID = '1209990000000001' AND CPOAID = 'IMPPOA7'"));
        }

        [Fact]
        public void ImportedDebitIsValuedAndBilledOnItsQuantity()
        {
            // Clears the bill tables and sets up a tariff IMP with a 1% charge, a minimum of 5 and
            // no fixed amount, effective from the start of the year and assigned to the client.
            TestDb.Exec(@"TRUNCATE BillMaster, BillDetail, ChargesMaster, FeesCodeMaster CASCADE;
                INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION) VALUES ('IMP', 'Import tariff');
                INSERT INTO ChargesMaster (CFEESMAINCODE, NFEESCODE, CFEESDESCRIPTION, NPERCENTAGE, NMINIMUM, NFIXEDAMOUNT, CAPPLYSERVICETAX, DCHARGESTARTDATE)
                    VALUES ('IMP', 10, 'Debit charges', 1, 5, 0, 'N', '2026-01-01');
                INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE) VALUES ('1209990000000001', 'IMP', '2026-01-01')");
            string result;
            // Rates 40 and 44 are set for the two days the transactions fall on.
            Upload("rates.csv", "10/12/2026," + Isin + ",Import Test Ltd,40", "11/12/2026," + Isin + ",Import Test Ltd,44");
            Import<List<modImportClosingRateMaster>>(modTypes.ImportTypes.imClosingRateMaster, "rates.csv", out result);
            // The debit line is kept in a variable so it can be listed twice with the same
            // transaction number 5002.
            string debit = Client + ",HO,11/12/2026,5002,78," + Isin + ",D,IN300002,20,10000001,2026240,IN001002,IN565999,5";
            Upload("sot.csv", Client + ",HO,10/12/2026,5001,77," + Isin + ",C,IN300002,100,10000001,2026240,IN001002,IN565999,5", debit, debit);
            var rows = Import<List<modImportStatementOfTransaction>>(modTypes.ImportTypes.imgStatementOfTransaction, "sot.csv", out result);
            // The repeated debit is refused, so only one debit of 20 exists for valuation and
            // billing.
            Assert.Equal(new[] { "Success", "Success", "Failed" }, rows.ConvertAll(r => r.Result));

            var user = TestDb.User();
            var valuation = Assert.Single(TestDb.Unpack<List<modTransactionValuation>>(new bllTransactionValuation(user).getTransactionValuation(
                new TransactionValuationParam { DFROMDATE = new DateTime(2026, 12, 10), DTODATE = new DateTime(2026, 12, 11) })));
            // The expected 4880 equals 100 × 40 for the credit plus 20 × 44 for the debit.
            Assert.Equal(4880, valuation.NQUANTITY_VALUE);
            // 1% of 20 x 44, above the minimum of 5
            var bill = Assert.Single(TestDb.Unpack<List<modBillPrepartion>>(new bllBillPrepartion(user).GetBillPreparationDetails(
                new BillPreparationParam { FromDate = new DateTime(2026, 12, 1), ToDate = new DateTime(2026, 12, 31) }, out result)));
            // 20 × 44 = 880 and 1% of it is 8.80, which is above the minimum of 5.
            Assert.Equal(8.80, bill.nBillAmount, 2);
        }

        [Fact]
        public void ImportedIpoCreditsReachTheAllotmentReportAndUnknownTypesAreRefused()
        {
            // Both lines are credits of the seeded ISIN and differ in their last field, 9 on the
            // first and 77 on the second.
            Upload("sotipo.csv", Client + ",HO,10/12/2026,5101,79," + Isin + ",C,,60,,,,,9", Client + ",HO,10/12/2026,5102,80," + Isin + ",C,,5,,,,,77");
            string result;
            var rows = Import<List<modImportStatementOfTransaction>>(modTypes.ImportTypes.imgStatementOfTransaction, "sotipo.csv", out result);
            // The second line gets the combined reason, which does not say which of client, ISIN,
            // type or duplicate was at fault.
            Assert.Equal(new[] { "", "Client, ISIN or transaction type not found, or transaction already imported." }, rows.ConvertAll(r => r.Reason));

            var ipo = new bllIPOAllotmentDetails(TestDb.User());
            var param = new modIPOAllotmentDetailsParam { CISINCODE = Isin, FromDate = new DateTime(2026, 12, 1), ToDate = new DateTime(2026, 12, 31) };
            // The ISIN list for the date range holds just the seeded ISIN, brought in by the first
            // line.
            Assert.Equal(Isin, Assert.Single(TestDb.Unpack<List<modIPOAllotmentDetailsParam>>(ipo.bllgetISINIPOAllotmentDetails(param))).CISINCODE);
            // The allotment report shows 60, the quantity of the accepted credit only.
            Assert.Equal(60, Assert.Single(TestDb.Unpack<List<modIPOAllotmentDetails>>(ipo.bllgetIPOAllotmentDetails(param))).NQUANTITY);
        }

        [Fact]
        public void CorporateSignatureFilesAreStoredAndReadBackWithTheirResults()
        {
            var user = TestDb.User();
            // The corporate signature calls receive the output folder through the user object, not
            // through a modImportFiles.
            user.COUTPUTFOLDERPATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads", "out");
            var files = new bllImportFiles(user);
            // Pipe-separated lines; the second leaves the signatory id empty.
            Upload("csm.txt", "1|A|S1|P|Ravi Shah|", "2|A||P|No Id|");
            var members = (List<modCorpSignMember>)files.SetCorporateSignature("csm.txt", "CSM", "csm.out").Data;
            // Failed members are marked with the literal Unsucess, spelled as the code writes it.
            Assert.Equal(new[] { "Success", "Unsucess" }, members.ConvertAll(m => m.cResult));

            // The first set names signatory S1, stored by the member file above; the second names
            // S9, which was never stored.
            Upload("cs.txt", "1|A|CS1|ACME|Acme signatories|1|1|01/04/2026||New|Single|S1|01/04/2026||", "2|A|CS2|X|Unknown signatory|1|1|||New|Single|S9|||");
            var sets = (List<modCorpSign>)files.SetCorporateSignature("cs.txt", "CS", "cs.out").Data;
            Assert.Equal(new[] { "Success", "Unsucess" }, sets.ConvertAll(c => c.cStatus));
            // The sixth field of the first set line becomes its minimum signatory count of 1.
            Assert.Equal(1, sets[0].nMinSignatory);

            // The first link names CS9, which does not exist, and the second names CS1 from the
            // set file.
            Upload("ccs.txt", "1|A|" + Client + "|1|CS9||", "2|A|" + Client + "|1|CS1|01/04/2026|");
            var links = (List<modCorpSignMapping>)files.SetCorporateSignature("ccs.txt", "CCS", "ccs.out").Data;
            Assert.Equal("CS1", links[1].cCorpSignId);
            // Only the CS1 link is stored for the client, so the count is 1.
            Assert.Equal("1", Scalar("SELECT COUNT(*) FROM CorpSignClient WHERE CCLIENTBOID = '1209990000000001' AND CCORPSIGNID = 'CS1'"));

            // GetImportedCorporateSignature reads back what the member file stored, starting with
            // the first member's name.
            Assert.Equal("Ravi Shah", ((List<modCorpSignMember>)files.GetImportedCorporateSignature("CSM", "csm").Data)[0].cSignatoryName);
            // Upload of a single empty string still writes a newline, and that file is refused
            // with Records not found.
            Upload("none.txt", "");
            Assert.Equal("Records not found.", Assert.Throws<FaultException>(() => files.SetCorporateSignature("none.txt", "CSM", "none.out")).Message);
        }

        [Fact]
        public void InstructionResponsesMarkTheirInstructions()
        {
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, CCLIENTBOID, CISINCODE, CINTERNO)
                VALUES (1, 990001, 1, 'S', '1209990000000001', 'INE999A01011', 'IMPREF1')");
            // The first response matches the seeded instruction by its CINTERNO IMPREF1; the
            // second names IMPREF9, which no instruction has.
            Upload("resp.csv", "1,DP0001," + Isin + ",IMPREF1,Rejected - signature mismatch", "2,DP0002," + Isin + ",IMPREF9,Accepted");
            var rows = (List<modImportResponseInstruction>)new bllImportFiles(TestDb.User()).InsertImportResponse(
                new modImportFiles { FileType = modTypes.ImportTypes.imFaxResponse, icfilename = "resp.csv" }).Data;

            // Result holds the response text of a matched line and Instruction not found. for an
            // unmatched one.
            Assert.Equal(new[] { "Rejected - signature mismatch", "Instruction not found." }, rows.ConvertAll(r => r.Result));
            Assert.Equal("Import Test Ltd", rows[0].ISINName);
            // The DP reference and the response text are written onto the seeded instruction.
            Assert.Equal("DP0001|Rejected - signature mismatch", Scalar("SELECT CINSTRUCTIONREFERENCENO || '|' || CREJECTIONREASON FROM ClientInstruction WHERE NTRANSACTION = 990001"));
        }

        [Fact]
        public void PledgeFileUpdatesEnteredPledgesAndAddsTheOthers()
        {
            TestDb.Exec(@"INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, CPLEDGORBOID, CISINCODE, CAGREEMENTNO, NQUANTITY, CSTATUS)
                VALUES (1, 990001, '1209990000000001', 'INE999A01011', 'AG1', 50, 'V')");
            // Each line is filled in from five values: {0} ISIN, {1} agreement number, {2} suffix
            // of the PL reference, {3} accepted or rejected flag, and {4} rejection reason.
            string line = "1,11,PLG,10/12/2026," + Client + ",IN300001,22222222,IN300002,10/12/2026,,{0},50,{1},,,PL{2},{3},,{4},,,";
            // AG1 matches the seeded pledge and is rejected with reason R01, AG2 is accepted and
            // has no pledge yet, and AG3 carries X as its flag.
            Upload("pledge.csv", string.Format(line, Isin, "AG1", 1, "R", "R01"), string.Format(line, Isin, "AG2", 2, "A", ""), string.Format(line, Isin, "AG3", 3, "X", ""));
            string result;
            var rows = (List<modPledgeInstruction>)new bllImportFiles(TestDb.User()).InsertImportPledge(
                new modImportFiles { FileType = modTypes.ImportTypes.imgPledgeOut, icfilename = "pledge.csv" }, null, out result).Data;

            Assert.Equal(new[] { "AG1", "AG2", "AG3" }, rows.ConvertAll(r => r.AgreementNo));
            Assert.Equal(50L, rows[0].Quantity);
            // Two of the three lines are stored, AG1 as an update and AG2 as a new row, so the
            // count is 2.
            Assert.Equal("992 of 3 record(s) imported.", result);
            // AG1 keeps its entered status V and gains its reference and rejection, AG2 is added
            // with status Imported, and AG3 is not stored at all.
            Assert.Equal("AG1:PL1:R:R01:V,AG2:PL2:A::Imported", Scalar(@"SELECT STRING_AGG(CAGREEMENTNO || ':' || CINSTRUCTIONREFERENCENO || ':' || CACCEPTED_REJECTED || ':'
                || COALESCE(CREJECTIONREASON, '') || ':' || CSTATUS, ',' ORDER BY CAGREEMENTNO) FROM PledgeInstruction WHERE CPLEDGORBOID = '1209990000000001'"));
        }

        [Fact]
        public void DisScanImagesAreImportedAsOneBatch()
        {
            // The image file must sit in Downloads next to the list that names it.
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads", "slip101.jpg"), new byte[] { 1, 2, 3 });
            // The second line names an image file that was never written.
            Upload("scan.csv", "101,904,S1,slip101.jpg", "102,904,S2,missing.jpg");
            var files = new bllImportFiles(TestDb.User());
            var rows = (List<modImportDisScanImage>)files.getImportDISScanImage(new modImportFiles { icfilename = "scan.csv" }).Data;

            Assert.Equal(new[] { "Imported", "Image not found" }, rows.ConvertAll(r => r.CSTATUS));
            // The image bytes are read into the row as they are on disk.
            Assert.Equal(new byte[] { 1, 2, 3 }, rows[0].PDIGITALLYSIGNEDIMG);
            Assert.Equal(new[] { 1L, 2L }, rows.ConvertAll(r => r.NLINENO));
            // Importing the same list again is numbered batch 2, so each run gets its own batch
            // number.
            Assert.Equal(2L, ((List<modImportDisScanImage>)files.getImportDISScanImage(new modImportFiles { icfilename = "scan.csv" }).Data)[0].NBATCHNO);
        }

        [Fact]
        public void SignatureListsStoreClientAndPoaSignatures()
        {
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads", "sign1.jpg"), new byte[] { 9, 8 });
            // Lines name the seeded client, an unknown client, and the seeded client with a
            // missing image.
            Upload("signs.csv", Client + ",sign1.jpg", "1209990000009999,sign1.jpg", Client + ",nosign.jpg");
            string result;
            var clients = Import<List<modImportClientSignature>>(modTypes.ImportTypes.imSignatoryList, "signs.csv", out result);
            // The expected order does not follow the file: the missing-image line, third in the
            // file, comes second.
            Assert.Equal(new[] { "Success", "Signature image not found.", "Client not found." }, clients.ConvertAll(c => c.Result));
            Assert.Equal("Import Client", clients[0].ClientName);
            // LENGTH of the stored image is 2, the two bytes written to sign1.jpg.
            Assert.Equal("2", Scalar("SELECT LENGTH(PSCANNEDIMAGE) FROM CustomerSignMaster WHERE CCLIENTBOID = '1209990000000001'"));

            // The POA must be in POAMaster before its signature list can be imported; its name is
            // what the row returns as SignatoryName.
            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('IMPPOA5', 'Signing POA')");
            Upload("poasigns.csv", "IMPPOA5,sign1.jpg,S1");
            var poas = Import<List<modImportPOASignature>>(modTypes.ImportTypes.imPOASignatureList, "poasigns.csv", out result);
            Assert.Equal("Signing POA", Assert.Single(poas).SignatoryName);
            Assert.Equal("S1", Scalar("SELECT CSIGNATORYID FROM POASignatory WHERE CPOAID = 'IMPPOA5'"));
        }

        [Fact]
        public void ClientMasterFileAddsTheClients()
        {
            // Builds a 47-field client line in which every field starts empty and only the ones
            // under test are filled.
            string[] client = new string[47];
            for (int i = 0; i < client.Length; i++)
                client[i] = string.Empty;
            client[0] = "1209990000000002"; client[1] = "Meera Iyer"; client[6] = "Chennai"; client[14] = "01/04/2026"; client[15] = "ABCDE1234F";
            client[20] = "10"; client[34] = "Flat 2, London";
            // The second line's 14 commas before the date put it at index 14, the same slot as the
            // first line's date, and 32 more commas give 47 fields.
            Upload("clients.csv", string.Join(",", client), "1209990000000003,Bad Date,,,,,,,,,,,,,31/02/2026" + new string(',', 32));
            string result;
            var rows = Import<List<modImportClientMaster>>(modTypes.ImportTypes.imClientMaster, "clients.csv", out result);

            Assert.Equal(new[] { "Success", "Failed" }, rows.ConvertAll(r => r.Result));
            // A day-month pair that is no real date, such as day 31 of month 02, fails with the
            // format message.
            Assert.Equal("Dates must be dd/MM/yyyy.", rows[1].Reason);
            // Reads back the name, the address field taken from index 6, the opening date from
            // index 14 in ISO form, the bank account type 10 from index 20, and the status and
            // flag values the import set.
            Assert.Equal("Meera Iyer|Chennai|2026-04-01|10|01|Y", Scalar(@"SELECT CCLIENTNAME || '|' || CCLIENTADDRESS4 || '|' || DACCOUNTOPENINGDATE || '|' || NBANKACCOUNTTYPE
                || '|' || CCLIENTSTATUS || '|' || CFORCORRFLAG FROM ClientMaster WHERE NFIRMNUMBER = 1 AND CCLIENTBOID = '1209990000000002'"));
        }

        [Fact]
        public void BannedIsinListSetsTheBan()
        {
            // Line one bans the seeded ISIN with a remark, line two names an unknown ISIN, and
            // line three has ? as its flag.
            Upload("ban.csv", Isin + ",NSDL,10/12/2026,Y,SEBI order", "INE999Z99999,NSDL,10/12/2026,Y,", Isin + ",NSDL,10/12/2026,?,");
            string result;
            var rows = Import<List<modImportDematDetails>>(modTypes.ImportTypes.imAcknowledge, "ban.csv", out result);

            Assert.Equal("SEBI order", rows[0].Remarks);
            // Only the first line is stored, so the summary is 99 followed by 1 of 3.
            Assert.Equal("991 of 3 record(s) imported.", result);
            Assert.Equal("Y", Scalar("SELECT CISBANNED FROM ISINMaster WHERE CISINCODE = 'INE999A01011'"));
        }

        [Fact]
        public void DisResponsesAreSavedOnePerSlip()
        {
            var files = new bllImportFiles(TestDb.User());
            // The first save stores slip 101 as rejected and its message starts with 99.
            Assert.StartsWith("99", files.SaveDISResponse(new List<DISResponse> { new DISResponse { CSERIALNO = "101", CSTATUS = "Rejected", CREASON = "Old format" } }));
            // Saving 101 again together with 102 reports 2 saved.
            Assert.Equal("992 DIS response(s) saved.", files.SaveDISResponse(new List<DISResponse> { new DISResponse { CSERIALNO = "101", CSTATUS = "Accepted" },
                new DISResponse { CSERIALNO = "102", CSTATUS = "Accepted" } }));
            // Slip 101 now shows Accepted, so a second save replaces its response and each slip
            // keeps one row.
            Assert.Equal("101:Accepted,102:Accepted", Scalar("SELECT STRING_AGG(CSERIALNO || ':' || CSTATUS, ',' ORDER BY CSERIALNO) FROM DISResponse"));
            // A response with no serial number gives a message starting with 02 instead of 99.
            Assert.StartsWith("02", files.SaveDISResponse(new List<DISResponse> { new DISResponse { CSTATUS = "Accepted" } }));
        }

        [Fact]
        public void PledgeStatusFileUpdatesThePledges()
        {
            TestDb.Exec(@"INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, CPLEDGORBOID, CISINCODE, CINSTRUCTIONREFERENCENO, NQUANTITY, CSTATUS)
                VALUES (1, 990001, '1209990000000001', 'INE999A01011', '5551', 50, 'V')");
            // Each status line is filled in with {0} client, {1} pledgee instruction number, {2}
            // status, {3} a numeric field and {4} closure date.
            string line = "IN300001,Our DP,22222222,Lender,{0},Import Client,{1}," + Isin + ",50,0,{2},,P,Import Test Ltd,{3},0,,,10/12/2026,{4},AG1,0,0,";
            // Number 5551 matches the seeded pledge, 5559 matches none, and x is not a number.
            Upload("com.csv", string.Format(line, Client, "5551", "Closed", "50", "12/12/2026"), string.Format(line, Client, "5559", "Closed", "0", ""),
                string.Format(line, Client, "x", "Closed", "0", ""));
            string result;
            var rows = (List<modPledgeStatus>)new bllImportFiles(TestDb.User()).InsertImportPledge(
                new modImportFiles { FileType = modTypes.ImportTypes.imCOMStatus, icfilename = "com.csv" }, null, out result).Data;

            // The x line is returned with 0 as its instruction number instead of being dropped.
            Assert.Equal(new[] { 5551L, 5559L, 0L }, rows.ConvertAll(r => r.PledgeeInstrctionNo));
            Assert.Equal(new DateTime(2026, 12, 12), rows[0].ClosureDate);
            // The summary text is carried on the first row's ErrorMessage; one of the three lines
            // updated a pledge.
            Assert.Equal("991 of 3 record(s) imported.", rows[0].ErrorMessage);
            // The matched pledge takes the file's status and closure date.
            Assert.Equal("Closed|2026-12-12", Scalar("SELECT CSTATUS || '|' || DCLOSUREDATE FROM PledgeInstruction WHERE NTRANSACTION = 990001"));
        }

        [Fact]
        public void FeeChangeFileMovesTheClientToTheNewCodeAndWritesTheResultFile()
        {
            // The client is on IMPF1 from the start of the financial year, with no end date.
            TestDb.Exec(@"INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION) VALUES ('IMPF1', 'Old'), ('IMPF2', 'New') ON CONFLICT DO NOTHING;
                INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE) VALUES ('1209990000000001', 'IMPF1', '2025-04-01')");
            // The file's old-code field is X, not IMPF1.
            Upload("feechange.csv", Client + ",X,IMPF2,01/10/2026");
            string output = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads", "out");
            string result;
            var import = new modImportFiles { FileType = modTypes.ImportTypes.imFeesChangeFile, icfilename = "feechange.csv", icsrcfile = "feechange.txt", iServerOutPutLocation = output };

            // InsertImportMaster returns the settings zip class, whose Data holds the change rows.
            var rows = (List<modImportFeesCodeChange>)((Model.Settings.modZipClass)new bllImportFiles(TestDb.User()).InsertImportMaster(import, null, out result)).Data;

            // OldFeesCode is IMPF1 though the file said X, so the old code is taken from the
            // client's current fee row, not from the file.
            Assert.Equal("IMPF1", Assert.Single(rows).OldFeesCode);
            Assert.Equal("IMPF2", rows[0].NewFeesCode);
            // The old code's end date is the day before the new code's start, and the new row
            // stays open with no end date.
            Assert.Equal("IMPF1:2026-09-30,IMPF2:", Scalar(@"SELECT STRING_AGG(CFEESMAINCODE || ':' || COALESCE(DTODATE::TEXT, ''), ',' ORDER BY DFROMDATE)
                FROM FeesClientDetails WHERE CCLIENTBOID = '1209990000000001'"));
            // The change log records the code the client moved away from.
            Assert.Equal("IMPF1", Scalar("SELECT COLDFEESMAINCODE FROM FeesCodeChangeLog WHERE CCLIENTBOID = '1209990000000001'"));
        }

        [Fact]
        public void DpHoldingsAreStoredForKnownClientsAndListedAsTestRecords()
        {
            // A closing rate of 10 is seeded for the day before the holding date.
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES ('INE999A01011', '2026-12-10', 10)");
            // Lines: free balance 100, locked 12, an unknown client, an unknown balance flag Z,
            // and locked 8 with a different lock code and release date.
            Upload("hold.csv", "11/12/2026," + Client + "," + Isin + ",100,B,,", "11/12/2026," + Client + "," + Isin + ",12,L,01,31/12/2026",
                "11/12/2026,1209990000009999," + Isin + ",5,B,,", "11/12/2026," + Client + "," + Isin + ",5,Z,,", "11/12/2026," + Client + "," + Isin + ",8,L,21,31/12/2027");
            string result;
            var rows = Import<List<modImportTransactionHolding>>(modTypes.ImportTypes.imgTransactionsDPHoldings, "hold.csv", out result);

            // Each bad line fails alone and the two lock-in lines are both accepted.
            Assert.Equal(new[] { "Success", "Success", "Failed", "Failed", "Success" }, rows.ConvertAll(r => r.Result));
            Assert.Equal(new[] { "Client or ISIN not found.", "Balance flag must be B or L." }, new[] { rows[2].Reason, rows[3].Reason });
            // The summary passed out through result is also copied onto the first row's
            // ErrorMessage.
            Assert.Equal(result, rows[0].ErrorMessage);
            // The same file is imported a second time before the statement is read.
            Import<List<modImportTransactionHolding>>(modTypes.ImportTypes.imgTransactionsDPHoldings, "hold.csv", out result);
            // The locked lots add up to one lock-in balance, which the holding statement shows, the file imported again replacing it.
            var statement = (List<Model.MainReports.modHoldingXReport>)((Model.ListContainer)new bllHolding(TestDb.User()).GetClientwiseHolding(new Model.MainReports.HoldingReportParam
                { ReportType = Model.Settings.ReportType.Print, FromDate = new DateTime(2026, 12, 11), NoHolding = true }).Data)[0];
            // Free balance shows 100 and lock-in shows 20, the sum of 12 and 8, not doubled by the
            // second import.
            Assert.Equal(new[] { "Free Balance 100", "Lock-in 20" }, statement.ConvertAll(l => l.HOLDINGDES + " " + l.QTY));

            // getTestRecords2 returns one row for the client's holding.
            var holding = Assert.Single((List<Model.Files.modTest>)new bllImportFiles(TestDb.User()).getTestRecords2().Data);
            // N4 is the free 100, N7 the locked 20 and N41 their total of 120.
            Assert.Equal(new[] { 100, 20, 120 }, new[] { holding.N4, holding.N7, holding.N41 });
            // D2 is 1200, which is the 120 total at the seeded rate of 10.
            Assert.Equal(1200d, holding.D2);
        }

        [Fact]
        public void BankStatementLinesAreStoredAgainstABankAccount()
        {
            // The account is deleted first so that adding it again below does not meet an existing
            // code.
            TestDb.Exec("DELETE FROM AccountMaster WHERE CACCOUNTCODE = 'IMPBANK'");
            // Creates IMPBANK under the BANK group so that getBankName will list it and the
            // statement import can find it.
            new bllGeneralAccounts(TestDb.User()).ConfigurationGeneralAccounts("A", "IMPBANK", "Import Bank", "BANK", "", "");
            var files = new bllImportFiles(TestDb.User());
            Assert.Contains(TestDb.Unpack<List<FillAllComboBox>>(files.getBankName(null)), b => b.StringValueMember == "IMPBANK");

            // Lines: a credit of 5000 to IMPBANK, a line for a bank code that does not exist, and
            // a line with both debit and credit zero.
            Upload("bank.txt", "00112233,IMPBANK,05/12/2026,123456,Cheque deposit,0,5000", "00112233,NOBANK,05/12/2026,1,x,0,10", "00112233,IMPBANK,05/12/2026,1,x,0,0");
            var rows = (List<modImportBankStatement>)files.InsertImportBankStatement(new modImportFiles { icfilename = "bank.txt" }).Data;

            Assert.Equal(new[] { "Success", "Failed", "Failed" }, rows.ConvertAll(r => r.Status));
            Assert.Equal(new[] { "Bank account not found.", "Either a debit or a credit is needed." }, new[] { rows[1].Reason, rows[2].Reason });
            // The credit is stored with two decimal places.
            Assert.Equal("5000.00", Scalar("SELECT NCREDITAMOUNT::TEXT FROM BankStatement WHERE CBANKCODE = 'IMPBANK'"));
        }

        [Fact]
        public void PoaTargetClientMappingIsStoredAndListed()
        {
            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('IMPPOA9', 'Target POA')");
            // A single mapping line for IMPPOA9, seeded just above.
            Upload("poatarget.csv", "IMPPOA9,CDSL01,IN565999,IN300001,12345678");
            string result;
            var rows = Import<List<modImportPOATargetClientMapping>>(modTypes.ImportTypes.imPOATargetMpping, "poatarget.csv", out result);

            // The count message follows the 99 prefix with the number of mappings stored.
            Assert.Equal("991 POA target client mapping(s) imported.", result);
            Assert.Equal("12345678", Assert.Single(rows).ClientID);

            Upload("poatarget2.csv", "IMPPOA8,CDSL01,IN565999,IN300001,1");
            // An unknown POA makes the whole import throw instead of returning a failed row.
            Assert.Equal("POA not found in the POA master.", Assert.Throws<FaultException>(() => Import<object>(modTypes.ImportTypes.imPOATargetMpping, "poatarget2.csv", out result)).Message);
            Upload("poatarget3.csv", "IMPPOA9,CDSL02,IN565999,IN300001,2", "IMPPOA9,CDSL03");
            // The second line has only two fields and the fault names its line number.
            Assert.StartsWith("Line 2", Assert.Throws<FaultException>(() => Import<object>(modTypes.ImportTypes.imPOATargetMpping, "poatarget3.csv", out result)).Message);
            // The count is still 1, so the well-formed first line of the failing file was not
            // stored either.
            Assert.Equal("1", Scalar("SELECT COUNT(*) FROM POATargetClientMapping WHERE CPOAID = 'IMPPOA9'"));
        }

        [Fact]
        public void DisValuationFileSetsTheRatesOfItsDate()
        {
            // The valuation file has no date field; the second line names an unknown ISIN.
            Upload("disval.csv", Isin + ",Import Test Ltd,42.25", "INE999Z99999,Unknown,1");
            string result;
            var rows = Import<List<modImportClosingRateMaster>>(modTypes.ImportTypes.imDISValuationMaster, "disval.csv", out result);

            Assert.Equal(new[] { "Success", "Failed" }, rows.ConvertAll(r => r.Result));
            Assert.Equal("ISIN not found.", rows[1].Reason);
            // The rate is stored under the icfiletime that Import sets, since the lines themselves
            // carry no date.
            Assert.Equal("42.2500", Scalar("SELECT CLOSINGRATE::TEXT FROM ClosingRateMaster WHERE CISINCODE = 'INE999A01011' AND DTRANSACTIONDATE = '2026-12-12'"));
        }

        [Fact]
        public void ImportRunsAreLoggedForTheRecentUploadList()
        {
            // One valid ISIN line and one line holding just bad.
            Upload("isinlog.csv", "INE999D01014,LOG,C3,Log Co,1", "bad");
            string result;
            Import<List<modImportISINMaster>>(modTypes.ImportTypes.imISINMaster, "isinlog.csv", out result);
            var files = new bllImportFiles(TestDb.User());

            // The run is logged under the type name and I, and getRecentUpload returns it with its
            // counts.
            var recent = Assert.Single((List<modRecentImportFile>)files.getRecentUpload("imISINMaster", "I", DateTime.Today).Data);
            // The log counts 2 lines in all, 1 stored and 1 failed.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { recent.TotalNoOfRecords, recent.SuccessRecords, recent.FailureRecords });
            // getTopOne returns the latest logged file of a type.
            Assert.Equal("isinlog.csv", TestDb.Unpack<modRecentImportFile>(files.getTopOne("imISINMaster")).FileName);
            // With no bank master run logged since the constructor emptied ImpExpLog, getTopOne
            // yields null.
            Assert.Null(TestDb.Unpack<modRecentImportFile>(files.getTopOne("imBankMaster")));
        }

        [Fact]
        public void MissingFilesAndUnsupportedTypesRaiseTheirMessage()
        {
            string result;
            // A name with no file in Downloads throws with the name in the message.
            Assert.Equal("File nofile.csv not found.", Assert.Throws<FaultException>(() => Import<object>(modTypes.ImportTypes.imBankMaster, "nofile.csv", out result)).Message);
            Upload("empty.csv", "", "  ");
            // A file with only empty or blank lines has no records.
            Assert.Equal("No records in empty.csv.", Assert.Throws<FaultException>(() => Import<object>(modTypes.ImportTypes.imISINMaster, "empty.csv", out result)).Message);
            // The same empty file passed with the demat reject type is refused for its type
            // instead.
            Assert.Equal("This file type cannot be imported here.", Assert.Throws<FaultException>(() => Import<object>(modTypes.ImportTypes.imDematReject, "empty.csv", out result)).Message);
        }

        /// <summary>
        /// Convert.ToString turns a null or DBNull result into an empty string, so a missing row
        /// compares as empty.
        /// </summary>
        private static string Scalar(string sql)
        {
            return Convert.ToString(TestDb.Scalar(sql));
        }

        /// <summary>
        /// Second client BO id, used by tests that add a second client; the constructor deletes it
        /// from ClientMaster.
        /// </summary>
        private const string Client2 = "1209990000000002";

        // The instruction files' lines, after the client's earlier instructions are cleared and it holds 100 free.
        private static List<T> Instructions<T>(modTypes.ImportTypes type, string name, params string[] lines)
        {
            // The upsert key includes NBENACCOUNTTYPE, so a row already on that date is reset to
            // 100 free instead of a second row being added.
            TestDb.Exec(@"DELETE FROM ClientInstruction WHERE CCLIENTBOID IN ('1209990000000001', '1209990000000002');
                INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, '1209990000000001', 'INE999A01011', '2026-12-10', 100)
                ON CONFLICT (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE) DO UPDATE SET NFREEBALANCE = 100");
            Upload(name, lines);
            string result;
            // Instruction files go through InsertImportTransaction, not the common import, and the
            // rows are unpacked into a list of T.
            var zip = new bllImportFiles(TestDb.User()).InsertImportTransaction(new modImportFiles { FileType = type, icfilename = name }, null, out result);
            return TestDb.Unpack<List<T>>(zip);
        }

        [Fact]
        public void InterSettlementFileAddsInstructionsForClearingMemberAccounts()
        {
            // Status code 6 on the seeded client is what these lines need; the second client is
            // added without it.
            TestDb.Exec(@"UPDATE ClientMaster SET NCUSTOMERSTATUSCODE = 6 WHERE CCLIENTBOID = '1209990000000001';
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, '1209990000000002', 'Not a CM')");
            var rows = Instructions<modImportInterSettlement>(modTypes.ImportTypes.imImpInterSettTransFile, "intersett.csv",
                Client + "," + Isin + ",15/12/2026,40,NR,2026240,NA,2026241,IMPIS1,S1,S2", Client2 + "," + Isin + ",15/12/2026,40,NR,2026240,NA,2026241,IMPIS2,S1,S2");

            Assert.Equal(new[] { "Success", "Failed" }, rows.ConvertAll(r => r.Result));
            Assert.Equal("Not a Clearing Member Client", rows[1].Reason);
            // The filter on NIMPBATCHNO keeps to instructions made by an import run; CMAKER is the
            // name TestDb.User carries.
            Assert.Equal("SS|907|2026240|2026241|40|A|tester", Scalar(@"SELECT CSLIPBOOKTAG || '|' || NFILETYPE || '|' || CFROMSETTLEMENTNO || '|' || CTOSETTLEMENTNO
                || '|' || NQUANTITY || '|' || CSTATUSFLAG || '|' || CMAKER FROM ClientInstruction WHERE CINTERNO = 'IMPIS1' AND NIMPBATCHNO IS NOT NULL"));
        }

        [Fact]
        public void PayInFileChecksTheSlipAndTheFreeHoldingLessPendingInstructions()
        {
            // Book 990001 under tag S holds slips 99000101 to 99000110, issued to the seeded
            // client.
            TestDb.Exec(@"DELETE FROM SlipBookIssue WHERE CSLIPBOOKTAG = 'S' AND NBOOKNUMBER = 990001;
                INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON)
                VALUES (1, '1209990000000001', 'S', 990001, 99000101, 99000110, 10, '2026-12-01')");
            // Four pay-in lines: 60 on a valid slip, 50 with no slip, 1 on slip 99000999 outside
            // the book, and 1 with month 31.
            var rows = Instructions<modImportPayIn>(modTypes.ImportTypes.imPayInTransFile, "payin.csv",
                Client + "," + Isin + ",15/12/2026,60,NR,2026240,IN300002,99000101,BO1,IMPPI1", Client + "," + Isin + ",15/12/2026,50,NR,2026240,IN300002,,BO2,IMPPI2",
                Client + "," + Isin + ",15/12/2026,1,NR,2026240,IN300002,99000999,BO3,IMPPI3", Client + "," + Isin + ",31/31/2026,1,NR,2026240,IN300002,,BO4,IMPPI4");

            Assert.Equal(new[] { "Success", "Failed", "Failed", "Failed" }, rows.ConvertAll(r => r.Result));
            // After the first line takes 60 of the 100 free, only 40 is left, so the 50 line fails
            // on quantity before any slip check.
            Assert.Equal(new[] { "Quantity 50 of INE999A01011 is more than the free holding 40.", "Slip No does not Exist in the Master", "Execution date must be dd/MM/yyyy." },
                new[] { rows[1].Reason, rows[2].Reason, rows[3].Reason });
            // The accepted line is stored under its slip number as NSERIALNO with the other DP and
            // BO reference from the file.
            Assert.Equal("99000101|S|906|IN300002|BO1", Scalar(@"SELECT NSERIALNO || '|' || CSLIPBOOKTAG || '|' || NFILETYPE || '|' || COTHERDPID || '|' || CBOINSTRUCTIONREF
                FROM ClientInstruction WHERE CINTERNO = 'IMPPI1'"));

            // With the free balance raised to 1000, quantity can no longer be the reason a line
            // fails.
            TestDb.Exec("UPDATE Holding SET NFREEBALANCE = 1000 WHERE CCLIENTBOID = @p0", Client);
            string result;
            var again = TestDb.Unpack<List<modImportPayIn>>(new bllImportFiles(TestDb.User()).InsertImportTransaction(new modImportFiles
                { FileType = modTypes.ImportTypes.imPayInTransFile, icfilename = "payin.csv" }, null, out result));
            // Rerunning the file is refused for slip 99000101 because an instruction with that
            // serial already exists.
            Assert.Equal("Instruction for this Serial No Already Exist", again[0].Reason);
        }

        [Fact]
        public void APayInOfAClientMissingFromTheLatestHoldingFileIsRefused()
        {
            // The second client exists so that the holding file has a known client to store.
            TestDb.Exec("INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME) VALUES (1, '1209990000000002', 'Other Client')");
            Upload("hold.csv", "11/12/2026," + Client2 + "," + Isin + ",5,B,,");
            string result;
            Import<List<modImportTransactionHolding>>(modTypes.ImportTypes.imgTransactionsDPHoldings, "hold.csv", out result);
            // The client held 100 on 10/12 and has no line in the 11/12 file: he sold out.
            var rows = Instructions<modImportPayIn>(modTypes.ImportTypes.imPayInTransFile, "payin.csv", Client + "," + Isin + ",15/12/2026,50,NR,2026240,IN300002,,BO2,IMPPI2");
            // Free holding counts as 0 for the seeded client, not the 100 from the earlier date.
            Assert.Equal("Quantity 50 of INE999A01011 is more than the free holding 0.", Assert.Single(rows).Reason);
        }

        [Fact]
        public void InterDepositoryFileNeedsAKnownClientAndATargetClient()
        {
            // Line one is complete, line two leaves the target client empty, and line three names
            // a client not in the master.
            var rows = Instructions<modImportInterDepository>(modTypes.ImportTypes.imImpInterDepoTransFile, "interdepo.csv",
                Client + "," + Isin + ",15/12/2026,10,NR,2026240,1201090000000009,IMPID1,BO1,SR1,2026250", Client + "," + Isin + ",15/12/2026,10,NR,2026240,,IMPID2,BO2,SR2,",
                "1209990000009999," + Isin + ",15/12/2026,10,NR,2026240,1201090000000009,IMPID3,BO3,SR3,");

            // Result of the first row and reasons of the others are checked in one array.
            Assert.Equal(new[] { "Success", "Enter the target client on every line.", "Client 1209990000009999 not found." },
                new[] { rows[0].Result, rows[1].Reason, rows[2].Reason });
            // The target client and the other settlement number from the file are stored on the
            // instruction.
            Assert.Equal("N|925|1201090000000009|2026250", Scalar("SELECT CSLIPBOOKTAG || '|' || NFILETYPE || '|' || CTARGETCLIENTID || '|' || COTHERSETTLEMENT FROM ClientInstruction WHERE CINTERNO = 'IMPID1'"));
        }

        [Fact]
        public void PayOutAndPoaDeliveryFilesAddDeliveriesAPoaDeliveryUnderTheClientsPoa()
        {
            // A pay-out line with no POA involved.
            var payout = Instructions<modImportPayOutAndPOA>(modTypes.ImportTypes.imPayOutTransFile, "payout.csv",
                Client + "," + Isin + ",15/12/2026,10,NR,SR1,SR2,2026240,1201090000000009,IMPPO1");
            Assert.Equal("Success", Assert.Single(payout).Result);
            // The stored pay-out has no POA, so COALESCE shows it as an empty field.
            Assert.Equal("T|904|1201090000000009|", Scalar("SELECT CSLIPBOOKTAG || '|' || NFILETYPE || '|' || COTHERCLIENTBOID || '|' || COALESCE(CPOAID, '') FROM ClientInstruction WHERE CINTERNO = 'IMPPO1'"));

            string line = Client + "," + Isin + ",15/12/2026,10,NR,SR1,SR2,2026240,1201090000000009,IMPFX1";
            // The POA delivery file refuses the client while it has no POADetails row.
            Assert.Equal("Client 1209990000000001 is not given to a POA.", Assert.Single(Instructions<modImportPayOutAndPOA>(modTypes.ImportTypes.imFaxDelInstPOATransFile, "fax1.csv", line)).Reason);
            // Links the client to IMPPOA1 so the same line can pass.
            TestDb.Exec(@"INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES ('IMPPOA1', 'Import POA');
                INSERT INTO POADetails (CCLIENTBOID, CPOAID, DCREATIONDATE) VALUES ('1209990000000001', 'IMPPOA1', '2026-01-01')");
            // Each call to Instructions clears the client's instructions and re-uploads, so the
            // refused run leaves nothing behind.
            Assert.Equal("Success", Assert.Single(Instructions<modImportPayOutAndPOA>(modTypes.ImportTypes.imFaxDelInstPOATransFile, "fax2.csv", line)).Result);
            // The POA delivery instruction is stored under the client's POA id.
            Assert.Equal("L|IMPPOA1", Scalar("SELECT CSLIPBOOKTAG || '|' || CPOAID FROM ClientInstruction WHERE CINTERNO = 'IMPFX1'"));
        }

        [Fact]
        public void PoolFilesTransferToKnownClearingMembers()
        {
            // Adds a broker with role CM for the pool lines to name.
            TestDb.Exec("INSERT INTO BPMaster (CBPID, CBPNAME, CBPROLE) VALUES ('IN565998', 'Import CM', 'CM')");
            var pool = Instructions<modImportPool>(modTypes.ImportTypes.imPoolToPoolFile, "pool.csv", Client + "," + Isin + ",15/12/2026,10,2026240,IN565998,NR,2026241,IMPPL1");
            Assert.Equal("Success", Assert.Single(pool).Result);
            // The pool instruction stores the clearing member id and the other settlement number.
            Assert.Equal("ST|801|IN565998|2026241", Scalar("SELECT CSLIPBOOKTAG || '|' || NFILETYPE || '|' || CCMID || '|' || COTHERSETTLEMENTNO FROM ClientInstruction WHERE CBOINSTRUCTIONREF = 'IMPPL1'"));

            // The second line names a clearing member id absent from BPMaster.
            var trf = Instructions<modImportPool>(modTypes.ImportTypes.imTrfToPoolFile, "trf.csv", Client + "," + Isin + ",15/12/2026,10,2026240,IN565998,NR,2026241,IMPTP1",
                Client + "," + Isin + ",15/12/2026,10,2026240,IN000000,NR,2026241,IMPTP2");
            // Only the known clearing member is accepted.
            Assert.Equal(new[] { "Success", "Clearing member IN000000 not found." }, new[] { trf[0].Result, trf[1].Reason });
            // A transfer-to-pool instruction stores the member in COTHERCMBPID instead of CCMID.
            Assert.Equal("912|IN565998", Scalar("SELECT NFILETYPE || '|' || COTHERCMBPID FROM ClientInstruction WHERE CBOINSTRUCTIONREF = 'IMPTP1'"));
        }
    }
}
