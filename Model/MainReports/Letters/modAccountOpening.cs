/*
 * Defines the row and the request of the account-opening letter. modAccountOpening carries a
 * client's full master record in three parallel holder sets (unprefixed, SH- and TH-prefixed),
 * each with nominee, POA and contact fields, plus bank, guardian, billing and slip-book fields,
 * while AccountOpeningParam adds a BOID list to the ReportBase request. Both are flat serializable
 * property bags with no behaviour, so what is filled, joined or left blank is decided by the code
 * that populates them. Nullable dates stay null when absent, whereas int, long and double fields
 * read zero when never set, which looks the same as a real zero.
 */
using System;
using Model.MainReports;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// One client of the account-opening letter: client master, latest fee code, last slip book
    /// and the POAs of each holder (several joined with "|").
    /// </summary>
    [Serializable]
    public class modAccountOpening
    {
        /// <summary>
        /// A row position supplied by the caller; the class leaves it zero until set.
        /// </summary>
        public int INDEX { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTSTATUS { get; set; }
        /// <summary>
        /// The numeric status code sits beside the text CCLIENTSTATUS and CCUSTOMERSTATUS, and
        /// nothing here keeps them consistent.
        /// </summary>
        public int NCUSTOMERSTATUSCODE { get; set; }
        /// <summary>
        /// Client, bank, nominee and correspondence addresses each come as four separate line
        /// strings plus a pincode.
        /// </summary>
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CBANKADDRESS1 { get; set; }
        public string CBANKADDRESS2 { get; set; }
        public string CBANKADDRESS3 { get; set; }
        public string CBANKADDRESS4 { get; set; }
        public string CBANKPINCODE { get; set; }
        public string CNOMINEENAME { get; set; }
        public string CNOMINEEADDRESS1 { get; set; }
        public string CNOMINEEADDRESS2 { get; set; }
        public string CNOMINEEADDRESS3 { get; set; }
        public string CNOMINEEADDRESS4 { get; set; }
        public string CNOMINEEPINCODE { get; set; }
        public string CFORCORRADDRESS1 { get; set; }
        public string CFORCORRADDRESS2 { get; set; }
        public string CFORCORRADDRESS3 { get; set; }
        public string CFORCORRADDRESS4 { get; set; }
        public string CFORCORRPINCODE { get; set; }
        public string CFORCORRPHONENO { get; set; }
        public string CFORCORRFAXNO { get; set; }
        /// <summary>
        /// A flag kept beside the CFORCORR address fields; the class does not tie it to whether
        /// those fields hold anything.
        /// </summary>
        public string CFORCORRFLAG { get; set; }
        public string CCUSTOMEROCCUPATIONTYPE { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CAADHAARCARD { get; set; }
        public string CSHAADHAARCARD { get; set; }
        public string CTHAADHAARCARD { get; set; }
        /// <summary>
        /// The unprefixed, SH- and TH-prefixed fields repeat one set (Aadhaar, authorised sign, PAN
        /// and PAN flag, auth flag, mapin, mobile, SMS flag, email), so a field added to one set
        /// has two siblings to match.
        /// </summary>
        public int NAUTHORISEDSIGN { get; set; }
        public int NSHAUTHORISEDSIGN { get; set; }
        public int NTHAUTHORISEDSIGN { get; set; }
        public string CBANKMICRCODE { get; set; }
        public int NCUSTOMERSUBSTATUSCODE { get; set; }
        public int NCUSTOMERCATEGORYCODE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CSMSFLAG { get; set; }
        public string CPOAFLAG { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CMINOR { get; set; }
        /// <summary>
        /// Nullable like DSHDOB, DTHDOB and DGUARDIANDOB, so a missing birth date is null rather
        /// than DateTime.MinValue.
        /// </summary>
        public DateTime? CLIENTDOB { get; set; }
        public int NCUSTOMEROCCUPATION { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CCORRESPONDINGBPID { get; set; }
        public string CMAPIN { get; set; }
        public DateTime? DACCOUNTOPENINGDATE { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no closure date at all.
        /// </summary>
        public DateTime? DACCOUNTCLOSUREDATE { get; set; }
        public int NBANKACCOUNTTYPE { get; set; }
        public string CBANKACCOUNTTYPEDESC { get; set; }
        public string CBANKNAME { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CSHFATHERHUSBANDNAME { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTSHORTNAME { get; set; }
        public string CFATHERHUSBANDNAME { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTFAXNO { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public string CITPANNUMBER { get; set; }
        /// <summary>
        /// Each PAN flag is a string kept beside its PAN number; nothing here checks one against
        /// the other.
        /// </summary>
        public string CFPANFLAG { get; set; }
        public string CTAXDEDUCTIONSTATUS { get; set; }
        public string CSEBIROCREGISTRATIONNO { get; set; }
        public string CRBIREFERENCENO { get; set; }
        public DateTime? DRBIAPPROVALDATE { get; set; }
        public string CSTANDINGINSTRUCTION { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CBENSTATUSCHANGEREASON { get; set; }
        public string CBANKACCOUNTNUMBER { get; set; }
        public string CSHITPANNUMBER { get; set; }
        public string CSHPANFLAG { get; set; }
        public string CSHMAPIN { get; set; }
        public string CSHMOBILENO { get; set; }
        public string CSHSMSFLAG { get; set; }
        public string CSHEMAIL { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CTHFATHERHUSBANDNAME { get; set; }
        public string CTHITPANNUMBER { get; set; }
        public string CTHPANFLAG { get; set; }
        /// <summary>
        /// The three auth flags are independent strings, one for each holder set.
        /// </summary>
        public string CAUTHFLAG { get; set; }
        public string CSHAUTHFLAG { get; set; }
        public string CTHAUTHFLAG { get; set; }
        public string CTHMAPIN { get; set; }
        public string CTHMOBILENO { get; set; }
        public string CTHSMSFLAG { get; set; }
        public string CTHEMAIL { get; set; }
        public string CGUARDIANNAME { get; set; }
        public string CGUARDIANADDRESS1 { get; set; }
        public string CGUARDIANADDRESS2 { get; set; }
        public string CGUARDIANADDRESS3 { get; set; }
        public string CGUARDIANADDRESS4 { get; set; }
        public string CGUARDIANPINCODE { get; set; }
        public DateTime? DGUARDIANDOB { get; set; }
        public string CMAKER { get; set; }
        public DateTime? DNOMINEEMINORDOB { get; set; }
        public string CSTATUSFLAG { get; set; }
        public string CSPEEDEPASSUSER { get; set; }
        public string CSPEEDESCUSER { get; set; }
        public DateTime? DSPEEDEACTDATE { get; set; }
        public int NBILLFREQUENCY { get; set; }
        public string COMITBILL { get; set; }
        public string COMITTRANSACTIONSTATEMENT { get; set; }
        public string COMITBOHOLDINGSTATEMENT { get; set; }
        public string CBILLINGDESCRIPTION { get; set; }
        public string CFINANCETRANSFER { get; set; }
        /// <summary>
        /// A double here, while modAccountClosure stores the same field as int; casting a value
        /// from this class to that one drops any fraction, for example 12.5 becomes 12.
        /// </summary>
        public double NRATEOFINTEREST { get; set; }
        /// <summary>
        /// An int, so advance amounts carry no fractional part.
        /// </summary>
        public int NADVANCEAMOUNT { get; set; }
        public string CFREEZEACCOUNT { get; set; }
        public string CFREEZEREASON { get; set; }
        public int NENTRYMETHOD { get; set; }
        public string CNONOMINEE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CIFSCCODE { get; set; }
        public string CNOMINEEMINOR { get; set; }
        public string CRGESS { get; set; }
        public string CBSDA { get; set; }
        public string CCOMMODITYFLAG { get; set; }
        public string CFEESCODE { get; set; }
        public DateTime? DSHDOB { get; set; }
        public DateTime? DTHDOB { get; set; }
        public string CESTATEMENT { get; set; }
        /// <summary>
        /// Email and mobile family flags come in one pair for each holder set, held as strings next
        /// to the matching contact fields.
        /// </summary>
        public string CEMAILIDFAMILYFLAG { get; set; }
        public string CMOBILENUMBERFAMILYFLAG { get; set; }
        public string CSHEMAILIDFAMILYFLAG { get; set; }
        public string CSHMOBILENUMBERFAMILYFLAG { get; set; }
        public string CTHEMAILIDFAMILYFLAG { get; set; }
        public string CTHMOBILENUMBERFAMILYFLAG { get; set; }
        /// <summary>
        /// The SH- and TH-prefixed nominee blocks mirror the unprefixed CNOMINEE block: a name,
        /// four address lines and a pincode.
        /// </summary>
        public string CSHNOMINEENAME { get; set; }
        public string CSHNOMINEEADDRESS1 { get; set; }
        public string CSHNOMINEEADDRESS2 { get; set; }
        public string CSHNOMINEEADDRESS3 { get; set; }
        public string CSHNOMINEEADDRESS4 { get; set; }
        public string CSHNOMINEEPINCODE { get; set; }
        public string CTHNOMINEENAME { get; set; }
        public string CTHNOMINEEADDRESS1 { get; set; }
        public string CTHNOMINEEADDRESS2 { get; set; }
        public string CTHNOMINEEADDRESS3 { get; set; }
        public string CTHNOMINEEADDRESS4 { get; set; }
        public string CTHNOMINEEPINCODE { get; set; }
        /// <summary>
        /// Despite the N prefix these shares are strings, so they hold text as given and must be
        /// parsed before they can be added up or checked against a total.
        /// </summary>
        public string NNOMINEESHARE { get; set; }
        public string NSNOMINEESHARE { get; set; }
        public string NTNOMINEESHARE { get; set; }
        /// <summary>
        /// Nominee Aadhaar, PAN, email and mobile come in three parallel sets, matching the holder
        /// sets.
        /// </summary>
        public string CNAADHAARCARD { get; set; }
        public string CSHNAADHAARCARD { get; set; }
        public string CTHNAADHAARCARD { get; set; }
        public string CFHNITPANNUMBER { get; set; }
        public string CSHNITPANNUMBER { get; set; }
        public string CTHNITPANNUMBER { get; set; }
        public string CFHNEMAIL { get; set; }
        public string CSHNEMAIL { get; set; }
        public string CTHNEMAIL { get; set; }
        /// <summary>
        /// Nominee mobiles are long, so an absent number reads zero and a leading zero or plus sign
        /// cannot be kept, unlike the string mobile fields elsewhere in the class.
        /// </summary>
        public long CFHNMOBILENO { get; set; }
        public long CSHNMOBILENO { get; set; }
        public long CTHNMOBILENO { get; set; }
        public string CCLIENTADDRESS1CL { get; set; }
        public string CBANKADDRESS1CL { get; set; }
        /// <summary>
        /// A second set of correspondence lines beside CFORCORRADDRESS1..4; the class keeps both
        /// sets independently and copies neither into the other.
        /// </summary>
        public string CCORRADDRESS1 { get; set; }
        public string CCORRADDRESS2 { get; set; }
        public string CCORRADDRESS3 { get; set; }
        public string CCORRADDRESS4 { get; set; }
        public string CCORRPINCODE { get; set; }
        /// <summary>
        /// Book number, first and last cheque numbers and total count are stored as given; the
        /// class derives none of them from the others.
        /// </summary>
        public long NBOOKNUMBER { get; set; }
        public long NSTARTCHEQUENO { get; set; }
        public long NENDCHEQUENO { get; set; }
        public int NTOTALCHEQUES { get; set; }
        /// <summary>
        /// Each POA field is a single string for its holder set, so several POAs share it joined as
        /// the class summary describes; a reader splits on "|" to recover them.
        /// </summary>
        public string CPOAID { get; set; }
        public string CPOANAME { get; set; }
        public string CPOATYPE { get; set; }
        public string CSIGNTYPE { get; set; }
        public string CPOASTATUS { get; set; }
        /// <summary>
        /// The minimum number of signatures is a string like the other joined POA fields, so it can
        /// carry one value for each POA.
        /// </summary>
        public string NMINNOOFSIGN { get; set; }
        /// <summary>
        /// The SH- and TH-prefixed POA sets repeat the same six fields as the unprefixed set.
        /// </summary>
        public string CSHPOAID { get; set; }
        public string CSHPOANAME { get; set; }
        public string CSHPOATYPE { get; set; }
        public string CSHSIGNTYPE { get; set; }
        public string CSHPOASTATUS { get; set; }
        public string NSHMINNOOFSIGN { get; set; }
        public string CTHPOAID { get; set; }
        public string CTHPOANAME { get; set; }
        public string CTHPOATYPE { get; set; }
        public string CTHSIGNTYPE { get; set; }
        public string CTHPOASTATUS { get; set; }
        public string NTHMINNOOFSIGN { get; set; }
    }

    /// <summary>
    /// The account-opening letter request: clients opened FromDate to ToDate in the client and
    /// branch range, or the quoted BOID list UDSClients ('B1','B2').
    /// </summary>
    [Serializable]
    public class AccountOpeningParam : ReportBase
    {
        /// <summary>
        /// One preformatted string rather than a list, so the quotes and commas shown in the
        /// summary must already be in it when it is set.
        /// </summary>
        public string UDSClients { get; set; }
    }
}
