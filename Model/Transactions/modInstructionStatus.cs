/*
 * Describes the rows of the instruction status enquiry and the maker pick-list.
 * modInstructionStatus inherits ReportBase, so besides its own flat set of auto-properties it
 * carries whatever that base declares. modMaker holds only a user name. Neither class computes or
 * checks anything.
 */
using System;
using Model.MainReports;

namespace Model.Transactions
{
    /// <summary>
    /// The instruction status enquiry: the filter (period, client range, maker, status) and one
    /// row of the result.
    /// </summary>
    [Serializable]
    public class modInstructionStatus : ReportBase
    {
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool ISACCOUNTCLOSURE { get; set; }
        public DateTime DTRXDATE { get; set; }
        public string CSERIALNO { get; set; }
        public string CSLIPDRFNO { get; set; }
        public string CPSNNO { get; set; }
        public string GroupingID { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CPLEDGORBOID { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public int NFILETYPE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public string CTOSETTLEMENTNO { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string COTHERDPID { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        /// <summary>
        /// NQUANTITY is a decimal here, while the entry-side classes use long or double. Values
        /// from double properties need an explicit conversion, while long converts implicitly.
        /// </summary>
        public decimal NQUANTITY { get; set; }
        public string CPLEDGEEDPID { get; set; }
        public string CPLEDGEEBOID { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CSTATUS { get; set; }
        /// <summary>
        /// C# is case-sensitive, so CMaker and CMAKER are two separate properties, each holding its
        /// own value; setting one leaves the other unchanged.
        /// </summary>
        public string CMaker { get; set; }
        public string CMAKER { get; set; }
        public string CChecker { get; set; }
        public string CRechecker { get; set; }
        /// <summary>
        /// NVALUE and NMARKETVALUE are nullable doubles, so null marks a row with no value, unlike
        /// NQUANTITY, which cannot be null.
        /// </summary>
        public double? NVALUE { get; set; }
        public string SeqNo { get; set; }
        public string Entry { get; set; }
        public string CReco { get; set; }
        public int NBATCHNO { get; set; }
        public string CISSUEEXECUTIONDATE { get; set; }
        public string SField { get; set; }
        public string CSECURITYTYPE { get; set; }
        public int NNOOFCERTIFICATE { get; set; }
        public string CNOOFSOA { get; set; }
        public string CALLUNITS { get; set; }
        public string CFOLIONO { get; set; }
        public double? NMARKETVALUE { get; set; }
        public string CISMUTUALFUNDFLAG { get; set; }
        public string CALLAMOUNTS { get; set; }
        public DateTime? DDOCUMENTRECEIVEDDATE { get; set; }
        /// <summary>
        /// NCONSIDERATION is an int, unlike the double or long consideration amounts of the entry
        /// classes, so an amount above 2,147,483,647 does not fit.
        /// </summary>
        public int NCONSIDERATION { get; set; }
        public int NMODEOFPAYMENT { get; set; }
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public string CBUYERSNAMES { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
    }

    /// <summary>
    /// A user who keys instructions (maker pick-list).
    /// </summary>
    [Serializable]
    public class modMaker
    {
        public string USERNAME { get; set; }
    }
}
