/*
 * Imports depository and back-office text files for the current user's firm and reports the
 * outcome of each line. Most entry points choose, by file type, the expected field names, a check
 * on the split fields and a store delegate, then hand them to ImportLines. ImportLines reads the
 * upload, splits each non-blank line on commas, runs the check and then the store, builds one
 * result row per line and logs the run in ImpExpLog. The DIS scan images, corporate signatures,
 * POA target mappings and DIS responses read or save on their own paths, some inside one
 * transaction. Date, Rate, Number and BadDate are the shared parsers. Checks and stores call them
 * alike, so a value that passes a check parses the same way when it is stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Model.Files;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    /// <summary>
    /// Depository and back-office file imports. The uploaded file (icfilename) is read from
    /// Downloads\ under the base directory, one comma-separated record a line; each line is stored
    /// on its own and comes back as one result row with its Result ("Success"/"Failed") and Reason.
    /// Every run is written to ImpExpLog.
    /// </summary>
    public class dalImport : dalBase
    {
        public dalImport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The Result text of a stored line. ImportLines counts against it, and ImportSlipBookIssue
        /// and InsertImportResponse compare rows with it afterwards.
        /// </summary>
        private const string Success = "Success";
        /// <summary>
        /// The Result text of a refused line. It is also written as the run's success/failure
        /// status in ImpExpLog when any line fails.
        /// </summary>
        private const string Failed = "Failed";

        /// <summary>
        /// Master files: brokers, banks, settlements, ISINs, closing rates, POAs, ACA and corporate
        /// action masters, banned ISINs, RTAs, client-POA mappings, slip book issues and the fee-code
        /// change file (which also writes iServerOutPutLocation\icsrcfile as
        /// "BOID,OldFeesCode,NewFeesCode,ChangeDate" lines).
        /// </summary>
        public DataTable InsertImportMaster(modImportFiles oImportFile, string LDConnection, ref string vResultMsg)
        {
            string[] fields;
            string sql;
            // By default a check accepts every line. Cases replace it with a check that returns
            // the refusal text, or null to let the line be stored.
            Func<string[], string> check = f => null;
            // By default the parameters are the split fields in file order, so field i binds to
            // @pi in the case's SQL.
            Func<string[], object[]> values = f => f.Cast<object>().ToArray();
            // Cases that end with break fall through to the generic ImportLines call at the end,
            // using fields, check, values and sql. Cases that return either build their own store
            // delegate or call a dedicated method.
            switch (oImportFile.FileType)
            {
                case modTypes.ImportTypes.imBrokerList:
                    fields = new[] { "BPID", "BPName", "BPAddress1", "BPAddress2", "BPAddress3", "BPAddress4", "Pincode", "PhoneNo", "FaxNo" };
                    // Upserts on CBPID: when a BP ID is already stored, each of its other columns
                    // is replaced by the file's value.
                    sql = @"INSERT INTO BPMaster (CBPID, CBPNAME, CBPADDRESS1, CBPADDRESS2, CBPADDRESS3, CBPADDRESS4, CBPZIPCODE, CBPPHONE, CBPFAX)
                        VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8) ON CONFLICT (CBPID) DO UPDATE SET CBPNAME = @p1, CBPADDRESS1 = @p2,
                        CBPADDRESS2 = @p3, CBPADDRESS3 = @p4, CBPADDRESS4 = @p5, CBPZIPCODE = @p6, CBPPHONE = @p7, CBPFAX = @p8";
                    break;
                case modTypes.ImportTypes.imBankMaster:
                    fields = new[] { "BankId", "BankName", "BranchName", "BankIFSC", "BankMICR", "Address1", "Address2", "Address3", "Address4", "Pincode", "Status" };
                    // Number is an int parse, so a blank Status or one with a decimal point
                    // refuses the line. Without this check, the short cast in values would throw
                    // on null.
                    check = f => Number(f[10]) == null ? "Status must be a number." : null;
                    // Casting the int? to short would throw on null; the check has already refused
                    // that case before the store runs.
                    values = f => new object[] { f[0], f[1], f[2], f[3], f[4], f[5], f[6], f[7], f[8], f[9], (short)Number(f[10]) };
                    sql = @"INSERT INTO BankMaster (CBANKID, CBANKNAME, CBRANCHNAME, CBANKIFSC, CBANKMICR, CBANKADDRESS1, CBANKADDRESS2, CBANKADDRESS3,
                        CBANKADDRESS4, CBANKPINCODE, NSTATUS) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10) ON CONFLICT (CBANKID) DO UPDATE SET
                        CBANKNAME = @p1, CBRANCHNAME = @p2, CBANKIFSC = @p3, CBANKMICR = @p4, CBANKADDRESS1 = @p5, CBANKADDRESS2 = @p6, CBANKADDRESS3 = @p7,
                        CBANKADDRESS4 = @p8, CBANKPINCODE = @p9, NSTATUS = @p10";
                    break;
                case modTypes.ImportTypes.imSettlementMaster:
                    fields = new[] { "CCID", "Market", "SettleNo", "StartTrdDate", "EndTrdDate", "DeadLineDate", "DeadLineTime", "Pay-InDate", "Pay-OutDate" };
                    // Fields 3, 4, 5, 7 and 8 (the start, end, deadline, pay-in and pay-out dates)
                    // must all parse. DeadLineTime (6) is passed through as text.
                    check = f => new[] { 3, 4, 5, 7, 8 }.Any(i => Date(f[i]) == null) ? "Dates must be dd/MM/yyyy." : null;
                    values = f => new object[] { f[0], f[1], f[2], Date(f[3]), Date(f[4]), Date(f[5]), f[6], Date(f[7]), Date(f[8]) };
                    sql = @"INSERT INTO SettlementMaster (CCCID, CMARKETCODE, CSETTLEMENTNO, DSTARTTRADEDATE, DENDTRADEDATE, DDEADLINEDATE, DDEADLINETIME,
                        DPAYINDATE, DPAYOUTDATE) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8) ON CONFLICT (CCCID, CMARKETCODE, CSETTLEMENTNO) DO UPDATE SET
                        DSTARTTRADEDATE = @p3, DENDTRADEDATE = @p4, DDEADLINEDATE = @p5, DDEADLINETIME = @p6, DPAYINDATE = @p7, DPAYOUTDATE = @p8";
                    break;
                case modTypes.ImportTypes.imISINMaster:
                    fields = new[] { "ISINCode", "ShortName", "CompanyCode", "CompanyName", "SecurityType" };
                    // The ISIN length is checked before the security type, so a line that fails
                    // both reports only the length.
                    check = f => f[0].Length != 12 ? "ISIN must have 12 characters." : Number(f[4]) == null ? "Security type must be a number." : null;
                    values = f => new object[] { f[0], f[1], f[2], f[3], (short)Number(f[4]) };
                    sql = @"INSERT INTO ISINMaster (CISINCODE, CISINSHORTNAME, CCOMPANYCODE, CCOMPANYNAME, NSECURITYTYPE) VALUES (@p0, @p1, @p2, @p3, @p4)
                        ON CONFLICT (CISINCODE) DO UPDATE SET CISINSHORTNAME = @p1, CCOMPANYCODE = @p2, CCOMPANYNAME = @p3, NSECURITYTYPE = @p4";
                    break;
                case modTypes.ImportTypes.imClosingRateMaster:
                    fields = new[] { "Date", "ISINCode", "CompanyName", "ClosingRate" };
                    // The date is checked before the rate, so a line with both wrong reports only
                    // the date.
                    check = f => Date(f[0]) == null ? "Date must be dd/MM/yyyy." : Rate(f[3]) == null ? "Closing rate must be a number." : null;
                    // ClosingRateSql binds the ISIN as @p0 and the date as @p1, so the values
                    // reorder the file's Date,ISIN,CompanyName,ClosingRate fields. CompanyName (2)
                    // is only shown in the result row.
                    values = f => new object[] { f[1], Date(f[0]), Rate(f[3]) };
                    sql = ClosingRateSql;
                    break;
                case modTypes.ImportTypes.imPOAMasterIndividual:
                    fields = new[] { "POAID", "POAName", "ShortName", "Status", "ActivationDt", "ClosureDt" };
                    // Activation and closure dates may be empty, because BadDate is false for an
                    // empty value. Date then passes null into the column.
                    check = f => BadDate(f[4]) || BadDate(f[5]) ? "Dates must be dd/MM/yyyy." : null;
                    values = f => new object[] { f[0], f[1], f[2], f[3], Date(f[4]), Date(f[5]), "I", null, null, null };
                    sql = POASql;
                    break;
                case modTypes.ImportTypes.imPOAMasterCorporate:
                    fields = new[] { "POAID", "ShortName", "Description", "MinAuthSign", "NoofAuthSign", "Status", "ActivationDt", "ClosureDt", "Remarks" };
                    // The dates are checked before the two signatory counts. Both counts must
                    // parse as ints.
                    check = f => BadDate(f[6]) || BadDate(f[7]) ? "Dates must be dd/MM/yyyy." : Number(f[3]) == null || Number(f[4]) == null ? "Signatory counts must be numbers." : null;
                    // The field order differs from the individual file. Description (2) binds @p1,
                    // which is CPOANAME, and ShortName (1) binds @p2. Status (5) binds @p3.
                    // MinAuthSign and NoofAuthSign bind the two signatory counts, and Remarks
                    // binds CSTATUSCHANGEREASON.
                    values = f => new object[] { f[0], f[2], f[1], f[5], Date(f[6]), Date(f[7]), "C", Number(f[3]), Number(f[4]), f[8] };
                    sql = POASql;
                    break;
                case modTypes.ImportTypes.imACAMaster:
                    fields = new[] { "DMTranNo", "BaseISIN", "DebitISIN", "CreditISIN", "ACADescription" };
                    // The DM transaction number is parsed with Rate, a decimal parse, and stored
                    // as that decimal.
                    check = f => Rate(f[0]) == null ? "DM transaction number must be a number." : null;
                    values = f => new object[] { Rate(f[0]), f[1], f[2], f[3], f[4] };
                    sql = @"INSERT INTO ACAMaster (NDMTRANSACTIONNO, CBASEISIN, CDEBITISIN, CCREDITISIN, CACADESCRIPTION) VALUES (@p0, @p1, @p2, @p3, @p4)
                        ON CONFLICT (NDMTRANSACTIONNO) DO UPDATE SET CBASEISIN = @p1, CDEBITISIN = @p2, CCREDITISIN = @p3, CACADESCRIPTION = @p4";
                    break;
                case modTypes.ImportTypes.imCorporateMaster:
                    fields = new[] { "DMTranNo", "DC", "ISIN", "CADescription" };
                    // DC must be exactly D or C. Because the fields are trimmed but not
                    // upper-cased, a lower-case d is refused.
                    check = f => Rate(f[0]) == null ? "DM transaction number must be a number." : f[1] != "D" && f[1] != "C" ? "DC must be D or C." : null;
                    values = f => new object[] { Rate(f[0]), f[1], f[2], f[3] };
                    // The conflict key is the DM transaction number and ISIN, so one transaction
                    // can carry several ISINs, each upserted on its own.
                    sql = @"INSERT INTO CorporateActionMaster (NDMTRANSACTIONNO, CDRCR, CISINCODE, CCADESCRIPTION) VALUES (@p0, @p1, @p2, @p3)
                        ON CONFLICT (NDMTRANSACTIONNO, CISINCODE) DO UPDATE SET CDRCR = @p1, CCADESCRIPTION = @p3";
                    break;
                case modTypes.ImportTypes.imClientMaster:
                    // The client master has its own field list and SQL, so it returns before the
                    // generic call.
                    return ImportClientMaster(oImportFile, ref vResultMsg);
                case modTypes.ImportTypes.imAcknowledge:
                case modTypes.ImportTypes.imRejectionFile:
                    // The list of banned ISINs: IsBanned Y bans the ISIN, N lifts the ban.
                    fields = new[] { "IsinCode", "Operator", "ModifiedDate", "IsBanned", "Remarks" };
                    // Only IsinCode and IsBanned are stored. Operator, ModifiedDate and Remarks
                    // appear only in the result row.
                    check = f => f[3] != "Y" && f[3] != "N" ? "IsBanned must be Y or N." : null;
                    values = f => new object[] { f[0], f[3] };
                    sql = "UPDATE ISINMaster SET CISBANNED = @p1 WHERE CISINCODE = @p0";
                    // The update changes no row for an unknown ISIN, so ImportLines reports that
                    // line with the reason ISIN not found.
                    return ImportLines(oImportFile, fields, check, (connection, f) => ExecuteNonQuery(connection, null, sql, values(f)), ref vResultMsg, "ISIN not found.");
                case modTypes.ImportTypes.imRTAMaster:
                case modTypes.ImportTypes.imRTAMasterHTML:
                    // The RTA is stored under its BP ID and becomes the registrar of the ISIN when that ISIN is known.
                    fields = new[] { "BPID", "ISIN", "Company", "ContactPerson", "Designation", "AddressLine1", "AddressLine2", "AddressLine3", "City", "PinCode",
                        "TelePhone", "Fax", "Email" };
                    // The ISIN (@p1) is not used by the RTA insert. The RTA name comes from
                    // Company (2), and the RTA code is the BP ID.
                    sql = @"INSERT INTO RTAMaster (CRTACODE, CRTANAME, CCONTACTPERSON, CDESIGNATION, CADDRESS1, CADDRESS2, CADDRESS3, CCITY, CPINCODE,
                        CTELNO, CFAXNO, CEMAILID) VALUES (@p0, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12) ON CONFLICT (CRTACODE) DO UPDATE SET
                        CRTANAME = @p2, CCONTACTPERSON = @p3, CDESIGNATION = @p4, CADDRESS1 = @p5, CADDRESS2 = @p6, CADDRESS3 = @p7, CCITY = @p8, CPINCODE = @p9,
                        CTELNO = @p10, CFAXNO = @p11, CEMAILID = @p12";
                    // No check was set for these types, so any line with enough fields reaches
                    // this store.
                    return ImportLines(oImportFile, fields, check, (connection, f) =>
                    {
                        // The row count of the RTA upsert alone decides the line's result.
                        int stored = ExecuteNonQuery(connection, null, sql, values(f));
                        // The row count of the ISIN update is ignored. A line whose ISIN is
                        // unknown still succeeds once the RTA is stored.
                        ExecuteNonQuery(connection, null, "UPDATE ISINMaster SET CRTACODE = @p0 WHERE CISINCODE = @p1", f[0], f[1]);
                        return stored;
                    }, ref vResultMsg);
                case modTypes.ImportTypes.imPOAMapping:
                    // Lines of clients of the company and POAs of the POA master.
                    fields = new[] { "BOID", "CreationDate", "DeactDate", "MapStatus", "HolderFlag", "POAId", "POAType" };
                    // CreationDate must be given, while DeactDate may be empty.
                    check = f => Date(f[1]) == null || BadDate(f[2]) ? "Dates must be dd/MM/yyyy." : null;
                    // The firm number is appended as @p7 only for the client existence test in the
                    // SQL.
                    values = f => new object[] { f[0], Date(f[1]), Date(f[2]), f[3], f[4], f[5], f[6], CurModUser.FirmNumber };
                    // The insert-select adds nothing when the client is not the firm's or the POA
                    // is not in POAMaster. The zero row count then gives the reason below. An
                    // existing client, holder flag and POA mapping is updated instead.
                    sql = @"INSERT INTO POADetails (CCLIENTBOID, DCREATIONDATE, DDEACTIVATIONDATE, CPOASTATUS, CHOLDERFLAG, CPOAID, CPOATYPE)
                        SELECT @p0, @p1, @p2, @p3, @p4, @p5, @p6 WHERE EXISTS (SELECT 1 FROM ClientMaster WHERE NFIRMNUMBER = @p7 AND CCLIENTBOID = @p0)
                        AND EXISTS (SELECT 1 FROM POAMaster WHERE CPOAID = @p5) ON CONFLICT (CCLIENTBOID, CHOLDERFLAG, CPOAID) DO UPDATE SET
                        DCREATIONDATE = @p1, DDEACTIVATIONDATE = @p2, CPOASTATUS = @p3, CPOATYPE = @p6";
                    return ImportLines(oImportFile, fields, check, (connection, f) => ExecuteNonQuery(connection, null, sql, values(f)), ref vResultMsg,
                        "Client or POA not found.");
                case modTypes.ImportTypes.imSlipBookIssue:
                    // Each slip book line is issued through the slip assignment code, and the
                    // status column is renamed.
                    return ImportSlipBookIssue(oImportFile, ref vResultMsg);
                case modTypes.ImportTypes.imFeesChangeFile:
                    // Besides the database rows, the fee-code change writes an output file.
                    return ImportFeesChange(oImportFile, ref vResultMsg);
                case modTypes.ImportTypes.imBOResponseCorporate:
                    return ImportBOResponseCorporate(oImportFile, ref vResultMsg);
                case modTypes.ImportTypes.imResponseClientMaster:
                    return ImportResponseClientMaster(oImportFile, ref vResultMsg);
                default:
                    // Refused with a 01 status and an empty table. No ImpExpLog row is written on
                    // this path.
                    vResultMsg = "01This file type cannot be imported here.";
                    return new DataTable("Import");
            }
            // The generic path, reached by every case that ended with break. It runs sql with the
            // case's values for each line that passes check.
            return ImportLines(oImportFile, fields, check, (connection, f) => ExecuteNonQuery(connection, null, sql, values(f)), ref vResultMsg);
        }

        /// <summary>
        /// The insert-select stores nothing for an ISIN missing from ISINMaster, so the line gets
        /// zero rows and its not-stored reason. A rate that already exists for that ISIN and date
        /// is overwritten. InsertDISValuation uses the same statement.
        /// </summary>
        private const string ClosingRateSql = @"INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) SELECT @p0, @p1, @p2
            WHERE EXISTS (SELECT 1 FROM ISINMaster WHERE CISINCODE = @p0) ON CONFLICT (CISINCODE, DTRANSACTIONDATE) DO UPDATE SET CLOSINGRATE = @p2";

        /// <summary>
        /// Shared by the individual and corporate POA files. The upsert on CPOAID replaces every
        /// column, so re-importing an individual POA sets the signatory counts and change reason to
        /// the nulls that file passes.
        /// </summary>
        private const string POASql = @"INSERT INTO POAMaster (CPOAID, CPOANAME, CPOASHORTNAME, CDPSTATUS, DACTIVATIONDATE, DCLOSUREDATE, CPOAIDTYPE, NMINNOOFSIGN,
            NTOTALNOOFSIGN, CSTATUSCHANGEREASON) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9) ON CONFLICT (CPOAID) DO UPDATE SET CPOANAME = @p1,
            CPOASHORTNAME = @p2, CDPSTATUS = @p3, DACTIVATIONDATE = @p4, DCLOSUREDATE = @p5, CPOAIDTYPE = @p6, NMINNOOFSIGN = @p7, NTOTALNOOFSIGN = @p8,
            CSTATUSCHANGEREASON = @p9";

        /// <summary>
        /// The 47 field names in file order. Field i is stored in ClientMasterColumns[i], and the
        /// names also become the result columns.
        /// </summary>
        private static readonly string[] ClientMasterFields = { "ClientCode", "ClientName", "FatherName", "Address1", "Address2", "Address3", "City", "Pincode",
            "Phone", "Fax", "2ndHolderName", "2ndHolderFatherName", "3rdHolderName", "3rdHolderFatherName", "ActivationDate", "ClientITPAN", "2ndHolderITPAN",
            "3rdHolderITPAN", "DateofBirth", "BenBankAccountNo", "BankAccountType", "BankName", "BankAddress1", "BankAddress2", "BankAddress3", "BankCity",
            "BankPincode", "BankMICRCode", "RBIRefNo", "RBIApprovalDate", "SEBIRegNo", "TaxStatus", "BenStatus", "AcctClosureDate",
            "Foreign/CorrespondenceAddress1", "Foreign/CorrespondenceAddress2", "Foreign/CorrespondenceAddress3", "Foreign/CorrespondenceCity",
            "Foreign/CorrespondencePincode", "Foreign/CorrespondencePhoneNo", "Foreign/CorrespondenceFaxNo", "BenEMailID", "BenMobileNo", "2ndHolderEmailId",
            "2ndHolderMobileNo", "3rdHolderMapinId", "3rdHolderMobileNo" };

        /// <summary>
        /// One column per field at the same index, plus a final CFORCORRFLAG. That flag has no
        /// field of its own and is derived from the seven correspondence fields.
        /// </summary>
        private static readonly string[] ClientMasterColumns = { "CCLIENTBOID", "CCLIENTNAME", "CFATHERHUSBANDNAME", "CCLIENTADDRESS1", "CCLIENTADDRESS2",
            "CCLIENTADDRESS3", "CCLIENTADDRESS4", "CCLIENTPINCODE", "CCLIENTTELEPHONENO", "CCLIENTFAXNO", "CSECONDHOLDERNAME", "CSHFATHERHUSBANDNAME",
            "CTHIRDHOLDERNAME", "CTHFATHERHUSBANDNAME", "DACCOUNTOPENINGDATE", "CITPANNUMBER", "CSHITPANNUMBER", "CTHITPANNUMBER", "CLIENTDOB",
            "CBANKACCOUNTNUMBER", "NBANKACCOUNTTYPE", "CBANKNAME", "CBANKADDRESS1", "CBANKADDRESS2", "CBANKADDRESS3", "CBANKADDRESS4", "CBANKPINCODE",
            "CBANKMICRCODE", "CRBIREFERENCENO", "DRBIAPPROVALDATE", "CSEBIROCREGISTRATIONNO", "CTAXDEDUCTIONSTATUS", "CCLIENTSTATUS", "DACCOUNTCLOSUREDATE",
            "CFORCORRADDRESS1", "CFORCORRADDRESS2", "CFORCORRADDRESS3", "CFORCORRADDRESS4", "CFORCORRPINCODE", "CFORCORRPHONENO", "CFORCORRFAXNO",
            "CEMAILADDRESS", "CCLIENTMOBILENO", "CSHEMAIL", "CSHMOBILENO", "CTHMAPIN", "CTHMOBILENO", "CFORCORRFLAG" };

        /// <summary>
        /// The depository's client master: one client a line, its 47 fields in the order of
        /// ClientMasterFields (city into the fourth address line, dates dd/MM/yyyy, BenStatus the
        /// two-character status, active when empty). A client is added or its fields replaced.
        /// </summary>
        private DataTable ImportClientMaster(modImportFiles oImportFile, ref string vResultMsg)
        {
            // The indexes of ActivationDate, DateofBirth, RBIApprovalDate and AcctClosureDate,
            // which are checked and stored as dates.
            int[] dates = { 14, 18, 29, 33 };
            // @p0 is the firm and column i takes @p(i+1), so the 48 columns bind @p1 to @p48. On
            // conflict, every listed column except CCLIENTBOID (Skip(1)) takes the new value
            // through EXCLUDED, including nulls from blank fields. NFIRMNUMBER is not in the list,
            // so it is never rewritten.
            string sql = string.Format(@"INSERT INTO ClientMaster (NFIRMNUMBER, {0}) VALUES (@p0, {1}) ON CONFLICT (NFIRMNUMBER, CCLIENTBOID) DO UPDATE SET {2}",
                string.Join(", ", ClientMasterColumns), string.Join(", ", ClientMasterColumns.Select((c, i) => "@p" + (i + 1))),
                string.Join(", ", ClientMasterColumns.Skip(1).Select(c => c + " = EXCLUDED." + c)));
            // The checks run in order: code length, then the four dates, then a non-empty bank
            // account type. Only the first 47 fields are stored. Dates go through Date, and field
            // 20 becomes a nullable short. A blank BenStatus (32) becomes 01, any other blank
            // becomes null, and the rest stay text. A Y or N is then appended, and it is Y when
            // any of fields 34 to 40 is filled. For example, a line with only
            // Foreign/CorrespondenceCity filled gets Y.
            return ImportLines(oImportFile, ClientMasterFields, f => f[0].Length != 16 ? "Client code must have 16 characters." : dates.Any(i => BadDate(f[i]))
                ? "Dates must be dd/MM/yyyy." : f[20].Length > 0 && Number(f[20]) == null ? "Bank account type must be a number." : null,
                (connection, f) => ExecuteNonQuery(connection, null, sql, new object[] { CurModUser.FirmNumber }.Concat(f.Take(ClientMasterFields.Length).Select((v, i) =>
                    dates.Contains(i) ? Date(v) : i == 20 ? (object)(short?)Number(v) : i == 32 && v.Length == 0 ? "01" : v.Length == 0 ? null : (object)v))
                    .Concat(new object[] { f.Skip(34).Take(7).Any(v => v.Length > 0) ? "Y" : "N" }).ToArray()), ref vResultMsg);
        }

        /// <summary>
        /// Lines "ClientCode,IssuedDate,BookNumber,SlipBookTag": each free book is issued to the client
        /// as the slip book assignment screen does; Status is Issued or Failed, ClientName the client's.
        /// </summary>
        private DataTable ImportSlipBookIssue(modImportFiles oImportFile, ref string vResultMsg)
        {
            // Created once and reused for every line of the run.
            Masters.Slipbook.dalAssignSlip assign = new Masters.Slipbook.dalAssignSlip(CurModUser);
            // Only receives the TryParse result inside the check; the store parses the book number
            // again with long.Parse.
            long bookNo;
            DataTable dt = ImportLines(oImportFile, new[] { "ClientCode", "IssuedDate", "BookNumber", "SlipBookTag" },
                f => Date(f[1]) == null ? "Issue date must be dd/MM/yyyy." : !long.TryParse(f[2], out bookNo) ? "Book number must be a number." : null, (connection, f) =>
                {
                    // The assignment's result begins with a two-character status. Any status not
                    // starting with 99 is thrown as an ArgumentException carrying the text after
                    // those two characters. ImportLines catches it and makes that text the line's
                    // Reason.
                    string status = assign.SaveAssignSlipBook(new Model.Masters.Slipbook.modAssignSlip { CCLIENTBOID = f[0], DINWARDDATE = Date(f[1]),
                        NSTARTBOOKNO = long.Parse(f[2]), CSLIPBOOKTAG = f[3] });
                    if (!status.StartsWith("99"))
                        throw new ArgumentException(status.Substring(2));
                    // Returns 1 to mark the line stored. The assignment itself reports no row
                    // count.
                    return 1;
                }, ref vResultMsg);
            // One query fetches the names of all distinct client codes in the result, refused
            // lines included, through = ANY of a text array. Codes of other firms, or codes that
            // are unknown, get no row.
            DataTable client = GetDataTable("ClientMaster", "SELECT CCLIENTBOID, CCLIENTNAME FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = ANY(@p1)",
                CurModUser.FirmNumber, dt.Rows.Cast<DataRow>().Select(dr => Convert.ToString(dr["ClientCode"])).Distinct().ToArray());
            // Added after ImportLines has finished its counts and its log row, so the new column
            // does not affect them.
            dt.Columns.Add("ClientName", typeof(string));
            // Matched on the exact client code text. A line whose client is not found gets an
            // empty name.
            foreach (DataRow dr in dt.Rows)
                dr["ClientName"] = client.Rows.Cast<DataRow>().Where(c => (string)c["CCLIENTBOID"] == Convert.ToString(dr["ClientCode"]))
                    .Select(c => c["CCLIENTNAME"]).FirstOrDefault() ?? string.Empty;
            // Renaming the column means the rows are read as Status from here on.
            dt.Columns["Result"].ColumnName = "Status";
            foreach (DataRow dr in dt.Rows)
                dr["Status"] = (string)dr["Status"] == Success ? "Issued" : Failed;
            return dt;
        }

        /// <summary>
        /// Lines "BOID,OldFeesCode,NewFeesCode,ChangeDate": the client's current tariff row is closed
        /// the day before and the new code starts on the change date, with a FeesCodeChangeLog row.
        /// The lines changed are written to iServerOutPutLocation\icsrcfile.
        /// </summary>
        private DataTable ImportFeesChange(modImportFiles oImportFile, ref string vResultMsg)
        {
            // Field order of the fee change file. OldFeesCode is used only when the client has no
            // tariff in force on the change date.
            string[] fields = { "BOID", "OldFeesCode", "NewFeesCode", "ChangeDate" };
            // Collects one output line for each line whose transaction committed. Refused lines
            // and lines that failed are not written.
            StringBuilder output = new StringBuilder();
            DataTable dt = ImportLines(oImportFile, fields, f => Date(f[3]) == null ? "Change date must be dd/MM/yyyy." : null, (connection, f) =>
            {
                // The check has already proved that the change date parses, so .Value cannot throw
                // here.
                DateTime date = Date(f[3]).Value;
                // The read, the close, the new tariff and the log row share one transaction and
                // commit together. When an exception leaves before Commit, disposing the
                // transaction rolls the line back, and ImportLines reports the line as failed.
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    // The old code is the tariff in force on the change date: the latest DFROMDATE
                    // on or before that date whose DTODATE is open or not earlier. It has to be
                    // read before the next statement ends that row the day before.
                    object old = Command(connection, transaction, @"SELECT CFEESMAINCODE FROM FeesClientDetails WHERE CCLIENTBOID = @p0 AND DFROMDATE <= @p1
                        AND (DTODATE IS NULL OR DTODATE >= @p1) ORDER BY DFROMDATE DESC LIMIT 1", new object[] { f[0], date }).ExecuteScalar();
                    // Ends every row that started before the change date and is still open on it,
                    // on the day before. For example, a change on day D gives an open row DTODATE
                    // D-1. A row that starts on D itself is left for the upsert below.
                    ExecuteNonQuery(connection, transaction, "UPDATE FeesClientDetails SET DTODATE = @p1 WHERE CCLIENTBOID = @p0 AND DFROMDATE < @p2 AND (DTODATE IS NULL OR DTODATE >= @p2)",
                        f[0], date.AddDays(-1), date);
                    // When a row already starts on the change date, it takes the new code and is
                    // reopened with a null DTODATE instead of a second row being added.
                    ExecuteNonQuery(connection, transaction, @"INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE) VALUES (@p0, @p1, @p2)
                        ON CONFLICT (CCLIENTBOID, DFROMDATE) DO UPDATE SET CFEESMAINCODE = @p1, DTODATE = NULL", f[0], f[2], date);
                    // The stored tariff in force overrides the file's OldFeesCode in the log, and
                    // the output line below repeats the same choice.
                    ExecuteNonQuery(connection, transaction, @"INSERT INTO FeesCodeChangeLog (CCLIENTBOID, COLDFEESMAINCODE, CNEWFEESMAINCODE, DCHANGEDATE, COPERATOR)
                        VALUES (@p0, @p1, @p2, @p3, @p4)", f[0], old == null ? f[1] : Convert.ToString(old), f[2], date, CurModUser.LoginName);
                    transaction.Commit();
                    // Appended only after Commit, with the change date written as the file gave
                    // it.
                    output.Append(string.Join(",", f[0], old == null ? f[1] : Convert.ToString(old), f[2], f[3])).Append(Environment.NewLine);
                }
                // A line counts as stored once its transaction commits, whatever row counts the
                // statements returned.
                return 1;
            }, ref vResultMsg);
            // The folder is created when missing. The file is written even when no line changed,
            // and it replaces any earlier file of that name.
            Directory.CreateDirectory(oImportFile.iServerOutPutLocation);
            File.WriteAllText(Path.Combine(oImportFile.iServerOutPutLocation, oImportFile.icsrcfile), output.ToString());
            return dt;
        }

        /// <summary>
        /// DP holdings ("HoldDate,ClientBOId,ISINCode,Quantity,BLFlag,LockCode,LockinRelDate": B = free,
        /// L = a locked lot, type 15, as demat verification keeps it: the lots of a client, ISIN and date in one file add up to its lock-in
        /// balance, which replaces the one of an earlier run)
        /// and the statement of transactions ("BOID,Branch,TranDate,DPMTranNo,
        /// DMTranNo,ISINCode,DC,CounterDP,Quantity,CounterBenID,Settlement,CCID,CMBPID,TranType", D = debit,
        /// C = credit, TranType of TransactionTypeMaster) of the company's clients; other types are refused.
        /// </summary>
        public DataTable InsertImportTransaction(modImportFiles importFile, ref string vResultMsg, string LDConnection)
        {
            // Parameters bind in a different order from the file: @p2 DPM number, @p3 ISIN, @p4
            // date, @p5 DC, @p6 quantity, @p7 DM number as NSERIALNO, @p8 settlement, @p9 CM BP
            // ID, @p10 counter BO as CCOUNTERCODE, @p11 description, @p12 type. The quantity fills
            // CRNQUANTITY for C or DRNQUANTITY for D, and the other gets 0. Branch and CCID are
            // not stored. Because of ON CONFLICT DO NOTHING, a re-imported DPM number of the
            // client stores zero rows and is refused with the combined reason.
            if (importFile.FileType == modTypes.ImportTypes.imgStatementOfTransaction)
                return ImportLines(importFile, new[] { "BOID", "Branch", "TranDate", "DPMTranNo", "DMTranNo", "ISINCode", "DC", "CounterDP", "Quantity",
                    "CounterBenID", "Settlement", "CCID", "CMBPID", "TranType" }, f => Date(f[2]) == null ? "Transaction date must be dd/MM/yyyy." : Rate(f[3]) == null
                    ? "DPM transaction number must be a number." : Rate(f[8]) == null ? "Quantity must be a number." : f[6] != "D" && f[6] != "C" ? "DC must be D or C."
                    : Number(f[13]) == null ? "Transaction type must be a number." : null,
                    (connection, f) => ExecuteNonQuery(connection, null, @"INSERT INTO ClientTransaction (NFIRMNUMBER, CCLIENTBOID, NNSDLDPMTRANSACTIONNO, CISINCODE,
                        DTRANSACTIONDATE, CDRCR, CRNQUANTITY, DRNQUANTITY, NQUANTITY, NSERIALNO, CSETTLEMENTNO, CCMBPID, CCOUNTERCODE, CNSDLDESCRIPTION, NTRANSACTIONTYPE)
                        SELECT C.NFIRMNUMBER, C.CCLIENTBOID, @p2, @p3, @p4, @p5, CASE WHEN @p5 = 'C' THEN @p6 ELSE 0 END, CASE WHEN @p5 = 'D' THEN @p6 ELSE 0 END,
                        @p6, @p7, @p8, @p9, @p10, @p11, Y.NTRANSACTIONTYPE FROM ClientMaster C JOIN TransactionTypeMaster Y ON Y.NTRANSACTIONTYPE = @p12
                        WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1 AND EXISTS (SELECT 1 FROM ISINMaster WHERE CISINCODE = @p3)
                        ON CONFLICT (NFIRMNUMBER, NNSDLDPMTRANSACTIONNO, CCLIENTBOID) DO NOTHING",
                        CurModUser.FirmNumber, f[0], Rate(f[3]), f[5], Date(f[2]), f[6], Rate(f[8]), Rate(f[4]), f[10], f[12], f[9],
                        string.IsNullOrEmpty(f[7]) ? null : "Counter DP " + f[7], Number(f[13])), ref vResultMsg,
                        "Client, ISIN or transaction type not found, or transaction already imported.");
            // All seven instruction file types share ImportInstructions, which chooses their
            // fields and columns.
            if (importFile.FileType == modTypes.ImportTypes.imImpInterSettTransFile || importFile.FileType == modTypes.ImportTypes.imImpInterDepoTransFile
                || importFile.FileType == modTypes.ImportTypes.imPayInTransFile || importFile.FileType == modTypes.ImportTypes.imPayOutTransFile
                || importFile.FileType == modTypes.ImportTypes.imFaxDelInstPOATransFile || importFile.FileType == modTypes.ImportTypes.imPoolToPoolFile
                || importFile.FileType == modTypes.ImportTypes.imTrfToPoolFile)
                return ImportInstructions(importFile, ref vResultMsg);
            // Both corporate-action rate files share one method, which differs only by the flag it
            // stores.
            if (importFile.FileType == modTypes.ImportTypes.imImpCorpActionLessThanRate || importFile.FileType == modTypes.ImportTypes.imImpCorpActionMoreThanRate)
                return ImportCorpActionRate(importFile, ref vResultMsg);
            if (importFile.FileType != modTypes.ImportTypes.imgTransactionsDPHoldings)
            {
                // Any other type is refused here with a 01 status. No lines are read and no
                // ImpExpLog row is written.
                vResultMsg = "01This file type cannot be imported here.";
                return new DataTable("Import");
            }
            string[] fields = { "HoldDate", "ClientBOId", "ISINCode", "Quantity", "BLFlag", "LockCode", "LockinRelDate" };
            // Holds a key of client, ISIN and date for each lock-in lot seen in this run. The
            // first L lot of a key replaces the stored balances, and each later lot of that key
            // adds to them.
            HashSet<string> locked = new HashSet<string>();
            // B lines store type 11 with a ledger balance of 0. L lines store type 15 with a
            // ledger balance equal to the quantity. @p7 is true only for a repeated L key, so B
            // lines and first L lots replace the row while later L lots add. For example, lots of
            // 100 and 50 of one key give 150, even if an earlier run stored 200. The insert-select
            // needs both the client and the ISIN to exist, and the branch comes from the client.
            return ImportLines(importFile, fields, f => Date(f[0]) == null ? "Holding date must be dd/MM/yyyy." : Rate(f[3]) == null ? "Quantity must be a number."
                : f[4] != "B" && f[4] != "L" ? "Balance flag must be B or L." : null, (connection, f) =>
                ExecuteNonQuery(connection, null, @"INSERT INTO Holding (NFIRMNUMBER, CBRANCHCODE, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE, NLEDBALANCE)
                    SELECT C.NFIRMNUMBER, C.CBRANCHCODE, C.CCLIENTBOID, I.CISINCODE, @p6, @p3, @p4, @p5 FROM ClientMaster C, ISINMaster I
                    WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1 AND I.CISINCODE = @p2
                    ON CONFLICT (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE) DO UPDATE SET
                    NFREEBALANCE = CASE WHEN @p7 THEN Holding.NFREEBALANCE + @p4 ELSE @p4 END, NLEDBALANCE = CASE WHEN @p7 THEN Holding.NLEDBALANCE + @p5 ELSE @p5 END",
                    CurModUser.FirmNumber, f[1], f[2], Date(f[0]), Rate(f[3]), f[4] == "L" ? Rate(f[3]) : 0m, (short)(f[4] == "L" ? 15 : 11),
                    f[4] == "L" && !locked.Add(f[1] + "," + f[2] + "," + Date(f[0]))), ref vResultMsg,
                "Client or ISIN not found.");
        }

        /// <summary>
        /// Instruction files: each line "BOID,ISINCode,ExecDate,Quantity,..." (the other fields in
        /// the order of the result columns) becomes an instruction entered ('A') of the file's
        /// kind, under the slip-book tag and file type its entry screen uses, after that screen's
        /// checks: the client may deliver and holds the quantity free less its instructions not yet
        /// exported. The lines of a run share one import batch (NIMPBATCHNO); a line without a slip
        /// of its own has slip number 0.
        /// </summary>
        private DataTable ImportInstructions(modImportFiles importFile, ref string vResultMsg)
        {
            string[] fields;
            string tag;
            short fileType;
            // The line's own columns, and the refusal of the screen's own checks (null = none).
            Func<NpgsqlConnection, string[], Dictionary<string, object>> columns;
            // By default a file type adds no check of its own. The check must return a string
            // beginning with a two-character code, because the store strips it with Substring(2).
            Func<NpgsqlConnection, string[], string> check = (c, f) => null;
            // The batch number is the firm's highest NIMPBATCHNO plus one, or 1 when the firm has
            // none. It is read once before any line and shared by every line of the run. The
            // pay-in slip check uses it to tell this run's instructions from others.
            int batch = Convert.ToInt32(ExecuteScalar("SELECT COALESCE(MAX(NIMPBATCHNO), 0) + 1 FROM ClientInstruction WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber));
            switch (importFile.FileType)
            {
                case modTypes.ImportTypes.imImpInterSettTransFile:
                    fields = new[] { "BOID", "ISINCode", "ExecDate", "Quantity", "FromMkt", "FromSettle", "ToMkt", "ToSettle", "IntRefNo", "SendRefNo1", "SendRefNo2" };
                    tag = "SS";
                    fileType = 907;
                    // Code and Text of dalPayInInstruction shape each value before it is stored.
                    // The dictionary keys are the ClientInstruction columns.
                    columns = (c, f) => new Dictionary<string, object> { { "CFROMMARKETCODE", Transactions.dalPayInInstruction.Code(f[4]) },
                        { "CFROMSETTLEMENTNO", Transactions.dalPayInInstruction.Text(f[5]) }, { "CTOMARKETCODE", Transactions.dalPayInInstruction.Code(f[6]) },
                        { "CTOSETTLEMENTNO", Transactions.dalPayInInstruction.Text(f[7]) }, { "CINTERNO", Transactions.dalPayInInstruction.Text(f[8]) },
                        { "CBOINSTRUCTIONREF", Transactions.dalPayInInstruction.Text(f[9]) }, { "CLDINSTREFNO", Transactions.dalPayInInstruction.Text(f[10]) } };
                    // The client's NCUSTOMERSTATUSCODE must read 6 once converted to text. An
                    // unknown client converts to an empty string and is refused.
                    check = (c, f) => Convert.ToString(Command(c, null, "SELECT NCUSTOMERSTATUSCODE FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                        new object[] { CurModUser.FirmNumber, f[0] }).ExecuteScalar()) == "6" ? null : "14Not a Clearing Member Client";
                    break;
                case modTypes.ImportTypes.imImpInterDepoTransFile:
                    fields = new[] { "BOID", "ISINCode", "ExecDate", "Quantity", "MktCode", "Settlement", "OtherClient", "InternalRefNo", "BORefNo", "SenderRefNo",
                        "OtherSettlement" };
                    tag = "N";
                    fileType = 925;
                    columns = (c, f) => new Dictionary<string, object> { { "CMARKETCODE", Transactions.dalPayInInstruction.Code(f[4]) },
                        { "CSETTLEMENTNO", Transactions.dalPayInInstruction.Text(f[5]) }, { "CTARGETCLIENTID", Transactions.dalPayInInstruction.Code(f[6]) },
                        { "CINTERNO", Transactions.dalPayInInstruction.Text(f[7]) }, { "CBOINSTRUCTIONREF", Transactions.dalPayInInstruction.Text(f[8]) },
                        { "CLDINSTREFNO", Transactions.dalPayInInstruction.Text(f[9]) }, { "COTHERSETTLEMENT", Transactions.dalPayInInstruction.Text(f[10]) } };
                    // A blank OtherClient (6) is refused before the client and holding checks run.
                    check = (c, f) => f[6].Length == 0 ? "15Enter the target client on every line." : null;
                    break;
                case modTypes.ImportTypes.imPayInTransFile:
                    fields = new[] { "BOID", "ISINCode", "ExecDate", "Quantity", "MktCode", "Settlement", "OtherDPID", "SerialNo", "BORefNo", "IntRefNo" };
                    tag = "S";
                    fileType = 906;
                    // An empty SerialNo stores 0. A non-number never reaches long.Parse, because
                    // the store calls check before columns and the check refuses such a value with
                    // 02.
                    columns = (c, f) => new Dictionary<string, object> { { "CMARKETCODE", Transactions.dalPayInInstruction.Code(f[4]) },
                        { "CSETTLEMENTNO", Transactions.dalPayInInstruction.Text(f[5]) }, { "COTHERDPID", Transactions.dalPayInInstruction.Code(f[6]) },
                        { "NSERIALNO", f[7].Length == 0 ? 0L : long.Parse(f[7]) }, { "CBOINSTRUCTIONREF", Transactions.dalPayInInstruction.Text(f[8]) },
                        { "CINTERNO", Transactions.dalPayInInstruction.Text(f[9]) } };
                    // A slip given must be in a book issued to the client, not stopped, and with no instructions but this run's.
                    check = (c, f) =>
                    {
                        long slip;
                        // A line without a slip number passes this check and is stored with serial
                        // 0.
                        if (f[7].Length == 0)
                            return null;
                        if (!long.TryParse(f[7], out slip))
                            return "02Slip No does not Exist in the Master";
                        // The slip is looked up with this run's tag and an empty prefix. It must
                        // exist and belong to the line's client.
                        DataTable dt = Transactions.dalPayInInstruction.GetSlip(c, null, CurModUser.FirmNumber, slip, tag, string.Empty);
                        if (dt.Rows.Count == 0 || Convert.ToString(dt.Rows[0]["CCLIENTBOID"]) != f[0])
                            return "02Slip No does not Exist in the Master";
                        // A non-empty stop reason refuses the line and is appended to the refusal
                        // text.
                        string stop = Transactions.dalPayInInstruction.StopReason(c, null, CurModUser.FirmNumber, slip, tag, string.Empty);
                        if (stop != string.Empty)
                            return "03Serial No is Stopped Due to" + stop;
                        // Counts the instructions on this slip outside this batch. IS DISTINCT
                        // FROM also counts rows whose NIMPBATCHNO is null. Earlier lines of the
                        // same file are therefore not counted, but instructions stored outside any
                        // batch are.
                        return Convert.ToInt64(Command(c, null, "SELECT COUNT(*) FROM ClientInstruction WHERE " + Transactions.dalPayInInstruction.SlipLines
                            + " AND NIMPBATCHNO IS DISTINCT FROM @p4", new object[] { CurModUser.FirmNumber, slip, tag, string.Empty, batch }).ExecuteScalar()) > 0
                            ? "04Instruction for this Serial No Already Exist" : null;
                    };
                    break;
                case modTypes.ImportTypes.imPayOutTransFile:
                case modTypes.ImportTypes.imFaxDelInstPOATransFile:
                    fields = new[] { "BOID", "ISINCode", "ExecDate", "Quantity", "MktCode", "SendRef1", "SendRef2", "Settle", "TargetClient", "IntRefNo" };
                    // Pay-out and POA delivery files share their fields and type 904; only the tag
                    // and the POA column differ.
                    bool poa = importFile.FileType == modTypes.ImportTypes.imFaxDelInstPOATransFile;
                    tag = poa ? Transactions.dalClientInstruction.SlipBookTag : "T";
                    fileType = 904;
                    // A POA delivery is filed under the POA the client is given to on the execution date.
                    Func<NpgsqlConnection, string[], object> poaId = (c, f) => Command(c, null, "SELECT P.CPOAID FROM POAMaster P WHERE EXISTS ("
                        + string.Format(Transactions.dalPOAInstructionDetails.POALink, "@p0", "P.CPOAID", "@p1") + ") ORDER BY P.CPOAID LIMIT 1",
                        new object[] { f[0], Date(f[2]) }).ExecuteScalar();
                    // poaId queries the database each time it is called, so a POA line runs the
                    // query once in check and once here.
                    columns = (c, f) => new Dictionary<string, object> { { "CMARKETCODE", Transactions.dalPayInInstruction.Code(f[4]) },
                        { "CBOINSTRUCTIONREF", Transactions.dalPayInInstruction.Text(f[5]) }, { "CLDINSTREFNO", Transactions.dalPayInInstruction.Text(f[6]) },
                        { "CSETTLEMENTNO", Transactions.dalPayInInstruction.Text(f[7]) }, { "COTHERCLIENTBOID", Transactions.dalPayInInstruction.Code(f[8]) },
                        { "CINTERNO", Transactions.dalPayInInstruction.Text(f[9]) }, { "CPOAID", poa ? poaId(c, f) : null } };
                    // Only POA deliveries are refused when no POA is linked to the client on the
                    // execution date. Pay-out lines always pass this check.
                    check = (c, f) => poa && poaId(c, f) == null ? string.Format("13Client {0} is not given to a POA.", f[0]) : null;
                    break;
                case modTypes.ImportTypes.imPoolToPoolFile:
                case modTypes.ImportTypes.imTrfToPoolFile:
                    fields = new[] { "BOID", "ISINCode", "ExecDate", "Quantity", "Settle", "OthCMBP", "OthMkt", "OthSettle", "SendRefNo1" };
                    // Pool-to-pool and CM pool transfer files share fields and tag; the flag
                    // chooses the file type and the column that holds the other clearing member.
                    bool pool = importFile.FileType == modTypes.ImportTypes.imPoolToPoolFile;
                    tag = "ST";
                    fileType = pool ? (short)801 : (short)Model.Settings.DocumentType.PoolTransferInstruction;
                    // The pool-to-pool screen keeps the other clearing member in CCMID, the CM pool transfer screen in COTHERCMBPID.
                    columns = (c, f) => new Dictionary<string, object> { { "CSETTLEMENTNO", Transactions.dalPayInInstruction.Text(f[4]) },
                        { pool ? "CCMID" : "COTHERCMBPID", Transactions.dalPayInInstruction.Code(f[5]) }, { "COTHERMARKETCODE", Transactions.dalPayInInstruction.Code(f[6]) },
                        { "COTHERSETTLEMENTNO", Transactions.dalPayInInstruction.Text(f[7]) }, { "CBOINSTRUCTIONREF", Transactions.dalPayInInstruction.Text(f[8]) } };
                    // UnknownCM's result is used directly as the refusal, so it follows the same
                    // two-character-code form as the other checks.
                    check = (c, f) => Transactions.dalPoolToPoolInstruction.UnknownCM(c, null, new object[] { Transactions.dalPayInInstruction.Code(f[5]) });
                    break;
                default:
                    vResultMsg = "01This file type cannot be imported here.";
                    return new DataTable("Import");
            }
            // !(Rate > 0) is also true when Rate is null, so a missing or non-numeric quantity is
            // refused along with zero and negative ones.
            return ImportLines(importFile, fields, f => Date(f[2]) == null ? "Execution date must be dd/MM/yyyy." : !(Rate(f[3]) > 0)
                ? "Quantity must be a number above zero." : null, (connection, f) =>
            {
                // Describes the line to CheckHolding: the firm, the client and this run's tag,
                // with slip number -1 and no prefix.
                Transactions.dalPayInInstruction.CurrentSlip slip = new Transactions.dalPayInInstruction.CurrentSlip { FirmNumber = CurModUser.FirmNumber,
                    SlipNo = -1, SlipBookTag = tag, Prefix = string.Empty, ClientBOID = f[0] };
                // CheckClient runs first, then the type's own check, then the holding check for
                // this ISIN and quantity. The ?? chain stops at the first refusal, so later checks
                // do not run for a line that is already refused.
                string error = Transactions.dalPayInInstruction.CheckClient(connection, null, CurModUser.FirmNumber, f[0]) ?? check(connection, f)
                    ?? Transactions.dalPayInInstruction.CheckHolding(connection, null, slip, new[] { new KeyValuePair<string, decimal>(f[1], Rate(f[3]).Value) });
                // The two-character code is removed and the text is thrown. ImportLines catches
                // the ArgumentException and makes the text the line's Reason.
                if (error != null)
                    throw new ArgumentException(error.Substring(2));
                // Built only after every check has passed, so it can parse values that the checks
                // have already validated.
                Dictionary<string, object> line = columns(connection, f);
                if (!line.ContainsKey("NSERIALNO"))
                    line["NSERIALNO"] = 0L;
                line["CSERIALNOPFX"] = Transactions.dalPayInInstruction.Prefix(string.Empty);
                // The shared columns are set after the type's own, so they would replace any entry
                // of the same name from columns.
                line["CSLIPBOOKTAG"] = tag;
                line["NFILETYPE"] = fileType;
                line["CCLIENTBOID"] = f[0];
                line["CISINCODE"] = Transactions.dalPayInInstruction.Code(f[1]);
                line["NQUANTITY"] = Rate(f[3]).Value;
                // The issue date is the day of the import, while the execution date comes from the
                // line.
                line["DDATEOFISSUE"] = DateTime.Today;
                line["DEXECUTIONDATE"] = Date(f[2]).Value;
                line["NIMPBATCHNO"] = batch;
                // Returns 1 for every line that reaches this point. Lines are refused only by the
                // exceptions thrown above.
                Transactions.dalClientInstruction.InsertLine(connection, null, CurModUser, line);
                return 1;
            }, ref vResultMsg);
        }

        /// <summary>
        /// The DIS valuation file of a date (vFileTime, dd/MM/yyyy): lines "ISINCode,CompanyName,Rate",
        /// stored as the closing rates of that date of ISINs in the ISIN master.
        /// </summary>
        public DataTable InsertDISValuation(string vFileName, string vFileTime, ref string vResultMsg)
        {
            // The file date applies to every line, so it is checked once. A bad date refuses the
            // whole file with a 01 status and no log row.
            DateTime? date = Date(vFileTime);
            if (date == null)
            {
                vResultMsg = string.Format("01File date {0} must be dd/MM/yyyy.", vFileTime);
                return new DataTable("Import");
            }
            modImportFiles oImportFile = new modImportFiles { FileType = modTypes.ImportTypes.imDISValuationMaster, icfilename = vFileName, icfiletime = vFileTime };
            // Uses ClosingRateSql with the file's date. Only the ISIN and the rate are stored, and
            // CompanyName is only shown. An unknown ISIN stores no row.
            return ImportLines(oImportFile, new[] { "ISINCode", "CompanyName", "ClosingRate" }, f => Rate(f[2]) == null ? "Rate must be a number." : null,
                (connection, f) => ExecuteNonQuery(connection, null, ClosingRateSql, f[0], date, Rate(f[2])), ref vResultMsg, "ISIN not found.");
        }

        /// <summary>
        /// The depository's pledge file (imgPledgeOut), 22 fields a line: line number, serial no,
        /// transaction type, transaction date, pledgor BOID and DP, pledgee client and DP, date of
        /// pledge, release date, ISIN, quantity, agreement no, lock-in code and date, depository
        /// transaction number, A/R flag, closure type, four rejection codes. The pledge of that
        /// pledgor, ISIN and agreement takes the depository's number, flag and rejection codes; a
        /// pledge not entered here is added as imported. Other types are refused.
        /// </summary>
        public DataTable InsertImportPledge(modImportFiles importFile, ref string vResultMsg, string LDConnection)
        {
            // The pledge status file has a different layout, so it goes to its own method.
            if (importFile.FileType == modTypes.ImportTypes.imCOMStatus)
                return ImportPledgeStatus(importFile, ref vResultMsg);
            if (importFile.FileType != modTypes.ImportTypes.imgPledgeOut)
            {
                vResultMsg = "01This file type cannot be imported here.";
                return new DataTable("Import");
            }
            string[] fields = { "LineNumber", "SerialNo", "TransactionType", "TransactionDate", "PledgorBoid", "PledgorDpid", "PledgeeClientid", "PledgeeDpid",
                "DateofPledge", "PledgeReleaseDate", "ISINCode", "Quantity", "AgreementNo", "LockinCode", "LockinDate", "TransactionNumber", "AcceptedFlagRejectedFlag",
                "Closuretype", "RejectionReasonCode1", "RejectionReasonCode2", "RejectionReasonCode3", "RejectionReasonCode4" };
            // Only receives the TryParse result inside the check; the store parses the quantity
            // again with long.Parse.
            long quantity;
            // The checks run in order: the transaction date must parse and the other three dates
            // may be empty, then the quantity must be a whole number, then the flag must be A or
            // R. After the run, ClearBadNumbers blanks any Quantity in the result rows that is not
            // a whole number.
            return ClearBadNumbers(ImportLines(importFile, fields, f => Date(f[3]) == null || BadDate(f[8]) || BadDate(f[9]) || BadDate(f[14]) ? "Dates must be dd/MM/yyyy."
                : !long.TryParse(f[11], out quantity) ? "Quantity must be a whole number." : f[16] != "A" && f[16] != "R" ? "Accepted/rejected flag must be A or R." : null,
                (connection, f) =>
                {
                    // The four rejection codes are joined, skipping blanks. For example, codes R1,
                    // blank, R3 and blank give R1,R3, and all blanks give null.
                    string rejection = string.Join(",", f.Skip(18).Where(c => c.Length > 0));
                    // Only the first character of the closure type is kept. The serial number is
                    // parsed as a decimal and truncated to a long, and stays null when it is not a
                    // number. The update uses @p0 to @p8; the insert also uses the rest, with the
                    // login appended as @p19.
                    object[] values = { CurModUser.FirmNumber, f[4], f[10], f[12], f[15], f[16], f[17].Length == 0 ? null : f[17].Substring(0, 1),
                        rejection.Length == 0 ? null : rejection, Date(f[3]), f[5], f[6], f[7], Date(f[8]), Date(f[9]), long.Parse(f[11]), Number(f[13]), Date(f[14]),
                        Rate(f[1]) == null ? (long?)null : (long)Rate(f[1]).Value, f[2] };
                    // Matches on firm, pledgor, ISIN and agreement number, with a null agreement
                    // treated as empty text. All matching pledges take the depository's number,
                    // flag, closure type, rejection codes and transaction date.
                    int changed = ExecuteNonQuery(connection, null, @"UPDATE PledgeInstruction SET CINSTRUCTIONREFERENCENO = @p4, CACCEPTED_REJECTED = @p5,
                        CCLOSURETYPE = @p6, CREJECTIONREASON = @p7, DTRANSACTIONDATE = @p8 WHERE NFIRMNUMBER = @p0 AND CPLEDGORBOID = @p1 AND CISINCODE = @p2
                        AND COALESCE(CAGREEMENTNO, '') = @p3", values);
                    // When any pledge matched, its count is the line's result and no row is
                    // inserted.
                    if (changed > 0)
                        return changed;
                    // Inserts only when the ISIN is in ISINMaster. NTRANSACTION is the highest one
                    // in the whole table plus one, and the status is Imported. A zero count from
                    // the existence test gives the reason ISIN not found.
                    return ExecuteNonQuery(connection, null, @"INSERT INTO PledgeInstruction (NFIRMNUMBER, NTRANSACTION, CPLEDGORBOID, CISINCODE, CAGREEMENTNO,
                        CINSTRUCTIONREFERENCENO, CACCEPTED_REJECTED, CCLOSURETYPE, CREJECTIONREASON, DTRANSACTIONDATE, CPLEDGORDPID, CPLEDGEECLIENTID, CPLEDGEEDPID,
                        DDATEOFPLEDGE, DPLEDGERELEASEDATE, NQUANTITY, NLOCKINCODE, DLOCKINDATE, NSERIALNO, CPLEDGETYPE, CSTATUS, CMAKER)
                        SELECT @p0, (SELECT COALESCE(MAX(NTRANSACTION), 0) + 1 FROM PledgeInstruction), @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11,
                        @p12, @p13, @p14, @p15, @p16, @p17, @p18, 'Imported', @p19 WHERE EXISTS (SELECT 1 FROM ISINMaster WHERE CISINCODE = @p2)",
                        values.Concat(new object[] { CurModUser.LoginName }).ToArray());
                }, ref vResultMsg, "ISIN not found."), "Quantity");
        }

        /// <summary>
        /// The depository's response to fax or tele delivery instructions: lines
        /// "LineNo,InstID,ISINCode,IntRefNo,Status". The instruction of that internal reference and
        /// ISIN takes the depository's instruction id; a status other than Accepted is its rejection
        /// reason. Result is the status, or why the line was not stored.
        /// </summary>
        /// <summary>
        /// The depository's pledge status file (imCOMStatus), 24 fields a line in the order of the
        /// result columns (pledgor DP and name, pledgee client and name, pledgor client and name,
        /// pledge instruction no, ISIN, pledged and MF pledged quantity, status, lock-in release date,
        /// pledge type, ISIN description, closed and MF closed quantity, rejection reason, lock-in
        /// reason, execution date, closure date, agreement no, MF invoked and invoked quantity,
        /// internal reference). The pledge of that depository or internal reference and ISIN takes
        /// the status, dates and rejection reason.
        /// </summary>
        private DataTable ImportPledgeStatus(modImportFiles importFile, ref string vResultMsg)
        {
            string[] fields = { "Cpledgordpid", "Cpledgordpname", "Cpledgeeclientid", "Cpledgeeclientname", "Cpledgorclientid", "Cpledgorclientname",
                "Npledgeinstructionno", "Cisincode", "Npledgedquantity", "Nmfpledgequantity", "Cstatus", "Dlockinreleasedate", "Cpledgetype", "Cisindescription",
                "Nclosedquantity", "Nmfclosedquantity", "Crejectionreason", "Clockinreason", "Dexecutiondate", "Dclosuredate", "Cagreementno",
                "Nmfinvokedquantity", "Ninvokedquantity", "Cinternalreferenceno" };
            long number;
            // The instruction number and the quantities may be empty but must be whole numbers
            // when given, and the three dates may be empty. The pledge is found by firm, ISIN and
            // either the depository reference or the internal reference. A blank internal
            // reference matches nothing, because NULLIF makes it null. A blank execution date
            // keeps the stored one, and a blank reference keeps the stored reference. The lock-in
            // and closure dates are always replaced, even with null.
            return ClearBadNumbers(ImportLines(importFile, fields, f => new[] { 6, 8, 9, 14, 15, 21, 22 }.Any(i => f[i].Length > 0 && !long.TryParse(f[i], out number))
                ? "Quantities and the instruction number must be whole numbers." : new[] { 11, 18, 19 }.Any(i => BadDate(f[i])) ? "Dates must be dd/MM/yyyy." : null,
                (connection, f) => ExecuteNonQuery(connection, null, @"UPDATE PledgeInstruction SET CSTATUS = @p3, DLOCKINDATE = @p4, DEXECUTIONDATE = COALESCE(@p5, DEXECUTIONDATE),
                    DCLOSUREDATE = @p6, CREJECTIONREASON = NULLIF(@p7, ''), CINSTRUCTIONREFERENCENO = COALESCE(NULLIF(@p1, ''), CINSTRUCTIONREFERENCENO)
                    WHERE NFIRMNUMBER = @p0 AND CISINCODE = @p2 AND (CINSTRUCTIONREFERENCENO = @p1 OR CBOINSTRUCTIONREF = NULLIF(@p8, ''))",
                    CurModUser.FirmNumber, f[6], f[7], f[10], Date(f[11]), Date(f[18]), Date(f[19]), f[16], f[23]), ref vResultMsg, "Pledge not found."),
                "Npledgeinstructionno", "Npledgedquantity", "Nmfpledgequantity", "Nclosedquantity", "Nmfclosedquantity", "Nmfinvokedquantity", "Ninvokedquantity");
        }

        /// <summary>
        /// Blanks the values of refused lines that are not whole numbers in the columns read as numbers.
        /// </summary>
        private static DataTable ClearBadNumbers(DataTable dt, params string[] columns)
        {
            // Runs over every result row, not just refused ones. A value that is not a whole long,
            // such as 12.5 or text, is replaced by an empty string.
            long number;
            foreach (DataRow dr in dt.Rows)
                foreach (string column in columns)
                    if (!long.TryParse(Convert.ToString(dr[column]), out number))
                        dr[column] = string.Empty;
            return dt;
        }

        public DataTable InsertImportResponse(modImportFiles importFile, ref string vResultMsg)
        {
            // No check beyond the field count. An instruction is matched by firm, internal
            // reference and ISIN. A status of ACCEPTED in any letter case clears the rejection
            // reason, and any other status becomes the reason.
            DataTable dt = ImportLines(importFile, new[] { "LineNo", "InstID", "ISINCode", "IntRefNo", "Status" }, f => null, (connection, f) =>
                ExecuteNonQuery(connection, null, @"UPDATE ClientInstruction SET CINSTRUCTIONREFERENCENO = @p1,
                    CREJECTIONREASON = CASE WHEN UPPER(@p4) = 'ACCEPTED' THEN NULL ELSE @p4 END WHERE NFIRMNUMBER = @p0 AND CINTERNO = @p3 AND CISINCODE = @p2",
                    CurModUser.FirmNumber, f[1], f[2], f[3], f[4]), ref vResultMsg, "Instruction not found.");
            // The array is cast to object so that it binds as the single @p0 value. Uncast, a
            // string[] would convert to the object[] params array and be spread out as separate
            // arguments.
            DataTable isin = GetDataTable("ISINMaster", "SELECT CISINCODE, CCOMPANYNAME FROM ISINMaster WHERE CISINCODE = ANY(@p0)",
                (object)dt.Rows.Cast<DataRow>().Select(dr => Convert.ToString(dr["ISINCode"])).Distinct().ToArray());
            dt.Columns.Add("ISINName", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                // An ISIN not found in ISINMaster gets an empty name.
                dr["ISINName"] = isin.Rows.Cast<DataRow>().Where(i => (string)i["CISINCODE"] == Convert.ToString(dr["ISINCode"])).Select(i => i["CCOMPANYNAME"]).FirstOrDefault() ?? string.Empty;
                // After this, a stored line shows the depository's status and a refused line shows
                // why it was not stored.
                if ((string)dr["Result"] == Success)
                    dr["Result"] = dr["Status"];
                else
                    dr["Result"] = dr["Reason"];
            }
            return dt;
        }

        /// <summary>
        /// Signature lists: lines "BOID,ImageFile" store the first holder's signature of a client of
        /// the company (signatory and regional output lists); lines "POAID,ImageFile,SignatoryId"
        /// store a POA signatory's signature (POA signature list). The image is a file of Downloads\.
        /// Name is the image file, ClientName the client's or POA's name, Result Success or the reason.
        /// </summary>
        public DataTable InsertImportSignature(modImportFiles oImportFile)
        {
            // The POA signature list has a third field and other tables. Every other type is
            // stored as a client's first-holder signature.
            bool poa = oImportFile.FileType == modTypes.ImportTypes.imPOASignatureList;
            string vResultMsg = null;
            // The image must be a named file in Downloads. The store reads its bytes and binds @p0
            // firm, @p1 ID, @p2 image and @p3 signatory ID, which is null for clients. New POA
            // signatories start Active. A client must belong to the firm, while a POA must only
            // exist. A missing owner stores zero rows and gives the not-found reason.
            DataTable dt = ImportLines(oImportFile, poa ? new[] { "BOID", "Name", "SignatoryId" } : new[] { "BOID", "Name" },
                f => File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads", f[1])) && f[1].Length > 0 ? null : "Signature image not found.",
                (connection, f) => ExecuteNonQuery(connection, null, poa
                    ? @"INSERT INTO POASignatory (CPOAID, CSIGNATORYID, CSIGN, CSIGNATORYSTATUS) SELECT @p1, @p3, @p2, 'Active'
                        WHERE EXISTS (SELECT 1 FROM POAMaster WHERE CPOAID = @p1) ON CONFLICT (CPOAID, CSIGNATORYID) DO UPDATE SET CSIGN = @p2"
                    : @"INSERT INTO CustomerSignMaster (CCLIENTBOID, CHOLDERFLAG, PSCANNEDIMAGE) SELECT @p1, 'F', @p2
                        WHERE EXISTS (SELECT 1 FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1)
                        ON CONFLICT (CCLIENTBOID, CHOLDERFLAG) DO UPDATE SET PSCANNEDIMAGE = @p2",
                    CurModUser.FirmNumber, f[0], File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads", f[1])), poa ? f[2] : null),
                ref vResultMsg, poa ? "POA not found." : "Client not found.");
            // One lookup for every distinct ID in the result. The POA query does not use the firm
            // parameter.
            DataTable names = GetDataTable("Names", poa ? "SELECT CPOAID AS CID, CPOANAME AS CNAME FROM POAMaster WHERE CPOAID = ANY(@p1)"
                : "SELECT CCLIENTBOID AS CID, CCLIENTNAME AS CNAME FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = ANY(@p1)",
                CurModUser.FirmNumber, dt.Rows.Cast<DataRow>().Select(dr => Convert.ToString(dr["BOID"])).Distinct().ToArray());
            dt.Columns.Add("ClientName", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                dr["ClientName"] = names.Rows.Cast<DataRow>().Where(n => (string)n["CID"] == Convert.ToString(dr["BOID"])).Select(n => n["CNAME"]).FirstOrDefault() ?? string.Empty;
                // A refused line shows its reason in Result, while a stored line keeps Success.
                if ((string)dr["Result"] == Failed)
                    dr["Result"] = dr["Reason"];
            }
            return dt;
        }

        /// <summary>
        /// A batch of digitally signed instruction images: lines "SerialNo,InstructionType,
        /// SequenceNumber,ImageFile", each image a file of Downloads\. The batch takes the next
        /// number; a line whose image is missing is kept with the status "Image not found". Gives the
        /// lines of the batch.
        /// </summary>
        public DataTable getImportDISScanImage(modImportFiles oImportFile, ref string vResultMsg)
        {
            string[] lines;
            // A read failure returns an empty table with ReadUpload's status, and no batch is
            // created.
            vResultMsg = ReadUpload(oImportFile.icfilename, out lines);
            if (vResultMsg != null)
                return new DataTable("DISScanImage");
            // The whole batch is stored in one transaction, whose result is the batch number.
            long batch = InTransaction((connection, transaction) =>
            {
                // The exclusive lock is held until the transaction ends. A second import waits
                // here, so it cannot read the same highest batch number before this batch is
                // stored.
                ExecuteNonQuery(connection, transaction, "LOCK TABLE DISScanImage IN EXCLUSIVE MODE");
                long next = Convert.ToInt64(Command(connection, transaction, "SELECT COALESCE(MAX(NBATCHNO), 0) + 1 FROM DISScanImage WHERE NFIRMNUMBER = @p0",
                    new object[] { CurModUser.FirmNumber }).ExecuteScalar());
                long lineNo = 0;
                foreach (string line in lines.Where(l => l.Trim().Length > 0))
                {
                    // Padding with four empty strings lets short lines read their missing fields
                    // as empty. Fields after the fourth are ignored.
                    string[] f = line.Split(',').Select(v => v.Trim()).Concat(Enumerable.Repeat(string.Empty, 4)).ToArray();
                    string image = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads", f[3]);
                    bool found = f[3].Length > 0 && File.Exists(image);
                    // Line numbers count only non-blank lines, starting at 1. A missing image is
                    // still stored, with no bytes and its status.
                    ExecuteNonQuery(connection, transaction, @"INSERT INTO DISScanImage (NFIRMNUMBER, NBATCHNO, NLINENO, CSERIALNO, CINSTRUCTIONTYPE, CSEQUENCENUMBER,
                        CFILENAME, PDIGITALLYSIGNEDIMG, CSTATUS) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", CurModUser.FirmNumber, next, ++lineNo,
                        f[0], f[1], f[2], f[3], found ? File.ReadAllBytes(image) : null, found ? "Imported" : "Image not found");
                }
                return next;
            });
            DataTable dt = GetDataTable("DISScanImage", @"SELECT NBATCHNO, NLINENO, CSERIALNO, CINSTRUCTIONTYPE, PDIGITALLYSIGNEDIMG, CSEQUENCENUMBER, CSTATUS
                FROM DISScanImage WHERE NFIRMNUMBER = @p0 AND NBATCHNO = @p1 ORDER BY NLINENO", CurModUser.FirmNumber, batch);
            // The message counts every line of the batch, found or not. An upload with no
            // non-blank lines still takes a batch number and gives the 02 status.
            vResultMsg = dt.Rows.Count == 0 ? string.Format("02No records in {0}.", oImportFile.icfilename) : string.Format("99Batch {0}: {1} image(s).", batch, dt.Rows.Count);
            return dt;
        }

        /// <summary>
        /// A pipe-separated corporate signature file of Downloads\ (vFileName, or vFileName.txt):
        /// signatories (CSM: line|status|signatory id|signature type|name|result), signature sets
        /// (CS: line|status|corp sign id|short name|description|min signatories|signatory count|
        /// set activation|close/suspend date|change reason|operation mode|signatory id|activation|
        /// deactivation|result) or client links (CCS: line|status|client id|signatory count|corp sign
        /// id|activation|deactivation); dates dd/MM/yyyy. Each line is stored on its own and written
        /// back to COUTPUTFOLDERPATH\vOutputFileName with its result code, 0 = stored.
        /// </summary>
        public string SetCorporateSignature(string vFileName, string vImportType, string vOutputFileName)
        {
            // Each type has a fixed field count, and any other type is refused before the file is
            // read.
            int fieldCount = vImportType == "CSM" ? 6 : vImportType == "CS" ? 15 : vImportType == "CCS" ? 7 : 0;
            if (fieldCount == 0)
                return string.Format("01Import type {0} is not a corporate signature file.", vImportType);
            string[] lines;
            string error = ReadUpload(vFileName, out lines);
            // When the name as given cannot be read, the name with .txt is tried. If both fail,
            // the first read's error is returned.
            if (error != null && ReadUpload(vFileName + ".txt", out lines) != null)
                return error;
            StringBuilder output = new StringBuilder();
            int stored = 0;
            using (NpgsqlConnection connection = OpenConnection())
            {
                foreach (string line in lines.Where(l => l.Trim().Length > 0))
                {
                    // Each line is split on pipes, trimmed, padded with empty strings and cut to
                    // exactly fieldCount fields, so short and long lines both index safely.
                    string[] f = line.Split('|').Select(v => v.Trim()).Concat(Enumerable.Repeat(string.Empty, fieldCount)).Take(fieldCount).ToArray();
                    bool ok = false;
                    try
                    {
                        // A signatory line with an empty signatory ID stores no row and fails.
                        if (vImportType == "CSM")
                            ok = ExecuteNonQuery(connection, null, @"INSERT INTO CorpSignatory (CSIGNATORYID, CSIGNATURETYPE, CSIGNATORYNAME, CRECORDSTATUS)
                                SELECT @p0, @p1, @p2, @p3 WHERE @p0 <> '' ON CONFLICT (CSIGNATORYID) DO UPDATE SET CSIGNATURETYPE = @p1, CSIGNATORYNAME = @p2,
                                CRECORDSTATUS = @p3", f[2], f[3], f[4], f[1]) > 0;
                        else if (vImportType == "CS")
                            ok = Number(f[5]) != null && Number(f[6]) != null && new[] { 7, 8, 12, 13 }.All(i => !BadDate(f[i]))
                                && ExecuteNonQuery(connection, null, @"INSERT INTO CorpSign (CCORPSIGNID, CSHORTNAME, CDESCRIPTION, NMINSIGNATORY, NSIGNATORYCOUNT,
                                DSIGNACTIVATIONDATE, DCLOSESUSPENDDATE, CCHANGEREASON, COPERATIONMODE, CSIGNATORYID, DACTIVATIONDATE, DDEACTIVATIONDATE, CRECORDSTATUS)
                                SELECT @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12 WHERE EXISTS (SELECT 1 FROM CorpSignatory WHERE CSIGNATORYID = @p9)
                                ON CONFLICT (CCORPSIGNID, CSIGNATORYID) DO UPDATE SET CSHORTNAME = @p1, CDESCRIPTION = @p2, NMINSIGNATORY = @p3, NSIGNATORYCOUNT = @p4,
                                DSIGNACTIVATIONDATE = @p5, DCLOSESUSPENDDATE = @p6, CCHANGEREASON = @p7, COPERATIONMODE = @p8, DACTIVATIONDATE = @p10,
                                DDEACTIVATIONDATE = @p11, CRECORDSTATUS = @p12", f[2], f[3], f[4], Number(f[5]), Number(f[6]), Date(f[7]), Date(f[8]), f[9], f[10], f[11],
                                Date(f[12]), Date(f[13]), f[1]) > 0;
                        else
                            ok = Number(f[3]) != null && !BadDate(f[5]) && !BadDate(f[6])
                                && ExecuteNonQuery(connection, null, @"INSERT INTO CorpSignClient (CCLIENTBOID, CCORPSIGNID, NSIGNATORYCOUNT, DACTIVATIONDATE, DDEACTIVATIONDATE,
                                CRECORDSTATUS) SELECT @p0, @p1, @p2, @p3, @p4, @p5 WHERE EXISTS (SELECT 1 FROM CorpSign WHERE CCORPSIGNID = @p1)
                                ON CONFLICT (CCLIENTBOID, CCORPSIGNID) DO UPDATE SET NSIGNATORYCOUNT = @p2, DACTIVATIONDATE = @p3, DDEACTIVATIONDATE = @p4, CRECORDSTATUS = @p5",
                                f[2], f[4], Number(f[3]), Date(f[5]), Date(f[6]), f[1]) > 0;
                    }
                    catch (PostgresException)
                    {
                        // A database error fails only this line. Other exception types are not
                        // caught and end the run.
                        ok = false;
                    }
                    // A line counts as stored only when its statement changed a row.
                    if (ok)
                        stored++;
                    // The link lines carry no result field; the other types end with it.
                    if (vImportType != "CCS")
                        f[fieldCount - 1] = ok ? "0" : "1";
                    // Every line is written back, whether stored or not, with its fields trimmed
                    // and cut or padded to the type's count.
                    output.Append(string.Join("|", f)).Append(Environment.NewLine);
                }
            }
            // The output goes to the user's output folder, or to Downloads when that folder is
            // blank.
            string folder = string.IsNullOrWhiteSpace(CurModUser.COUTPUTFOLDERPATH) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads") : CurModUser.COUTPUTFOLDERPATH;
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, vOutputFileName), output.ToString());
            // An empty upload still writes an empty output file before the 02 status is returned.
            if (output.Length == 0)
                return string.Format("02No records in {0}.", vFileName);
            return string.Format("99{0} corporate signature record(s) imported.", stored);
        }

        /// <summary>
        /// Stores the depository's response to each DIS slip (the latest one a slip), all or none.
        /// </summary>
        public string SaveDISResponse(List<DISResponse> vList)
        {
            // A null or empty list is refused before any database work.
            if (vList == null || vList.Count == 0)
                return "01No DIS responses to save.";
            // Every serial number is checked before the transaction starts, so one blank serial
            // saves nothing.
            if (vList.Any(r => string.IsNullOrWhiteSpace(r.CSERIALNO)))
                return "02Every DIS response needs its slip serial number.";
            return InTransaction((connection, transaction) =>
            {
                // Serial numbers are trimmed. A second response for the same serial, whether in
                // this list or stored before, overwrites the first and takes a new response time.
                foreach (DISResponse response in vList)
                    ExecuteNonQuery(connection, transaction, @"INSERT INTO DISResponse (NFIRMNUMBER, CSERIALNO, CSTATUS, CREASON, CUSERNAME) VALUES (@p0, @p1, @p2, @p3, @p4)
                        ON CONFLICT (NFIRMNUMBER, CSERIALNO) DO UPDATE SET CSTATUS = @p2, CREASON = @p3, CUSERNAME = @p4, TRESPONSETIME = LOCALTIMESTAMP",
                        CurModUser.FirmNumber, response.CSERIALNO.Trim(), response.CSTATUS, response.CREASON, CurModUser.LoginName);
                return string.Format("99{0} DIS response(s) saved.", vList.Count);
            });
        }

        /// <summary>
        /// Lines "AccountNo,BankCode,Date,ChequeNo,Description,Debit,Credit" of a bank account
        /// (a bank ledger account of the company).
        /// </summary>
        public DataTable InsertImportBankStatement(modImportFiles importFile, ref string vResultMsg)
        {
            string[] fields = { "AccountNo", "BankCode", "Date", "ChequeNo", "Description", "Debit", "Credit" };
            // The date is checked first, then that both amounts are numbers. Exactly one amount
            // must be non-zero: debit 500 with credit 0 passes, while both zero or both non-zero
            // are refused.
            DataTable dt = ImportLines(importFile, fields, f => Date(f[2]) == null ? "Date must be dd/MM/yyyy." : Rate(f[5]) == null || Rate(f[6]) == null
                ? "Debit and credit must be numbers." : (Rate(f[5]) == 0) == (Rate(f[6]) == 0) ? "Either a debit or a credit is needed." : null, (connection, f) =>
                ExecuteNonQuery(connection, null, @"INSERT INTO BankStatement (NFIRMNUMBER, CBANKCODE, CACCOUNTNUMBER, DTRANDATE, CCHEQUENO, CPARTICULARS,
                    NDEBITAMOUNT, NCREDITAMOUNT) SELECT NFIRMNUMBER, CACCOUNTCODE, @p2, @p3, @p4, @p5, @p6, @p7 FROM AccountMaster
                    WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1 AND CCASHBANK = 'B'",
                    CurModUser.FirmNumber, f[1], f[0], Date(f[2]), f[3], f[4], Rate(f[5]), Rate(f[6])), ref vResultMsg, "Bank account not found.");
            // The rename comes after ImportLines has counted and logged the run.
            dt.Columns["Result"].ColumnName = "Status";
            return dt;
        }

        public DataTable getBankName()
        {
            // The firm's bank ledger accounts, the same set whose codes the bank statement import
            // accepts.
            return GetDataTable("AccountMaster", "SELECT CACCOUNTCODE, CACCOUNTNAME FROM AccountMaster WHERE NFIRMNUMBER = @p0 AND CCASHBANK = 'B' ORDER BY CACCOUNTCODE",
                CurModUser.FirmNumber);
        }

        /// <summary>
        /// Lines "POAID,CDSLClientCode,CMBPID,DPID,ClientID" of POAs in the POA master; all lines or
        /// none are stored.
        /// </summary>
        public string InsertPOATargetClientMapping(string vFileName)
        {
            string[] lines;
            string error = ReadUpload(vFileName, out lines);
            // A read failure returns ReadUpload's status before any transaction starts.
            if (error != null)
                return error;
            try
            {
                return SaveInTransaction((connection, transaction) =>
                {
                    int count = 0;
                    foreach (string line in lines.Where(l => l.Trim().Length > 0))
                    {
                        string[] f = line.Split(',').Select(v => v.Trim()).ToArray();
                        // count + 1 is the number of mappings handled so far plus one, which is
                        // the position of this line among the non-blank lines.
                        if (f.Length < 5)
                            return string.Format("02Line {0}: expected POAID,CDSL client code,CM BP ID,DP ID,client ID.", count + 1);
                        // An existing mapping for the same POA, client code and CM BP ID takes the
                        // new DP and client IDs and is marked active again.
                        ExecuteNonQuery(connection, transaction, @"INSERT INTO POATargetClientMapping (CPOAID, CCDSLCLIENTCODE, CCMBPID, CDPID, CCLIENTID)
                            VALUES (@p0, @p1, @p2, @p3, @p4) ON CONFLICT (CPOAID, CCDSLCLIENTCODE, CCMBPID) DO UPDATE SET CDPID = @p3, CCLIENTID = @p4, CACTIVEINACTIVE = 'A'",
                            f[0], f[1], f[2], f[3], f[4]);
                        count++;
                    }
                    // An upload with only blank lines returns the 03 status.
                    if (count == 0)
                        return string.Format("03No mappings in {0}.", vFileName);
                    return string.Format("99{0} POA target client mapping(s) imported.", count);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23503")
            {
                return "04POA not found in the POA master.";
            }
        }

        public DataTable getPOATargetClientMapping()
        {
            // Only active mappings are listed, for every firm, sorted by POA.
            return GetDataTable("POATargetClientMapping", @"SELECT CCDSLCLIENTCODE, CCLIENTID, CCMBPID, CDPID, CPOAID FROM POATargetClientMapping
                WHERE CACTIVEINACTIVE = 'A' ORDER BY CPOAID, CCDSLCLIENTCODE");
        }

        /// <summary>
        /// The column list shared by the two log queries below.
        /// </summary>
        private const string LogColumns = @"CFILETYPE, CFILENAME, DFILEDATE, TFILETIME, CUSERNAME, DIMPEXPDATE, TIMPEXPSTARTTIME, TIMPEXPENDTIME, NNOOFRECORDS,
            NSUCCESSRECORDS, NFAILURERECORDS, CIMPEXPSTATUS, CSUCCESSFAILURESTATUS, CFAILUREREASON, DSTARTDATE, DENDDATE, CFOLDERNAME";

        /// <summary>
        /// Runs of one file type and direction (I import, E export) since the start date, latest first.
        /// </summary>
        public DataTable getRecentUpload(string fileType, string ImportType, DateTime startDate)
        {
            // ImportType is compared with CIMPEXPFILES. Runs are matched from the start date's day
            // onwards, highest log ID first.
            return GetDataTable("ImpExpLog", string.Format(@"SELECT {0} FROM ImpExpLog WHERE NFIRMNUMBER = @p0 AND CFILETYPE = @p1 AND CIMPEXPFILES = @p2
                AND DIMPEXPDATE >= @p3 ORDER BY NLOGID DESC", LogColumns), CurModUser.FirmNumber, fileType, ImportType, startDate.Date);
        }

        public DataTable getTopOne(string fileType)
        {
            // Gives the single latest run of the file type, whatever its direction; the table is
            // empty when there is none.
            return GetDataTable("ImpExpLog", string.Format("SELECT {0} FROM ImpExpLog WHERE NFIRMNUMBER = @p0 AND CFILETYPE = @p1 ORDER BY NLOGID DESC LIMIT 1", LogColumns),
                CurModUser.FirmNumber, fileType);
        }

        /// <summary>
        /// The 35 balance columns that the query below always returns as 0.
        /// </summary>
        private static readonly string[] BalanceColumns = { "PHYSICAL_TO_DEMAT_SHARES", "REMAT", "EMPLOYEE_QUOTA", "DIRECTOR_RELATIVE_QUOTA",
            "PREFERENTIAL_QUOTA", "PROMOTERS_QUOTA", "UNDERWRITERS_QUOTA", "A_CAPITAL_GAINS", "B_CAPITAL_GAINS", "TAX_SAVINGS_SCHEME", "PRE_IPO_SHARES",
            "C_CAPITAL_GAINS", "POSTALCERTIFICATEMATURITYDATE", "PLEDGE_EMPLOYEE_QUOTA", "PLEDGE_DIRECTOR_RELATIVE_QUOTA", "PLEDGE_PREFERENTIAL_QUOTA",
            "PLEDGE_PROMOTERS_QUOTA", "PLEDGE_UNDERWRITERS_QUOTA", "PLEDGE_54EA_CAPITAL_GAINS", "PLEDGE_54EB_CAPITAL_GAINS", "PLEDGE_TAX_SAVINGS_SCHEME",
            "PLEDGE_PRE_IPO_SHARES", "PLEDGE_54EC_CAPITAL_GAINS", "PLEDGE_POSTCERTMATURITYDATE", "INTER_TRANSFER_DELIVERY", "BLOCKED_BY_NSDLFUTURE_USE",
            "POOL_TO_POOL_TRANSFER", "NSDL_TRANSFER_INITIAL", "SLB_TRANSFER_INITIAL", "DELIVERY_OUT_INITIAL", "INTER_SETTLEMENT_INITIAL",
            "INTER_DEPOSITORY_TRANSFER", "CM_POOL_TO_CM_POOL_TRANSFER", "DEFFERED_DELIVERY_ORDER", "ACCOUNT_FREEZING" };

        /// <summary>
        /// Current holding of each client and ISIN of the company: the balances but lock-in as HOLDING,
        /// the lock-in balance (type 15) as PLEDGE, their sum valued at the latest closing rate; the other balance
        /// types are 0.
        /// </summary>
        public DataTable getTestRecords()
        {
            // The holding date is dalHolding.CurrentDate for the firm: its latest holding date, or
            // today when it has none. Rows are summed per client and ISIN at the ISIN's latest
            // closing rate of any date. For example, 100 of type 11 and 40 of type 15 at a rate of
            // 12.5 give HOLDING 100, PLEDGE 40, TOTAL_HOLDING 140 and MARKET_VALUE 1750. The
            // INTEGER casts round the sums.
            return GetDataTable("Holding", string.Format(@"SELECT MAX(H.CBRANCHCODE) AS CBRANCHCODE, H.CCLIENTBOID, H.CISINCODE,
                SUM(CASE WHEN H.NBENACCOUNTTYPE = 15 THEN 0 ELSE H.NFREEBALANCE END)::INTEGER AS HOLDING,
                SUM(CASE WHEN H.NBENACCOUNTTYPE = 15 THEN H.NFREEBALANCE ELSE 0 END)::INTEGER AS PLEDGE, {0}, SUM(H.NFREEBALANCE)::INTEGER AS TOTAL_HOLDING,
                COALESCE(R.CLOSINGRATE, 0)::DOUBLE PRECISION AS MARKET_RATE, (SUM(H.NFREEBALANCE) * COALESCE(R.CLOSINGRATE, 0))::DOUBLE PRECISION AS MARKET_VALUE
                FROM Holding H LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE H.NFIRMNUMBER = @p0 AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0") + @"
                GROUP BY H.CCLIENTBOID, H.CISINCODE, R.CLOSINGRATE ORDER BY H.CCLIENTBOID, H.CISINCODE",
                string.Join(", ", BalanceColumns.Select(c => "0 AS " + c))), CurModUser.FirmNumber);
        }

        /// <summary>
        /// The lines of Downloads\vFileName under the base directory, or the error status.
        /// </summary>
        internal static string ReadUpload(string vFileName, out string[] lines)
        {
            // Every upload is read from the Downloads folder under the application's base
            // directory. A null status means the lines were read, and callers return any other
            // status as it is.
            return Utility.Addon.dalImportDrCrNote.ReadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads"), vFileName, out lines);
        }

        /// <summary>
        /// Stores each non-blank line of the uploaded file with store (a line whose store changes no
        /// row fails with notStored) and gives one row per line: the fields by name, Reason and
        /// Result. The run is logged in ImpExpLog; vResultMsg gets the outcome.
        /// </summary>
        private DataTable ImportLines(modImportFiles oImportFile, string[] fields, Func<string[], string> check, Func<NpgsqlConnection, string[], int> store,
            ref string vResultMsg, string notStored = "Not stored.")
        {
            DataTable dt = new DataTable("Import");
            // The result columns are the named fields, then Reason and Result, all text.
            foreach (string field in fields.Concat(new[] { "Reason", "Result" }))
                dt.Columns.Add(field, typeof(string));
            // The start time is taken before the file is read, so the log covers the read as well
            // as the stores.
            string start = DateTime.Now.ToString("HH:mm:ss");
            string[] lines;
            vResultMsg = ReadUpload(oImportFile.icfilename, out lines);
            // A read failure returns the empty table. vResultMsg keeps ReadUpload's status, and no
            // log row is written.
            if (vResultMsg != null)
                return dt;
            // One connection is used for every line and for the log row.
            using (NpgsqlConnection connection = OpenConnection())
            {
                foreach (string line in lines.Where(l => l.Trim().Length > 0))
                {
                    // Fields are split on every comma and trimmed.
                    string[] f = line.Split(',').Select(v => v.Trim()).ToArray();
                    DataRow dr = dt.NewRow();
                    // Fields beyond the named ones are dropped from the result row but still reach
                    // check and store.
                    for (int i = 0; i < fields.Length && i < f.Length; i++)
                        dr[i] = f[i];
                    // Short lines are refused before check, so checks and stores can index every
                    // named field. For example, a 4-field line where 5 are expected gives the
                    // reason Expected 5 fields.
                    string reason = f.Length < fields.Length ? string.Format("Expected {0} fields.", fields.Length) : check(f);
                    if (reason == null)
                    {
                        try
                        {
                            // A store that changes no row fails the line with notStored.
                            reason = store(connection, f) == 0 ? notStored : null;
                        }
                        catch (PostgresException ex)
                        {
                            // A database error becomes the line's reason and the loop goes on.
                            // Exceptions other than these two types are not caught and end the run
                            // without a log row.
                            reason = ex.MessageText;
                        }
                        catch (ArgumentException ex)
                        {
                            // A store that does the checks of another screen refuses the line this way.
                            reason = ex.Message;
                        }
                    }
                    // A stored line keeps an empty Reason.
                    dr["Reason"] = reason ?? string.Empty;
                    dr["Result"] = reason == null ? Success : Failed;
                    dt.Rows.Add(dr);
                }
                int success = dt.Rows.Cast<DataRow>().Count(r => (string)r["Result"] == Success);
                // For example, 10 lines with 7 stored give the text 997 of 10 record(s) imported.,
                // that is 99 followed by the counts.
                vResultMsg = dt.Rows.Count == 0 ? string.Format("02No records in {0}.", oImportFile.icfilename)
                    : string.Format("99{0} of {1} record(s) imported.", success, dt.Rows.Count);
                // The log marks the run Success only when every line was stored, so an empty file
                // is also logged Success, with the reason No records. The upload's file time is
                // logged as TFILETIME, and the folder is always logged as Downloads.
                ExecuteNonQuery(connection, null, @"INSERT INTO ImpExpLog (NFIRMNUMBER, CFILETYPE, CFILENAME, DFILEDATE, TFILETIME, CUSERNAME, TIMPEXPSTARTTIME,
                    TIMPEXPENDTIME, NNOOFRECORDS, NSUCCESSRECORDS, NFAILURERECORDS, CIMPEXPSTATUS, CSUCCESSFAILURESTATUS, CFAILUREREASON, CFOLDERNAME)
                    VALUES (@p0, @p1, @p2, CURRENT_DATE, @p3, @p4, @p5, @p6, @p7, @p8, @p9, 'Completed', @p10, @p11, @p12)",
                    CurModUser.FirmNumber, oImportFile.FileType.ToString(), oImportFile.icfilename, oImportFile.icfiletime, CurModUser.LoginName, start,
                    DateTime.Now.ToString("HH:mm:ss"), dt.Rows.Count, success, dt.Rows.Count - success, success == dt.Rows.Count ? Success : Failed,
                    dt.Rows.Count == 0 ? "No records." : success == dt.Rows.Count ? null : "Some records failed.", "Downloads");
            }
            return dt;
        }

        internal static DateTime? Date(string value)
        {
            DateTime date;
            // Needs exactly two-digit day and month and a four-digit year in the invariant
            // culture. A single-digit day, an empty string or null gives null.
            return DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
        }

        /// <summary>
        /// True when the value is neither empty nor a dd/MM/yyyy date.
        /// </summary>
        private static bool BadDate(string value)
        {
            // Lets optional dates be blank while refusing text that is present but not a date.
            return value.Length > 0 && Date(value) == null;
        }

        internal static decimal? Rate(string value)
        {
            decimal rate;
            // NumberStyles.Number allows a sign, a decimal point, thousands separators and
            // surrounding spaces, but no exponent. For example, -12.50 parses and 1e3 gives null.
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out rate) ? rate : (decimal?)null;
        }

        private static int? Number(string value)
        {
            int number;
            // A plain int parse in the current culture, so a value with a decimal point or out of
            // int range gives null.
            return int.TryParse(value, out number) ? number : (int?)null;
        }

        /// <summary>
        /// The depository's corporate-action rate files: lines "LineNo,ISINCode,DPMTranNo,Quantity,
        /// TranDate" of corporate-action transactions below (imImpCorpActionLessThanRate) or above the
        /// rate. The client transaction of that DPM transaction number, ISIN, date and quantity is
        /// marked L (below) or M (above) in CCORPACTIONRATE.
        /// </summary>
        private DataTable ImportCorpActionRate(modImportFiles importFile, ref string vResultMsg)
        {
            // Below-rate files store L and above-rate files store M.
            string flag = importFile.FileType == modTypes.ImportTypes.imImpCorpActionLessThanRate ? "L" : "M";
            // LineNo is not used. A transaction must match the DPM number, ISIN, date and exact
            // quantity, and any match takes the flag. No match gives the reason Transaction not
            // found.
            return ImportLines(importFile, new[] { "LineNo", "ISINCode", "DPMTranNo", "Quantity", "TranDate" }, f => Rate(f[2]) == null
                ? "DPM transaction number must be a number." : Rate(f[3]) == null ? "Quantity must be a number." : Date(f[4]) == null
                ? "Transaction date must be dd/MM/yyyy." : null, (connection, f) => ExecuteNonQuery(connection, null, @"UPDATE ClientTransaction SET CCORPACTIONRATE = @p5
                    WHERE NFIRMNUMBER = @p0 AND NNSDLDPMTRANSACTIONNO = @p1 AND CISINCODE = @p2 AND DTRANSACTIONDATE = @p3 AND NQUANTITY = @p4",
                    CurModUser.FirmNumber, Rate(f[2]), f[1], Date(f[4]), Rate(f[3]), flag), ref vResultMsg, "Transaction not found.");
        }

        /// <summary>
        /// The depository's response to corporate BO accounts: lines "ClientID,DPRefNo,Branch,
        /// ClientName,Flag,Status,Maker,Checker". The client of the company takes the DP reference
        /// no. and the flag, and the account status (two characters), maker and checker when given.
        /// </summary>
        private DataTable ImportBOResponseCorporate(modImportFiles oImportFile, ref string vResultMsg)
        {
            // The client ID must have 16 characters and the status at most two. The DP reference
            // and flag are overwritten, with blanks stored as null. A blank status, maker or
            // checker keeps the stored value, and a client of another firm or an unknown one
            // changes no row.
            return ImportLines(oImportFile, new[] { "ClientID", "DPRefNo", "Branch", "ClientName", "Flag", "Status", "Maker", "Checker" },
                f => f[0].Length != 16 ? "Client ID must have 16 characters." : f[5].Length > 2 ? "Status must be the two-character account status." : null,
                (connection, f) => ExecuteNonQuery(connection, null, @"UPDATE ClientMaster SET CDPINTERNALREFERENCENO = NULLIF(@p2, ''), CSTATUSFLAG = NULLIF(@p3, ''),
                    CCLIENTSTATUS = COALESCE(NULLIF(@p4, ''), CCLIENTSTATUS), CMAKER = COALESCE(NULLIF(@p5, ''), CMAKER), CCHECKER = COALESCE(NULLIF(@p6, ''), CCHECKER)
                    WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", CurModUser.FirmNumber, f[0], f[1], f[4], f[5], f[6], f[7]), ref vResultMsg, "Client not found.");
        }

        /// <summary>
        /// The depository's response to exported client modifications: lines "ClientBOID,ClientName,
        /// ShortName,Status,Remarks", Status A (accepted) or R (rejected) with the depository's
        /// remarks. The client's latest exported request still without a response takes them.
        /// </summary>
        private DataTable ImportResponseClientMaster(modImportFiles oImportFile, ref string vResultMsg)
        {
            // Status must be A or R. The request updated is the client's highest NTRANSACTIONNO
            // with status V, a batch number and no response yet. When none exists, the subquery
            // gives null, no row changes and the line is refused. A blank remark is stored as
            // null.
            return ImportLines(oImportFile, new[] { "ClientBOID", "ClientName", "ShortName", "Status", "Remarks" }, f => f[3] != "A" && f[3] != "R"
                ? "Status must be A or R." : null, (connection, f) => ExecuteNonQuery(connection, null, @"UPDATE ClientModificationRequest SET CRESPONSESTATUS = @p2,
                    CRESPONSEREASON = NULLIF(@p3, ''), DRESPONSEDATE = CURRENT_DATE WHERE NTRANSACTIONNO = (SELECT MAX(NTRANSACTIONNO) FROM ClientModificationRequest
                    WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CSTATUS = 'V' AND NBATCHNO IS NOT NULL AND CRESPONSESTATUS IS NULL)",
                    CurModUser.FirmNumber, f[0], f[3], f[4]), ref vResultMsg, "No exported modification request of the client awaits a response.");
        }
    }
}
