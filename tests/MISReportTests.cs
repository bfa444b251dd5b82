/*
 * Tests the MIS registers and reports against a shared test database. Each test seeds clients,
 * instructions, transfers, ledger lines or master rows, either through the raw SQL helpers below
 * or through the save methods of other business classes. It then calls one report getter and
 * compares selected fields, joined into strings or object arrays. Payloads are opened with
 * TestDb.Unpack. Depending on the report, an empty period is checked either as refusal text
 * through TestDb.Refused or as a null or empty unpacked result. The constructor clears the
 * transactional tables and upserts the branch, family, ISIN and closing rate rows that every
 * helper row points to, so each test starts from the same base.
 */
using System;
using System.Collections.Generic;
using BusinessLogicLayer.MISReports;
using BusinessLogicLayer.MISReports.Register;
using BusinessLogicLayer.Transactions;
using Model;
using Model.MISReports;
using Model.MISReports.Register;
using Model.Transactions;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// The MIS registers and reports on clients, slips, instructions and transfers.
    /// </summary>
    public class MISReportTests
    {
        /// <summary>
        /// Three client BO ids. The Client helper builds each LD client code from their last two
        /// characters, so BoA gives "LD01".
        /// </summary>
        private const string BoA = "IN30555500000001", BoB = "IN30555500000002", BoC = "IN30555500000003";
        private const string Isin = "INE555A01011", Poa = "1201090000005551";
        /// <summary>
        /// The report period used by most tests. A window one to nine days after To serves as the
        /// empty period in the not-found checks.
        /// </summary>
        private static readonly DateTime From = new DateTime(2025, 4, 1), To = new DateTime(2025, 6, 30);

        public MISReportTests()
        {
            // CASCADE lets the truncate clear rows that other tables reference. The branch,
            // family, ISIN and rate rows below are upserted rather than truncated, so a rerun
            // cannot fail on a duplicate key.
            TestDb.Exec(@"TRUNCATE ClientMaster, BillMaster, BillDetail, AdditionalCharges, InwardInstruction, InwardOutwardDocument, POADetails,
                ClientTransaction, Ledger, ClientInstruction, SlipBookIssue, StopSlip, DigitalImportLog CASCADE");
            TestDb.Exec("INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME) VALUES ('MB', 'Mis Branch') ON CONFLICT (CBRANCHCODE) DO UPDATE SET CBRANCHNAME = EXCLUDED.CBRANCHNAME");
            TestDb.Exec("INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE) VALUES ('MF', 'Mis Family', 'MB') ON CONFLICT (CFAMILYCODE) DO UPDATE SET CFAMILYNAME = EXCLUDED.CFAMILYNAME");
            TestDb.Exec("INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME) VALUES (@p0, 'Mis Alpha Ltd') ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME", Isin);
            // The maker-checker test expects quantities to be valued at this closing rate: 10 ×
            // 12.5 = 125 and 4 × 12.5 = 50.
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p0, DATE '2025-04-01', 12.5) ON CONFLICT (CISINCODE, DTRANSACTIONDATE) DO UPDATE SET CLOSINGRATE = 12.5", Isin);
            // This static flag is shared across tests, so each constructor sets it to "N" before
            // any business class is created.
            CYLEDOR.Global.IsBranch = "N";
        }

        /// <summary>
        /// Adds a firm 1 client in branch MB and family MF. The LD code is "LD" plus the last two
        /// characters of the BO id, and the second holder is "Second " plus the name; the POA
        /// register test expects both back. A null PAN is sent as DBNull so the column stays NULL,
        /// which the no-PAN exception report depends on. Status defaults to "01", which the reports
        /// are expected to show as "Active".
        /// </summary>
        private static void Client(string boid, string name, DateTime opened, string status = "01", string pan = null)
        {
            TestDb.Exec(@"INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CGROUPCODE, CLDCLIENTCODE, DACCOUNTOPENINGDATE,
                CCLIENTSTATUS, CITPANNUMBER, CSECONDHOLDERNAME, CMAKER, CCHECKER) VALUES (1, @p0, @p1, 'MB', 'MF', 'G1', 'LD' || RIGHT(@p0, 2), @p2, @p3, @p4, 'Second ' || @p1, 'maker', 'checker')",
                boid, name, opened, status, (object)pan ?? DBNull.Value);
        }

        /// <summary>
        /// Adds one ClientInstruction row. The slip number goes to NSERIALNO, and the reports spell
        /// out tag "L" as Account Transfer and "N" as Inter Depository. Market code MZ, settlement
        /// 2025001 and reference "REF" plus the transaction number are fixed, and the overdue test
        /// expects them back. Status defaults to "A", and null batch numbers are stored as NULL.
        /// </summary>
        private static void Line(long transaction, long slip, string tag, string boid, decimal quantity, DateTime issued, DateTime executed, string status = "A", object batch = null, object importBatch = null)
        {
            TestDb.Exec(@"INSERT INTO ClientInstruction (NFIRMNUMBER, NTRANSACTION, NSERIALNO, CSLIPBOOKTAG, CCLIENTBOID, CISINCODE, NQUANTITY, CMARKETCODE, CSETTLEMENTNO,
                DDATEOFISSUE, DEXECUTIONDATE, CSTATUS, NBATCHNO, NIMPBATCHNO, CMAKER, CCHECKER, CINSTRUCTIONREFERENCENO)
                VALUES (1, @p0, @p1, @p2, @p3, @p4, @p5, 'MZ', '2025001', @p6, @p7, @p8, @p9, @p10, 'maker', 'checker', 'REF' || @p0)",
                transaction, slip, tag, boid, Isin, quantity, issued, executed, status, batch ?? DBNull.Value, importBatch ?? DBNull.Value);
        }

        /// <summary>
        /// Adds one ClientTransaction row posted to boid, with instruction text "INS" plus the
        /// number, which the sub-broker inner zoom expects back. A null counter is stored as NULL.
        /// serial ties the transfer to an instruction's NSERIALNO, which the overdue test uses to
        /// take slip 13 out of the list.
        /// </summary>
        private static void Transfer(long number, string boid, short type, string drCr, string counter, decimal quantity, DateTime date, long serial = 0)
        {
            TestDb.Exec(@"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE, NTRANSACTIONTYPE, DTRANSACTIONDATE, CDRCR,
                NQUANTITY, CCOUNTERCODE, CINSTRUCTION, NSERIALNO) VALUES (1, @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 'INS' || @p1, @p8)",
                boid, number, Isin, type, date, drCr, quantity, (object)counter ?? DBNull.Value, serial);
        }

        [Fact]
        public void AccountOpeningRegisterListsTheOpeningDayChargesOfAccountsOpenedInThePeriod()
        {
            // BoA opens inside the period and BoB before From, so only BoA's opening charge should
            // appear.
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            Client(BoB, "Bala Iyer", new DateTime(2025, 3, 1));
            // BoA gets a fee code 901 charge of 500 with no transaction number on its opening day,
            // plus a 25 charge the same day tied to transaction 77. BoB's 400 charge predates the
            // period. The expected single row carries only the 500, with its description from
            // AdditionalCharges.
            TestDb.Exec(@"INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE) VALUES (1, 1, @p0, DATE '2025-04-30'), (1, 2, @p1, DATE '2025-03-31');
                INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NNSDLDPMTRANSACTIONNO, NFEESCODE, NCHARGES) VALUES
                (1, 1, @p0, DATE '2025-04-02', NULL, 901, 500), (1, 1, @p0, DATE '2025-04-02', 77, 1, 25), (1, 2, @p1, DATE '2025-03-01', NULL, 901, 400);
                INSERT INTO AdditionalCharges (NFIRMNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NFEESCODE, NMANUALRATE, CNSDLDESCRIPTION) VALUES (1, @p0, DATE '2025-04-02', 901, 500, 'Account Opening Charges')",
                BoA, BoB);
            var bll = new bllAccountOpening(TestDb.User());

            var charge = Assert.Single(TestDb.Unpack<List<modAccountOpeningCharges>>(bll.getAccountOpening(new modAccountOpeningChargesParam { DFROMDATE = From, DTODATE = To })));
            Assert.Equal(new object[] { BoA, "Asha Rao", new DateTime(2025, 4, 2), 500, "Account Opening Charges" },
                new object[] { charge.CCLIENTBOID, charge.CCLIENTNAME, charge.DTRANSACTIONDATE, charge.NRATEAPPLIED, charge.CDESCRIPTION });
            // For an empty period the report refuses with this text instead of returning an empty
            // list.
            Assert.Equal("Record not found", TestDb.Refused(() => bll.getAccountOpening(new modAccountOpeningChargesParam { DFROMDATE = To.AddDays(1), DTODATE = To.AddDays(9) })));
        }

        [Fact]
        public void InwardReportListsTheSlipsInwardedInThePeriod()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            var inward = new bllInwardInstruction(TestDb.User());
            // A book type "L" slip, serial 105, on From and an "RP" slip, serial 7, on To. The
            // report is expected to list them in that order with the book types spelled out.
            inward.SaveInwardInstruction(new modInwardInstruction { NSERIALNO = 105, CBOOKTYPE = "L", CCLIENTBOID = BoA, NNOOFINSTRUCTION = 2, NTOTALQTY = 150, DDATEOFISSUE = From, Action = Model.Settings.Action.Add });
            inward.SaveInwardInstruction(new modInwardInstruction { NSERIALNO = 7, CBOOKTYPE = "RP", CCLIENTBOID = BoA, NNOOFINSTRUCTION = 1, NTOTALQTY = 30, DDATEOFISSUE = To, Action = Model.Settings.Action.Add });
            var bll = new bllInwardReportDetails(TestDb.User());

            var slips = TestDb.Unpack<List<modInwardInstruction>>(bll.getInwardReportDetails(new modInwardInstructionParam { DFROMDATE = From, DTODATE = To }));
            // Joining the fields with spaces lets one compare cover serial, client name, slip
            // count, total quantity and book type description.
            Assert.Equal(new[] { "105 Asha Rao 2 150 Account Transfer", "7 Asha Rao 1 30 Repurchase Request" },
                slips.ConvertAll(s => string.Format("{0} {1} {2} {3} {4}", s.CSERIALNO, s.CCLIENTNAME, s.NNOOFINSTRUCTION, s.NTOTALQTY, s.CBookTypeDesc)));
            Assert.Equal("Records not found.", TestDb.Refused(() => bll.getInwardReportDetails(new modInwardInstructionParam { DFROMDATE = To.AddDays(1), DTODATE = To.AddDays(9) })));
        }

        [Fact]
        public void InwardOutwardRegisterReadsTheBOIdAsTextAndFiltersTheDirection()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            TestDb.Exec("INSERT INTO DocumentMaster (NDOCUMENTCODE, CDOCUMENTDESC) VALUES (551, 'Mis Deed') ON CONFLICT (NDOCUMENTCODE) DO UPDATE SET CDOCUMENTDESC = EXCLUDED.CDOCUMENTDESC");
            TestDb.Exec("INSERT INTO DispatchMaster (NDISPATCHCODE, CDESPATCHDESC) VALUES (551, 'Mis Hand') ON CONFLICT (NDISPATCHCODE) DO UPDATE SET CDESPATCHDESC = EXCLUDED.CDESPATCHDESC");
            var documents = new bllInwardOutward(TestDb.User());
            // An inward document received with a reference, then an outward one dispatched through
            // dispatch code 551 with no reference.
            documents.SaveInwardOutward(new modInwardOutward { CCLIENTBOID = BoA, NDOCUMENTCODE = 551, DRECGIVDATE = From, CINOUTFLAG = "I", CRECGIVBY = "Asha", CREFERENCE = "R1" });
            documents.SaveInwardOutward(new modInwardOutward { CCLIENTBOID = BoA, NDOCUMENTCODE = 551, DRECGIVDATE = To, CINOUTFLAG = "O", CRECGIVBY = "Peon", NDISPATCHCODE = 551 });
            var bll = new bllInwardOutwardreg(TestDb.User());

            var both = TestDb.Unpack<List<modInwardOutwardreg>>(bll.getInwardOutwardreg(new InwardOutwardregParam { DFROMDATE = From, DTODATE = To }));
            // The outward string has two spaces because its empty reference still takes a slot in
            // the format. The BO id is expected back as text in CBOID.
            Assert.Equal(new[] { "I " + BoA + " Asha Rao Asha R1 Mis Deed", "O " + BoA + " Asha Rao Peon  Mis Deed" },
                both.ConvertAll(d => string.Format("{0} {1} {2} {3} {4} {5}", d.CINOUTFLAG, d.CBOID, d.CName, d.Receivedby, d.RefNo, d.DocumentDesc)));
            // CINOUTFLAG "O" narrows the list to the outward entry. Its dispatch text comes from
            // DispatchMaster and its operator is expected to read "tester".
            var outward = Assert.Single(TestDb.Unpack<List<modInwardOutwardreg>>(bll.getInwardOutwardreg(new InwardOutwardregParam { DFROMDATE = From, DTODATE = To, CINOUTFLAG = "O" })));
            Assert.Equal(new object[] { To, "Mis Hand", "tester" }, new object[] { outward.ReceivedDate, outward.Dispatchby, outward.Operator });
            Assert.Equal("Inward Outward Documents Details Not Found", TestDb.Refused(() => bll.getInwardOutwardreg(new InwardOutwardregParam { DFROMDATE = To.AddDays(1), DTODATE = To.AddDays(9) })));
        }

        [Fact]
        public void POARegisterListsTheLinksCreatedInThePeriodOfOnePOAOrAll()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            Client(BoB, "Bala Iyer", new DateTime(2024, 4, 2));
            TestDb.Exec("INSERT INTO POAMaster (CPOAID, CPOANAME) VALUES (@p0, 'Mis Broking POA') ON CONFLICT (CPOAID) DO UPDATE SET CPOANAME = EXCLUDED.CPOANAME", Poa);
            // BoA's link is created inside the period and still active. BoB's link was created the
            // year before and deactivated before From, so only BoA's falls in the period.
            TestDb.Exec(@"INSERT INTO POADetails (CCLIENTBOID, CPOAID, DCREATIONDATE, DDEACTIVATIONDATE) VALUES (@p0, @p2, DATE '2025-04-03', NULL), (@p1, @p2, DATE '2024-04-03', DATE '2025-01-01')",
                BoA, BoB, Poa);
            var bll = new bllPOARegister(TestDb.User());

            var link = Assert.Single(TestDb.Unpack<List<modPOARegister>>(bll.getPOARegisterDetails(new modPOARegisterReportParam { DFROMDATE = From, DTODATE = To, CPOAID = Poa })));
            // The second holder and the "LD01" code come from the Client helper's derived columns,
            // joined in from ClientMaster.
            Assert.Equal(new object[] { BoA, "Mis Broking POA", new DateTime(2025, 4, 3), null, "Second Asha Rao", "MB", "LD01" },
                new object[] { link.CCLIENTBOID, link.CPOANAME, link.DCREATIONDATE, link.DDEACTIVATIONDATE, link.CSECONDHOLDERNAME, link.CBRANCHCODE, link.CLDCLIENTCODE });
            // With no CPOAID every POA is covered. Over the year BoB's link was created, that link
            // comes back with its deactivation date.
            Assert.Equal(new DateTime(2025, 1, 1), Assert.Single(TestDb.Unpack<List<modPOARegister>>(bll.getPOARegisterDetails(
                new modPOARegisterReportParam { DFROMDATE = new DateTime(2024, 1, 1), DTODATE = new DateTime(2024, 12, 31) }))).DDEACTIVATIONDATE);
            // An unknown POA id for the same period is refused.
            Assert.Equal("Record Not Found", TestDb.Refused(() => bll.getPOARegisterDetails(new modPOARegisterReportParam { DFROMDATE = From, DTODATE = To, CPOAID = "1201090000009999" })));
        }

        [Fact]
        public void SubBrokerTrackerCountsTransfersPerClientThenSplitsThemPerCounterAndLists()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            // Transfers 1 and 2 debit BoA with BoB as counter, under types 5 and 6. Transfer 3
            // credits BoA from BoC under type 5. Transfer 4 is a type 1 credit with no counter and
            // quantity 99.
            Transfer(1, BoA, 5, "D", BoB, 10, From);
            Transfer(2, BoA, 6, "D", BoB, 5, From.AddDays(1));
            Transfer(3, BoA, 5, "C", BoC, 7, From.AddDays(2));
            Transfer(4, BoA, 1, "C", null, 99, From.AddDays(3));
            var criteria = new modSubBrokerTrackerCriteria { DFROMDATE = From, DTODATE = To };
            var bll = new bllSubBrokerTracker(TestDb.User());

            var client = Assert.Single(TestDb.Unpack<List<modSubBrokerTracker>>(bll.getSubBrokerTracker(criteria)));
            // The expected counts, 2 debits and 1 credit, show that transfer 4 is left out of the
            // per-client totals.
            Assert.Equal(new object[] { BoA, "Asha Rao", 2, 1 }, new object[] { client.CCLIENTBOID, client.CCLIENTNAME, client.NDR, client.NCR });

            // The zoom is a ListContainer holding debits per counter in slot 0 and credits per
            // counter in slot 1.
            var zoom = TestDb.Unpack<ListContainer>(bll.getSubBrokerTrackerZoom(BoA, criteria));
            var debit = Assert.Single((List<modDebitSubBroker>)zoom[0]);
            // BoB's two debits split one off-market and one inter-depository.
            Assert.Equal(new object[] { BoB, 2, 1, 1 }, new object[] { debit.CDClieniID, debit.NDTotal, debit.NDOffMarket, debit.NDInterDep });
            var credit = Assert.Single((List<modCreditSubBroker>)zoom[1]);
            // BoC's single type 5 credit counts as off-market with no inter-depository. Together
            // with the debit split above, this puts the type 6 debit under inter-depository.
            Assert.Equal(new object[] { BoC, 1, 1, 0 }, new object[] { credit.CCClieniID, credit.NCTotal, credit.NCOffMarket, credit.NCInterDep });

            // The inner zoom for counter BoB and "Dr" lists each debit with its quantity, the
            // company name from ISINMaster, and the "INS" text set by Transfer.
            var lines = (List<modSubBrokerInnerZoom>)TestDb.Unpack<ListContainer>(bll.getSubBrokerTrackerInnerZoom(BoA, From, To, BoB, "Dr"))[0];
            Assert.Equal(new[] { "10 Mis Alpha Ltd INS1", "5 Mis Alpha Ltd INS2" }, lines.ConvertAll(l => l.nQuantity + " " + l.cScripName + " " + l.cInstruction));

            // BoA has no debits toward BoC, so slot 0 is null rather than an empty list.
            Assert.Null(TestDb.Unpack<ListContainer>(bll.getSubBrokerTrackerInnerZoom(BoA, From, To, BoC, "Dr"))[0]);
            // Unlike the refusing reports, this tracker returns a null payload for an empty
            // period.
            Assert.Null(TestDb.Unpack<object>(bll.getSubBrokerTracker(new modSubBrokerTrackerCriteria { DFROMDATE = To.AddDays(1), DTODATE = To.AddDays(9) })));
        }

        [Fact]
        public void ExceptionalReportGivesADateOrANumberAsTheExtraDetail()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            // BoB has a PAN and BoC has status "05", so only BoA is expected in the no-PAN list.
            Client(BoB, "Bala Iyer", new DateTime(2025, 4, 3), pan: "ABCDE1234F");
            Client(BoC, "Chitra Das", new DateTime(2025, 4, 4), status: "05");
            // BoB's ledger lines of 300 and -100.5 net to 199.5, which is reported as a debit
            // balance. BoA's net of -50 is not listed.
            TestDb.Exec(@"INSERT INTO Ledger (NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, NAMOUNT) VALUES
                (1, @p0, DATE '2025-04-05', 'JV1', 300), (1, @p0, DATE '2025-04-06', 'JV2', -100.5), (1, @p1, DATE '2025-04-05', 'JV1', -50)", BoB, BoA);
            var bll = new bllExceptionalReport(TestDb.User());

            // For NOPAN the extra detail is the account opening date, with branch name, family
            // name and status description joined in.
            var noPan = Assert.Single(TestDb.Unpack<List<modExceptionalReport>>(bll.getExceptionalReport(new modExceptionalCriteria { CEXCEPTIONTYPE = "NOPAN" })));
            Assert.Equal(new object[] { BoA, "Mis Branch", "Mis Family", "Active", new DateTime(2025, 4, 2) },
                new object[] { noPan.CCLIENTBOID, noPan.CBRANCHNAME, noPan.CFAMILYNAME, noPan.CDPSTATUSDESCRIPTION, noPan.CEXTRADETAILS });
            var debit = Assert.Single(TestDb.Unpack<List<modExceptionalReport>>(bll.getExceptionalReport(new modExceptionalCriteria { CEXCEPTIONTYPE = "DEBITBALANCE", DASONDATE = To })));
            Assert.Equal(new object[] { BoB, 199.5 }, new object[] { debit.CCLIENTBOID, debit.CEXTRADETAILS });
            // An unrecognised exception type is refused with this text.
            Assert.Equal("No records found.", TestDb.Refused(() => bll.getExceptionalReport(new modExceptionalCriteria { CEXCEPTIONTYPE = "UNKNOWN" })));
        }

        [Fact]
        public void MinorsOpenedBeforeMajorityAndMinorNomineesAreListedWhenTheyTurnEighteen()
        {
            Client(BoA, "Asha Rao", new DateTime(2015, 1, 1));
            Client(BoB, "Bala Iyer", new DateTime(2025, 6, 1));
            Client(BoC, "Chitra Das", new DateTime(2015, 1, 1));
            // BoA turns 18 inside the period and opened its account well before that. BoB also
            // turns 18 in the period but opened after its birthday. BoC turns 18 years later.
            // BoA's minor nominee turns 18 inside the period, and BoB's nominee does not.
            TestDb.Exec(@"UPDATE ClientMaster SET CLIENTDOB = DATE '2007-05-10', CFATHERHUSBANDNAME = 'Ravi Rao', CCLIENTADDRESS1 = 'Flat 1', CCLIENTADDRESS2 = 'MG Road',
                CCLIENTADDRESS3 = 'Fort', CCLIENTADDRESS4 = 'Mumbai', CCLIENTMOBILENO = '9800000001', DNOMINEEMINORDOB = DATE '2007-06-15', CNOMINEENAME = 'Kiran Rao',
                N1STNOMINEENMOBILENO = 9876543210, CGUARDIANNAME = 'Ravi Rao' WHERE CCLIENTBOID = @p0;
                UPDATE ClientMaster SET CLIENTDOB = DATE '2007-05-20', DNOMINEEMINORDOB = DATE '2012-01-01', CNOMINEENAME = 'Late Nominee' WHERE CCLIENTBOID = @p1;
                UPDATE ClientMaster SET CLIENTDOB = DATE '2010-05-10' WHERE CCLIENTBOID = @p2", BoA, BoB, BoC);

            // Only BoA qualifies. DMAJORDATE is the birth date plus 18 years, which lands inside
            // the period.
            var minor = Assert.Single(TestDb.Unpack<List<modClientMinorToMajor>>(new bllClientMinorToMajor(TestDb.User()).getClientMinorToMajorDetails(
                new modClientMinorToMajorparam { DFROMDATE = From, DTODATE = To })));
            // The four address lines come back joined with single spaces.
            Assert.Equal(new object[] { BoA, new DateTime(2007, 5, 10), new DateTime(2025, 5, 10), "Flat 1 MG Road Fort Mumbai", "9800000001" },
                new object[] { minor.CCLIENTBOID, minor.DDATEOFBIRTH, minor.DMAJORDATE, minor.CCLIENTADDRESS, minor.CCLIENTMOBILENO });

            // The nominee report works from the nominee's birth date. The numeric first-nominee
            // mobile number comes back as text, alongside the guardian name.
            var nominee = Assert.Single(TestDb.Unpack<List<modClientNomineeMinortoMajor>>(new bllClientNomineeMinortoMajor(TestDb.User()).getClientNomineeMinorToMajorDetails(
                new modClientNomineeMinorToMajorparam { DFROMDATE = From, DTODATE = To })));
            Assert.Equal(new object[] { BoA, "Kiran Rao", new DateTime(2025, 6, 15), "9876543210", "Ravi Rao" },
                new object[] { nominee.CCLIENTBOID, nominee.CNOMINEENAME, nominee.DMAJORDATE, nominee.N1STNOMINEENMOBILENO, nominee.CGUARDIANNAME });
            // A period in which nobody turns 18 yields an empty list, not a refusal.
            Assert.Empty(TestDb.Unpack<List<modClientMinorToMajor>>(new bllClientMinorToMajor(TestDb.User()).getClientMinorToMajorDetails(
                new modClientMinorToMajorparam { DFROMDATE = new DateTime(2030, 1, 1), DTODATE = new DateTime(2030, 12, 31) })));
        }

        [Fact]
        public void MakerCheckerReportTakesTheRowShapeOfTheReportAsked()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            // Slips 11 (status A) and 12 (status V) on book "L", and slip 21 on "N". The status V
            // line still counts in the maker-checker lists.
            Line(1, 11, "L", BoA, 10, From, From.AddDays(1));
            Line(2, 12, "L", BoA, 4, From, From.AddDays(1), "V");
            Line(3, 21, "N", BoA, 5, From, From.AddDays(1));
            // A slip book covering cheques 101 to 110 and a stop on 105 to 106. Each row carries
            // the operator that the DIS reports are expected to show as maker.
            TestDb.Exec(@"INSERT INTO SlipBookIssue (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NBOOKNUMBER, NSTARTCHEQUENO, NENDCHEQUENO, NTOTALCHEQUES, DISSUEDON, COPERATOR, CCHECKER)
                VALUES (1, @p0, 'L', 5, 101, 110, 10, DATE '2025-04-02', 'maker', 'checker');
                INSERT INTO StopSlip (NFIRMNUMBER, CCLIENTBOID, CSLIPBOOKTAG, NSTARTCHEQUENO, NENDCHEQUENO, DSTOPDATE, COPERATOR) VALUES (1, @p0, 'L', 105, 106, DATE '2025-04-03', 'stopper')", BoA);
            var bll = new bllMakerChekerInstruction(TestDb.User());
            // Runs the report for the given name and instruction type over the period and unpacks
            // it as object, so each call site casts to the row type it expects.
            Func<Model.Settings.ReportName, string, object> report = (name, type) =>
                TestDb.Unpack<object>(bll.getMakerChekerReportDetails(new modMakerChekerReportParam { ReportName = name, CINSTRUCTIONTYPE = type, DFROMDATE = From, DTODATE = To }));
            // For any report name other than AccountOpening, the row shape is expected to follow
            // CINSTRUCTIONTYPE.
            var other = Model.Settings.ReportName.ClientMaster;

            // Under AccountOpening the instruction type is ignored and the opened accounts come
            // back with maker, checker and status text.
            var opened = Assert.Single((List<modMakerChekerAccountOpeing>)report(Model.Settings.ReportName.AccountOpening, "DISIssue"));
            Assert.Equal(new object[] { BoA, "maker", "checker", "Active" }, new object[] { opened.CCLIENTBOID, opened.CMAKER, opened.CCHECKER, opened.CDPSTATUSDESCRIPTION });
            var summary = (List<modMakerChekerAllInstruction>)report(other, "AllInstructionSummary");
            // Per book type: "L" gives 2 lines, quantity 10 + 4 = 14 and serials 11 to 12. "N"
            // gives 1 line, quantity 5 and serials 21 to 21.
            Assert.Equal(new[] { "Account Transfer 2 14 11 12", "Inter Depository 1 5 21 21" },
                summary.ConvertAll(s => string.Format("{0} {1} {2} {3} {4}", s.CTP, s.NTOTAL, s.NQUANTITY, s.NMINNSERIAL, s.NMAXNSERIAL)));
            var issue = Assert.Single((List<modDISIssueMakerChekerInstruction>)report(other, "DISIssue"));
            // Cheque numbers come back as text and the book number as a long.
            Assert.Equal(new object[] { "101", "110", 5L, "maker", "checker" }, new object[] { issue.CSTARTCHEQUENO, issue.CENDCHEQUENO, issue.NBOOKNUMBER, issue.CMAKER, issue.CHECKER });
            // The stop row shows its COPERATOR as the maker.
            Assert.Equal("stopper", Assert.Single((List<modDISStopMakerChekerInstruction>)report(other, "DISStop")).CMAKER);
            var lines = (List<modMakerChekerInstruction>)report(other, "L");
            // NVALUE is quantity times the 12.5 closing rate, giving 125 and 50.
            Assert.Equal(new[] { "11 10 125 maker checker", "12 4 50 maker checker" },
                lines.ConvertAll(l => string.Format("{0} {1} {2} {3} {4}", l.NSERIALNO, l.NQUANTITY, l.NVALUE, l.CMAKER, l.CHECKER)));
            // A null instruction type lists all three lines regardless of tag.
            Assert.Equal(3, ((List<modMakerChekerInstruction>)report(other, null)).Count);
            // The refusal text is matched exactly as the report returns it.
            Assert.Equal("Record not Fround", TestDb.Refused(() => bll.getMakerChekerReportDetails(new modMakerChekerReportParam { ReportName = other, CINSTRUCTIONTYPE = "DISStop", DFROMDATE = To.AddDays(1), DTODATE = To.AddDays(9) })));
        }

        [Fact]
        public void DigitalAndImportedInstructionListsShowTheImportsOfThePeriod()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            // One import log row falls inside the period and one after To, so the digital list
            // should hold one file.
            TestDb.Exec(@"INSERT INTO DigitalImportLog (NFIRMNUMBER, DIMPORTDATE, CFILETYPE, CIMPORTFILENAME, CSIGNFILENAME, COPERATOR, CSTATUS) VALUES
                (1, DATE '2025-04-05', 'EDIS', 'edis1.txt', 'edis1.sig', 'tester', 'Imported'), (1, DATE '2025-07-05', 'EDIS', 'late.txt', 'late.sig', 'tester', 'Failed')");
            Line(1, 11, "L", BoA, 10, From, From.AddDays(1), importBatch: 7);
            Line(2, 12, "L", BoA, 4, From, From.AddDays(1), importBatch: 7);
            Line(3, 21, "N", BoA, 5, From, From.AddDays(1), "V", importBatch: 8);
            Line(4, 22, "N", BoA, 5, From, From.AddDays(1));

            var file = Assert.Single(TestDb.Unpack<List<modDigitalInstructionsImportDetails>>(new bllDigitalInstructionsImportDetails(TestDb.User()).getDigitalInstructionImportDetails(
                new modDigitalInstructionsImportDetails { DFROMDATE = From, DTODATE = To })));
            Assert.Equal(new object[] { new DateTime(2025, 4, 5), "edis1.txt", "edis1.sig", "Imported" }, new object[] { file.DIMPORTDATE, file.CIMPORTFILENAME, file.CSIGNFILENAME, file.CSTATUS });
            Assert.Equal("Record Not Found", TestDb.Refused(() => new bllDigitalInstructionsImportDetails(TestDb.User()).getDigitalInstructionImportDetails(
                new modDigitalInstructionsImportDetails { DFROMDATE = From.AddYears(-1), DTODATE = From.AddDays(-1) })));

            var bll = new bllImportedInstructionsDetails(TestDb.User());
            var batches = TestDb.Unpack<List<modImportedInstructionsDetails>>(bll.getImportedInstructionsDetails(new modImportedInstructionsDetails { DFROMDATE = From, DTODATE = To }));
            Assert.Equal(new[] { "7 2 Entered Account Transfer maker", "8 1 Verified Inter Depository maker" },
                batches.ConvertAll(b => string.Format("{0} {1} {2} {3} {4}", b.NIMPBATCHNO, b.NTOTAL, b.CSTATUS, b.CTYPE, b.CMAKER)));
            Assert.Equal("Record Not Found", TestDb.Refused(() => bll.getImportedInstructionsDetails(new modImportedInstructionsDetails { DFROMDATE = To.AddDays(1), DTODATE = To.AddDays(9) })));
        }

        [Fact]
        public void DormantAccountReportCountsTheDaysSinceTheLastTransaction()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 1, 1));
            Client(BoB, "Bala Iyer", new DateTime(2025, 1, 1));
            // BoC is closed a month before the year-end as-of day, so it is dropped at that day
            // but still counted at an earlier one.
            Client(BoC, "Chitra Das", new DateTime(2025, 1, 1), status: "05");
            TestDb.Exec("UPDATE ClientMaster SET DACCOUNTCLOSUREDATE = DATE '2025-12-01' WHERE CCLIENTBOID = @p0", BoC);
            // Transfer 1 is BoA's last before the as-of day. Transfer 2 falls after it and must be
            // ignored. Both are posted to BoA, so BoB has no transactions of its own.
            Transfer(1, BoA, 5, "D", BoB, 10, new DateTime(2025, 11, 1));
            Transfer(2, BoA, 5, "D", BoB, 10, new DateTime(2026, 1, 5));
            var param = new DormantAccountParamReport { DASONDATE = new DateTime(2025, 12, 31), NDORMANTDAYS = 180 };
            var bll = new bllDormantAccountReport(TestDb.User());

            var all = TestDb.Unpack<List<modDormantAccountReport>>(bll.getDormantAccountReport(param));
            // BoA's last transfer is 60 days before DASONDATE, under 180, so it is not dormant.
            // BoB has no transfer and falls back to its opening date, 364 days back, so it is
            // dormant. BoC is absent because it is closed.
            Assert.Equal(new[] { BoA + " 01-11-2025 60 No", BoB + " 01-01-2025 364 Yes" },
                all.ConvertAll(a => string.Format("{0} {1:dd-MM-yyyy} {2} {3}", a.CCLIENTBOID, a.DTRANBEFORE, a.NDAYS, a.CDORMANT)));
            param.CDORMANTONLY = "Y";
            // This variant returns a plain list without Unpack. With CDORMANTONLY "Y" only BoB
            // remains, carrying the as-of day and the 180-day threshold from the parameter.
            var dormant = Assert.Single(bll.getDormantAccount4Report(param));
            Assert.Equal(new object[] { BoB, new DateTime(2025, 12, 31), 180 }, new object[] { dormant.CCLIENTBOID, dormant.DCURRENTPERIOD, dormant.NDORMANTDAYS });
            param.DASONDATE = new DateTime(2025, 11, 30);
            // A month earlier, BoA's transfer is only 29 days old. BoC is not yet closed and joins
            // BoB, both at 333 days.
            Assert.Equal(new[] { BoB, BoC }, bll.getDormantAccount4Report(param).ConvertAll(a => a.CCLIENTBOID));
            // An as-of day before any account was opened gives a null payload.
            Assert.Null(TestDb.Unpack<object>(bll.getDormantAccountReport(new DormantAccountParamReport { DASONDATE = new DateTime(2024, 12, 31), NDORMANTDAYS = 180 })));
        }

        [Fact]
        public void DPPerformanceCountsExecutedInstructionsPerBookTypeWithItsZoom()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            Client(BoB, "Bala Iyer", new DateTime(2025, 4, 2));
            Line(1, 11, "L", BoA, 10, From, From.AddDays(1));
            Line(2, 11, "L", BoA, 4, From, From.AddDays(1));
            Line(3, 12, "L", BoB, 6, From, From.AddDays(2));
            // Slip 11 holds two BoA lines and slip 12 one BoB line. The rejected line on slip 13
            // should count nowhere.
            Line(4, 13, "L", BoB, 6, From, From.AddDays(2), "R");
            Line(5, 21, "N", BoA, 5, From, From.AddDays(3));
            var criteria = new modDPPerformanceCriteria { DFROMDATE = From, DTODATE = To };
            var bll = new bllDPPerformance(TestDb.User());

            var types = TestDb.Unpack<List<modDPPerformance>>(bll.getDPPerReport(criteria));
            // Account Transfer gives 2 accounts, 3 lines and 2 distinct slips, none from the
            // rejected line. Inter Depository gives 1 of each.
            Assert.Equal(new[] { "Account Transfer 2 3 2", "Inter Depository 1 1 1" },
                types.ConvertAll(t => string.Format("{0} {1} {2} {3}", t.CINSTTYPE, t.NNOOFACCOUNTS, t.NTOTALTRANSACTION, t.NTOTALSLIPS)));
            // The zoom filters by the type description as the summary shows it, not by the tag.
            criteria.CINSTTYPE = "Account Transfer";
            var zoom = TestDb.Unpack<List<modDpPerformanceZoom>>(bll.getDPPerformanceZoom(criteria));
            // Each zoom line carries its slip, BO id, quantity, company name and branch name.
            Assert.Equal(new[] { "11 " + BoA + " 10 Mis Alpha Ltd Mis Branch", "11 " + BoA + " 4 Mis Alpha Ltd Mis Branch", "12 " + BoB + " 6 Mis Alpha Ltd Mis Branch" },
                zoom.ConvertAll(z => string.Format("{0} {1} {2} {3} {4}", z.NSERIALNO, z.CBOID, z.NQUANTITY, z.CSCRIPNAME, z.CBRANCHNAME)));
            // An empty period gives a null payload.
            Assert.Null(TestDb.Unpack<object>(bll.getDPPerReport(new modDPPerformanceCriteria { DFROMDATE = To.AddDays(1), DTODATE = To.AddDays(9) })));
        }

        [Fact]
        public void OverDueListsPastDateInstructionsNotExecutedNorRejected()
        {
            Client(BoA, "Asha Rao", new DateTime(2025, 4, 2));
            TestDb.Exec("INSERT INTO MarketTypeMaster (CCCID, CMARKETCODE, CMARKETTYPEDESC) VALUES ('MISCC', 'MZ', 'Mis Rolling') ON CONFLICT (CCCID, CMARKETCODE) DO UPDATE SET CMARKETTYPEDESC = EXCLUDED.CMARKETTYPEDESC");
            DateTime issued = new DateTime(2025, 4, 1), due = new DateTime(2025, 4, 5);
            Line(1, 11, "L", BoA, 10, issued, due);
            // Slips 12 and 13 are verified in batch 3. Slip 14 is rejected. Slip 15 falls due
            // after the as-of day.
            Line(2, 12, "L", BoA, 4, issued, due, "V", batch: 3);
            Line(3, 13, "L", BoA, 6, issued, due, "V", batch: 3);
            Line(4, 14, "L", BoA, 6, issued, due, "R");
            Line(5, 15, "L", BoA, 6, issued, new DateTime(2025, 4, 20));
            // A transfer carrying serial 13 takes that slip out of the overdue list.
            Transfer(1, BoA, 5, "D", BoB, 6, due, serial: 13);
            var bll = new bllOverDue(TestDb.User());

            var overdue = TestDb.Unpack<List<modOverDue>>(bll.getOverDueReport(new modOverDueCriteria { DASONDATE = new DateTime(2025, 4, 10) }));
            // Slip 11 shows "Entered" with batch 0 standing in for its NULL batch. Slip 12 shows
            // "Exported" in batch 3. Slips 13 to 15 are excluded.
            Assert.Equal(new[] { "11 Entered 0 10", "12 Exported 3 4" }, overdue.ConvertAll(o => string.Format("{0} {1} {2} {3}", o.NSERIALNO, o.CTRANSSTATUS, o.NBATCHNO, o.NQUANTITY)));
            // The first row joins the company name, branch code, reference "REF1", the market type
            // text found through code MZ, and the settlement number.
            Assert.Equal(new object[] { "Mis Alpha Ltd", "MB", "REF1", "Mis Rolling", "2025001" },
                new object[] { overdue[0].CCOMPANYNAME, overdue[0].CBRANCHCODE, overdue[0].CINSTRUCTION, overdue[0].CMARKETTYPEDESC, overdue[0].CSETTLEMENTNO });
            // On the issue day nothing is past due yet, so the payload is null.
            Assert.Null(TestDb.Unpack<object>(bll.getOverDueReport(new modOverDueCriteria { DASONDATE = issued })));
        }
    }
}
