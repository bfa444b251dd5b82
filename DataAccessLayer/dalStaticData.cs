/*
 * Supplies the lookup lists behind forms and report filters, mostly as single ordered SELECTs
 * through GetDataTable. Lists tied to the ledger or to clients are limited to the user's firm, and
 * voucher series also to the financial year. getRecords gathers the flagged lists into one DataSet
 * over a single connection. InstructionLines is the shared query for a saved slip's lines, each
 * caller adding its own condition. getLDFirmList reads from a separate database named by the
 * caller's connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model;
using Model.Settings;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    /// <summary>
    /// Lookup and master lists for forms and report filters.
    /// </summary>
    public class dalStaticData : dalBase
    {
        public dalStaticData(modUsers oUser) : base(oUser) { }

        public DataTable getBranches()
        {
            return GetDataTable("BranchMaster", "SELECT CBRANCHCODE, CBRANCHNAME FROM BranchMaster ORDER BY CBRANCHCODE");
        }

        public DataTable RegionMaster()
        {
            return GetDataTable("RegionMaster", "SELECT CROCODE, CRONAME FROM RegionMaster ORDER BY CROCODE");
        }

        public DataTable ZonalMasterCode()
        {
            return GetDataTable("ZoneMaster", "SELECT CZOCODE, CZONAME FROM ZoneMaster ORDER BY CZOCODE");
        }

        public DataTable FamilyMasterCode(string vBranchCode)
        {
            // Only the given branch's families; the branch code is compared as passed, without
            // trimming.
            return GetDataTable("FamilyMaster", "SELECT CFAMILYCODE, CFAMILYNAME FROM FamilyMaster WHERE CBRANCHCODE = @p0 ORDER BY CFAMILYCODE", vBranchCode);
        }

        public DataTable getFamily()
        {
            // Unlike FamilyMasterCode, this returns every branch's families, each with its branch
            // code.
            return GetDataTable("FamilyMaster", "SELECT CFAMILYCODE, CFAMILYNAME, CBRANCHCODE FROM FamilyMaster ORDER BY CFAMILYCODE");
        }

        /// <summary>
        /// The bank accounts of the ledger.
        /// </summary>
        public DataTable BankCode()
        {
            // Bank accounts are the firm's AccountMaster rows with CCASHBANK 'B', returned under
            // the CBANKCODE and CBANKNAME aliases.
            return GetDataTable("AccountMaster", @"SELECT CACCOUNTCODE AS CBANKCODE, CACCOUNTNAME AS CBANKNAME FROM AccountMaster
                WHERE NFIRMNUMBER = @p0 AND CCASHBANK = 'B' ORDER BY CACCOUNTCODE", CurModUser.FirmNumber);
        }

        public DataTable GroupMasterCode()
        {
            // Group code and name come back under the CACCOUNTGROUPCODE and CACCOUNTGROUPTYPE
            // aliases.
            return GetDataTable("GroupMaster", "SELECT CGROUPCODE AS CACCOUNTGROUPCODE, CGROUPNAME AS CACCOUNTGROUPTYPE FROM GroupMaster ORDER BY CGROUPCODE");
        }

        public DataTable getCashBankCode(CashBank vCashBank)
        {
            // Only CashBank.Bank selects 'B'; any other value selects cash accounts, 'C'.
            return GetDataTable("AccountMaster", @"SELECT CACCOUNTCODE, CACCOUNTNAME FROM AccountMaster
                WHERE NFIRMNUMBER = @p0 AND CCASHBANK = @p1 ORDER BY CACCOUNTCODE", CurModUser.FirmNumber, vCashBank == CashBank.Bank ? "B" : "C");
        }

        /// <summary>
        /// One named table for each list whose flag is set in the package.
        /// </summary>
        public DataSet getRecords(Package package)
        {
            // Every flagged list is read over one connection opened here and closed when the using
            // block ends; each table is filled before then, so the returned DataSet holds complete
            // tables.
            DataSet ds = new DataSet();
            using (NpgsqlConnection connection = OpenConnection())
            {
                // add reads a list only when its flag is set and stores it under the given name,
                // so the DataSet holds the tables in call order and is empty when no flag is set.
                // Every query is bound with the firm number as @p0, though only the client list
                // uses it. The table names all differ, as DataSet.Tables.Add requires.
                Action<bool, string, string> add = (flag, tableName, sql) =>
                {
                    if (flag) ds.Tables.Add(GetDataTable(connection, null, tableName, sql, CurModUser.FirmNumber));
                };
                // Either Client or OnlyClient loads the firm's clients.
                add(package.Client || package.OnlyClient, "ClientBoid", @"SELECT CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE, CGROUPCODE, CLDCLIENTCODE,
                    CITPANNUMBER, CDPINTERNALREFERENCENO, CCLIENTSTATUS, COMITTRANSACTIONSTATEMENT, COMITBOHOLDINGSTATEMENT, COMITBILL
                    FROM ClientMaster WHERE NFIRMNUMBER = @p0 ORDER BY CCLIENTBOID");
                add(package.Branch, "BranchMaster", "SELECT CBRANCHCODE, CBRANCHNAME FROM BranchMaster ORDER BY CBRANCHCODE");
                add(package.Family, "FamilyMaster", "SELECT CFAMILYCODE, CFAMILYNAME, CBRANCHCODE FROM FamilyMaster ORDER BY CFAMILYCODE");
                add(package.ClientStatus, "ClientStatusMaster", "SELECT CDPSTATUS, CDPSTATUSDESCRIPTION FROM ClientStatusMaster ORDER BY CDPSTATUS");
                add(package.CustomerStatus, "CustomerStatusMaster", "SELECT NCUSTOMERSTATUSCODE, CCUSTOMERSTATUS FROM CustomerStatusMaster ORDER BY NCUSTOMERSTATUSCODE");
                add(package.FeeMaster, "FeesCodeMaster", "SELECT CFEESMAINCODE, CSETASDEFAULT FROM FeesCodeMaster ORDER BY CFEESMAINCODE");
                add(package.GroupMaster, "GroupMaster", "SELECT CGROUPCODE, CGROUPNAME FROM GroupMaster ORDER BY CGROUPCODE");
                add(package.CustomerSubStatus, "CustSubStatus", @"SELECT NCUSTOMERSTATUSCODE, NCUSTOMERSUBSTATUSCODE, CCUSTOMERSTATUS FROM CustSubStatus
                    ORDER BY NCUSTOMERSTATUSCODE, NCUSTOMERSUBSTATUSCODE");
                // The Remissier flag loads both the sub-broker list and the scheme list.
                add(package.Remissier, "Remissier", "SELECT CREMISSIERCODE, CREMISSIERNAME FROM RemissierMaster ORDER BY CREMISSIERCODE");
                add(package.Remissier, "Remissierscheme", "SELECT CREMIFEESCODE, CREMIFEESDESCRIPTION FROM RemissierScheme ORDER BY CREMIFEESCODE");
                add(package.CustomerCategory, "CustomerCategory", "SELECT NCUSTOMERCATEGORYCODE, CCUSTOMERCATEGORY FROM CustomerCategory ORDER BY NCUSTOMERCATEGORYCODE");
                add(package.CustomerOccupation, "CustomerOccupation", "SELECT NCUSTOMEROCCUPATION, CCUSTOMEROCCUPATIONTYPE FROM CustomerOccupation ORDER BY NCUSTOMEROCCUPATION");
                add(package.BankAccountType, "BankAccountType", "SELECT NBANKACCOUNTTYPE, CBANKACCOUNTTYPEDESC FROM BankAccountType ORDER BY NBANKACCOUNTTYPE");
                add(package.BillingFrequency, "BillingFrequency", "SELECT NBILLINGFREQUENCY, CBILLINGDESCRIPTION FROM BillingFrequency ORDER BY NBILLINGFREQUENCY");
                add(package.SMSDetails, "SmsDetails", "SELECT NSMSOUTPUTTYPE, CSMSOUTPUTDESC, CSMSTOBESEND FROM SmsOutputType ORDER BY NSMSOUTPUTTYPE");
                // The left join keeps a POA whose status has no description row.
                add(package.POA, "POA", @"SELECT P.CPOAID, P.CPOANAME, P.CPOAIDTYPE, S.CDPSTATUSDESCRIPTION FROM POAMaster P
                    LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = P.CDPSTATUS ORDER BY P.CPOAID");
                add(package.Document, "Document", "SELECT NDOCUMENTCODE, CDOCUMENTDESC FROM DocumentMaster ORDER BY NDOCUMENTCODE");
                add(package.Dispatch, "Dispatch", "SELECT NDISPATCHCODE, CDESPATCHDESC FROM DispatchMaster ORDER BY NDISPATCHCODE");
                add(package.RiskCategory, "CategoryLookup", "SELECT CCATEGORY, CCATEGORYDESC FROM CategoryLookup ORDER BY CCATEGORY");
                add(package.AnnualIncome, "AnnualIncome", "SELECT NAICODE, CAIDESCRIPTION FROM AnnualIncome ORDER BY NAICODE");
                // Ordered by state name rather than by code.
                add(package.StateMaster, "stateMaster", @"SELECT NSTATECODE, CSTATENAME, CGSTSTATECODE, NCGSTPERCENT, NSGSTPERCENT, NIGSTPERCENT, NUGSTPERCENT,
                    NUNIONTERRITORY, CGSTNUMBER, CSETASDEFAULT FROM StateMaster ORDER BY CSTATENAME");
                add(package.BankMaster, "BankMaster", @"SELECT CBANKID, CBANKIFSC, CBANKMICR, CBANKNAME, CBRANCHNAME, CBANKADDRESS1, CBANKADDRESS2, CBANKADDRESS3,
                    CBANKADDRESS4, CBANKPINCODE, NSTATUS FROM BankMaster ORDER BY CBANKNAME, CBRANCHNAME");
                add(package.AadhaarNonUpdationReasonMaster, "AadhaarNonUpdationReasonMaster",
                    "SELECT CAADHAARTYPE, CCODE, CDESCRIPTION FROM AadhaarNonUpdationReasonMaster ORDER BY CAADHAARTYPE, CCODE");
            }
            return ds;
        }

        /// <summary>
        /// Shared by both ISIN lookups. The aliases fix the column names callers read, and the left
        /// join keeps an ISIN whose status has no description.
        /// </summary>
        private const string IsinSelect = @"SELECT I.CISINCODE AS IsinCode, I.CCOMPANYNAME AS CompanyName, I.CSECURITYSTATUS AS Csecuritystatus, S.CDPSTATUSDESCRIPTION
            FROM ISINMaster I LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = I.CSECURITYSTATUS";

        public DataTable getAllIsinId()
        {
            return GetDataTable("ISINMaster", IsinSelect + " ORDER BY I.CISINCODE");
        }

        public DataTable getParticularIsinID(string vIsinCode)
        {
            // Input is trimmed and upper-cased in SQL, so a code typed in lower case or with
            // spaces around it still matches a stored upper-case code; null is sent as an empty
            // string.
            return GetDataTable("ISINMaster", IsinSelect + " WHERE I.CISINCODE = UPPER(TRIM(@p0))", vIsinCode ?? string.Empty);
        }

        public DataTable getAllBPId(bool IsCMId)
        {
            // IsCMId limits the list to BPs whose role is CM.
            return GetDataTable("BPMaster", "SELECT CBPID, CASSOCIATEDCCID, CBPNAME FROM BPMaster" + (IsCMId ? " WHERE CBPROLE = 'CM'" : string.Empty) + " ORDER BY CBPNAME");
        }

        public DataTable getParticularBPId(string vCompanyName, bool IsCMId)
        {
            // Names match without case after the input is trimmed; several BPs can share a name,
            // so rows are ordered by id.
            return GetDataTable("BPMaster", "SELECT CBPID, CASSOCIATEDCCID, CBPNAME FROM BPMaster WHERE UPPER(CBPNAME) = UPPER(TRIM(@p0))"
                + (IsCMId ? " AND CBPROLE = 'CM'" : string.Empty) + " ORDER BY CBPID", vCompanyName ?? string.Empty);
        }

        /// <summary>
        /// "Y" when the user has lines of a slip shown after it is saved, else "N".
        /// </summary>
        public string showInstructionDetail()
        {
            object value = ExecuteScalar("SELECT CSHOWINSTDET FROM UserSettings WHERE NFIRMNUMBER = @p0 AND UPPER(CUSERID) = UPPER(@p1)",
                CurModUser.FirmNumber, CurModUser.LoginName);
            // No value or a database null gives "N"; otherwise the stored value is returned
            // trimmed, as it is.
            return value == null || value == DBNull.Value ? "N" : Convert.ToString(value).Trim();
        }

        #region Saved slip lines

        private DataTable InstructionLines(string vCondition, params object[] values)
        {
            return GetDataTable("ClientInstruction", @"SELECT C.CISINCODE AS Cisincode, I.CCOMPANYNAME AS Cisinname, C.NQUANTITY AS Nquantity, C.CREFRENCE AS Crefrence
                FROM ClientInstruction C LEFT JOIN ISINMaster I ON I.CISINCODE = C.CISINCODE
                WHERE C.NFIRMNUMBER = @p0 AND C.NSERIALNO = @p1 AND " + vCondition + " ORDER BY C.NTRANSACTION, C.NSUBTRANSACTION",
                new object[] { CurModUser.FirmNumber }.Concat(values).ToArray());
        }

        public DataTable getClientInst(long? vSlipNo)
        {
            // Each slip-line method differs only in the CSLIPBOOKTAG or file-type condition it
            // adds.
            return InstructionLines("C.CSLIPBOOKTAG = 'L'", vSlipNo);
        }

        /// <summary>
        /// The off-market lines of the slip that were executed under a POA reference.
        /// </summary>
        public DataTable getClientInstRef(long? vSlipNo)
        {
            // COALESCE makes a null reference count as empty, so only lines with a non-empty
            // reference are returned.
            return InstructionLines("C.NFILETYPE = 904 AND COALESCE(C.CREFRENCE, '') <> ''", vSlipNo);
        }

        public DataTable getClientCombinedInst(long? vSlipNo, string vBoid)
        {
            // Also limited to one client of the slip, bound as @p2.
            return InstructionLines("C.CSLIPBOOKTAG = 'LN' AND C.CCLIENTBOID = @p2", vSlipNo, vBoid);
        }

        public DataTable getInterdepoInst(long? vSlipNo)
        {
            return InstructionLines("C.CSLIPBOOKTAG = 'N'", vSlipNo);
        }

        public DataTable getPoolToPoolInstruction(long? vSlipNo)
        {
            return InstructionLines("C.CSLIPBOOKTAG = 'ST'", vSlipNo);
        }

        public DataTable getPayInInstruction(long? vSlipNo)
        {
            return InstructionLines("C.CSLIPBOOKTAG = 'S'", vSlipNo);
        }

        public DataTable getInterSettlement(long? vSlipNo)
        {
            return InstructionLines("C.CSLIPBOOKTAG = 'SS'", vSlipNo);
        }

        /// <summary>
        /// The lines of a pledge slip, with the pledge order number as the reference.
        /// </summary>
        public DataTable getPledgeRefrence(long? vSlipNo)
        {
            // Returns the same output columns as InstructionLines, with CINSTRUCTIONREFERENCENO
            // returned under the Crefrence alias.
            return GetDataTable("PledgeInstruction", @"SELECT P.CISINCODE AS Cisincode, I.CCOMPANYNAME AS Cisinname, P.NQUANTITY AS Nquantity, P.CINSTRUCTIONREFERENCENO AS Crefrence
                FROM PledgeInstruction P LEFT JOIN ISINMaster I ON I.CISINCODE = P.CISINCODE
                WHERE P.NFIRMNUMBER = @p0 AND P.NSERIALNO = @p1 ORDER BY P.NTRANSACTION, P.NSUBTRANSACTION", CurModUser.FirmNumber, vSlipNo);
        }

        #endregion

        /// <summary>
        /// The client, when it belongs to the branch and lies in the family range; a blank branch or
        /// family bound is not checked.
        /// </summary>
        public DataTable getClient(string BOID, string BranchCode, string FromFamilyCode, string ToFamilyCode)
        {
            // Each bound is trimmed, null becomes empty, and an empty value disables its test. The
            // family range is inclusive and compares codes as text, e.g. F010 to F020 takes F015
            // but not F021. The BO id is trimmed in SQL.
            return GetDataTable("ClientMaster", @"SELECT CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS, CLDCLIENTCODE FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = TRIM(@p1) AND (@p2 = '' OR CBRANCHCODE = @p2)
                AND (@p3 = '' OR CFAMILYCODE >= @p3) AND (@p4 = '' OR CFAMILYCODE <= @p4)",
                CurModUser.FirmNumber, BOID ?? string.Empty, (BranchCode ?? string.Empty).Trim(), (FromFamilyCode ?? string.Empty).Trim(), (ToFamilyCode ?? string.Empty).Trim());
        }

        /// <summary>
        /// The POA with this id, or the POAs that have a signatory with this id.
        /// </summary>
        public DataTable getPOAForSignatoryId(string vSignatoryId)
        {
            // DISTINCT removes the repeats that the signatory join produces for a POA with several
            // signatories; the same trimmed value is tested against the POA id and the signatory
            // ids.
            return GetDataTable("POAMaster", @"SELECT DISTINCT P.CPOAID, P.CPOANAME FROM POAMaster P LEFT JOIN POASignatory S ON S.CPOAID = P.CPOAID
                WHERE P.CPOAID = TRIM(@p0) OR S.CSIGNATORYID = TRIM(@p0) ORDER BY P.CPOAID", vSignatoryId ?? string.Empty);
        }

        public DataTable getPOA(string POAID)
        {
            // The id is trimmed in SQL; a null id is sent as an empty string.
            return GetDataTable("POAMaster", "SELECT CPOAID, CPOANAME, CPOAIDTYPE FROM POAMaster WHERE CPOAID = TRIM(@p0)", POAID ?? string.Empty);
        }

        /// <summary>
        /// The name of the code in the first entry of the list, from the master the report's filter
        /// list comes from (see bllStaticData.getUDSData); clients for any other report.
        /// </summary>
        public DataTable getSingleRecord(ReportName vReportName, Dictionary<string, object> vParamList)
        {
            // Only the first entry the dictionary yields is read. An empty dictionary makes First
            // throw, and a null value becomes an empty code.
            string code = Convert.ToString(vParamList.First().Value).Trim();
            switch (vReportName)
            {
                case ReportName.ClientRegister1:
                case ReportName.GroupMaster:
                case ReportName.GroupMasterExcel:
                case ReportName.BranchMaker:
                    return GetDataTable("BranchMaster", "SELECT CBRANCHNAME AS Name FROM BranchMaster WHERE CBRANCHCODE = @p0", code);
                case ReportName.ClientRegister:
                case ReportName.DocumentDispatchStatus1:
                case ReportName.FamilyMaker:
                    return GetDataTable("FamilyMaster", "SELECT CFAMILYNAME AS Name FROM FamilyMaster WHERE CFAMILYCODE = @p0", code);
                case ReportName.CourierMaker:
                    return GetDataTable("CourierMaster", "SELECT CCOURIERNAME AS Name FROM CourierMaster WHERE CCOURIERCODE = @p0", code);
                case ReportName.GeneralAccounts:
                    // Here the code is @p0 and the firm number @p1, the reverse of most queries in
                    // this class.
                    return GetDataTable("AccountMaster", "SELECT CACCOUNTNAME AS Name FROM AccountMaster WHERE NFIRMNUMBER = @p1 AND CACCOUNTCODE = @p0", code, CurModUser.FirmNumber);
                case ReportName.VoucherSeries:
                    // Voucher series are also limited to the user's financial year.
                    return GetDataTable("VoucherSeries", @"SELECT CSERIESDESCRIPTION AS Name FROM VoucherSeries
                        WHERE NFIRMNUMBER = @p1 AND CFINANCIALYEAR = @p2 AND CSERIESCODE = @p0", code, CurModUser.FirmNumber, CurModUser.FinancialYear);
                case ReportName.FeesSchedule:
                    return GetDataTable("FeesCodeMaster", "SELECT CFEESMAINCODE AS Name FROM FeesCodeMaster WHERE CFEESMAINCODE = @p0", code);
                case ReportName.SingleISIN:
                    // The ISIN code is upper-cased on the input side only.
                    return GetDataTable("ISINMaster", "SELECT CCOMPANYNAME AS Name FROM ISINMaster WHERE CISINCODE = UPPER(@p0)", code);
                default:
                    // Any report not listed above looks the code up as one of the firm's client BO
                    // ids.
                    return GetDataTable("ClientMaster", "SELECT CCLIENTNAME AS Name FROM ClientMaster WHERE NFIRMNUMBER = @p1 AND CCLIENTBOID = @p0", code, CurModUser.FirmNumber);
            }
        }

        /// <summary>
        /// The courier of the code, or all couriers when the code is blank.
        /// </summary>
        public DataTable getCourierMasterCode(string vCourierCode)
        {
            // A null, empty or whitespace code returns every courier; otherwise the trimmed code
            // must match exactly.
            if (string.IsNullOrWhiteSpace(vCourierCode))
                return GetDataTable("CourierMaster", "SELECT CCOURIERCODE, CCOURIERNAME FROM CourierMaster ORDER BY CCOURIERCODE");
            return GetDataTable("CourierMaster", "SELECT CCOURIERCODE, CCOURIERNAME FROM CourierMaster WHERE CCOURIERCODE = @p0", vCourierCode.Trim());
        }

        /// <summary>
        /// The lock-in reason of the code, or all of them when no code is given.
        /// </summary>
        public DataTable getLockInCode(int? vLockInCode)
        {
            // Null selects every reason; any value, zero included, is looked up.
            if (vLockInCode == null)
                return GetDataTable("LockInMaster", "SELECT NLOCKINCODE, CLOCKINDESCRIPTION FROM LockInMaster ORDER BY NLOCKINCODE");
            return GetDataTable("LockInMaster", "SELECT NLOCKINCODE, CLOCKINDESCRIPTION FROM LockInMaster WHERE NLOCKINCODE = @p0", vLockInCode.Value);
        }

        public DataTable getDispatchMode()
        {
            return GetDataTable("DispatchMaster", "SELECT NDISPATCHCODE, CDESPATCHDESC FROM DispatchMaster ORDER BY NDISPATCHCODE");
        }

        /// <summary>
        /// The rejection reason of the code, or all of them when the code is blank.
        /// </summary>
        public DataTable getRejctionCode(string vRejectionCode)
        {
            // As with couriers, a blank code lists all reasons, and any other code is trimmed
            // first.
            if (string.IsNullOrWhiteSpace(vRejectionCode))
                return GetDataTable("RejectionMaster", "SELECT CREJECTIONCODE, CREJECTIONREASON FROM RejectionMaster ORDER BY CREJECTIONCODE");
            return GetDataTable("RejectionMaster", "SELECT CREJECTIONCODE, CREJECTIONREASON FROM RejectionMaster WHERE CREJECTIONCODE = @p0", vRejectionCode.Trim());
        }

        /// <summary>
        /// The date up to which instruction execution dates are locked for the company; no row when
        /// none is set.
        /// </summary>
        public DataTable getExecutionDateLock()
        {
            return GetDataTable("DataLockDates", "SELECT DINSTDATE FROM DataLockDates WHERE NFIRMNUMBER = @p0 AND DINSTDATE IS NOT NULL", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The transfer reasons of the instruction's file type: 904 off market, 925 inter depository,
        /// 940 account closure, 941 transmission; no rows for other kinds.
        /// </summary>
        public DataTable getTranferReason(InstructionType vInstructionType)
        {
            // Several spellings of the same instruction kind map to one depository file type; any
            // other kind binds 0.
            int fileType;
            switch (vInstructionType)
            {
                case InstructionType.OffMarketDelivery:
                case InstructionType.OffMarket_Transfer:
                case InstructionType.Transfer:
                case InstructionType.IntraDPTransfer:
                case InstructionType.InterDPTransfer:
                case InstructionType.CombinedDebitCredit:
                    fileType = 904; break;
                case InstructionType.InterDepository:
                case InstructionType.InterDepositoryDelivery:
                case InstructionType.InterDeposistory:
                case InstructionType.INTER_DEPOSITORY_TRANSFER:
                    fileType = 925; break;
                case InstructionType.AccountClosure:
                case InstructionType.AccountClose:
                    fileType = 940; break;
                case InstructionType.Transmission:
                    fileType = 941; break;
                default:
                    fileType = 0; break;
            }
            // Only transfer reasons, CREASONTYPE 'T', are returned, ordered by reason code.
            return GetDataTable("ReasonMaster", @"SELECT NFILETYPE, NREASONCODE, CREASONDESCRIPTION FROM ReasonMaster
                WHERE CREASONTYPE = 'T' AND NFILETYPE = @p0 ORDER BY NREASONCODE", fileType);
        }

        /// <summary>
        /// The firms of the LD back-office database the connection string names.
        /// </summary>
        public DataTable getLDFirmList(string vLDConnectionString)
        {
            // A blank connection string returns an empty FirmMaster table without connecting.
            if (string.IsNullOrWhiteSpace(vLDConnectionString))
                return new DataTable("FirmMaster");
            // This connection is built from the caller's string rather than OpenConnection, so the
            // query runs on that other database. The connection is disposed when the block ends,
            // and no firm filter or values are bound.
            using (NpgsqlConnection connection = new NpgsqlConnection(vLDConnectionString))
            {
                connection.Open();
                return GetDataTable(connection, null, "FirmMaster", "SELECT FIRMNUMBER FROM FirmMaster ORDER BY FIRMNUMBER");
            }
        }

        public DataTable getEmailID(string vBOID)
        {
            // The BO id is trimmed in SQL, and null is sent as an empty string.
            return GetDataTable("ClientMaster", "SELECT CEMAILADDRESS FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = TRIM(@p1)", CurModUser.FirmNumber, vBOID ?? string.Empty);
        }
    }
}
