/*
 * Pairs an enum of lookup list kinds with one flat row class shared by every kind, so a single
 * type carries any list's rows between screen and data layer whatever the list.
 */
using System;

namespace Model.Masters
{
    /// <summary>
    /// The code lists kept by the lookup screen.
    /// </summary>
    public enum Lookuptype
    {
        /// <summary>
        /// Members have no explicit values, so each takes its position from 0 here up to 23 for
        /// mode; if the value is stored or sent as a number, inserting or reordering members shifts
        /// every later code.
        /// </summary>
        MarketType,
        Document,
        StatusCode,
        SecurityType,
        DebitReasonCode,
        CreditReasonCode,
        CustodianStatusList,
        CustodianSubStatusList,
        FeesCode,
        EmployeeAuthorisedInstitution,
        TCS_CDSCCategoryList,
        FreezeCompulsoryCreditReasoncode,
        FreezeReasonCode,
        DividendInterestTypeCode,
        DividendInterestSubTypeCode,
        InvestorClassificationCode,
        ErrorCode,
        KYC_Information_Code,
        HoldingReleaseReasonCode,
        HoldInterPOAReasonCodes,
        entryReasoncodesHolding,
        DRF_UnfreezeReasoncode,
        DRF_HoldReasoncode,
        mode
    }

    /// <summary>
    /// One row of a lookup list; LOOKUPTYPE tells which fields are used, CACTION (I/U/D) what a
    /// save does.
    /// </summary>
    [Serializable]
    public class modLookupDetailsParam
    {
        /// <summary>
        /// An unset row reads as MarketType, because an enum property starts at 0.
        /// </summary>
        public Lookuptype LOOKUPTYPE { get; set; }
        public string CLOOKUPOPTION { get; set; }
        public string CACTION { get; set; }
        public string Cmarketcode { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Cccid { get; set; }
        /// <summary>
        /// Int fields start at 0 and string fields at null, so an unset int code cannot be told
        /// apart from code 0.
        /// </summary>
        public int NDOCUMENTCODE { get; set; }
        public string CDOCUMENTDESC { get; set; }
        public int NPODSTATUS { get; set; }
        public string CPODSTATUSDESC { get; set; }
        public int NSECURITYTYPE { get; set; }
        public int NSECURITYSUBTYPE { get; set; }
        public string CSECURITYDESC { get; set; }
        public int NFILETYPE { get; set; }
        public string CFILETYPE { get; set; }
        /// <summary>
        /// Separate from NREASON_CODE and CREASONDESCRIPTION further down; filling one pair leaves
        /// the other at 0 and null.
        /// </summary>
        public int NREASONCODE { get; set; }
        public string CREASONDESC { get; set; }
        public int NCUSTOMERSTATUSCODE { get; set; }
        public int NCUSTOMERSUBSTATUSCODE { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CFEESCODE { get; set; }
        /// <summary>
        /// Spelled NAICODE here but NAIDCODE in modAnnualIncome; a copy between the two must map
        /// the names by hand.
        /// </summary>
        public int NAICODE { get; set; }
        public string CAIDESCRIPTION { get; set; }
        public string CCATEGORY { get; set; }
        public string CCATEGORYDESC { get; set; }
        public int NDIVINTTYPECODE { get; set; }
        public string CDIVINTTYPEDESCRIPTION { get; set; }
        public int NDIVINTSUBTYPECODE { get; set; }
        public string CDIVINTSUBTYPEDESCRIPTION { get; set; }
        public int NINVESTORCLASSCODE { get; set; }
        public string CINVESTORCLASSDESCRIPTION { get; set; }
        public int NERRORCODE { get; set; }
        public string CERRORDESCRIPTION { get; set; }
        public string CAADHAARTYPE { get; set; }
        public string CCODE { get; set; }
        public string CDESCRIPTION { get; set; }
        public string CREASONTYPE { get; set; }
        public int NREASON_CODE { get; set; }
        public string CREASONDESCRIPTION { get; set; }
        public int NMODECODE { get; set; }
        public string CMODEDESCRIPTION { get; set; }
    }
}
