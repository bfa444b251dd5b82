/*
 * Defines one flat serializable row that can carry a pending instruction of any kind on the
 * combined verify screens. Fields for many kinds of instruction sit side by side, and for any one
 * row most of them stay at their defaults. CURRINSTRUCTIONTYPE, an InstructionType from
 * Model.Settings, tags the kind of each row. ISVERIFY and ISREJECT hold the choice made for that
 * row.
 */
using System;
using Model.Settings;

namespace Model.Transactions
{
    /// <summary>
    /// One pending line of the all-types verify / re-verify screens; CURRINSTRUCTIONTYPE routes it
    /// back on save.
    /// </summary>
    [Serializable]
    public class modAllVerifyInstruction
    {
        public InstructionType CURRINSTRUCTIONTYPE { get; set; }
        public int NFILETYPE { get; set; }
        /// <summary>
        /// NSERIALNO, NQUANTITY, NTRANSACTION and NSUBTRANSACTION are all strings here, unlike the
        /// numeric fields of the per-type classes. Comparing them as numbers or doing arithmetic on
        /// them needs parsing first.
        /// </summary>
        public string NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string NQUANTITY { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public string CMAKER { get; set; }
        public string NTRANSACTION { get; set; }
        public string NSUBTRANSACTION { get; set; }
        public string CCHECKER { get; set; }
        public string LEDGERBAL { get; set; }
        public string CREVERIFY { get; set; }
        public string DPCMNAME { get; set; }
        /// <summary>
        /// Nullable, so a row without a consideration carries null rather than 0.
        /// </summary>
        public double? NCONSIDERATION { get; set; }
        public string COTHERDPID { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CTRANSFERREASON { get; set; }
        public DateTime DENTRYDATE { get; set; }
        public string CTOMARKETCODE { get; set; }
        public string CTOSETTLEMENTNO { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CDRFNUMBER { get; set; }
        public string CCBMPID { get; set; }
        public string CSLIPBOOKTAG1 { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CREASONDESCRIPTION { get; set; }
        public string CDEMISEINDICATORFLAG { get; set; }
        public string CACCOUNTCLOSUREFLAG { get; set; }
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue when unset. The pledge release and lock-in
        /// dates below are nullable and read null instead.
        /// </summary>
        public DateTime DDATEOFPLEDGE { get; set; }
        public string CPLEDGORBOID { get; set; }
        public string CPLEDGEEDPID { get; set; }
        public string CPLEDGEECLIENTID { get; set; }
        public string CINSTRUCTIONTYPE { get; set; }
        public string CLOCKINDESCRIPTION { get; set; }
        public DateTime? DPLEDGERELEASEDATE { get; set; }
        public DateTime? DLOCKINDATE { get; set; }
        public string CAGREEMENTNO { get; set; }
        public long NORDERREFNO { get; set; }
        public string CREFNO { get; set; }
        public DateTime DDISPATCHDATE { get; set; }
        public long NSTARTDISTINCTIVENO { get; set; }
        public long NENDDISTINCTIVENO { get; set; }
        public string CFOLIONUMBER { get; set; }
        public string CCERTIFICATENUMBER { get; set; }
        public int NNOOFCERTIFICATES { get; set; }
        public int NFACEVALUE { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public long NRRNNUMBER { get; set; }
        public string CTYPEOFSECURITIES { get; set; }
        public string CTYPEOFLOT { get; set; }
        public string CROWID { get; set; }
        /// <summary>
        /// These are two independent bools, so nothing here stops both from being true or both
        /// false. The code that reads the row decides what each combination means.
        /// </summary>
        public bool ISVERIFY { get; set; }
        public bool ISREJECT { get; set; }
        public string CDORMANT { get; set; }
        public string CNoofSOA { get; set; }
        public DateTime DDocumentReceivedDate { get; set; }
        public string CIsMutualFund { get; set; }
        public string CAllUnits { get; set; }
        public string CCCID { get; set; }
        public DateTime DINSTDATETIME { get; set; }
        public string CLOCKINREASON { get; set; }
        public string COTHERCLIENTNAME { get; set; }
        public string CPREFIX { get; set; }
        public double NMARKETVALUE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CFAMILYNAME { get; set; }
        /// <summary>
        /// Kept as text here, while modBuyersDetails and the off-market line classes hold it as
        /// DateTime?, so copying between them needs a conversion. NMODEOFPAYMENT stays a nullable
        /// int code, and CMODEOFPAYMENT holds its text.
        /// </summary>
        public string DPAYMENTINSTRUMENTDATE { get; set; }
        public int? NMODEOFPAYMENT { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSNAMES { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        public string CMODEOFPAYMENT { get; set; }
    }
}
