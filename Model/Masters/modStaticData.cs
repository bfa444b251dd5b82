/*
 * Small serializable row types for the master-data pick lists: client accounts, branches,
 * families, regions, zones, banks, groups, statuses, categories, POAs, remissiers, documents,
 * states, reasons and similar code and description pairs. Most pair a code with a description.
 * Several also carry the code of another list, such as CBRANCHCODE in modFamilyCode and
 * modCommanUDS, or NCUSTOMERSTATUSCODE in modCustomerSubStatus.
 */
using System;

namespace Model.Masters
{
    /// <summary>
    /// All thirteen fields are strings, the three COMIT fields included. GROUPCODE is the only one
    /// without the C prefix, so code that maps columns by name must use it as spelled.
    /// </summary>
    [Serializable]
    public class modCustomerBOID
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string GROUPCODE { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string CCLIENTSTATUS { get; set; }
        public string COMITTRANSACTIONSTATEMENT { get; set; }
        public string COMITBOHOLDINGSTATEMENT { get; set; }
        public string COMITBILL { get; set; }
        public string CREFERENCENO { get; set; }
    }

    [Serializable]
    public class modBranchCode
    {
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
    }

    [Serializable]
    public class modFamilyCode
    {
        public string CFAMILYCODE { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CBRANCHCODE { get; set; }
    }

    [Serializable]
    public class modRegion
    {
        public string CROCODE { get; set; }
        public string CRONAME { get; set; }
    }

    [Serializable]
    public class modZonalCode
    {
        public string CZOCODE { get; set; }
        public string CZONAME { get; set; }
    }

    /// <summary>
    /// A bank account of the ledger (AccountMaster, CCASHBANK 'B').
    /// </summary>
    [Serializable]
    public class modBanck
    {
        public string CBANKCODE { get; set; }
        public string CBANKNAME { get; set; }
    }

    [Serializable]
    public class modGroupCode
    {
        public string CACCOUNTGROUPCODE { get; set; }
        public string CACCOUNTGROUPTYPE { get; set; }
    }

    [Serializable]
    public class modClientStatusMaster
    {
        public string CDPSTATUS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modCustomerStatusMaster
    {
        public int NCUSTOMERSTATUSCODE { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
    }

    [Serializable]
    public class modCustomerSubStatus
    {
        /// <summary>
        /// Carries the status code beside its own sub-status code, which matches
        /// modCustomerStatusMaster through NCUSTOMERSTATUSCODE.
        /// </summary>
        public int NCUSTOMERSTATUSCODE { get; set; }
        public int NCUSTOMERSUBSTATUSCODE { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
    }

    [Serializable]
    public class modCustomerCategory
    {
        public int NCUSTOMERCATEGORYCODE { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
    }

    [Serializable]
    public class modCustomerOccupation
    {
        public int NCUSTOMEROCCUPATION { get; set; }
        public string CCUSTOMEROCCUPATIONTYPE { get; set; }
    }

    [Serializable]
    public class modFeesCodeMaster
    {
        public string CFEESMAINCODE { get; set; }
        /// <summary>
        /// A string here, while modStateMaster holds Csetasdefault as a bool; the two flags cannot
        /// be copied across without converting.
        /// </summary>
        public string CSETASDEFAULT { get; set; }
    }

    [Serializable]
    public class modBankAccountType
    {
        public int NBANKACCOUNTTYPE { get; set; }
        public string CBANKACCOUNTTYPEDESC { get; set; }
    }

    [Serializable]
    public class modBillingFrequency
    {
        public int NBILLINGFREQUENCY { get; set; }
        public string CBILLINGDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modSMSDetails
    {
        public int NSMSOUTPUTTYPE { get; set; }
        public string CSMSOUTPUTDESC { get; set; }
        public string CSMSTOBESEND { get; set; }
    }

    [Serializable]
    public class modPOA
    {
        public string CPOAID { get; set; }
        public string CPOANAME { get; set; }
        public string CPOAIDTYPE { get; set; }
        public string CPOAIDTYPEDESC { get; set; }
        public string CPOASTATUS { get; set; }
    }

    [Serializable]
    public class modRemissierCode
    {
        public string CREMISSIERCODE { get; set; }
        public string CREMISSIERNAME { get; set; }
    }

    [Serializable]
    public class modRemissierScheme
    {
        public string CREMIFEESCODE { get; set; }
        public string CREMIFEESDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modDocument
    {
        /// <summary>
        /// Typed string here although modLookupDetailsParam holds NDOCUMENTCODE as int; moving a
        /// value between them needs a parse, which fails on non-numeric text.
        /// </summary>
        public string NDOCUMENTCODE { get; set; }
        public string CDOCUMENTDESC { get; set; }
    }

    [Serializable]
    public class modDispatch
    {
        /// <summary>
        /// A string despite its N prefix. The description is spelled CDESPATCHDESC, unlike the
        /// class name, and any name-based mapping must keep that spelling.
        /// </summary>
        public string NDISPATCHCODE { get; set; }
        public string CDESPATCHDESC { get; set; }
    }

    [Serializable]
    public class modRiskCategory
    {
        public string CCATEGORY { get; set; }
        public string CCATEGORYDESC { get; set; }
    }

    [Serializable]
    public class modAnnualIncome
    {
        /// <summary>
        /// Named NAIDCODE here but NAICODE in modLookupDetailsParam.
        /// </summary>
        public int NAIDCODE { get; set; }
        public string CAIDDESC { get; set; }
    }

    [Serializable]
    public class modStateMaster
    {
        public int NSTATECODE { get; set; }
        public string CSTATENAME { get; set; }
        public string CGSTSTATECODE { get; set; }
        /// <summary>
        /// The four percentages are plain doubles with no range check and start at 0, so an unset
        /// rate and a zero rate look the same.
        /// </summary>
        public double NCGSTPERCENT { get; set; }
        public double NSGSTPERCENT { get; set; }
        public double NIGSTPERCENT { get; set; }
        public double NUGSTPERCENT { get; set; }
        /// <summary>
        /// An int, not a bool, so any non-zero value and 0 must be handled as numbers.
        /// </summary>
        public int NUNIONTERRITORY { get; set; }
        public string CGSTNUMBER { get; set; }
        /// <summary>
        /// A bool, unlike the string CSETASDEFAULT of modFeesCodeMaster.
        /// </summary>
        public bool Csetasdefault { get; set; }
    }

    [Serializable]
    public class modAadhaarNonUpdationReasonMaster
    {
        public string CAADHAARTYPE { get; set; }
        public string CCODE { get; set; }
        public string CDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modLockinDetail
    {
        public int NLOCKINCODE { get; set; }
        public string CLOCKINDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modRejectionDetail
    {
        public string CREJECTIONCODE { get; set; }
        public string CREJECTIONREASON { get; set; }
    }

    [Serializable]
    public class modTransferReason
    {
        /// <summary>
        /// NFILETYPE and NREASONCODE have the same names and int type as in modLookupDetailsParam,
        /// so values copy across directly.
        /// </summary>
        public int NFILETYPE { get; set; }
        public int NREASONCODE { get; set; }
        public string CREASONDESCRIPTION { get; set; }
    }

    /// <summary>
    /// Code and name of a report filter list.
    /// </summary>
    [Serializable]
    public class modCommanUDS
    {
        public string CCODE { get; set; }
        public string CNAME { get; set; }
        public string CBRANCHCODE { get; set; }
    }

    /// <summary>
    /// A firm of the LD back-office database.
    /// </summary>
    [Serializable]
    public class modLdFirmNumber
    {
        public string cLdFirmNumber { get; set; }
    }
}
