/*
 * Runs the demat and remat workflows end to end against the test database. A maker enters each
 * request, and a checker then verifies or rejects it from a file of transaction lines. After that
 * come registrar rejections and the letters, registers and ageing reports built from the records.
 * Tests build requests through SaveDemat or SaveRemat and approve them by writing a text file with
 * File, then passing its name along with the checker user. Balance then reads Holding, where a
 * verified demat adds shares, a verified remat takes them away and a registrar rejection reverses
 * its quantity. Refusals come as FaultException, and many asserts check the exact message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using BusinessLogicLayer.MainReports.Letters;
using BusinessLogicLayer.MISReports;
using BusinessLogicLayer.MISReports.Register;
using BusinessLogicLayer.Transactions.Demat;
using BusinessLogicLayer.Transactions.Remat;
using Model;
using Model.MainReports.Letters;
using Model.MISReports;
using Model.MISReports.Register;
using Model.Settings;
using Model.Transactions.Demat;
using Model.Transactions.Remat;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    public class DematRematTests
    {
        /// <summary>
        /// The one client and ISIN that every request in this class uses; the constructor's upserts
        /// and Balance are keyed on them.
        /// </summary>
        private const string Client = "IN30000116000001";
        private const string Isin = "INE016D01011";

        public DematRematTests()
        {
            // xUnit runs this before each test. Request and holding tables are truncated, but only
            // this client's pledges are deleted, so pledge rows of other clients are kept. The
            // RTA, ISIN and client rows are upserted with DO UPDATE, so their values are reset
            // even when the rows already exist.
            TestDb.Exec(@"TRUNCATE DematRequest, DematCertificate, RematRequest, Holding CASCADE;
                DELETE FROM PledgeInstruction WHERE CPLEDGORBOID = @p0;
                INSERT INTO RTAMaster (CRTACODE, CRTANAME, CCONTACTPERSON, CCITY) VALUES ('RTA16', 'Link Registry', 'Mr Shah', 'Mumbai')
                    ON CONFLICT (CRTACODE) DO UPDATE SET CRTANAME = EXCLUDED.CRTANAME, CCONTACTPERSON = EXCLUDED.CCONTACTPERSON, CCITY = EXCLUDED.CCITY;
                INSERT INTO ISINMaster (CISINCODE, CCOMPANYNAME, NFACEVALUE, CRTACODE) VALUES (@p1, 'Delta Demat Ltd', 10, 'RTA16')
                    ON CONFLICT (CISINCODE) DO UPDATE SET CCOMPANYNAME = EXCLUDED.CCOMPANYNAME, NFACEVALUE = EXCLUDED.NFACEVALUE, CRTACODE = EXCLUDED.CRTACODE;
                INSERT INTO ClientMaster (NFIRMNUMBER, CCLIENTBOID, CCLIENTNAME, CSECONDHOLDERNAME, CCLIENTSTATUS, CCLIENTADDRESS1, CCLIENTPINCODE)
                    VALUES (1, @p0, 'Dev Rao', 'Uma Rao', '01', '4 Hill Road', '411001')
                    ON CONFLICT (NFIRMNUMBER, CCLIENTBOID) DO UPDATE SET CCLIENTNAME = EXCLUDED.CCLIENTNAME, CSECONDHOLDERNAME = EXCLUDED.CSECONDHOLDERNAME,
                    CCLIENTSTATUS = EXCLUDED.CCLIENTSTATUS, CCLIENTADDRESS1 = EXCLUDED.CCLIENTADDRESS1, CCLIENTPINCODE = EXCLUDED.CCLIENTPINCODE", Client, Isin);
            // The static flag is shared across the process, so it is set to "N" before every test.
            CYLEDOR.Global.IsBranch = "N";
        }

        private static Model.User.modUsers User(string login)
        {
            var user = TestDb.User(login);
            // Every login gets the same temp folder, so a file written for the checker can also be
            // read in a call made as the maker, which the self-check test relies on.
            user.COUTPUTFOLDERPATH = Path.Combine(Path.GetTempPath(), "DematRematTests");
            Directory.CreateDirectory(user.COUTPUTFOLDERPATH);
            return user;
        }

        private static string File(Model.User.modUsers user, params string[] lines)
        {
            // A fresh GUID name keeps each file apart. Only the name is returned, and the caller
            // passes it together with a user whose output folder holds the file.
            string name = Guid.NewGuid().ToString("N") + ".txt";
            System.IO.File.WriteAllLines(Path.Combine(user.COUTPUTFOLDERPATH, name), lines);
            return name;
        }

        private static decimal Balance(int type)
        {
            // The account type is passed as a short. SUM over no matching rows gives NULL, which
            // comes back as DBNull and is read as 0.
            object v = TestDb.Scalar("SELECT SUM(NFREEBALANCE) FROM Holding WHERE CCLIENTBOID = @p0 AND CISINCODE = @p1 AND NBENACCOUNTTYPE = @p2", Client, Isin, (short)type);
            return v == DBNull.Value ? 0 : Convert.ToDecimal(v);
        }

        private static long SaveDemat(string drf, bool lockIn, params double[] certificates)
        {
            var certs = new List<modDematCertificateDetails>();
            // Each quantity becomes one certificate, numbered C1, C2 and so on, in folio F9, with
            // distinctive numbers from 1 up to the quantity; for 60 and 40 that gives C1 for 1 to
            // 60 and C2 for 1 to 40.
            foreach (double q in certificates)
                certs.Add(new modDematCertificateDetails { nQunatity = q, nCertificateNo = "C" + (certs.Count + 1), cFolioNo = "F9", nFromDistNo = 1, nToDistNo = (long)q });
            // The request is saved as the maker on 1 June 2026, and the lock-in flag and its Y/N
            // status are always set together.
            new bllDematEntry(User("maker")).SetDematEntry(new modDematEntry { cDemtReqFormNo = drf, CCLIENTBOID = Client, cIsinCode = Isin, SecurityType = "Equity",
                dDmtDate = new DateTime(2026, 6, 1), bLockSecurity = lockIn, cLockInStatus = lockIn ? "Y" : "N", lstCertificate = certs });
            // SetDematEntry's return value is not used; the transaction number is read back by DRF
            // number so that tests can name the request in approval files.
            return Convert.ToInt64(TestDb.Scalar("SELECT NTRANSACTION FROM DematRequest WHERE CDRFNUMBER = @p0", drf));
        }

        [Fact]
        public void DematEntryIsSavedWithCertificatesAndLoaded()
        {
            SaveDemat("DRF100", false, 60, 40);
            var entry = new bllDematEntry(User("maker"));

            // The first list of the returned container holds two rows for the two certificates,
            // and the first row also carries the total and the full certificate list.
            var rows = (List<modDematEntry>)((ListContainer)entry.getDematDetails("DRF100", "").Data)[0];
            Assert.Equal(2, rows.Count);
            // The total is the sum of the certificates, 60 + 40 = 100, and the "Equity" security
            // type comes back as type 1.
            Assert.Equal(100, rows[0].nTotalQty);
            Assert.Equal("Equity", rows[0].SecurityType);
            Assert.Equal(1, rows[0].nSecuritiesType);
            Assert.Equal(new double[] { 60, 40 }, rows[0].lstCertificate.ConvertAll(c => c.nQunatity));
            // An empty DRF number lists every request; only one exists here, so its client name is
            // checked.
            Assert.Equal("Dev Rao", Assert.Single((List<modDematEntry>)((ListContainer)entry.getDematDetails("", "").Data)[0]).CCLIENTNAME);

            Assert.Equal("Uma Rao", Assert.Single((List<modHolderDetails>)entry.getClientHolderDetails(Client).Data).cSecondHolderName);
            Assert.Equal("Delta Demat Ltd", Assert.Single((List<modISINDetailWithType>)entry.getISINDetails(Isin, 0).Data).Ccompanyname);
            // An unknown client, ISIN or DRF number is each refused with its own message.
            Assert.Equal("Client Holder Details Not Found", Assert.Throws<FaultException>(() => entry.getClientHolderDetails("IN30000116009999")).Message);
            Assert.Equal("ISIN Records Not Found", Assert.Throws<FaultException>(() => entry.getISINDetails("INE999X01011", 0)).Message);
            Assert.Equal("DRF No details not found", Assert.Throws<FaultException>(() => entry.getDematDetails("DRF999", "")).Message);
        }

        [Fact]
        public void ADrfNumberIsUsedOnceAndOnlyAnOpenDrfIsEdited()
        {
            long tran = SaveDemat("DRF200", false, 10);
            var entry = new bllDematEntry(User("maker"));
            // In add mode "A" the check returns true for a DRF number already used and false for a
            // new one; in update mode "U" an open request returns false.
            Assert.True(entry.getCheckDRFNumber("DRF200", "A"));
            Assert.False(entry.getCheckDRFNumber("DRF201", "A"));
            Assert.False(entry.getCheckDRFNumber("DRF200", "U"));

            // A save without nTransaction is treated as an add, so the reused DRF number is
            // refused.
            var again = Assert.Throws<FaultException>(() => entry.SetDematEntry(new modDematEntry { cDemtReqFormNo = "DRF200", CCLIENTBOID = Client, cIsinCode = Isin, nTotalQty = 5 }));
            Assert.Equal("DRF No DRF200 already exists.", again.Message);

            // With the transaction number set, the save updates the open request, and the stored
            // total becomes 15.
            Assert.StartsWith("DRF No DRF200 saved", entry.SetDematEntry(new modDematEntry { nTransaction = tran, cDemtReqFormNo = "DRF200", CCLIENTBOID = Client, cIsinCode = Isin, nTotalQty = 15 }));
            Assert.Equal(15m, Convert.ToDecimal(TestDb.Scalar("SELECT NTOTALQUANTITY FROM DematRequest WHERE NTRANSACTION = @p0", (int)tran)));

            // Setting the status to "V" closes the request, so both the update-mode check and a
            // further update are refused.
            TestDb.Exec("UPDATE DematRequest SET CSTATUSFLAG = 'V' WHERE CDRFNUMBER = 'DRF200'");
            Assert.Equal("DRF No Already Verified / Rejected / Exported", Assert.Throws<FaultException>(() => entry.getCheckDRFNumber("DRF200", "U")).Message);
            Assert.Throws<FaultException>(() => entry.SetDematEntry(new modDematEntry { nTransaction = tran, cDemtReqFormNo = "DRF200", CCLIENTBOID = Client, cIsinCode = Isin, nTotalQty = 20 }));
        }

        [Fact]
        public void AVerifiedDematAddsToTheHoldingAndARejectedOneDoesNot()
        {
            // DRF300 and DRF301 are lock-in requests and DRF302 is not, so the LockIn form type
            // lists only the first two as pending.
            long accepted = SaveDemat("DRF300", true, 70);
            long rejected = SaveDemat("DRF301", true, 30);
            SaveDemat("DRF302", false, 5);
            var checker = User("checker");
            var approval = new bllDematVerifyUnverifyReject(checker);

            // Status "A" with the request date lists the pending requests, with their certificate
            // and second-holder details.
            var pending = (List<modDematVerifyUnverifyReject>)((ListContainer)approval.getDematApprovalDetails("A", new DateTime(2026, 6, 1), FormType.LockIn).Data)[0];
            Assert.Equal(new[] { "DRF300", "DRF301" }, pending.ConvertAll(p => p.CDRFNUMBER));
            Assert.Equal("C1", pending[0].CCERTIFICATENUMBER);
            Assert.Equal("Uma Rao", pending[0].CSECONDHOLDERNAME);

            // Each file line is "transaction,action": "V" verifies and "R,reason" rejects. The
            // first argument is stored as the dispatch date of the verified request.
            Assert.Equal("2 demat request(s) saved successfully.", approval.SetDematApproval(new DateTime(2026, 6, 2),
                File(checker, accepted + ",V", rejected + ",R,Torn certificate"), FormType.LockIn));
            // Only the verified 70 reaches the holding, under account type 15 for a lock-in
            // request; the rejected 30 does not.
            Assert.Equal(70m, Balance(15));
            Assert.Equal("Torn certificate", TestDb.Scalar("SELECT CREJECTIONREASON FROM DematRequest WHERE NTRANSACTION = @p0", (int)rejected));
            var verified = Assert.Single((List<modDematVerifyUnverifyReject>)((ListContainer)approval.getDematApprovalDetails("V", new DateTime(2026, 6, 1), FormType.LockIn).Data)[0]);
            Assert.Equal(new DateTime(2026, 6, 2), verified.DDISPATCHDATE);

            // A rejected request is no longer pending, so it cannot be verified. default(DateTime)
            // is passed because no dispatch date applies here.
            Assert.Equal("Demat request " + rejected + " is not pending.", Assert.Throws<FaultException>(() => approval.SetDematApproval(default(DateTime), File(checker, rejected + ",V"), FormType.LockIn)).Message);
            // "U" unverifies the accepted request and takes its 70 back out of the holding.
            Assert.Equal("1 demat request(s) saved successfully.", approval.SetDematApproval(default(DateTime), File(checker, accepted + ",U"), FormType.LockIn));
            Assert.Equal(0m, Balance(15));
            // The maker who entered DRF300 may not check it. The file sits in the shared folder,
            // so the refusal comes from the maker rule, not from a missing file.
            Assert.Equal("DRF No DRF300 was entered by you; another user must check it.",
                Assert.Throws<FaultException>(() => new bllDematVerifyUnverifyReject(User("maker")).SetDematApproval(default(DateTime), File(checker, accepted + ",V"), FormType.LockIn)).Message);
            // After the unverify no request is verified, so the "V" lookup is refused.
            Assert.Equal("Demat details not found", Assert.Throws<FaultException>(() => approval.getDematApprovalDetails("V", new DateTime(2026, 6, 1), FormType.LockIn)).Message);
        }

        [Fact]
        public void ARegistrarRejectionTakesTheRejectedQuantityOutOfTheHolding()
        {
            // A request without lock-in is listed under the LoanOfferInitiate form type, and once
            // verified it adds 100 to account type 11.
            long tran = SaveDemat("DRF400", false, 100);
            var checker = User("checker");
            var approval = new bllDematVerifyUnverifyReject(checker);
            Assert.Equal("DRF400", Assert.Single((List<modDematVerifyUnverifyReject>)((ListContainer)approval.getDematApprovalDetails("A", new DateTime(2026, 6, 1), FormType.LoanOfferInitiate).Data)[0]).CDRFNUMBER);
            approval.SetDematApproval(default(DateTime), File(checker, tran + ",V"), FormType.LoanOfferInitiate);
            Assert.Equal(100m, Balance(11));
            var rejection = new Transactions.Demat.bllDematRejection(checker);

            // Requests open for registrar rejection are looked up by client, and DRF400 shows its
            // accepted quantity of 100.
            var open = (List<modDematRejectionReport>)((ListContainer)rejection.getDematRejectionDetails(new modDematRejectionReport { CBOID = Client }).Data)[0];
            Assert.Equal("DRF400", Assert.Single(open).CDRFNUMBER);
            Assert.Equal(100, open[0].NACCEPTEDQUANTITY);

            // The line starts with the DRF number and the rejected quantity 25, followed by
            // further fields. The 25 comes off the holding, leaving 100 - 25 = 75.
            Assert.Equal("1 demat rejection(s) saved successfully.", rejection.SetDematRejection(File(checker, "DRF400,25,12,Signature mismatch,Sent back"), "A"));
            Assert.Equal(75m, Balance(11));
            var saved = Assert.Single((List<modDematRejection>)rejection.getDematSavedDetails().Data);
            Assert.Equal(75, saved.NACCEPTEDQUANTITY);
            // Part of the quantity is still accepted, so the status is "Partially Rejected", and
            // the address joins address line one and the PIN code with spaces.
            Assert.Equal("Partially Rejected", saved.CSTATUS);
            Assert.Equal("4 Hill Road    411001", saved.CADDRESS);
            // With DRF400 already rejected, no request is open for rejection, so the lookup is
            // refused.
            Assert.Equal("Demat rejection details not found", Assert.Throws<FaultException>(() => rejection.getDematRejectionDetails(new modDematRejectionReport())).Message);
            // A second rejection of the same DRF is refused.
            Assert.Equal("DRF No DRF400 is not verified or is already rejected.", Assert.Throws<FaultException>(() => rejection.SetDematRejection(File(checker, "DRF400,5"), "A")).Message);

            // Mode "D" with only the DRF number deletes the rejection and puts the 25 back into
            // the holding.
            rejection.SetDematRejection(File(checker, "DRF400"), "D");
            Assert.Equal(100m, Balance(11));
            // With the only rejection deleted, the saved list is refused as empty.
            Assert.Equal("Records not found.", Assert.Throws<FaultException>(() => rejection.getDematSavedDetails()).Message);
        }

        private static long SaveRemat(string rrf, long rrn, double quantity)
        {
            // Remat requests are entered by the maker on 3 June 2026 as market lots of security
            // type 1.
            new bllRematEntry(User("maker")).SetRematEntry(new modRematEntry { CRRFNUMBER = rrf, NRRNNUMBER = rrn, CCLIENTBOID = Client,
                CISINCODE = Isin, NQUANTITY = quantity, NTYPEOFSECURITIES = 1, CTYPEOFLOT = "Market", DENTRYDATE = new DateTime(2026, 6, 3) });
            // The transaction number is read back by RRF number for use in approval files.
            return Convert.ToInt64(TestDb.Scalar("SELECT NTRANSACTION FROM RematRequest WHERE CRRFNUMBER = @p0", rrf));
        }

        [Fact]
        public void RematEntryIsSavedAndLoadedByItsRrn()
        {
            SaveRemat("RRF100", 9100, 40);
            var entry = new bllRematEntry(User("maker"));
            
            // The request is found by RRN 9100 and comes back with the second holder and the
            // company name joined in.
            var row = Assert.Single((List<modRematEntry>)((ListContainer)entry.getRematDetails(9100, FormType.LoanOfferInitiate, "").Data)[0]);
            Assert.Equal("RRF100", row.CRRFNUMBER);
            Assert.Equal(40, row.NQUANTITY);
            Assert.Equal("Uma Rao", row.CSECONDHOLDER);
            Assert.Equal("Delta Demat Ltd", row.CISINNAME);
            // A save without a transaction number is an add, so the reused RRF number is refused.
            Assert.Equal("RRF No RRF100 already exists.", Assert.Throws<FaultException>(() => entry.SetRematEntry(new modRematEntry { CRRFNUMBER = "RRF100", CCLIENTBOID = Client, CISINCODE = Isin, NQUANTITY = 1 })).Message);
            Assert.Equal("Details not found", Assert.Throws<FaultException>(() => entry.getRematDetails(1, FormType.LoanOfferInitiate, "")).Message);
        }

        [Fact]
        public void AVerifiedRematTakesFromTheFreeBalanceAndARegistrarRejectionGivesItBack()
        {
            // 50 shares are free under account type 11 before either remat is verified.
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p1, 11, '2026-05-31', 50)", Client, Isin);
            long big = SaveRemat("RRF200", 9200, 80);
            long small = SaveRemat("RRF201", 9201, 30);
            var checker = User("checker");
            var approval = new bllRematVerifyUnverifyReject(checker);

            // getRematDates lists the entry dates that still have pending requests; both requests
            // were entered on 3 June.
            Assert.Equal(new DateTime(2026, 6, 3), Assert.Single(TestDb.Unpack<List<Model.MainReports.modFromToDate>>(approval.getRematDates("A", FormType.LoanOfferInitiate))).Date);
            var pending = (List<modRematVerifyUnverifyReject>)((ListContainer)approval.getRematApprovalDetails("A", new DateTime(2026, 6, 3), FormType.LoanOfferInitiate).Data)[0];
            Assert.Equal(new[] { "RRF200", "RRF201" }, pending.ConvertAll(p => p.CRRFNUMBER));
            Assert.Equal("Uma Rao", pending[0].CSECONDHOLDER);

            // Verifying 30 and then 80 needs 110 against 50 held. The whole file is refused and
            // the balance stays at 50, so the 30 that would have fit is not kept either.
            Assert.Equal("Not enough balance of " + Isin + " for client " + Client + ".",
                Assert.Throws<FaultException>(() => approval.SetRematApproval(File(checker, small + ",V", big + ",V"), FormType.LoanOfferInitiate)).Message);
            Assert.Equal(50m, Balance(11));
            // Verifying the 30 and rejecting the 80 leaves 50 - 30 = 20.
            Assert.Equal("2 remat request(s) saved successfully.", approval.SetRematApproval(File(checker, small + ",V", big + ",R"), FormType.LoanOfferInitiate));
            Assert.Equal(20m, Balance(11));
            // No request is pending any more, so there are no dates to list.
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => approval.getRematDates("A", FormType.LoanOfferInitiate)).Message);

            var rejection = new bllRematRejectionTrn(checker);
            // Only the verified RRF201 is open for registrar rejection; the checker-rejected
            // RRF200 is not listed.
            var open = Assert.Single((List<modRematRejectionTrn>)((ListContainer)rejection.getRematRejectionDetails(new modRematRejectionTrn()).Data)[0]);
            Assert.Equal("RRF201", open.CDRFNUMBER);
            // The full 30 is rejected, so all of it returns to the holding (20 + 30 = 50) and the
            // status is "Rejected" rather than partial.
            open.NREJECTEDQUANTITY = 30;
            open.NREJECTIONCODE = 7;
            open.CREJECTIONREASON = "Lot mismatch";
            Assert.Equal("1 remat rejection(s) saved successfully.", rejection.SetRematRejection(new List<modRematRejectionTrn> { open }, "A"));
            Assert.Equal(50m, Balance(11));
            var saved = Assert.Single((List<modRematRejection>)rejection.getRematSavedDetails().Data);
            Assert.Equal("Rejected", saved.CSTATUS);
            Assert.Equal(30, saved.NREJECTEDQUANTITY);
            // Once rejected, RRF201 cannot be rejected again.
            Assert.Equal("RRF No RRF201 is not verified or is already rejected.",
                Assert.Throws<FaultException>(() => rejection.SetRematRejection(new List<modRematRejectionTrn> { open }, "A")).Message);
            Assert.Equal("Remat rejection details not found", Assert.Throws<FaultException>(() => rejection.getRematRejectionDetails(new modRematRejectionTrn())).Message);
        }

        [Fact]
        public void ARematVerificationLeavesThePledgedSharesAlone()
        {
            // 480 held, 100 of them pledged and accepted: 380 are free for a remat.
            TestDb.Exec(@"INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p1, 11, '2026-05-31', 480);
                INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, NFILETYPE, CINSTRUCTIONREFERENCENO, CPLEDGORBOID, CISINCODE, NQUANTITY, CSTATUS, CACCEPTED_REJECTED)
                SELECT 1, COALESCE(MAX(NTRANSACTION), 0) + 1, 908, 'RM1', @p0, @p1, 100, 'V', 'A' FROM PledgeInstruction", Client, Isin);
            // 450 is more than the 380 free shares and is refused. 380 fits, and after it 480 -
            // 380 = 100 remain, which are exactly the pledged shares.
            long big = SaveRemat("RRF300", 9300, 450), fits = SaveRemat("RRF301", 9301, 380);
            var checker = User("checker");
            var approval = new bllRematVerifyUnverifyReject(checker);
            // The refusal's message is compared through TestDb.Refused.
            Assert.Equal("Not enough balance of " + Isin + " for client " + Client + ".", TestDb.Refused(() => approval.SetRematApproval(File(checker, big + ",V"), FormType.LoanOfferInitiate)));
            approval.SetRematApproval(File(checker, fits + ",V"), FormType.LoanOfferInitiate);
            Assert.Equal(100m, Balance(11));
        }

        [Fact]
        public void AnUnverifyIsRefusedWhileARegistrarRejectionIsSaved()
        {
            // The starting balances are 200 under type 11 and 30 under type 15.
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p1, 11, '2026-05-31', 200), (1, @p0, @p1, 15, '2026-05-31', 30)", Client, Isin);
            // The lock-in demat of 40 goes to type 15, and the remat of 45 is taken from type 11.
            long demat = SaveDemat("DRF600", true, 40), remat = SaveRemat("RRF600", 9600, 45);
            var checker = User("checker");
            var demats = new bllDematVerifyUnverifyReject(checker);
            var remats = new bllRematVerifyUnverifyReject(checker);
            var dematRejection = new Transactions.Demat.bllDematRejection(checker);
            var rematRejection = new bllRematRejectionTrn(checker);
            // The remat rejection is given as objects rather than a file: RRF600 with 15 rejected.
            var rematRejected = new List<modRematRejectionTrn> { new modRematRejectionTrn { CDRFNUMBER = "RRF600", NREJECTEDQUANTITY = 15 } };
            demats.SetDematApproval(default(DateTime), File(checker, demat + ",V"), FormType.LockIn);
            remats.SetRematApproval(File(checker, remat + ",V"), FormType.LoanOfferInitiate);
            // 15 of the demat and 15 of the remat are rejected by the registrar.
            dematRejection.SetDematRejection(File(checker, "DRF600,15"), "A");
            rematRejection.SetRematRejection(rematRejected, "A");

            // While either registrar rejection stands, unverifying its request is refused.
            Assert.Equal("DRF No DRF600 has a registrar rejection; delete it first.", TestDb.Refused(() => demats.SetDematApproval(default(DateTime), File(checker, demat + ",U"), FormType.LockIn)));
            Assert.Equal("RRF No RRF600 has a registrar rejection; delete it first.", TestDb.Refused(() => remats.SetRematApproval(File(checker, remat + ",U"), FormType.LoanOfferInitiate)));
            // Type 15 holds 30 + 40 - 15 = 55, and type 11 holds 200 - 45 + 15 = 170.
            Assert.Equal(new[] { 55m, 170m }, new[] { Balance(15), Balance(11) });
            // Deleting the rejections first lets both unverifies go through, which restores the
            // starting 30 and 200.
            dematRejection.SetDematRejection(File(checker, "DRF600"), "D");
            rematRejection.SetRematRejection(rematRejected, "D");
            demats.SetDematApproval(default(DateTime), File(checker, demat + ",U"), FormType.LockIn);
            remats.SetRematApproval(File(checker, remat + ",U"), FormType.LoanOfferInitiate);
            Assert.Equal(new[] { 30m, 200m }, new[] { Balance(15), Balance(11) });
        }

        /// <summary>
        /// DRF 500 pending, 501 verified and 502 verified then rejected by the registrar (10 of 40).
        /// </summary>
        private void SaveLetterRequests()
        {
            var checker = User("checker");
            // None of these requests has lock-in, so all three fall under the LoanOfferInitiate
            // form type used below.
            SaveDemat("500", false, 20);
            long verified = SaveDemat("501", false, 30);
            long rejected = SaveDemat("502", false, 40);
            new bllDematVerifyUnverifyReject(checker).SetDematApproval(default(DateTime), File(checker, verified + ",V", rejected + ",V"), FormType.LoanOfferInitiate);
            // 10 of DRF 502's 40 are rejected, so 30 stay accepted.
            new Transactions.Demat.bllDematRejection(checker).SetDematRejection(File(checker, "502,10,5,Signature mismatch"), "A");
        }

        [Fact]
        public void TheAcceptanceLetterListsVerifiedRequestsWithTheirRegistrar()
        {
            SaveLetterRequests();
            var letter = new bllDematAccept(User("checker"));

            // Only verified requests appear: 501 with 30, and 502 with 40 - 10 = 30. The pending
            // 500 is left out.
            var rows = ((ListContainer)letter.getDematAccept(new DematCombineParam { FromClientCode = Client, ToClientCode = Client }).Data).GetSourceOfType<List<modDematAccept>>(0);
            Assert.Equal(new[] { "501", "502" }, rows.ConvertAll(r => r.CDRFNO));
            Assert.Equal(new int?[] { 30, 30 }, rows.ConvertAll(r => r.NACCEPTEDQUANTITY));
            Assert.Equal("Link Registry", rows[0].CRTANAME);
            Assert.Equal(new[] { 1, 1 }, rows.ConvertAll(r => r.INDEX));
            // Filtered by the "Demat_Accepted" request type, the XtraReport gives one row, while
            // the table form gives both rows.
            Assert.Single((List<modDematAccept>)letter.getDematAcceptXtraReport(new DematCombineParam { cRequestType = "Demat_Accepted" })["DematAccept"]);
            Assert.Equal(2, letter.getDematAccept4Report(new DematCombineParam()).Rows.Count);
            // A from date after every request leaves nothing to list.
            Assert.Equal("Demat Acceptance Details Does Not Exist.", Assert.Throws<FaultException>(() => letter.getDematAccept(new DematCombineParam { FromDate = new DateTime(2026, 7, 1) })).Message);
        }

        [Fact]
        public void ThePendingLetterListsUnverifiedRequestsAndTheDrnPendingFormAddsADetailList()
        {
            SaveLetterRequests();
            var letter = new bllDematPending(User("checker"));

            // Only DRF 500 is still pending, and its address joins address line one and the PIN
            // code.
            var plain = (ListContainer)letter.getDematPending(new DematPendingParam()).Data;
            Assert.Equal("4 Hill Road    411001", Assert.Single(plain.GetSourceOfType<List<modDematPending>>(0)).CADDRESS);
            // The DrnPending form also fills a detail list, and a pending request has no close
            // date.
            var drn = (ListContainer)letter.getDematPending(new DematPendingParam { ReportType1 = ReportType1.DrnPending }).Data;
            Assert.Equal("500", Assert.Single(drn.GetSourceOfType<List<modDematPendingDetail>>(0)).CDRFNO);
            Assert.Null(Assert.Single(drn.GetSourceOfType<List<modDematPending>>(0)).DCLOSEDATE);
            Assert.Equal("Pending", Assert.Single((List<modDematPending>)letter.getDematPendingXtraReport(new DematPendingParam())["DematPending"]).CSTATUS);
            // A to date before the 1 June requests finds none.
            Assert.Equal("Demat Pending Details Does Not Exist.", Assert.Throws<FaultException>(() => letter.getDematPending4Report(new DematPendingParam { ToDate = new DateTime(2026, 5, 1) })).Message);
        }

        [Fact]
        public void TheRejectionLettersCarryTheClientAddressAndTheRegistrarsReason()
        {
            SaveLetterRequests();
            var checker = User("checker");

            // Only 502 has a registrar rejection; its row carries the rejected 10, address line
            // one and the partial status.
            var rejection = (ListContainer)new BusinessLogicLayer.MainReports.Letters.bllDematRejection(checker).getDematRejection(new DematRejectionParam { ReportType1 = ReportType1.Torvoza }).Data;
            var row = Assert.Single(rejection.GetSourceOfType<List<modDematRejection>>(0));
            Assert.Equal(new object[] { "502", 10, "4 Hill Road", "Partially Rejected" }, new object[] { row.CDRFNO, row.NREJECTEDQUANTITY, row.CADDRESS1, row.CSTATUS });
            // The detail list keeps the originally requested 40.
            Assert.Equal(40, Assert.Single(rejection.GetSourceOfType<List<modDematPendingDetail>>(0)).NREQUESTEDQUANTITY);
            Assert.Single((List<modRematRejection>)new bllRematRejection(checker).getDematRejectionXtraReport(new DematRejectionParam())["RematRejection"]);

            // The registrar letter carries the rejected 10, the reason from the rejection file and
            // the RTA's city from RTAMaster.
            var rta = Assert.Single((List<modDematRejectionRTA>)new bllDematRejectionRTA(checker).getDematRejectionRTAXtraReport(new DematRejectionRTAParam())["DematRejectionRTA"]);
            Assert.Equal(new object[] { 10, "Signature mismatch", "Mumbai" }, new object[] { rta.NQUANTITY, rta.CERRORDESCRIPTION, rta.CCITY });
            // Another client's code finds nothing, and the message reads as the class gives it.
            Assert.Equal("Remat Rejection RTA Details Does Not Exist.",
                Assert.Throws<FaultException>(() => new bllDematRejectionRTA(checker).getDematRejectionRTA(new DematRejectionRTAParam { FromClientCode = "IN30000116000002" })).Message);
        }

        [Fact]
        public void TheRematLettersListVerifiedAndRejectedRequests()
        {
            // 100 free shares under type 11 cover the 25 that will be verified.
            TestDb.Exec("INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE) VALUES (1, @p0, @p1, 11, '2026-05-31', 100)", Client, Isin);
            long sent = SaveRemat("RRF600", 9600, 25);
            long refused = SaveRemat("RRF601", 9601, 15);
            var checker = User("checker");
            // RRF600 is verified, and RRF601 is rejected by the checker with the reason "Wrong
            // lot".
            new bllRematVerifyUnverifyReject(checker).SetRematApproval(File(checker, sent + ",V", refused + ",R,Wrong lot"), FormType.LoanOfferInitiate);

            var request = (ListContainer)new bllRematRequestRTA(checker).getRematRequestRTA(new RematRequestRTAParam()).Data;
            var line = Assert.Single(request.GetSourceOfType<List<modRematRequestRTA>>(0));
            // The request to the registrar lists only the verified RRF600, with the RTA's contact
            // person and the 3 June entry date.
            Assert.Equal(new object[] { "RRF600", 25, "Mr Shah", new DateTime(2026, 6, 3) }, new object[] { line.CDRFNUMBER, line.NQUANTITY, line.CCONTACTPERSON, line.DRFNUMBER1 });

            // The rejection letter lists the checker-rejected RRF601 with its reason, and the word
            // detail list gives its RRN as text.
            var rejected = (ListContainer)new bllRematRejection(checker).getRematRejection(new RematRejectionParam { ReportType1 = ReportType1.OldandNewRemat }).Data;
            Assert.Equal("Wrong lot", Assert.Single(rejected.GetSourceOfType<List<modRematRejection>>(0)).CREJECTIONREASON);
            Assert.Equal("9601", Assert.Single(rejected.GetSourceOfType<List<modRematWordDetail>>(0)).CDRNNO);
            // An unknown branch code finds no request.
            Assert.Equal("Remat Request RTA Details Does Not Exist.",
                Assert.Throws<FaultException>(() => new bllRematRequestRTA(checker).getRematRequestRTA(new RematRequestRTAParam { BranchCode = "ZZ" })).Message);
        }

        [Fact]
        public void TheDematRegisterListsEachKindWithItsValueAndTheAgeingListsEveryRequest()
        {
            SaveLetterRequests();
            // A closing rate of 2.50 on the request date is what the pending valuation uses.
            TestDb.Exec("INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p0, '2026-06-01', 2.5) ON CONFLICT DO NOTHING", Isin);
            var register = new bllDematRegister(User("checker"));
            // rows runs the register for one type, passing empty parameter objects for all three
            // sub-reports.
            Func<DematRegisterType, List<modDematRegister>> rows = type => TestDb.Unpack<List<modDematRegister>>(register.getdata(new DematRegisterparam { DematRegisterType = type,
                DematCombineParam = new DematCombineParam(), DematPendingParam = new DematPendingParam(), DematRejectionParam = new DematRejectionParam() }));

            // Accept lists both verified requests, while Accepted lists only 502, the one with a
            // registrar rejection.
            Assert.Equal(new[] { "501", "502" }, rows(DematRegisterType.Accept).ConvertAll(r => r.CDRFNO));
            Assert.Equal("502", Assert.Single(rows(DematRegisterType.Accepted)).CDRFNO);
            // The pending valuation is quantity times closing rate: 20 × 2.50 = 50.
            Assert.Equal(50m, Assert.Single(rows(DematRegisterType.Pending)).NQUANTITYVALUATION);
            Assert.Equal(10, Assert.Single(rows(DematRegisterType.Rejection)).NREJECTEDQUANTITY);
            // An unknown branch code leaves the pending register empty.
            Assert.Equal("Record Not Found", Assert.Throws<FaultException>(() => register.getdata(new DematRegisterparam { DematRegisterType = DematRegisterType.Pending,
                DematPendingParam = new DematPendingParam { BranchCode = "ZZ" } })).Message);

            // Ageing lists every request of the client, with the status of each stage.
            var ageing = TestDb.Unpack<List<modDematAgeingAnalysis>>(new bllDematAgeingAnalysis(User("checker")).getDematDetails(new modDematAgeingAnalysisParam { FromClientCode = Client }));
            Assert.Equal(new long[] { 500, 501, 502 }, ageing.ConvertAll(a => a.NDRFNO));
            // 502 is partially rejected because only 10 of its 40 were refused.
            Assert.Equal(new[] { "Pending", "Verified", "Partially Rejected" }, ageing.ConvertAll(a => a.CSTATUS));
            Assert.Equal("Record Not Found.", Assert.Throws<FaultException>(() => new bllDematAgeingAnalysis(User("checker")).getDematDetails(new modDematAgeingAnalysisParam { FromDate = new DateTime(2026, 7, 1) })).Message);
        }

        [Fact]
        public void TheRematRegisterAndAgeingListTheRequestsOfThePeriod()
        {
            // An RRF number of "0" is stored like any other.
            SaveRemat("600", 9600, 25);
            SaveRemat("0", 9601, 15);
            var checker = User("checker");

            var register = TestDb.Unpack<List<modRematRegister>>(new bllRematRegister(checker).getRematRegisterDetails(new modRematRegisterParam { ToDate = new DateTime(2026, 6, 30) }));
            // RRF "0" is reported as an empty string and listed first, ahead of "600".
            Assert.Equal(new[] { "", "600" }, register.ConvertAll(r => r.CDRFNO));
            Assert.Equal(new[] { "9601", "9600" }, register.ConvertAll(r => r.CDRNNO));
            // A to date before the 3 June entries finds nothing.
            Assert.Equal("Remat Register Details Not Found", Assert.Throws<FaultException>(() => new bllRematRegister(checker).getRematRegisterDetails(new modRematRegisterParam { ToDate = new DateTime(2026, 5, 1) })).Message);

            var ageing = TestDb.Unpack<List<modRematAgeingAnalysis>>(new bllRematAgeingAnalysis(checker).getRematDetails(new modRematAgeingAnalysisParam()));
            // Ageing lists the same requests by RRN, 9601 then 9600, and an unverified request has
            // no close date.
            Assert.Equal(new long[] { 9601, 9600 }, ageing.ConvertAll(a => a.NDRNNO));
            Assert.Null(ageing[0].DCLOSEDATE);
            // A client with no requests finds nothing.
            Assert.Equal("Record Not Found.", Assert.Throws<FaultException>(() => new bllRematAgeingAnalysis(checker).getRematDetails(new modRematAgeingAnalysisParam { FromClientCode = "IN30000116000002" })).Message);
        }

        [Fact]
        public void TheRequestLetterToTheRegistrarListsVerifiedRequestsWithTheAccountOpeningSheet()
        {
            SaveLetterRequests();
            // Only 501 gets a dispatch date, 5 June.
            TestDb.Exec("UPDATE DematRequest SET DDISPATCHDATE = '2026-06-05' WHERE CDRFNUMBER = '501'");
            var letter = new bllDematRequestRTA(User("checker"));

            // Both requests were entered on 1 June, yet only 501 is listed for a from date of 5
            // June, so the from date is matched against the dispatch date. PRINTCLIENTACCOUNT adds
            // the account opening list.
            var container = (ListContainer)letter.getDematRequestRTA(new DematRequestRTAParam { FromDate = new DateTime(2026, 6, 5), PRINTCLIENTACCOUNT = true }).Data;
            var line = Assert.Single(container.GetSourceOfType<List<modDematRequestRTA>>(0));
            // CDRFNUMBER1 holds the 1 June entry date as dd/MM/yyyy, and the address joins its
            // parts with commas, keeping the empty ones.
            Assert.Equal(new object[] { "501", 30, "01/06/2026", "Link Registry", "4 Hill Road,,,,411001" },
                new object[] { line.CDRFNUMBER, line.NTOTALQUANTITY, line.CDRFNUMBER1, line.CRTANAME, line.CCLIENTADDRESS });
            Assert.Equal(Client, Assert.Single(container.GetSourceOfType<List<modAccountOpening>>(0)).CCLIENTBOID);
            // Without filters, the XtraReport lists both verified requests.
            Assert.Equal(2, ((List<modDematRequestRTA>)letter.getDematRequestRTAXtraReport(new DematRequestRTAParam())["DematRequestRTA"]).Count);
            // A to date before the requests finds none.
            Assert.Equal("Demat Request RTA Details Does Not Exist.", Assert.Throws<FaultException>(() => letter.getDematRequestRTA(new DematRequestRTAParam { ToDate = new DateTime(2026, 5, 1) })).Message);
        }
    }
}
