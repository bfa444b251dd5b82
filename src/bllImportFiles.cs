/*
 * Runs depository import work for the calling user and returns the outcome as serialized model
 * lists. Most public methods call a DataAccessLayer.dalImport built from CurModUser, or read a
 * delimited text file. They then map the returned DataTable rows or the text fields into typed
 * lists, which leave through bllBase.ZipWithSerialization, bllBase.SerializationWithoutZip or
 * Serialization.Server.Serialize. InsertCommonImportFiles routes a request by FileType to
 * InsertImportTransaction, InsertPOATargetClientMapping, a valuation class or InsertImportMaster,
 * and those methods switch on FileType again to pick a column-to-property mapping. Most methods
 * report empty results, unknown types and bad extensions through ExceptionFormating.SendMessage.
 * No state is kept between calls except CurModUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Serialization;
using Model;
using Model.Files;
using Model.Settings;
using Model.User;
using System.Data;
using Model.Helper;

namespace BusinessLogicLayer
{
    /// <summary>
    /// Holds no state besides CurModUser. Each method builds its own dalImport from that user, and
    /// InsertCommonImportFiles creates a second bllImportFiles with the same user for one file
    /// type, so nothing fetched or parsed in one call carries over to the next.
    /// </summary>
    public sealed class bllImportFiles
    {
        /// <summary>
        /// User context given to each dalImport created in this class, and read directly for
        /// IsBranchLogin, LoginName and COUTPUTFOLDERPATH. The setter is public, so a caller can
        /// swap the user between calls and later calls use the new value.
        /// </summary>
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// Keeps the given user without checking it; a null user only shows up later, where a
        /// method reads one of its members.
        /// </summary>
        public bllImportFiles(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Parses a fee-code change file that is already in the download area and returns its rows
        /// zipped, without a database call. The source name icsrcfile picks the file to open, while
        /// icfilename only decides whether the txt or csv extension is appended, so the two names
        /// may differ.
        /// </summary>
        public modZipClass getOpeningImportData(modImportFiles oImportFile)
        {
            // Collects one entry per kept line. It starts empty and is never reassigned to null,
            // so the later null test can only be met by an empty list.
            List<modImportFeesCodeChange> lstConvetToText = new List<modImportFeesCodeChange>();

            string vExtension = string.Empty;

            // The extension comes from a lowercase substring test, not from the end of the name:
            // Report.CSV gives csv, and fees.txt.old still gives txt because .txt appears
            // somewhere in it. A name containing both gives txt, since that test runs first.
            if (oImportFile.icfilename.ToLower().Contains(".txt"))
                vExtension = "txt";

            else if (oImportFile.icfilename.ToLower().Contains(".csv"))
                vExtension = "csv";
            else
                ExceptionFormating.SendMessage("Wrong file Extension.");
            // The whole file is read into memory and split on Environment.NewLine, which is CR LF
            // on Windows. For example, A,B,C,D then CR LF then E,F,G,H splits into the two records
            // plus any trailing piece. A file with bare LF line ends stays one element, and its
            // comma fields then run across the line breaks.
            string[] lines = System.IO.File.ReadAllText(bllBase.getDownloadPath(oImportFile.icsrcfile, vExtension)).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            if (lines == null || lines.Count() == 0)
                ExceptionFormating.SendMessage("Records not found.");
            // Every element of the split array is read. When the file ends with a newline, the
            // last element is the empty piece after it, which the length check below skips.
            for (int i = 0; i < lines.Length; i++)
            {
                // Zero-length lines, such as a blank line between records, are skipped before
                // splitting. A line of spaces is not zero-length, so it goes on to the split.
                if (lines[i].Length > 0)
                {
                    // Splits on every comma with no quoting rule, so a value that contains a comma
                    // shifts the later fields along. Indexes 0 to 3 are read directly, so each
                    // non-empty line needs at least four fields; fewer throws
                    // IndexOutOfRangeException, and fields after the fourth are ignored.
                    string[] records = lines[i].Split(',');
                    modImportFeesCodeChange objModimp = new modImportFeesCodeChange();
                    // Split never yields null, so these guards only turn an empty field into
                    // string.Empty. Whitespace is kept as it stands: a field of two spaces stays
                    // two spaces, and codes are not trimmed.
                    objModimp.ClientBOID = (!string.IsNullOrEmpty(records[0])) ? records[0] : string.Empty;
                    objModimp.OldFeesCode = (!string.IsNullOrEmpty(records[1])) ? records[1] : string.Empty;
                    objModimp.NewFeesCode = (!string.IsNullOrEmpty(records[2])) ? records[2] : string.Empty;
                    objModimp.ChangeDate = (!string.IsNullOrEmpty(records[3])) ? records[3] : string.Empty;

                    // A line is kept when at least one of its four fields has a non-whitespace
                    // character. For example, a line of only spaces and commas is dropped, while
                    // ,,NEW1, is kept with empty ClientBOID, OldFeesCode and ChangeDate.
                    if(!string.IsNullOrWhiteSpace(objModimp.ClientBOID) || !string.IsNullOrWhiteSpace(objModimp.OldFeesCode) || !string.IsNullOrWhiteSpace(objModimp.NewFeesCode) || !string.IsNullOrWhiteSpace(objModimp.ChangeDate))
                    lstConvetToText.Add(objModimp);

                }

            }
            // An empty list here means every non-empty line had four blank or whitespace fields.
            // That case is reported as Records not found through SendMessage.
            if (lstConvetToText == null || lstConvetToText.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");

            // bllBase serializes and zips the parsed list into the returned modZipClass; entries
            // keep the file's line order.
            return bllBase.ZipWithSerialization(lstConvetToText);

        }

        /// <summary>
        /// Runs a master-data import and returns the per-row outcome as a zipped list, typed as
        /// object so the caller casts it. Three signature list types use
        /// dalImport.InsertImportSignature, which takes no LDConnection and leaves vResultMsg
        /// empty. Every other type uses dalImport.InsertImportMaster, which fills vResultMsg by
        /// ref, and its table is then mapped by FileType.
        /// </summary>
        public object InsertImportMaster(modImportFiles oImportFile, string LDConnection, out string vResultMsg)
        {
            // The out parameter must be assigned on every path, so it starts empty. On the
            // signature path nothing else assigns it.
            vResultMsg = string.Empty;
            // Signature imports are handled first because they use a different dalImport call and
            // a smaller set of result columns.
            if ((oImportFile.FileType == modTypes.ImportTypes.imSignatoryList) || (oImportFile.FileType == modTypes.ImportTypes.imPOASignatureList) || (oImportFile.FileType == modTypes.ImportTypes.imRegionalOutputSignatoryList))
            {
                DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
                DataTable dt = objDAL.InsertImportSignature(oImportFile);
                // A null table and a table with zero rows are both reported with the same text,
                // Record not found, in two separate tests.
                if (dt == null)
                    ExceptionFormating.SendMessage("Record not found");
                if (dt.Rows.Count == 0)
                    ExceptionFormating.SendMessage("Record not found");

                // Both signature cases read the same four columns, BOID, Name, Result and
                // ClientName, into different model types.
                switch (oImportFile.FileType)
                {
                    case modTypes.ImportTypes.imPOASignatureList:
                        List<modImportPOASignature> ListClientSignature = new List<modImportPOASignature>();
                        // For POA signatures, BOID feeds POASignIdentity, Name feeds Reason and
                        // ClientName feeds SignatoryName. Rows stay in table order, unlike the
                        // client-signature case below.
                        ListClientSignature = (from DataRow dr in dt.Rows
                                               select new modImportPOASignature
                                               {
                                                   POASignIdentity = dr.GetString("BOID"),
                                                   Reason = dr.GetString("Name"),                                                  
                                                   Result = dr.GetString("Result"),
                                                   SignatoryName = dr.GetString("ClientName")                                                   
                                               }).ToList();
                        return bllBase.ZipWithSerialization(ListClientSignature);
                    case modTypes.ImportTypes.imSignatoryList:
                    case modTypes.ImportTypes.imRegionalOutputSignatoryList:
                        List<modImportClientSignature> ListClientSTypeignature = new List<modImportClientSignature>();
                        // Client and regional-output signature rows are sorted by BOID. OrderBy is
                        // stable, so rows that share a BOID keep their table order, and the
                        // default string comparer applies current-culture rules.
                        ListClientSTypeignature = (from DataRow dr in dt.Rows
                                                   select new modImportClientSignature
                                                   {
                                                       BOID = dr.GetString("BOID"),
                                                       Reason = dr.GetString("Name"),                                                     
                                                      Result = dr.GetString("Result"),
                                                       ClientName = dr.GetString("ClientName")
                                                   }).OrderBy(p => p.BOID).ToList();
                        return bllBase.ZipWithSerialization(ListClientSTypeignature);
                    default:
                        ExceptionFormating.SendMessage("Wrong Type Selection");
                        return null;

                }
            }
            else
            {

                DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
                string importsResult = string.Empty;
                // The database import runs for every non-signature type, including the fee-change
                // file. For that type the returned table is not inspected; the outcome is taken
                // from the output file read below.
                DataTable dt = objDAL.InsertImportMaster(oImportFile, LDConnection, ref vResultMsg);
                // For a fee-code change file, the per-row outcome comes from the file stored under
                // iServerOutPutLocation with the icsrcfile name, not from the table.
                if (oImportFile.FileType == modTypes.ImportTypes.imFeesChangeFile)
                {
                    string lines = string.Empty;
                    List<modImportFeesCodeChange> lstConvetToText = new List<modImportFeesCodeChange>();


                    // Path.Combine joins folder and name with a separator; when icsrcfile is
                    // itself a rooted path, Path.Combine returns it alone and drops the folder.
                    // bllHelper.DownloadFile delivers the whole file as one string.
                    lines = bllHelper.DownloadFile(System.IO.Path.Combine(oImportFile.iServerOutPutLocation, oImportFile.icsrcfile));
                    // Splitting with StringSplitOptions.None keeps empty pieces, so blank lines
                    // become zero-length entries that the Length test below passes over.
                    string[] charRecords = lines.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    if (charRecords == null || charRecords.Count() == 0)
                        ExceptionFormating.SendMessage("Records not found.");
                    // The final split element, the empty piece after the output file's last
                    // newline, is skipped.
                    for (int i = 0; i < charRecords.Length - 1; i++)
                    {
                        if (charRecords[i].Length > 0)
                        {
                            // Parsing matches getOpeningImportData: a plain comma split, at least
                            // four fields per non-empty line, empty fields become string.Empty,
                            // and whitespace is kept.
                            string[] records = charRecords[i].Split(',');
                            modImportFeesCodeChange objModimp = new modImportFeesCodeChange();
                            objModimp.ClientBOID = (!string.IsNullOrEmpty(records[0])) ? records[0] : string.Empty;
                            objModimp.OldFeesCode = (!string.IsNullOrEmpty(records[1])) ? records[1] : string.Empty;
                            objModimp.NewFeesCode = (!string.IsNullOrEmpty(records[2])) ? records[2] : string.Empty;
                            objModimp.ChangeDate = (!string.IsNullOrEmpty(records[3])) ? records[3] : string.Empty;

                            // Lines whose four fields are all blank or whitespace add no entry, so
                            // a line of only commas is left out.
                            if (!string.IsNullOrWhiteSpace(objModimp.ClientBOID) || !string.IsNullOrWhiteSpace(objModimp.OldFeesCode) || !string.IsNullOrWhiteSpace(objModimp.NewFeesCode) || !string.IsNullOrWhiteSpace(objModimp.ChangeDate))
                                lstConvetToText.Add(objModimp);

                        }

                    }
                    // Reported as Records not found when no line passes the filters. This message
                    // is fixed text and does not use vResultMsg.
                    if (lstConvetToText == null || lstConvetToText.Count == 0)
                        ExceptionFormating.SendMessage("Records not found.");

                    return bllBase.ZipWithSerialization(lstConvetToText);

                }
                else

                {

                    // For the remaining types, a null or empty table is reported with the text
                    // dalImport put into vResultMsg, so the user sees the database's own message
                    // rather than a fixed one.
                    if (dt == null || dt.Rows.Count == 0)
                        ExceptionFormating.SendMessage(vResultMsg);


                    // Each case turns the table into the model list for its file type, reading
                    // columns by exact name. These names must match the table that dalImport
                    // returns, so a column renamed on either side needs a change here too.
                    switch (oImportFile.FileType)
                    {
                        case modTypes.ImportTypes.imBrokerList:
                            List<modImportList> listBrokerList = new List<modImportList>();
                            // Broker rows map column for column into modImportList and are sorted
                            // by BPID, using the same stable, culture-aware ordering as the other
                            // sorted lists here.
                            listBrokerList = (from DataRow dr in dt.Rows
                                              select new modImportList
                                              {
                                                  BPAddress1 = dr.GetString("BPAddress1"),
                                                  BPAddress2 = dr.GetString("BPAddress2"),
                                                  BPAddress3 = dr.GetString("BPAddress3"),
                                                  BPAddress4 = dr.GetString("BPAddress4"),
                                                  BPID = dr.GetString("BPID"),
                                                  BPName = dr.GetString("BPName"),
                                                  FaxNo = dr.GetString("FaxNo"),
                                                  PhoneNo = dr.GetString("PhoneNo"),
                                                  Pincode = dr.GetString("Pincode"),
                                                  Reason = dr.GetString("Reason"),
                                                  Result = dr.GetString("Result")

                                              }).OrderBy(p => p.BPID).ToList();
                            return bllBase.ZipWithSerialization(listBrokerList);

                        case modTypes.ImportTypes.imBankMaster:
                            List<modImportBankMaster> listBankMaster = new List<modImportBankMaster>();
                            // Bank master is one of two mappings that test for a Result column
                            // first. When the table has none, each entry gets an empty Result
                            // instead of reading the column. Rows keep table order.
                            listBankMaster = (from DataRow dr in dt.Rows
                                              select new modImportBankMaster
                                              {
                                                  BankId = dr.GetString("BankId"),
                                                  BankName = dr.GetString("BankName"),
                                                  BranchName = dr.GetString("BranchName"),
                                                  BankIFSC = dr.GetString("BankIFSC"),
                                                  BankMICR = dr.GetString("BankMICR"),
                                                  Address1 = dr.GetString("Address1"),
                                                  Address2 = dr.GetString("Address2"),
                                                  Address3 = dr.GetString("Address3"),
                                                  Address4 = dr.GetString("Address4"),
                                                  Pincode = dr.GetString("Pincode"),
                                                  Status = dr.GetString("Status"),
                                                  Result = dt.Columns.Contains("Result") ? dr.GetString("Result") : ""
                                              }).ToList();
                            return bllBase.ZipWithSerialization(listBankMaster);

                        case modTypes.ImportTypes.imSettlementMaster:
                            List<modImportSettlementMaster> listSettlementMaster = new List<modImportSettlementMaster>();
                            // Settlement dates are read with GetDateTime rather than as text,
                            // while DeadLineTime stays a string. The pay-in and pay-out columns
                            // are named Pay-InDate and Pay-OutDate, hyphen included, and must
                            // match the table exactly.
                            listSettlementMaster = (from DataRow dr in dt.Rows
                                                    select new modImportSettlementMaster
                                                    {
                                                        CCID = dr.GetString("CCID"),
                                                        Market = dr.GetString("Market"),
                                                        SettleNo = dr.GetString("SettleNo"),
                                                        StartTrdDate = dr.GetDateTime("StartTrdDate"),
                                                        EndTrdDate = dr.GetDateTime("EndTrdDate"),
                                                        DeadLineDate = dr.GetDateTime("DeadLineDate"),
                                                        DeadLineTime = dr.GetString("DeadLineTime"),
                                                        PayInDate = dr.GetDateTime("Pay-InDate"),
                                                        PayOutDate = dr.GetDateTime("Pay-OutDate"),
                                                        Reason = dr.GetString("Reason"),
                                                        Result = dr.GetString("Result")

                                                    }).ToList();
                            return bllBase.ZipWithSerialization(listSettlementMaster);
                        case modTypes.ImportTypes.imISINMaster:
                            List<modImportISINMaster> listISINMaster = new List<modImportISINMaster>();
                            // ISIN master rows are sorted by ISINCode before zipping.
                            listISINMaster = (from DataRow dr in dt.Rows
                                              select new modImportISINMaster
                                              {
                                                  ISINCode = dr.GetString("ISINCode"),
                                                  ShortName = dr.GetString("ShortName"),
                                                  CompanyCode = dr.GetString("CompanyCode"),
                                                  CompanyName = dr.GetString("CompanyName"),
                                                  SecurityType = dr.GetString("SecurityType"),
                                                  Reason = dr.GetString("Reason"),
                                                  Result = dr.GetString("Result")

                                              }).OrderBy(p => p.ISINCode).ToList();
                            return bllBase.ZipWithSerialization(listISINMaster);
                        case modTypes.ImportTypes.imACAMaster:
                            List<modImportACAMaster> listACAMaster = new List<modImportACAMaster>();
                            // ACA rows keep table order. The base, debit and credit ISINs are
                            // copied as text, and they are not checked against each other.
                            listACAMaster = (from DataRow dr in dt.Rows
                                             select new modImportACAMaster
                                             {
                                                 DMTranNo = dr.GetString("DMTranNo"),
                                                 BaseISIN = dr.GetString("BaseISIN"),
                                                 DebitISIN = dr.GetString("DebitISIN"),
                                                 CreditISIN = dr.GetString("CreditISIN"),
                                                 ACADescription = dr.GetString("ACADescription"),
                                                 Reason = dr.GetString("Reason"),
                                                 Result = dr.GetString("Result")

                                             }).ToList();
                            return bllBase.ZipWithSerialization(listACAMaster);
                        case modTypes.ImportTypes.imClosingRateMaster:
                            List<modImportClosingRateMaster> listClosingRateMaster = new List<modImportClosingRateMaster>();
                            // Closing-rate rows keep Date and ClosingRate as text, so this layer
                            // does no date or number parsing and no culture rules apply.
                            listClosingRateMaster = (from DataRow dr in dt.Rows
                                                     select new modImportClosingRateMaster
                                                     {
                                                         Date = dr.GetString("Date"),
                                                         ISINCode = dr.GetString("ISINCode"),
                                                         CompanyName = dr.GetString("CompanyName"),
                                                         ClosingRate = dr.GetString("ClosingRate"),
                                                         Reason = dr.GetString("Reason"),
                                                         Result = dr.GetString("Result")

                                                     }).ToList();
                            return bllBase.ZipWithSerialization(listClosingRateMaster);
                        case modTypes.ImportTypes.imPOAMasterCorporate:
                            List<modImportPOAMasterCorporate> listPOAMasterCorporate = new List<modImportPOAMasterCorporate>();
                            // Corporate POA rows read the NoofAuthSign column, with a lower-case
                            // o, into NoOfAuthSign, and keep MinAuthSign as text. ActivationDt and
                            // ClosureDt are read with GetNullableDateTime, unlike the GetDateTime
                            // reads for settlement dates.
                            listPOAMasterCorporate = (from DataRow dr in dt.Rows
                                                      select new modImportPOAMasterCorporate
                                                      {
                                                          POAID = dr.GetString("POAID"),
                                                          ShortName = dr.GetString("ShortName"),
                                                          Description = dr.GetString("Description"),
                                                          MinAuthSign = dr.GetString("MinAuthSign"),
                                                          NoOfAuthSign = dr.GetString("NoofAuthSign"),
                                                          Status = dr.GetString("Status"),
                                                          ActivationDt = dr.GetNullableDateTime("ActivationDt"),
                                                          ClosureDt = dr.GetNullableDateTime("ClosureDt"),
                                                          Remarks = dr.GetString("Remarks"),
                                                          Reason = dr.GetString("Reason"),
                                                          Result = dr.GetString("Result")

                                                      }).ToList();
                            return bllBase.ZipWithSerialization(listPOAMasterCorporate);
                        case modTypes.ImportTypes.imPOAMasterIndividual:
                            List<modImportPOAMasterIndividual> listPOAMasterIndividual = new List<modImportPOAMasterIndividual>();
                            // Individual POA rows read the two dates the same way as the corporate
                            // case. They add POAName and have no signatory counts or remarks.
                            listPOAMasterIndividual = (from DataRow dr in dt.Rows
                                                       select new modImportPOAMasterIndividual
                                                       {
                                                           POAID = dr.GetString("POAID"),
                                                           POAName = dr.GetString("POAName"),
                                                           ShortName = dr.GetString("ShortName"),
                                                           Status = dr.GetString("Status"),
                                                           ActivationDt = dr.GetNullableDateTime("ActivationDt"),
                                                           ClosureDt = dr.GetNullableDateTime("ClosureDt"),
                                                           Reason = dr.GetString("Reason"),
                                                           Result = dr.GetString("Result")

                                                       }).ToList();
                            return bllBase.ZipWithSerialization(listPOAMasterIndividual);
                        case modTypes.ImportTypes.imClientMaster:
                            List<modImportClientMaster> listClientMaster = new List<modImportClientMaster>();
                            // Some client master columns begin with a digit, such as
                            // 2ndHolderName, and some contain a slash, such as
                            // Foreign/CorrespondenceCity; each is read by its exact text. Every
                            // date here, including DateofBirth and AcctClosureDate, stays a
                            // string. Rows are sorted by ClientCode.
                            listClientMaster = (from DataRow dr in dt.Rows
                                                select new modImportClientMaster
                                                {
                                                    Reason = dr.GetString("Reason"),
                                                    Result = dr.GetString("Result"),
                                                    ClientCode = dr.GetString("ClientCode"),
                                                    ClientName = dr.GetString("ClientName"),
                                                    FatherName = dr.GetString("FatherName"),
                                                    Address1 = dr.GetString("Address1"),
                                                    Address2 = dr.GetString("Address2"),
                                                    Address3 = dr.GetString("Address3"),
                                                    City = dr.GetString("City"),
                                                    Pincode = dr.GetString("Pincode"),
                                                    Phone = dr.GetString("Phone"),
                                                    Fax = dr.GetString("Fax"),
                                                    SecondHolderName = dr.GetString("2ndHolderName"),
                                                    SecondFatherName = dr.GetString("2ndHolderFatherName"),
                                                    ThirdHolderName = dr.GetString("3rdHolderName"),
                                                    ThirdFatherName = dr.GetString("3rdHolderFatherName"),
                                                    ActivationDate = dr.GetString("ActivationDate"),
                                                    ClientITPAN = dr.GetString("ClientITPAN"),
                                                    SecondHolderITPAN = dr.GetString("2ndHolderITPAN"),
                                                    ThirdHolderITPAN = dr.GetString("3rdHolderITPAN"),
                                                    DateofBirth = dr.GetString("DateofBirth"),
                                                    BenBankAccountNo = dr.GetString("BenBankAccountNo"),
                                                    BankAccountType = dr.GetString("BankAccountType"),
                                                    BankName = dr.GetString("BankName"),
                                                    BankAddress1 = dr.GetString("BankAddress1"),
                                                    BankAddress2 = dr.GetString("BankAddress2"),
                                                    BankAddress3 = dr.GetString("BankAddress3"),
                                                    BankCity = dr.GetString("BankCity"),
                                                    BankPincode = dr.GetString("BankPincode"),
                                                    BankMICRCode = dr.GetString("BankMICRCode"),
                                                    RBIRefNo = dr.GetString("RBIRefNo"),
                                                    RBIApprovalDate = dr.GetString("RBIApprovalDate"),
                                                    SEBIRegNo = dr.GetString("SEBIRegNo"),
                                                    TaxStatus = dr.GetString("TaxStatus"),
                                                    BenStatus = dr.GetString("BenStatus"),
                                                    AcctClosureDate = dr.GetString("AcctClosureDate"),
                                                    ForeignCorrespondenceAddress1 = dr.GetString("Foreign/CorrespondenceAddress1"),
                                                    ForeignCorrespondenceAddress2 = dr.GetString("Foreign/CorrespondenceAddress2"),
                                                    ForeignCorrespondenceAddress3 = dr.GetString("Foreign/CorrespondenceAddress3"),
                                                    ForeignCorrespondenceCity = dr.GetString("Foreign/CorrespondenceCity"),
                                                    ForeignCorrespondencePincode = dr.GetString("Foreign/CorrespondencePincode"),
                                                    ForeignCorrespondencePhoneNo = dr.GetString("Foreign/CorrespondencePhoneNo"),
                                                    ForeignCorrespondenceFaxNo = dr.GetString("Foreign/CorrespondenceFaxNo"),
                                                    BenEMailID = dr.GetString("BenEMailID"),
                                                    BenMobileNo = dr.GetString("BenMobileNo"),
                                                    SecondndHolderEmailId = dr.GetString("2ndHolderEmailId"),
                                                    SecondndHolderMobileNo = dr.GetString("2ndHolderMobileNo"),
                                                    ThirdHolderMapinId = dr.GetString("3rdHolderMapinId"),
                                                    ThirdHolderMobileNo = dr.GetString("3rdHolderMobileNo")

                                                }).OrderBy(p => p.ClientCode).ToList();
                            return bllBase.ZipWithSerialization(listClientMaster);
                        case modTypes.ImportTypes.imBOResponseCorporate:
                            List<modImportBoresponseCorporate> listBOResponseCorporate = new List<modImportBoresponseCorporate>();
                            // Corporate BO response rows keep table order and copy the Maker and
                            // Checker columns along with the flag and status fields.
                            listBOResponseCorporate = (from DataRow dr in dt.Rows
                                                       select new modImportBoresponseCorporate
                                                       {
                                                           ClientID = dr.GetString("ClientID"),
                                                           DPRefNo = dr.GetString("DPRefNo"),
                                                           Branch = dr.GetString("Branch"),
                                                           ClientName = dr.GetString("ClientName"),
                                                           Flag = dr.GetString("Flag"),
                                                           Status = dr.GetString("Status"),
                                                           Maker = dr.GetString("Maker"),
                                                           Checker = dr.GetString("Checker"),
                                                           Reason = dr.GetString("Reason"),
                                                           Result = dr.GetString("Result")

                                                       }).ToList();
                            return bllBase.ZipWithSerialization(listBOResponseCorporate);

                        // Both RTA master types share one mapping, and column and property names
                        // differ: BPID becomes RTACode, ISIN becomes ISINCode and Company becomes
                        // RTAName. The list is sorted by RTACode, which means by the BPID column.
                        case modTypes.ImportTypes.imRTAMaster:
                        case modTypes.ImportTypes.imRTAMasterHTML:
                            List<modImportRTAMaster> listRTAMaster = new List<modImportRTAMaster>();
                            listRTAMaster = (from DataRow dr in dt.Rows
                                             select new modImportRTAMaster
                                             {
                                                 RTACode = dr.GetString("BPID"),
                                                 ISINCode = dr.GetString("ISIN"),
                                                 RTAName = dr.GetString("Company"),
                                                 ContactPerson = dr.GetString("ContactPerson"),
                                                 Designation = dr.GetString("Designation"),
                                                 Reason = dr.GetString("Reason"),
                                                 Result = dr.GetString("Result"),
                                                 AddressLine1 = dr.GetString("AddressLine1"),
                                                 AddressLine2 = dr.GetString("AddressLine2"),
                                                 AddressLine3 = dr.GetString("AddressLine3"),
                                                 City = dr.GetString("City"),
                                                 PinCode = dr.GetString("PinCode"),
                                                 TelePhone = dr.GetString("TelePhone"),
                                                 Fax = dr.GetString("Fax"),
                                                 Email = dr.GetString("Email")

                                             }).OrderBy(p => p.RTACode).ToList();
                            return bllBase.ZipWithSerialization(listRTAMaster);


                        case modTypes.ImportTypes.imCorporateMaster:
                            List<modImportCorporateMaster> listCorporateMaster = new List<modImportCorporateMaster>();
                            // Corporate master rows keep table order and map DC and CADescription
                            // as text.
                            listCorporateMaster = (from DataRow dr in dt.Rows
                                                   select new modImportCorporateMaster
                                                   {
                                                       DMTranNo = dr.GetString("DMTranNo"),
                                                       DC = dr.GetString("DC"),
                                                       ISIN = dr.GetString("ISIN"),
                                                       CADescription = dr.GetString("CADescription"),
                                                       Reason = dr.GetString("Reason"),
                                                       Result = dr.GetString("Result")


                                                   }).ToList();
                            return bllBase.ZipWithSerialization(listCorporateMaster);

                        // Acknowledgement and rejection files share the demat-details mapping,
                        // which reads no Result column. Each entry gets Result set to string.Empty
                        // whatever the table holds.
                        case modTypes.ImportTypes.imAcknowledge:
                        case modTypes.ImportTypes.imRejectionFile:
                            List<modImportDematDetails> lstDemat = new List<modImportDematDetails>();
                            lstDemat = (from DataRow dr in dt.Rows
                                        select new modImportDematDetails
                                        {
                                            IsinCode = dr.GetString("IsinCode"),
                                            Operator = dr.GetString("Operator"),
                                            ModifiedDate = dr.GetString("ModifiedDate"),
                                            IsBanned = dr.GetString("IsBanned"),
                                            Remarks = dr.GetString("Remarks"),
                                            Result = string.Empty
                                        }).ToList();
                            return bllBase.ZipWithSerialization(lstDemat);

                        case modTypes.ImportTypes.imResponseClientMaster:

                            List<modImportResponseClientModfi> ListResponseClientMod = new List<modImportResponseClientModfi>();
                            // Client modification responses map five columns by matching name and
                            // keep table order.
                            ListResponseClientMod = (from DataRow dr in dt.Rows
                                                     select new modImportResponseClientModfi
                                                     {
                                                         Reason = dr.GetString("Reason"),
                                                         ClientBOID = dr.GetString("ClientBOID"),
                                                         ClientName = dr.GetString("ClientName"),
                                                         ShortName = dr.GetString("ShortName"),
                                                         Result = dr.GetString("Result")

                                                     }).ToList();

                            return bllBase.ZipWithSerialization(ListResponseClientMod);
                        case modTypes.ImportTypes.imPOAMapping:
                            List<modImportPOAMapping> ListPOAMapping = new List<modImportPOAMapping>();
                            // POA mapping reads DeactDate into DeactivationDate and POAId into
                            // POAID. It treats Result as optional in the same way as bank master,
                            // and sorts by BOID.
                            ListPOAMapping = (from DataRow dr in dt.Rows
                                              select new modImportPOAMapping
                                              {
                                                  BOID = dr.GetString("BOID"),
                                                  CreationDate = dr.GetString("CreationDate"),
                                                  DeactivationDate = dr.GetString("DeactDate"),
                                                  MapStatus = dr.GetString("MapStatus"),
                                                  HolderFlag = dr.GetString("HolderFlag"),
                                                  POAID = dr.GetString("POAId"),
                                                  POAType = dr.GetString("POAType"),
                                                  Result = dt.Columns.Contains("Result") ? dr.GetString("Result") : ""
                                              }).OrderBy(p => p.BOID).ToList();
                            return bllBase.ZipWithSerialization(ListPOAMapping);
                        case modTypes.ImportTypes.imSlipBookIssue:
                            List<modSlipBookIssue> lstslipbookissue = new List<modSlipBookIssue>();
                            // Slip-book issue reads the ClientCode column into BOID and BookNumber
                            // into BookNumberStart. No Result is set on these entries.
                            lstslipbookissue = (from DataRow dr in dt.Rows
                                                select new modSlipBookIssue
                                                {
                                                    BOID = dr.GetString("ClientCode"),
                                                    ClientName = dr.GetString("ClientName"),
                                                    IssuedDate = dr.GetString("IssuedDate"),
                                                    BookNumberStart = dr.GetString("BookNumber"),
                                                    Status = dr.GetString("Status"),
                                                    Reason = dr.GetString("Reason"),
                                                }).ToList();
                            return bllBase.ZipWithSerialization(lstslipbookissue);
    
                        case modTypes.ImportTypes.imFaxDeliveryInstruction:
                        case modTypes.ImportTypes.imTeleDeliveryInstruction:
                            break;
                        case modTypes.ImportTypes.imDematReject:
                            break;
                        case modTypes.ImportTypes.imAcknowledgeAccept:
                            break;
                    }
                    // Reached by any FileType that no case above returns for, including the cases
                    // whose body is only break. The method then returns null, which the as cast in
                    // InsertCommonImportFiles passes on as null.
                    ExceptionFormating.SendMessage("Wrong Type Selection");
                    return null;
                }

            }
        }



        /// <summary>
        /// Imports a POA target-client mapping file by name, then reads the mapping back and
        /// returns it serialized. Result carries the insert's return text to the caller whether or
        /// not that text is an error.
        /// </summary>
        public modZipClass InsertPOATargetClientMapping(string vFileName, out string Result)
        {
            DataAccessLayer.dalImport objDAl = new DataAccessLayer.dalImport(CurModUser);
            // Stays null unless the read-back table has rows. An error, a null table or an empty
            // table all lead to serializing a null list.
            List<modImportPOATargetClientMapping> ListTargetPOATarget = null;

            // ExceptionFormating.HasError judges failure from the returned text alone. The mapping
            // is read back only when it reports no error.
            Result = objDAl.InsertPOATargetClientMapping(vFileName);
            if (ExceptionFormating.HasError(Result))
                ExceptionFormating.SendMessage(Result);
            else
            {

                // The read-back takes no file name, so this method does not filter the returned
                // rows by vFileName.
                DataTable dt = objDAl.getPOATargetClientMapping();
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Columns come back in lower case with a one-letter prefix, for example
                    // ccdslclientcode for ClientCode and cpoaid for POAID. The list keeps table
                    // order.
                    ListTargetPOATarget = (from DataRow dr in dt.Rows
                                           select new modImportPOATargetClientMapping
                                           {
                                               ClientCode = dr.GetString("ccdslclientcode"),
                                               ClientID = dr.GetString("cclientid"),
                                               CMBPID = dr.GetString("ccmbpid"),
                                               DPID = dr.GetString("cdpid"),
                                               POAID = dr.GetString("cpoaid")
                                           }).ToList();
                    // Branch logins write an extra log entry that records this call and the row
                    // count under the user's LoginName.
                    if (CurModUser.IsBranchLogin)
                    {
                        

                        // Placeholder 0 is Environment.NewLine and sits between the other three
                        // values, so the log text has three lines: the method name
                        // InsertPOATargetClientMapping, the full type name of the list, and its
                        // count. For 5 rows the last line reads 5.
                        string vError = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, ListTargetPOATarget.GetType().FullName,ListTargetPOATarget.Count);
                        bllHelper.WriteBranchHitLog(CurModUser.LoginName, vError);
                    }
                }

            }


            // Unlike the other methods, this one uses Serialization.Server.Serialize directly
            // instead of a bllBase helper.
            return Serialization.Server.Serialize(ListTargetPOATarget);
        }
        /// <summary>
        /// Imports a transaction file through dalImport.InsertImportTransaction and maps the result
        /// table by FileType into a zipped list. The DAL's message returns through vResult, and the
        /// holdings and statement mappings also store it in ErrorMessage on each entry.
        /// </summary>
        public modZipClass InsertImportTransaction(modImportFiles importFile, string LDConnection, out string vResult)
        {
            //import transaction result
            DataAccessLayer.dalImport objDAl;
            DataTable dt;
            string resultMessage = string.Empty;
            objDAl = new DataAccessLayer.dalImport(CurModUser);
            // The DAL fills resultMessage by ref during the call. vResult is assigned only
            // afterwards, so it carries the final value.
            dt = objDAl.InsertImportTransaction(importFile, ref resultMessage, LDConnection);
            vResult = resultMessage;
            // A null or empty table is reported with the DAL's message text.
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendMessage(vResult);

            switch (importFile.FileType)
            {

                // Holdings rows keep quantities and dates as text. ErrorMessage repeats the same
                // resultMessage on each entry, so a three-row table gives three entries with an
                // identical message.
                case modTypes.ImportTypes.imgTransactionsDPHoldings:
                    List<modImportTransactionHolding> ListTransasction = new List<modImportTransactionHolding>();
                    ListTransasction = (from DataRow dr in dt.Rows
                                        select new modImportTransactionHolding
                                        {
                                            HoldDate = dr.GetString("HoldDate"),
                                            ClientBOId = dr.GetString("ClientBOId"),
                                            ISINCode = dr.GetString("ISINCode"),
                                            Quantity = dr.GetString("Quantity"),
                                            BLFlag = dr.GetString("BLFlag"),
                                            LockCode = dr.GetString("LockCode"),
                                            LockinRelDate = dr.GetString("LockinRelDate"),
                                            Reason = dr.GetString("Reason"),
                                            Result = dr.GetString("Result"),
                                            ErrorMessage = resultMessage
                                        }).ToList();
                    return bllBase.ZipWithSerialization(ListTransasction);

                case modTypes.ImportTypes.imgStatementOfTransaction:
                    List<modImportStatementOfTransaction> ListStatement = new List<modImportStatementOfTransaction>();
                    // Statement-of-transaction rows carry both DPMTranNo and DMTranNo and, like
                    // holdings, copy resultMessage into each entry.
                    ListStatement = (from DataRow dr in dt.Rows
                                     select new modImportStatementOfTransaction
                                     {
                                         BOID = dr.GetString("BOID"),
                                         Branch = dr.GetString("Branch"),
                                         TranDate = dr.GetString("TranDate"),
                                         DPMTranNo = dr.GetString("DPMTranNo"),
                                         DMTranNo = dr.GetString("DMTranNo"),
                                         ISINCode = dr.GetString("ISINCode"),
                                         DC = dr.GetString("DC"),
                                         CounterDP = dr.GetString("CounterDP"),
                                         Quantity = dr.GetString("Quantity"),
                                         CounterBenID = dr.GetString("CounterBenID"),
                                         Settlement = dr.GetString("Settlement"),
                                         CCID = dr.GetString("CCID"),
                                         CMBPID = dr.GetString("CMBPID"),
                                         Reason = dr.GetString("Reason"),
                                         Result = dr.GetString("Result"),
                                         ErrorMessage = resultMessage
                                     }).ToList();
                    return bllBase.ZipWithSerialization(ListStatement);

                //Pledge Start
                case modTypes.ImportTypes.imgPledgeOut:
                    List<modPledgeInstruction> lstPledge = new List<modPledgeInstruction>();
                    lstPledge = (from DataRow dr in dt.Rows
                                 select new modPledgeInstruction
                                 {

                                 }).ToList();
                    return bllBase.ZipWithSerialization(lstPledge);
                //Pledge End

                case modTypes.ImportTypes.imImpInterSettTransFile:
                    List<modImportInterSettlement> lstToInterSettle = new List<modImportInterSettlement>();
                    // Inter-settlement rows copy the from and to market and settlement columns and
                    // three reference numbers, all as text, in table order.
                    lstToInterSettle = (from DataRow dr in dt.Rows
                                        select new modImportInterSettlement
                                        {
                                            BOID = dr.GetString("BOID"),
                                            ISINCode = dr.GetString("ISINCode"),
                                            ExecDate = dr.GetString("ExecDate"),
                                            Quantity = dr.GetString("Quantity"),
                                            FromMkt = dr.GetString("FromMkt"),
                                            FromSettle = dr.GetString("FromSettle"),
                                            ToMkt = dr.GetString("ToMkt"),
                                            Reason = dr.GetString("Reason"),
                                            Result = dr.GetString("Result"),
                                            ToSettle = dr.GetString("ToSettle"),
                                            IntRefNo = dr.GetString("IntRefNo"),
                                            SendRefNo1 = dr.GetString("SendRefNo1"),
                                            SendRefNo2 = dr.GetString("SendRefNo2")

                                        }).ToList();
                    return bllBase.ZipWithSerialization(lstToInterSettle);
                case modTypes.ImportTypes.imImpInterDepoTransFile:
                    List<modImportInterDepository> lstImpInterDepository = new List<modImportInterDepository>();
                    // Inter-depository rows read OtherClient and OtherSettlement along with the
                    // internal, BO and sender reference columns.
                    lstImpInterDepository = (from DataRow dr in dt.Rows
                                             select new modImportInterDepository
                                             {
                                                 BOID = dr.GetString("BOID"),
                                                 ISINCode = dr.GetString("ISINCode"),
                                                 ExecDate = dr.GetString("ExecDate"),
                                                 Quantity = dr.GetString("Quantity"),
                                                 MktCode = dr.GetString("MktCode"),
                                                 Settlement = dr.GetString("Settlement"),
                                                 OtherClient = dr.GetString("OtherClient"),
                                                 Reason = dr.GetString("Reason"),
                                                 Result = dr.GetString("Result"),
                                                 InternalRefNo = dr.GetString("InternalRefNo"),
                                                 BORefNo = dr.GetString("BORefNo"),
                                                 SenderRefNo = dr.GetString("SenderRefNo"),
                                                 OtherSettlement = dr.GetString("OtherSettlement")

                                             }).ToList();
                    return bllBase.ZipWithSerialization(lstImpInterDepository);
                case modTypes.ImportTypes.imPayInTransFile:
                    List<modImportPayIn> lstModImportPayIn = new List<modImportPayIn>();
                    // Pay-in rows read OtherDPID and SerialNo in addition to the shared BOID,
                    // ISIN, date, quantity and market columns.
                    lstModImportPayIn = (from DataRow dr in dt.Rows
                                         select new modImportPayIn
                                         {
                                             BOID = dr.GetString("BOID"),
                                             ISINCode = dr.GetString("ISINCode"),
                                             ExecDate = dr.GetString("ExecDate"),
                                             Quantity = dr.GetString("Quantity"),
                                             MktCode = dr.GetString("MktCode"),
                                             Settlement = dr.GetString("Settlement"),
                                             OtherDPID = dr.GetString("OtherDPID"),
                                             Reason = dr.GetString("Reason"),
                                             Result = dr.GetString("Result"),
                                             SerialNo = dr.GetString("SerialNo"),
                                             BORefNo = dr.GetString("BORefNo"),
                                             IntRefNo = dr.GetString("IntRefNo")


                                         }).ToList();
                    return bllBase.ZipWithSerialization(lstModImportPayIn);
                // Pay-out and fax POA delivery files share one result shape, with two sender
                // references, a settlement and a target client.
                case modTypes.ImportTypes.imPayOutTransFile:
                case modTypes.ImportTypes.imFaxDelInstPOATransFile:
                    List<modImportPayOutAndPOA> lstModimportResult = new List<modImportPayOutAndPOA>();
                    lstModimportResult = (from DataRow dr in dt.Rows
                                          select new modImportPayOutAndPOA
                                          {
                                              BOID = dr.GetString("BOID"),
                                              ISINCode = dr.GetString("ISINCode"),
                                              ExecDate = dr.GetString("ExecDate"),
                                              Quantity = dr.GetString("Quantity"),
                                              MktCode = dr.GetString("MktCode"),
                                              SendRef1 = dr.GetString("SendRef1"),
                                              SendRef2 = dr.GetString("SendRef2"),
                                              Reason = dr.GetString("Reason"),
                                              Result = dr.GetString("Result"),
                                              Settle = dr.GetString("Settle"),
                                              TargetClient = dr.GetString("TargetClient"),
                                              IntRefNo = dr.GetString("IntRefNo"),
                                          }).ToList();
                    return bllBase.ZipWithSerialization(lstModimportResult);

                // Pool-to-pool and transfer-to-pool files share one mapping, which reads the other
                // CM-BP, market and settlement columns.
                case modTypes.ImportTypes.imPoolToPoolFile:
                case modTypes.ImportTypes.imTrfToPoolFile:
                    List<modImportPool> lstModimportPool = new List<modImportPool>();
                    lstModimportPool = (from DataRow dr in dt.Rows
                                        select new modImportPool
                                        {
                                            BOID = dr.GetString("BOID"),
                                            ISINCode = dr.GetString("ISINCode"),
                                            ExecDate = dr.GetString("ExecDate"),
                                            Quantity = dr.GetString("Quantity"),
                                            Settle = dr.GetString("Settle"),
                                            OthCMBP = dr.GetString("OthCMBP"),
                                            OthMkt = dr.GetString("OthMkt"),
                                            Reason = dr.GetString("Reason"),
                                            Result = dr.GetString("Result"),
                                            OthSettle = dr.GetString("OthSettle"),
                                            SendRefNo1 = dr.GetString("SendRefNo1"),

                                        }).ToList();
                    return bllBase.ZipWithSerialization(lstModimportPool);


                // Both corporate action rate types share one mapping: DPMTranNo is read into
                // DPMTTransactionNo and TranDate into TransactionDate, and LineNo stays text.
                case modTypes.ImportTypes.imImpCorpActionLessThanRate:
                case modTypes.ImportTypes.imImpCorpActionMoreThanRate:
                    List<modImportTransactionCOD> lstModimpCOD = new List<modImportTransactionCOD>();
                    lstModimpCOD = (from DataRow dr in dt.Rows
                                    select new modImportTransactionCOD
                                    {
                                        LineNo = dr.GetString("LineNo"),
                                        ISINCode = dr.GetString("ISINCode"),
                                        DPMTTransactionNo = dr.GetString("DPMTranNo"),
                                        Quantity = dr.GetString("Quantity"),
                                        TransactionDate = dr.GetString("TranDate"),
                                        Reason = dr.GetString("Reason"),
                                        Result = dr.GetString("Result"),
                                    }).ToList();
                    return bllBase.ZipWithSerialization(lstModimpCOD);
                // Types not listed above, such as the master types and pledge status, are reported
                // as Wrong Type Selection and return null.
                default:
                    ExceptionFormating.SendMessage("Wrong Type Selection");
                    return null;
            }
        }
        /// <summary>
        /// Imports a pledge file through dalImport.InsertImportPledge. The flow matches
        /// InsertImportTransaction: resultMessage is returned through vResult and stored on each
        /// entry of both mappings.
        /// </summary>
        public modZipClass InsertImportPledge(modImportFiles importFile, string LDConnection, out string vResult)
        {
            DataAccessLayer.dalImport objDAl;
            DataTable dt;
            string resultMessage = string.Empty;
            objDAl = new DataAccessLayer.dalImport(CurModUser);
            dt = objDAl.InsertImportPledge(importFile, ref resultMessage, LDConnection);
            vResult = resultMessage;
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendMessage(vResult);

            switch (importFile.FileType)
            {
                case modTypes.ImportTypes.imgPledgeOut:
                    List<modPledgeInstruction> lstPledge = new List<modPledgeInstruction>();
                    lstPledge = (from DataRow dr in dt.Rows
                                 select new modPledgeInstruction
                                 {
                                     // Pledge instruction rows read Quantity as Int64 and every
                                     // other field as text. Several columns differ from their
                                     // properties in case or wording, such as PledgorBoid,
                                     // DateofPledge into DateOfPledgee and
                                     // AcceptedFlagRejectedFlag into AccRejFlag.
                                     LineNumber = dr.GetString("LineNumber"),
                                     SerialNo = dr.GetString("SerialNo"),
                                     TransactionType = dr.GetString("TransactionType"),
                                     TransactionDate = dr.GetString("TransactionDate"),
                                     PledgorBOID = dr.GetString("PledgorBoid"),
                                     PledgorDPID = dr.GetString("PledgorDpid"),
                                     PledgeeClientID = dr.GetString("PledgeeClientid"),
                                     PledgeeDPID = dr.GetString("PledgeeDpid"),
                                     DateOfPledgee = dr.GetString("DateofPledge"),
                                     PledgeeReleaseDate = dr.GetString("PledgeReleaseDate"),
                                     ISINCode = dr.GetString("ISINCode"),
                                     Quantity = dr.GetInt64("Quantity"),
                                     AgreementNo = dr.GetString("AgreementNo"),
                                     LockInCode = dr.GetString("LockinCode"),
                                     LockInDate = dr.GetString("LockinDate"),
                                     TransactionNo = dr.GetString("TransactionNumber"),
                                     AccRejFlag = dr.GetString("AcceptedFlagRejectedFlag"),
                                     ClosureType = dr.GetString("Closuretype"),
                                     RejReasonCode1 = dr.GetString("RejectionReasonCode1"),
                                     RejReasonCode2 = dr.GetString("RejectionReasonCode2"),
                                     RejReasonCode3 = dr.GetString("RejectionReasonCode3"),
                                     RejReasonCode4 = dr.GetString("RejectionReasonCode4"),
                                     ErrorMessage = resultMessage
                                 }).ToList();
                    return bllBase.ZipWithSerialization(lstPledge);

                case modTypes.ImportTypes.imCOMStatus:
                    List<modPledgeStatus> lstPledgeStatus = new List<modPledgeStatus>();
                    lstPledgeStatus = (from DataRow dr in dt.Rows
                                       select new modPledgeStatus
                                       {
                                           // Status columns that start with C are read as text,
                                           // those starting with N as Int64 and those starting
                                           // with D with GetDateTime. Rows keep table order.
                                           PledgorDPID = dr.GetString("Cpledgordpid"),
                                           PledgorDPName = dr.GetString("Cpledgordpname"),
                                           PledgeeClientID = dr.GetString("Cpledgeeclientid"),
                                           PledgeeClientName = dr.GetString("Cpledgeeclientname"),
                                           PledgorClientID = dr.GetString("Cpledgorclientid"),
                                           PledgorClientName = dr.GetString("Cpledgorclientname"),
                                           PledgeeInstrctionNo = dr.GetInt64("Npledgeinstructionno"),
                                           ISINCode = dr.GetString("Cisincode"),
                                           PledgedQuantity = dr.GetInt64("Npledgedquantity"),
                                           MFPledgeQuantity = dr.GetInt64("Nmfpledgequantity"),
                                           Status = dr.GetString("Cstatus"),
                                           LockInReleaseDate = dr.GetDateTime("Dlockinreleasedate"),
                                           PledgeType = dr.GetString("Cpledgetype"),
                                           ISINDescription = dr.GetString("Cisindescription"),
                                           ClosedQuantity = dr.GetInt64("Nclosedquantity"),
                                           MFClosedQuantity = dr.GetInt64("Nmfclosedquantity"),
                                           RejReason = dr.GetString("Crejectionreason"),
                                           LockInReason = dr.GetString("Clockinreason"),
                                           ExecutionDate = dr.GetDateTime("Dexecutiondate"),
                                           ClosureDate = dr.GetDateTime("Dclosuredate"),
                                           AgreementNo = dr.GetString("Cagreementno"),
                                           MFInvokedQuantity = dr.GetInt64("Nmfinvokedquantity"),
                                           InvokedQuantity = dr.GetInt64("Ninvokedquantity"),
                                           InternalRef = dr.GetString("Cinternalreferenceno"),
                                           ErrorMessage = resultMessage,
                                       }).ToList();
                    return bllBase.ZipWithSerialization(lstPledgeStatus);
                default:
                    ExceptionFormating.SendMessage("Wrong Type Selection");
                    return null;
            }
        }
        /// <summary>
        /// Single entry point that routes an import by FileType and returns the zipped result or
        /// null. vResult is whatever the chosen method reports, except on the valuation path, which
        /// has no out parameter and leaves it empty.
        /// </summary>
        public modZipClass InsertCommonImportFiles(modImportFiles importFile, string LDConnection, out string vResult)
        {
            modZipClass objZip = null;
            vResult = string.Empty;
            switch (importFile.FileType)
            {
                // Only these four types reach InsertImportTransaction from here. The other cases
                // of that method are reached only when it is called directly.
                case modTypes.ImportTypes.imgStatementOfTransaction:
                case modTypes.ImportTypes.imgTransactionsDPHoldings:
                case modTypes.ImportTypes.imImpCorpActionLessThanRate:
                case modTypes.ImportTypes.imImpCorpActionMoreThanRate:
                    objZip = InsertImportTransaction(importFile, LDConnection, out vResult);
                    break;
                case modTypes.ImportTypes.imDISValuationMaster:
                    // The valuation import uses a separate class and passes only the file name and
                    // file time, not LDConnection.
                    objZip = new BusinessLogicLayer.Files.bllBSDAValuation(CurModUser).getValuation(importFile.icfilename, importFile.icfiletime);
                    break;
                case modTypes.ImportTypes.imPOATargetMpping:
                    // A second bllImportFiles with the same user handles this call. Because the
                    // class keeps no state besides the user, the result matches calling
                    // InsertPOATargetClientMapping on this instance.
                    objZip = new bllImportFiles(CurModUser).InsertPOATargetClientMapping(importFile.icfilename, out vResult);
                    break;
                // Every other type goes to InsertImportMaster, including the signature lists and
                // the fee-change file.
                default:
                    // InsertImportMaster returns object. The as cast yields null, without
                    // throwing, both when it returned null and when the object is not a
                    // modZipClass.
                    objZip = InsertImportMaster(importFile, LDConnection, out vResult) as modZipClass;
                    break;
            }
            return objZip;
        }


        /// <summary>
        /// Fetches the upload history for a file type and import type from startDate on, and
        /// returns it zipped. A null or empty table gives a zipped empty list.
        /// </summary>
        public modZipClass getRecentUpload(string fileType, string ImportType, DateTime startDate)
        {
            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            return bllBase.ZipWithSerialization(FormatRecentUpload(objDAL.getRecentUpload(fileType, ImportType, startDate)));
        }

        /// <summary>
        /// Maps upload history rows into modRecentImportFile. It returns an empty list, never null,
        /// when the table is null or has no rows.
        /// </summary>
        private static List<modRecentImportFile> FormatRecentUpload(DataTable dt)
        {

            List<modRecentImportFile> ListTransasction = new List<modRecentImportFile>();
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Columns come upper-case with a one-letter prefix. TIMPEXPENDTIME is read
                    // into ImpExpEndDate as a string, the D columns use GetNullableDateTime, and
                    // the three record counts use GetInt32.
                    ListTransasction = (from DataRow dr in dt.Rows
                                        select new modRecentImportFile
                                        {
                                            FileType = dr.GetString("CFILETYPE"),
                                            FileName = dr.GetString("CFILENAME"),
                                            FileDate = dr.GetNullableDateTime("DFILEDATE"),
                                            FileTime = dr.GetString("TFILETIME"),
                                            UserName = dr.GetString("CUSERNAME"),
                                            ImpExpDate = dr.GetNullableDateTime("DIMPEXPDATE"),
                                            ImpExpStartTime = dr.GetString("TIMPEXPSTARTTIME"),
                                            ImpExpEndDate = dr.GetString("TIMPEXPENDTIME"),
                                            TotalNoOfRecords = dr.GetInt32("NNOOFRECORDS"),
                                            SuccessRecords = dr.GetInt32("NSUCCESSRECORDS"),
                                            FailureRecords = dr.GetInt32("NFAILURERECORDS"),
                                            ImpExpStatus = dr.GetString("CIMPEXPSTATUS"),
                                            SuccessFailureStatus = dr.GetString("CSUCCESSFAILURESTATUS"),
                                            FailureReason = dr.GetString("CFAILUREREASON"),
                                            StartDate = dr.GetNullableDateTime("DSTARTDATE"),
                                            EndDate = dr.GetNullableDateTime("DENDDATE"),
                                            FolderName = dr.GetString("CFOLDERNAME")
                                        }).ToList();
                }
            }
            return ListTransasction;

        }

        /// <summary>
        /// Returns a single history entry for fileType, unzipped, taken from the first mapped row.
        /// </summary>
        public modZipClass getTopOne(string fileType)
        {

            List<modRecentImportFile> ListTransasction = new List<modRecentImportFile>();
            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            ListTransasction = FormatRecentUpload(objDAL.getTopOne(fileType));
            // ElementAtOrDefault(0) gives the first entry, or null when FormatRecentUpload
            // returned an empty list, in which case a serialized null is returned.
            return bllBase.SerializationWithoutZip(ListTransasction.ElementAtOrDefault(0));
        }


        /// <summary>
        /// Imports a fax or telephone response file and returns the per-instruction results zipped.
        /// Any other type, and an empty result, end with null.
        /// </summary>
        public modZipClass InsertImportResponse(modImportFiles importFile)
        {

            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            string vResultMessage = string.Empty;

            // The DAL fills vResultMessage by ref, and it is shown only when the table is null or
            // empty.
            DataTable dt = objDAL.InsertImportResponse(importFile, ref vResultMessage);
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendMessage(vResultMessage);
            else
            {
                switch (importFile.FileType)
                {
                    case modTypes.ImportTypes.imFaxResponse:
                    case modTypes.ImportTypes.imTeleResponce:
                        List<modImportResponseInstruction> ListModiResponse = new List<modImportResponseInstruction>();
                        ListModiResponse = (from DataRow dr in dt.Rows
                                            select new modImportResponseInstruction
                                            {
                                                // The InstID column is read into InstructionID; the
                                                // other fields map by matching name and keep table
                                                // order.
                                                LineNo = dr.GetString("LineNo"),
                                                InstructionID = dr.GetString("InstID"),
                                                ISINName = dr.GetString("ISINName"),
                                                ISINCode = dr.GetString("ISINCode"),
                                                IntRefNo = dr.GetString("IntRefNo"),
                                                Result = dr.GetString("Result")


                                            }).ToList();
                        return bllBase.ZipWithSerialization(ListModiResponse);

                    default:
                        ExceptionFormating.SendMessage("Wrong Type Selection");
                        return null;

                }
            }
            // Reached only after the empty-table message, because each case of the switch returns.
            return null;


        }

        /// <summary>
        /// Loads bank accounts as value and display pairs for a combo box and returns them
        /// unzipped. The dalImport is built from CurModUser.
        /// </summary>
        public modZipClass getBankName(modUsers oUser)
        {
            List<FillAllComboBox> ListAllbank = new List<FillAllComboBox>();
            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);

            DataTable dt = objDAL.getBankName();
            // An empty table is reported as Record not found. ListAllbank then stays the empty
            // list created above, and that empty list is serialized.
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            else
            {
                ListAllbank = (from DataRow dr in dt.Rows
                               select new FillAllComboBox
                               {
                                   // Caccountcode becomes the value member and Caccountname the
                                   // display text.
                                   StringValueMember = dr.GetString("Caccountcode"),
                                   DISPLAYMEMBER = dr.GetString("Caccountname"),
                               }).ToList();



            }
            return bllBase.SerializationWithoutZip(ListAllbank);


        }

        /// <summary>
        /// Imports a bank statement and returns its rows zipped. Any exception in the try block is
        /// handed to DataAccessLayer.Helper.SendException, and the method still goes on to zip
        /// whatever list it has.
        /// </summary>
        public modZipClass InsertImportBankStatement(modImportFiles importFile)
        {

            // Stays null until the mapping succeeds, so an empty table, or an exception before the
            // mapping, reaches the zip step with null.
            List<modImportBankStatement> ListTransasction = null;
            try
            {

                DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
                string vResult = string.Empty;
                DataTable dt = objDAL.InsertImportBankStatement(importFile, ref vResult);

                if (dt.Rows.Count == 0)
                    ExceptionFormating.SendMessage("Record not found");
                else
                {
                    ListTransasction = new List<modImportBankStatement>();


                    // AccountNo, ChequeNo and BankCode feed the account fields. Credit and Debit
                    // stay text, so amounts are not parsed or totalled here.
                    ListTransasction = (from DataRow dr in dt.Rows
                                        select new modImportBankStatement
                                        {
                                            AccountNumber = dr.GetString("AccountNo"),
                                            BankCode = dr.GetString("BankCode"),
                                            ChequeNumber = dr.GetString("ChequeNo"),
                                            Credit = dr.GetString("Credit"),
                                            Date = dr.GetString("Date"),
                                            Debit = dr.GetString("Debit"),
                                            Description = dr.GetString("Description"),
                                            Reason = dr.GetString("Reason"),
                                            Status = dr.GetString("Status")

                                        }).ToList();
                }

            }
            catch (Exception ex)
            {
                DataAccessLayer.Helper.SendException(ex);
            }
            // The list may be null at this point; ZipWithSerialization is called either way.
            modZipClass modZip = bllBase.ZipWithSerialization(ListTransasction);
            return modZip;



        }

        /// <summary>
        /// Reads scanned DIS instruction records for the import file and returns them zipped. An
        /// empty result is reported with the DAL's message, and the empty list created here is what
        /// gets zipped.
        /// </summary>
        public modZipClass getImportDISScanImage(modImportFiles oImportFile)
        {
            List<modImportDisScanImage> ListScanImage = new List<modImportDisScanImage>();
            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            string vResult = String.Empty;
            DataTable dt = objDAL.getImportDISScanImage(oImportFile, ref vResult);
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendMessage(vResult);

            else
            {

                ListScanImage = (from DataRow dr in dt.Rows
                                 select new modImportDisScanImage
                                 {
                                     // Batch and line numbers are read as Int64,
                                     // PDIGITALLYSIGNEDIMG with GetByte, and the rest as text;
                                     // table order is kept.
                                     NBATCHNO = dr.GetInt64("NBATCHNO"),
                                     NLINENO = dr.GetInt64("NLINENO"),
                                      CSERIALNO = dr.GetString("CSERIALNO"),
                                      CINSTRUCTIONTYPE = dr.GetString("CINSTRUCTIONTYPE"),
                                      PDIGITALLYSIGNEDIMG = dr.GetByte("PDIGITALLYSIGNEDIMG"),
                                      CSEQUENCENUMBER = dr.GetString("CSEQUENCENUMBER"),
                                      CSTATUS = dr.GetString("CSTATUS"),
                                 }).ToList();



            }
            return bllBase.ZipWithSerialization(ListScanImage);
        }



        /// <summary>
        /// Runs the corporate signature import and returns the output file name it was given,
        /// unchanged; this method does not read the file.
        /// </summary>
        public string SetCorporateSignatureOld(string vFileName, string vImportType, string vOutputFileName)
        {
            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            string vResult = objDAL.SetCorporateSignature(vFileName, vImportType, vOutputFileName);

            // Only the first two characters of the DAL result are tested: 99 followed by anything
            // passes, and anything else is reported as Records not found. A result shorter than
            // two characters makes Substring throw ArgumentOutOfRangeException.
            if (vResult.Substring(0, 2) != "99")
                ExceptionFormating.SendMessage("Records not found.");

            return vOutputFileName;


        }

        /// <summary>
        /// Runs the corporate signature import, then reads the pipe-delimited output file from the
        /// user's output folder and parses it by vImportType, which is CSM, CS or CCS. Only the
        /// matching list is filled and returned zipped; any other vImportType gets an empty
        /// modZipClass.
        /// </summary>
        public modZipClass SetCorporateSignature(string vFileName, string vImportType, string vOutputFileName)
        {
            // All three lists are created at the start, and at most one of them receives entries
            // in a given call.
            List<modCorpSignMember> lstCorpSignMember = new List<modCorpSignMember>();
            List<modCorpSign> lstCorpSign = new List<modCorpSign>();
            List<modCorpSignMapping> lstCorpSignMapping = new List<modCorpSignMapping>();


            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            // The same vOutputFileName passed to the DAL is the name read back from
            // COUTPUTFOLDERPATH below.
            string vResult = objDAL.SetCorporateSignature(vFileName, vImportType, vOutputFileName);

            // Same two-character test as SetCorporateSignatureOld, with the same Substring rule
            // for short results.
            if (vResult.Substring(0, 2) != "99")
                ExceptionFormating.SendMessage("Records not found.");



            string lines = string.Empty;
            // The file is fetched through bllHelper.DownloadFile from COUTPUTFOLDERPATH on
            // CurModUser, not from the download area that GetImportedCorporateSignature uses.
            lines = bllHelper.DownloadFile(System.IO.Path.Combine(this.CurModUser.COUTPUTFOLDERPATH, vOutputFileName));
            // StringSplitOptions.None keeps empty pieces; the Length test in the loop filters them
            // out.
            string[] charRecords = lines.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            if (charRecords == null || charRecords.Count() == 0)
                ExceptionFormating.SendMessage("Records not found.");
            // As in the fee-change branch, the last split element is never read, so a record is
            // parsed only when a line end follows it.
            for (int i = 0; i < charRecords.Length - 1; i++)
            {
                if (charRecords[i].Length > 0)
                {
                    // Fields are split on the pipe character, so commas inside values stay part of
                    // their field.
                    string[] records = charRecords[i].Split('|');
                    // For CSM, six fields are read, indexes 0 to 5. A non-empty line with fewer
                    // pipes throws IndexOutOfRangeException.
                    if (vImportType == "CSM")
                    {
                        modCorpSignMember objCorpSignMember = new modCorpSignMember();
                        // An empty first field gives 0. Otherwise Convert.ToInt32 parses it,
                        // throwing FormatException for text such as 12a and OverflowException
                        // above 2147483647.
                        objCorpSignMember.nLineNumber = (!string.IsNullOrEmpty(records[0])) ? Convert.ToInt32(records[0]) : 0;
                        objCorpSignMember.cRecordStatus = (!string.IsNullOrEmpty(records[1])) ? records[1] : string.Empty;
                        objCorpSignMember.cSignatoryId = (!string.IsNullOrEmpty(records[2])) ? records[2] : string.Empty;
                        objCorpSignMember.cSignatureType = (!string.IsNullOrEmpty(records[3])) ? records[3] : string.Empty;
                        objCorpSignMember.cSignatoryName = (!string.IsNullOrEmpty(records[4])) ? records[4] : string.Empty;
                        // The last field is a result code: 0 gives Success, any other non-empty
                        // value gives the text Unsucess, and an empty field gives string.Empty.
                        // For example 0 maps to Success and 7 to Unsucess.
                        objCorpSignMember.cResult = (!string.IsNullOrEmpty(records[5])) ? ((records[5] == "0") ? "Success" : "Unsucess") : string.Empty;
                        lstCorpSignMember.Add(objCorpSignMember);
                    }
                    else if (vImportType == "CS")
                    {
                        // For CS, fifteen fields are read, indexes 0 to 14. Line number, minimum
                        // signatory and signatory count are parsed as Int32, with an empty field
                        // meaning 0, and the dates stay text.
                        modCorpSign objCorpSign = new modCorpSign();
                        objCorpSign.nLineNumber = (!string.IsNullOrEmpty(records[0])) ? Convert.ToInt32(records[0]) : 0;
                        objCorpSign.cRecordStatus = (!string.IsNullOrEmpty(records[1])) ? records[1] : string.Empty;
                        objCorpSign.cCorpSignId = (!string.IsNullOrEmpty(records[2])) ? records[2] : string.Empty;
                        objCorpSign.CorpSignShortName = (!string.IsNullOrEmpty(records[3])) ? records[3] : string.Empty;
                        objCorpSign.CorpSignDescription = (!string.IsNullOrEmpty(records[4])) ? records[4] : string.Empty;
                        objCorpSign.nMinSignatory = (!string.IsNullOrEmpty(records[5])) ? Convert.ToInt32(records[5]) : 0;
                        objCorpSign.nSignatoryCount = (!string.IsNullOrEmpty(records[6])) ? Convert.ToInt32(records[6]) : 0;
                        objCorpSign.dSignActivationDate = (!string.IsNullOrEmpty(records[7])) ? records[7] : string.Empty;
                        objCorpSign.dAcCloseSspnsDate = (!string.IsNullOrEmpty(records[8])) ? records[8] : string.Empty;
                        objCorpSign.cChangeReason = (!string.IsNullOrEmpty(records[9])) ? records[9] : string.Empty;
                        objCorpSign.cOperationMode = (!string.IsNullOrEmpty(records[10])) ? records[10] : string.Empty;
                        objCorpSign.cSignatoryId = (!string.IsNullOrEmpty(records[11])) ? records[11] : string.Empty;
                        objCorpSign.dActivationDate = (!string.IsNullOrEmpty(records[12])) ? records[12] : string.Empty;
                        objCorpSign.dDeactivationDate = (!string.IsNullOrEmpty(records[13])) ? records[13] : string.Empty;
                        // The status field uses the same rule as the CSM result: 0 maps to
                        // Success.
                        objCorpSign.cStatus = (!string.IsNullOrEmpty(records[14])) ? ((records[14] == "0") ? "Success" : "Unsucess") : string.Empty;
                        lstCorpSign.Add(objCorpSign);
                    }
                    else if (vImportType == "CCS")
                    {
                        // For CCS, seven fields are read, indexes 0 to 6, and line number and
                        // signatory count are parsed as Int32.
                        modCorpSignMapping objCorpSignMapping = new modCorpSignMapping();
                        objCorpSignMapping.nLineNumber = (!string.IsNullOrEmpty(records[0])) ? Convert.ToInt32(records[0]) : 0;
                        objCorpSignMapping.cRecordStatus = (!string.IsNullOrEmpty(records[1])) ? records[1] : string.Empty;
                        objCorpSignMapping.cClientid = (!string.IsNullOrEmpty(records[2])) ? records[2] : string.Empty;
                        objCorpSignMapping.nSignatoryCount = (!string.IsNullOrEmpty(records[3])) ? Convert.ToInt32(records[3]) : 0;
                        objCorpSignMapping.cCorpSignId = (!string.IsNullOrEmpty(records[4])) ? records[4] : string.Empty;
                        objCorpSignMapping.dActivationDate = (!string.IsNullOrEmpty(records[5])) ? records[5] : string.Empty;
                        objCorpSignMapping.dDeactivationDate = (!string.IsNullOrEmpty(records[6])) ? records[6] : string.Empty;
                        lstCorpSignMapping.Add(objCorpSignMapping);
                    }



                }

            }

            // Picks the list with the same vImportType tests as the loop. For an unknown type the
            // loop parsed nothing, and an empty modZipClass is returned.
            if (vImportType == "CSM")
                return bllBase.ZipWithSerialization(lstCorpSignMember);
            else if (vImportType == "CS")
                return bllBase.ZipWithSerialization(lstCorpSign);
            else if (vImportType == "CCS")
                return bllBase.ZipWithSerialization(lstCorpSignMapping);
            else
                return new modZipClass();

        }

        /// <summary>
        /// Parses a corporate signature file that is already in the download area, located with the
        /// txt extension. It uses the same CSM, CS and CCS layouts as SetCorporateSignature,
        /// without a database call.
        /// </summary>
        public modZipClass GetImportedCorporateSignature(string vImportType, string vFileName)
        {
            List<modCorpSignMember> lstCorpSignMember = new List<modCorpSignMember>();
            List<modCorpSign> lstCorpSign = new List<modCorpSign>();
            List<modCorpSignMapping> lstCorpSignMapping = new List<modCorpSignMapping>();

            // The file is read whole and split on Environment.NewLine, keeping empty pieces.
            string[] lines = System.IO.File.ReadAllText(bllBase.getDownloadPath(vFileName, "txt")).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            if (lines == null || lines.Count() == 0)
                ExceptionFormating.SendMessage("Records not found.");

            // Unlike SetCorporateSignature, every split element is visited. The empty piece after
            // a final line end is dropped by the Length test, and a last record with no line end
            // after it is still parsed.
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                {
                    string[] records = lines[i].Split('|');
                    if (vImportType == "CSM")
                    {
                        modCorpSignMember objCorpSignMember = new modCorpSignMember();
                        objCorpSignMember.nLineNumber = (!string.IsNullOrEmpty(records[0])) ? Convert.ToInt32(records[0]) : 0;
                        objCorpSignMember.cRecordStatus = (!string.IsNullOrEmpty(records[1])) ? records[1] : string.Empty;
                        objCorpSignMember.cSignatoryId = (!string.IsNullOrEmpty(records[2])) ? records[2] : string.Empty;
                        objCorpSignMember.cSignatureType = (!string.IsNullOrEmpty(records[3])) ? records[3] : string.Empty;
                        objCorpSignMember.cSignatoryName = (!string.IsNullOrEmpty(records[4])) ? records[4] : string.Empty;
                        objCorpSignMember.cResult = (!string.IsNullOrEmpty(records[5])) ? ((records[5] == "0") ? "Success" : "Unsucess") : string.Empty;
                        lstCorpSignMember.Add(objCorpSignMember);
                    }
                    else if (vImportType == "CS")
                    {
                        modCorpSign objCorpSign = new modCorpSign();
                        objCorpSign.nLineNumber = (!string.IsNullOrEmpty(records[0])) ? Convert.ToInt32(records[0]) : 0;
                        objCorpSign.cRecordStatus = (!string.IsNullOrEmpty(records[1])) ? records[1] : string.Empty;
                        objCorpSign.cCorpSignId = (!string.IsNullOrEmpty(records[2])) ? records[2] : string.Empty;
                        objCorpSign.CorpSignShortName = (!string.IsNullOrEmpty(records[3])) ? records[3] : string.Empty;
                        objCorpSign.CorpSignDescription = (!string.IsNullOrEmpty(records[4])) ? records[4] : string.Empty;
                        objCorpSign.nMinSignatory = (!string.IsNullOrEmpty(records[5])) ? Convert.ToInt32(records[5]) : 0;
                        objCorpSign.nSignatoryCount = (!string.IsNullOrEmpty(records[6])) ? Convert.ToInt32(records[6]) : 0;
                        objCorpSign.dSignActivationDate = (!string.IsNullOrEmpty(records[7])) ? records[7] : string.Empty;
                        objCorpSign.dAcCloseSspnsDate = (!string.IsNullOrEmpty(records[8])) ? records[8] : string.Empty;
                        objCorpSign.cChangeReason = (!string.IsNullOrEmpty(records[9])) ? records[9] : string.Empty;
                        objCorpSign.cOperationMode = (!string.IsNullOrEmpty(records[10])) ? records[10] : string.Empty;
                        objCorpSign.cSignatoryId = (!string.IsNullOrEmpty(records[11])) ? records[11] : string.Empty;
                        objCorpSign.dActivationDate = (!string.IsNullOrEmpty(records[12])) ? records[12] : string.Empty;
                        objCorpSign.dDeactivationDate = (!string.IsNullOrEmpty(records[13])) ? records[13] : string.Empty;
                        objCorpSign.cStatus = (!string.IsNullOrEmpty(records[14])) ? ((records[14] == "0") ? "Success" : "Unsucess") : string.Empty;
                        lstCorpSign.Add(objCorpSign);
                    }
                    else if (vImportType == "CCS")
                    {
                        modCorpSignMapping objCorpSignMapping = new modCorpSignMapping();
                        objCorpSignMapping.nLineNumber = (!string.IsNullOrEmpty(records[0])) ? Convert.ToInt32(records[0]) : 0;
                        objCorpSignMapping.cRecordStatus = (!string.IsNullOrEmpty(records[1])) ? records[1] : string.Empty;
                        objCorpSignMapping.cClientid = (!string.IsNullOrEmpty(records[2])) ? records[2] : string.Empty;
                        objCorpSignMapping.nSignatoryCount = (!string.IsNullOrEmpty(records[3])) ? Convert.ToInt32(records[3]) : 0;
                        objCorpSignMapping.cCorpSignId = (!string.IsNullOrEmpty(records[4])) ? records[4] : string.Empty;
                        objCorpSignMapping.dActivationDate = (!string.IsNullOrEmpty(records[5])) ? records[5] : string.Empty;
                        objCorpSignMapping.dDeactivationDate = (!string.IsNullOrEmpty(records[6])) ? records[6] : string.Empty;
                        lstCorpSignMapping.Add(objCorpSignMapping);
                    }

                }

            }
            if (vImportType == "CSM")
                return bllBase.ZipWithSerialization(lstCorpSignMember);
            else if (vImportType == "CS")
                return bllBase.ZipWithSerialization(lstCorpSign);
            else if (vImportType == "CCS")
                return bllBase.ZipWithSerialization(lstCorpSignMapping);
            else
                return new modZipClass();
        }


        /// <summary>
        /// Delegates to getTestRecords2, which reads test holdings from the database and returns
        /// them zipped.
        /// </summary>
        public modZipClass gettetingRecords( string capacity)
        {
            return getTestRecords2();
        }
        /// <summary>
        /// Builds capacity copies of a fixed test record with FillmodTest and returns them
        /// unzipped, so the size of the result grows with capacity.
        /// </summary>
        public modZipClass gettetingRecords1(string capacity)
        {
            return bllBase.SerializationWithoutZip(FillmodTest(capacity));
        }

        /// <summary>
        /// Maps the rows from dalImport.getTestRecords into modTest entries and returns them
        /// zipped. An empty table makes FillTestHolding return null, and that null is what gets
        /// zipped.
        /// </summary>
        public modZipClass getTestRecords2()
        {
            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            DataTable dt = objDAL.getTestRecords();
            return bllBase.ZipWithSerialization(FillTestHolding(dt));
        }

        /// <summary>
        /// Creates the requested number of modTest entries, each with the same fixed name text and
        /// numeric values.
        /// </summary>
        public List<modTest> FillmodTest(string capacity)
        {
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric text. A value of 0 or below gives an empty list, and 3 gives three
            // entries.
            int capacityArray = Convert.ToInt32(capacity);
            List<modTest> Records = new List<modTest>();
            for (int i = 0; i < capacityArray; i++)
            {
                // Each iteration creates a new object, so the list holds separate instances with
                // equal values rather than one shared object.
                Records.Add(new modTest
                {
                    CFNAME = "Arun",
                    CMNAME = "mohan",
                    CLNAME = "Desai",
                    N1 = 1232321,
                    N2 = 1232321,
                    N3 = 1232321,
                    N4 = 1232321,
                    N5 = 1232321,
                    N6 = 1232321,
                    N7 = 1232321,
                    N8 = 1232321,
                    N9 = 1232321,
                    N10 = 1232321,
                    N11 = 1232321,
                    N12 = 1232321,
                    N13 = 1232321,
                    N14 = 1232321,
                    N15 = 1232321,
                    N16 = 1232321,
                    N17 = 1232321,
                    N18 = 1232321,
                    N19 = 1232321,
                    N20 = 1232321,
                    N21 = 1232321,
                    N22 = 1232321,
                    N23 = 1232321,
                    N24 = 1232321,
                    N25 = 1232321,
                    N26 = 1232321,
                    N27 = 1232321,
                    N28 = 1232321,
                    N29 = 1232321,
                    N30 = 1232321,
                    N31 = 5643343,
                    N32 = 5643343,
                    N33 = 5643343,
                    N34 = 5643343,
                    N35 = 5643343,
                    N36 = 5643343,
                    N37 = 5643343,
                    N38 = 5643343,
                    N39 = 5643343,
                    N40 = 5643343,
                    N41 = 5643343,
                    N42 = 5643343,
                    N43 = 5643343,
                    N44 = 5643343,
                    N45 = 5643343,
                    N46 = 5643343,
                    N47 = 5643343,
                    N48 = 5643343,
                    N49 = 5643343,
                    N50 = 5643343,
                    N51 = -52345621,
                    N52 = -52345621,
                    N53 = -52345621,
                    N54 = -52345621,
                    N55 = -52345621,
                    N56 = -52345621,
                    N57 = -52345621,
                    N58 = -52345621,
                    N59 = -52345621,
                    N60 = -52345621,
                    N61 = -52345621,
                    N62 = -52345621,
                    N63 = -52345621,
                    N64 = -52345621,
                    N65 = -52345621,
                    N66 = -52345621,
                    N67 = -52345621,
                    N68 = -52345621,
                    N69 = -52345621,
                    N70 = -52345621,
                    N71 = -52345621,
                    N72 = 423444,
                    N73 = 423444,
                    N74 = 423444,
                    N75 = 423444,
                    N76 = 423444,
                    N77 = 423444,
                    N78 = 423444,
                    N79 = 423444,
                    N80 = 423444,
                    N81 = 423444,
                    N82 = 423444,
                    N83 = 423444,
                    N84 = 423444,
                    N85 = 423444,
                    N86 = 423444,
                    N87 = 423444,
                    N88 = 423444,
                    N89 = 423444,
                    N90 = 423444,
                    N91 = 423444,
                    N92 = 423444,
                    N93 = 423444,
                    N94 = 423444,
                    N95 = 423444,
                    N96 = 423444,
                    N97 = 423444,
                    N98 = 423444,
                    N99 = 423444,
                    N100 = 423444
                });
            }

            return Records;
        }
        /// <summary>
        /// Maps a holdings table into modTest entries. It returns null, not an empty list, when the
        /// table has no rows, and a null table throws NullReferenceException where Count is read.
        /// </summary>
        public static List<modTest> FillTestHolding(DataTable vDataTable)
        {
            List<modTest> ListTransasction = null;
            if (vDataTable.Rows.Count == 0)
                return null;
            else
            {

                // AsParallel runs the mapping with PLINQ and without AsOrdered, so the resulting
                // list need not follow the table's row order.
                ListTransasction = (from DataRow dr in vDataTable.Rows.AsParallel()
                                    select new modTest
                                    {
                                        // CBRANCHCODE goes to CFNAME, CCLIENTBOID to CLNAME and
                                        // CISINCODE to CMNAME. The quantity columns fill N4
                                        // through N41 as Int32, and market rate and value fill D1
                                        // and D2 as doubles.
                                        CFNAME = dr.GetString("CBRANCHCODE"),
                                        CLNAME = dr.GetString("CCLIENTBOID"),
                                        CMNAME = dr.GetString("CISINCODE"),
                                        N4 = dr.GetInt32("HOLDING"),
                                        N5 = dr.GetInt32("PHYSICAL_TO_DEMAT_SHARES"),
                                        N6 = dr.GetInt32("REMAT"),
                                        N7 = dr.GetInt32("PLEDGE"),
                                        N8 = dr.GetInt32("EMPLOYEE_QUOTA"),
                                        N9 = dr.GetInt32("DIRECTOR_RELATIVE_QUOTA"),
                                        N10 = dr.GetInt32("PREFERENTIAL_QUOTA"),
                                        N11 = dr.GetInt32("PROMOTERS_QUOTA"),
                                        N12 = dr.GetInt32("UNDERWRITERS_QUOTA"),
                                        N13 = dr.GetInt32("A_CAPITAL_GAINS"),
                                        N14 = dr.GetInt32("B_CAPITAL_GAINS"),
                                        N15 = dr.GetInt32("TAX_SAVINGS_SCHEME"),
                                        N16 = dr.GetInt32("PRE_IPO_SHARES"),
                                        N17 = dr.GetInt32("C_CAPITAL_GAINS"),
                                        N18 = dr.GetInt32("POSTALCERTIFICATEMATURITYDATE"),
                                        N19 = dr.GetInt32("PLEDGE_EMPLOYEE_QUOTA"),
                                        N20 = dr.GetInt32("PLEDGE_DIRECTOR_RELATIVE_QUOTA"),
                                        N21 = dr.GetInt32("PLEDGE_PREFERENTIAL_QUOTA"),
                                        N22 = dr.GetInt32("PLEDGE_PROMOTERS_QUOTA"),
                                        N23 = dr.GetInt32("PLEDGE_UNDERWRITERS_QUOTA"),
                                        N24 = dr.GetInt32("PLEDGE_54EA_CAPITAL_GAINS"),
                                        N25 = dr.GetInt32("PLEDGE_54EB_CAPITAL_GAINS"),
                                        N26 = dr.GetInt32("PLEDGE_TAX_SAVINGS_SCHEME"),
                                        N27 = dr.GetInt32("PLEDGE_PRE_IPO_SHARES"),
                                        N28 = dr.GetInt32("PLEDGE_54EC_CAPITAL_GAINS"),
                                        N29 = dr.GetInt32("PLEDGE_POSTCERTMATURITYDATE"),
                                        N30 = dr.GetInt32("INTER_TRANSFER_DELIVERY"),
                                        N31 = dr.GetInt32("BLOCKED_BY_NSDLFUTURE_USE"),
                                        N32 = dr.GetInt32("POOL_TO_POOL_TRANSFER"),
                                        N33 = dr.GetInt32("NSDL_TRANSFER_INITIAL"),
                                        N34 = dr.GetInt32("SLB_TRANSFER_INITIAL"),
                                        N35 = dr.GetInt32("DELIVERY_OUT_INITIAL"),
                                        N36 = dr.GetInt32("INTER_SETTLEMENT_INITIAL"),
                                        N37 = dr.GetInt32("INTER_DEPOSITORY_TRANSFER"),
                                        N38 = dr.GetInt32("CM_POOL_TO_CM_POOL_TRANSFER"),
                                        N39 = dr.GetInt32("DEFFERED_DELIVERY_ORDER"),
                                        N40 = dr.GetInt32("ACCOUNT_FREEZING"),
                                        N41 = dr.GetInt32("TOTAL_HOLDING"),
                                        D1 = dr.GetDouble("MARKET_RATE"),
                                        D2 = dr.GetDouble("MARKET_VALUE"),
                                    }).ToList();
                return ListTransasction;

            }
        }

        /// <summary>
        /// Passes the DIS response list straight to dalImport.SaveDISResponse and returns its
        /// result text unchanged; nothing is mapped or checked here.
        /// </summary>
        public string SaveDISResponse(List<Model.Files.DISResponse> vList)
        {
           
            DataAccessLayer.dalImport objDAL = new DataAccessLayer.dalImport(CurModUser);
            string vResult = objDAL.SaveDISResponse(vList);
            return vResult;
        }
    }
}
