/*
 * Holds three serializable data shapes for the export screens: a client account row, a full client
 * profile, and a POA-to-client link. Every member is an auto-property with no logic, so any
 * checks, defaults or formatting happen in the code that fills or reads these objects. Because the
 * classes are marked Serializable, the hidden backing fields of the properties are what runtime
 * serialization writes, so renaming, adding or removing a property changes the serialized shape.
 * Values are strings except the two signature properties, which hold raw byte arrays.
 */
using System;

namespace Model.Files
{
    /// <summary>
    /// A client account in the BO export list; BranchCode, FamilyCode and BOID, when given, also
    /// select the accounts of the export.
    /// </summary>
    [Serializable]
    public class modExportBODetails
    {
        public string DPINTRefNO { get; set; }
        public string BOID { get; set; }
        public string BranchCode { get; set; }
        public string ClientName { get; set; }
        public string FamilyCode { get; set; }
        public string LDClientCode { get; set; }
        /// <summary>
        /// N is a plain string with no checks; modExportPOAClientMapping carries a member with the
        /// same name and type.
        /// </summary>
        public string N { get; set; }
    }

    /// <summary>
    /// The profile of a client account as the BO export shows it, dates and codes as text.
    /// </summary>
    [Serializable]
    public class modBoClientDetails
    {
        public string Cbranchname { get; set; }
        public string Cclientboid { get; set; }
        public string Cclientaddress { get; set; }
        public string Cclientmobileno { get; set; }
        public string Cclientstatus { get; set; }
        public string Ccorrespondingbpid { get; set; }
        public string Cemailaddress { get; set; }
        public string Cfamilyname { get; set; }
        public string Cfatherhusbandname { get; set; }
        public string Citpannumber { get; set; }
        public string Clientdob { get; set; }
        public string Cmapin { get; set; }
        public string Cminor { get; set; }
        public string Cstandinginstruction { get; set; }
        /// <summary>
        /// As strings, the opening and closure dates get no parsing or range check here; an empty
        /// or malformed date is kept exactly as assigned.
        /// </summary>
        public string Daccountopeningdate { get; set; }
        public string Daccountclosuredate { get; set; }
        public string Ncustomeroccupation { get; set; }
        public string Ncustomersubstatuscode { get; set; }
        public string Ncustomercategorycode { get; set; }
        /// <summary>
        /// CAadharCard, CAadharCard2 and CAadharCard3 are three independent strings; nothing here
        /// requires them to be filled together or to differ.
        /// </summary>
        public string CAadharCard { get; set; }
        public string Csecondholdername { get; set; }
        public string Cshfatherhusbandname { get; set; }
        public string Cthirdholdername { get; set; }
        public string Cthfatherhusbandname { get; set; }
        public string Cshmobileno { get; set; }
        public string Cthmobileno { get; set; }
        public string Cshmapin { get; set; }
        public string Cthmapin { get; set; }
        public string Cthitpannumber { get; set; }
        public string Cshitpannumber { get; set; }
        public string CAadharCard2 { get; set; }
        public string CAadharCard3 { get; set; }
        public string Cnomineename { get; set; }
        public string Cnomineeaddress { get; set; }
        public string Dnomineeminordob { get; set; }
        public string Cguardianname { get; set; }
        public string Cguardianaddress { get; set; }
        public string Nbankaccounttype { get; set; }
        public string Cbankname { get; set; }
        public string Cbankaddress { get; set; }
        public string Cbankaccountnumber { get; set; }
        public string Crbireferenceno { get; set; }
        public string Cbankmicrcode { get; set; }
        public string Drbiapprovaldate { get; set; }
        public string Csebirocregistrationno { get; set; }
        public string Ctaxdeductionstatus { get; set; }
        public string Cforcorrphoneno { get; set; }
        public string Cforcorrflag { get; set; }
        public string Cforcorraddress { get; set; }
    }

    /// <summary>
    /// A POA-to-client link in the POA mapping export, or the two signatures of a link; BOID and
    /// POAID, when given, also select the links of the export.
    /// </summary>
    [Serializable]
    public class modExportPOAClientMapping
    {
        /// <summary>
        /// AddDel is free text, so any value passes; callers must compare it as a string.
        /// </summary>
        public string AddDel { get; set; }
        public string BOID { get; set; }
        public string ClientName { get; set; }
        public string Holder { get; set; }
        public string Maker { get; set; }
        public string POAID { get; set; }
        public string POAName { get; set; }
        public string POAType { get; set; }
        public string N { get; set; }
        public string SecondHolder { get; set; }
        public string ThirdHolder { get; set; }
        /// <summary>
        /// The setter stores the array reference it is given, so later changes to that array show
        /// through this object; the value is null until a signature is assigned.
        /// </summary>
        public byte[] POASignature { get; set; }
        /// <summary>
        /// Like POASignature, this holds the assigned array reference and is null when unset.
        /// </summary>
        public byte[] BOSignature { get; set; }
    }
}
