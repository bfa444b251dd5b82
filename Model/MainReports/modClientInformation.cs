/*
 * Shapes for the client information enquiry: one account record for the client, plus the rows for
 * its slip books, fee schedule, demat requests and remat requests. The account record serves as
 * both request and reply. Most of its fields are strings. This includes dates such as OpenedOn and
 * LastTran and the IS and COMIT flags, so all of these are compared as text rather than as
 * DateTime or bool.
 */
using System;

namespace Model.MainReports
{
    /// <summary>
    /// A client's account details in the client information enquiry; ClientBOID and DFROMDATE
    /// also carry the request.
    /// </summary>
    [Serializable]
    public class modClientInformation
    {
        /// <summary>
        /// DFROMDATE is nullable, so a request may leave it unset.
        /// </summary>
        public DateTime? DFROMDATE { get; set; }
        /// <summary>
        /// PSCANNEDIMAGE carries the raw bytes of a scanned image and stays null until it is
        /// assigned.
        /// </summary>
        public byte[] PSCANNEDIMAGE { get; set; }
        public string ClientBOID { get; set; }
        public string AadharNumber { get; set; }
        public string CCLIENTNAME { get; set; }
        public string SecondHolder { get; set; }
        public string ThirdHolder { get; set; }
        public string IntRef { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string Pin { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// CFORCORRFLAG comes with its own address lines, pin code and state (CFORCORRADDRESS1 to
        /// 4, CFORCORRPINCODE and CFORCORRSTATE). These form a second address set, separate from
        /// Address1 to Address3.
        /// </summary>
        public string CFORCORRFLAG { get; set; }
        public string CFORCORRADDRESS1 { get; set; }
        public string CFORCORRADDRESS2 { get; set; }
        public string CFORCORRADDRESS3 { get; set; }
        public string CFORCORRADDRESS4 { get; set; }
        public string CFORCORRPINCODE { get; set; }
        public string POAID { get; set; }
        public string PANNo { get; set; }
        public string TelNo { get; set; }
        public string LDCode { get; set; }
        public string EmaildID { get; set; }
        public string Status { get; set; }
        public string FeesCode { get; set; }
        public string ClientType { get; set; }
        public string SubType { get; set; }
        public string Category { get; set; }
        public string Branchcode { get; set; }
        public string BranchName { get; set; }
        public string FamilyCode { get; set; }
        public string FamilyName { get; set; }
        /// <summary>
        /// OpenedOn, ClosedOn, LastTran and LastBill are strings, not dates, so they sort and
        /// compare as text unless they are parsed.
        /// </summary>
        public string OpenedOn { get; set; }
        public string ClosedOn { get; set; }
        public string LastTran { get; set; }
        public string LastBill { get; set; }
        public string Group { get; set; }
        public string GroupName { get; set; }
        public string Dormant { get; set; }
        public string Freezed { get; set; }
        public string FreezedReason { get; set; }
        public string MobileNo { get; set; }
        public string CBPID { get; set; }
        /// <summary>
        /// NBILLFREQUENCY is one of the few int fields and reads 0 when not set.
        /// </summary>
        public int NBILLFREQUENCY { get; set; }
        /// <summary>
        /// The IS and COMIT fields are strings, so callers must agree on their text values rather
        /// than test a bool.
        /// </summary>
        public string ISBSDA { get; set; }
        public string ISREGSS { get; set; }
        public string ISCOMMODITY { get; set; }
        public string ISESTATEMENT { get; set; }
        public string ISAUTOPLEDGE { get; set; }
        public string ISRECEIVEREPORTS { get; set; }
        public string ISFAMILYEMAILID { get; set; }
        public string ISFAMILYMOBNO { get; set; }
        public string ISADDRESSPROOF { get; set; }
        public string ISPOSITIVECONFIRMATION { get; set; }
        public string ISSARAL { get; set; }
        public string ISFINTRANSLD { get; set; }
        public string COMITBILL { get; set; }
        public string COMITTRANSACTIONSTATEMENT { get; set; }
        public string COMITBOHOLDINGSTATEMENT { get; set; }
        public string CBILLINGDESCRIPTION { get; set; }
        /// <summary>
        /// LDBALANCE is text, while NFINBALANCE further down is an int. This class does not tie the
        /// two together.
        /// </summary>
        public string LDBALANCE { get; set; }
        public string CBANKACCOUNTNUMBER { get; set; }
        /// <summary>
        /// NBANKACCOUNTTYPE is an int placed among the string bank details, and reads 0 when not
        /// set.
        /// </summary>
        public int NBANKACCOUNTTYPE { get; set; }
        public string CBANKMICRCODE { get; set; }
        public string CIFSCCODE { get; set; }
        public string CBANKNAME { get; set; }
        public string CBANKADDRESS1 { get; set; }
        public string CBANKADDRESS2 { get; set; }
        public string CBANKADDRESS3 { get; set; }
        public string CBANKADDRESS4 { get; set; }
        public string CBANKPINCODE { get; set; }
        public string CCUSTOMERRISKCATEGORY { get; set; }
        public int NCUSTOMERAIDCODE { get; set; }
        public string CCLIENTSTATE { get; set; }
        public string CCLIENTGSTNO { get; set; }
        public string CCLIENTSERVICESTATE { get; set; }
        public string CFORCORRSTATE { get; set; }
        /// <summary>
        /// NFINBALANCE is an int, so it holds whole values only.
        /// </summary>
        public int NFINBALANCE { get; set; }
        public string CGSECIDT { get; set; }
        /// <summary>
        /// Seven virtual id strings, one for each holder and nominee slot, from the karta through
        /// the third nominee.
        /// </summary>
        public string CKARTAVIRTUALID { get; set; }
        public string CFIRSTHOLDERVIRTUALID { get; set; }
        public string CSECONDHOLDERVIRTUALID { get; set; }
        public string CTHIRDHOLDERVIRTUALID { get; set; }
        public string CFIRSTNOMINEEVIRTUALID { get; set; }
        public string CSECONDNOMINEEVIRTUALID { get; set; }
        public string CTHIRDNOMINEEVIRTUALID { get; set; }
    }

    /// <summary>
    /// A DIS slip book issued to the client, with the slips used and left.
    /// </summary>
    [Serializable]
    public class modInstructionDetails
    {
        /// <summary>
        /// DISSUEDON is non-nullable, so a book with no issue date reads DateTime.MinValue.
        /// </summary>
        public DateTime DISSUEDON { get; set; }
        /// <summary>
        /// The book number, the start number and the totals are held as strings.
        /// </summary>
        public string NBOOKNUMBER { get; set; }
        public string NSTARTCHEQUENO { get; set; }
        public string NTOTALCHEQUES { get; set; }
        public string NTOTALCHEQUES1 { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string USED { get; set; }
        /// <summary>
        /// NSTOP and Balance are nullable ints, so a book with no count recorded gives null rather
        /// than 0.
        /// </summary>
        public int? NSTOP { get; set; }
        public int? Balance { get; set; }
    }

    /// <summary>
    /// One charge line of the client's fee schedule.
    /// </summary>
    [Serializable]
    public class modFeesDetails
    {
        public string CFEESDESCRIPTION { get; set; }
        /// <summary>
        /// Each amount, limit and rate is nullable, so a charge line may fill only the parts that
        /// apply to it, for example a fixed amount with no percentage.
        /// </summary>
        public double? NFIXEDAMOUNT { get; set; }
        public double? NMINIMUM { get; set; }
        public double? NMAXIMUM { get; set; }
        public double? NPERCENTAGE { get; set; }
        public int? NPERCERTIFICATE { get; set; }
        public string CCERTQTY { get; set; }
        public int? NMULTIPLEOFF { get; set; }
        /// <summary>
        /// The start and end dates are non-nullable, so an unset date reads DateTime.MinValue.
        /// </summary>
        public DateTime DCHARGESTARTDATE { get; set; }
        public DateTime DCHARGESEND { get; set; }
    }

    /// <summary>
    /// A demat request of the client.
    /// </summary>
    [Serializable]
    public class moddematDetails
    {
        /// <summary>
        /// The demat row keeps its quantities nullable, unlike modRematDetails, whose
        /// NTOTALQUANTITY and NNOOFCERTIFICATES are plain ints.
        /// </summary>
        public DateTime DENTRYDATE { get; set; }
        public string CDRFNUMBER { get; set; }
        public string CDRNNUMBER { get; set; }
        public string DECODE { get; set; }
        public string CISINCODE { get; set; }
        public string ISINNAME { get; set; }
        public int? NTOTALQUANTITY { get; set; }
        public int? NNOOFCERTIFICATES { get; set; }
        /// <summary>
        /// DDISPATCHDATE is non-nullable, so a row with no dispatch date reads DateTime.MinValue.
        /// </summary>
        public DateTime DDISPATCHDATE { get; set; }
    }

    /// <summary>
    /// A remat request of the client.
    /// </summary>
    [Serializable]
    public class modRematDetails
    {
        public DateTime ENTRYDATE { get; set; }
        public string CRRFNUMBER { get; set; }
        /// <summary>
        /// NRRNNUMBER is a long, while the demat row's CDRNNUMBER is a string.
        /// </summary>
        public long NRRNNUMBER { get; set; }
        public string DECODE { get; set; }
        public string CISINCODE { get; set; }
        public string ISINNAME { get; set; }
        public int NTOTALQUANTITY { get; set; }
        public int NNOOFCERTIFICATES { get; set; }
        /// <summary>
        /// MarketType is text and appears only on the remat row.
        /// </summary>
        public string MarketType { get; set; }
    }
}
