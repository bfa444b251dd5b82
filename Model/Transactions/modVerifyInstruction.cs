/*
 * Defines the verify request and the rows it lists. modVerifyInstruction names an InstructionType,
 * two flags, the selected transaction numbers as longs, and rejection codes as strings. The
 * V-prefixed and RE-prefixed row types come in pairs for pay-in, pay-out, inter-settlement,
 * inter-depository and pool, and modAcCloseTransInst is the row for an account-closure transfer.
 * Most row types hold transaction numbers as strings, so filling Transactions from them needs a
 * parse, for example "1234" becomes 1234L.
 */
using System;
using System.Collections.Generic;
using Model.Settings;

namespace Model.Transactions
{
    /// <summary>
    /// One verify / re-verify call: the instruction type listed and, for a save, the selected
    /// lines (NTRANSACTION values).
    /// </summary>
    [Serializable]
    public class modVerifyInstruction
    {
        public InstructionType InstructionType { get; set; }
        /// <summary>
        /// IsReVerify and IsAllVerify are independent flags, both false by default, so a request
        /// states each one separately.
        /// </summary>
        public bool IsReVerify { get; set; }
        public bool IsAllVerify { get; set; }
        /// <summary>
        /// Null until assigned; an empty list and a null list are different states for any code
        /// that reads it.
        /// </summary>
        public List<long> Transactions { get; set; }
        /// <summary>
        /// Nothing in the type pairs a rejection code with an entry of Transactions, so any
        /// matching by position is up to the caller.
        /// </summary>
        public List<string> RejectionCodes { get; set; }
    }

    /// <summary>
    /// Same members as REJInstructionPayIn, so rows can be copied between the two by name.
    /// </summary>
    [Serializable]
    public class VInstructionPayIn
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string CisinName { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Cmaker { get; set; }
        public string CBMPId { get; set; }
        public string Cclientname { get; set; }
        public string LedgerBal { get; set; }
        public string DPCMName { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
        public string creverify { get; set; }
        public string Verify { get; set; }
        public string N { get; set; }
    }

    /// <summary>
    /// Same members as VInstructionPayIn without LedgerBal and DPCMName.
    /// </summary>
    [Serializable]
    public class REInstructionPayIn
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string CisinName { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Cmaker { get; set; }
        public string CBMPId { get; set; }
        public string Cclientname { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
        public string creverify { get; set; }
        public string Verify { get; set; }
        public string N { get; set; }
    }

    /// <summary>
    /// Extends the REJInstructionPayOut members with a numeric consideration and buyer bank and
    /// payment details.
    /// </summary>
    [Serializable]
    public class VInstructionPayOut
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public string cTransferReason { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string CISINName { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string DPBPID { get; set; }
        public string Ctargetclientid { get; set; }
        public string cotherclientboid { get; set; }
        /// <summary>
        /// A double that defaults to 0, unlike the string quantity. It is spelled nConsideration
        /// here but Nconsideration on REInstructionPayOut, which matters to case-sensitive mapping.
        /// </summary>
        public double nConsideration { get; set; }
        public string LedgerBal { get; set; }
        public string DPCMName { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
        public string cslipbooktag { get; set; }
        public string creverify { get; set; }
        public string OtherClient { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        /// <summary>
        /// The payment instrument date and payment mode are nullable, so null means not supplied,
        /// which is distinct from a mode of 0.
        /// </summary>
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        public int? NMODEOFPAYMENT { get; set; }
    }

    /// <summary>
    /// Compared with VInstructionPayOut, this row lacks LedgerBal, creverify and OtherClient and
    /// puts Cclientname near the top, so member order does not match.
    /// </summary>
    [Serializable]
    public class REInstructionPayOut
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public string Cclientname { get; set; }
        public string cTransferReason { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string CISINName { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string DPBPID { get; set; }
        public string Verify { get; set; }
        public string cchecker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string Ctargetclientid { get; set; }
        public string cotherclientboid { get; set; }
        public double Nconsideration { get; set; }
        public string Cmaker { get; set; }
        public string cslipbooktag { get; set; }
        public string DPCMName { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        public int? NMODEOFPAYMENT { get; set; }
    }

    /// <summary>
    /// Same members as REJInstructionInterSettelement.
    /// </summary>
    [Serializable]
    public class VInstructionInterSettelement
    {
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nserialno { get; set; }
        public string Cfrommarketcode { get; set; }
        public string Cfromsettlementno { get; set; }
        public string ctomarketcode { get; set; }
        public string Ctosettlementno { get; set; }
        public string Nquantity { get; set; }
        public string Cmaker { get; set; }
        public string cccid { get; set; }
        public string LedgerBal { get; set; }
        public string Cclientname { get; set; }
        public string Cinstructionreferenceno { get; set; }
        public string Cpoolaccountno { get; set; }
        public string cchecker { get; set; }
        public string creverify { get; set; }
        public string Verify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
    }

    /// <summary>
    /// Lacks cccid, LedgerBal, creverify, Ntransaction and Nsubtransaction, so this row carries no
    /// transaction number that could go into Transactions.
    /// </summary>
    [Serializable]
    public class REInstructionInterSettelement
    {
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nserialno { get; set; }
        public string Cfrommarketcode { get; set; }
        public string Cfromsettlementno { get; set; }
        public string ctomarketcode { get; set; }
        public string Ctosettlementno { get; set; }
        public string Nquantity { get; set; }
        public string Cmaker { get; set; }
        public string Cclientname { get; set; }
        public string Cinstructionreferenceno { get; set; }
        public string Cpoolaccountno { get; set; }
        public string cchecker { get; set; }
        public string Verify { get; set; }
    }

    /// <summary>
    /// Adds AcSerialNo, a numeric consideration, SlipBookTag and buyer payment details to the
    /// REJInstructionInterDepository members.
    /// </summary>
    [Serializable]
    public class VInstructionInterDepository
    {
        public string Nserialno { get; set; }
        /// <summary>
        /// A second serial value held alongside Nserialno; the two are independent strings.
        /// </summary>
        public string AcSerialNo { get; set; }
        public string Cclientboid { get; set; }
        public string cTransferReason { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Ctargetclientid { get; set; }
        public string Cothersettlement { get; set; }
        public double Nconsideration { get; set; }
        public string Cmaker { get; set; }
        public string LedgerBal { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string creverify { get; set; }
        public string cchecker { get; set; }
        /// <summary>
        /// Spelled SlipBookTag here but cslipbooktag on the pay-out rows, so shared handling must
        /// use each type's own spelling.
        /// </summary>
        public string SlipBookTag { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        public int? NMODEOFPAYMENT { get; set; }
    }

    /// <summary>
    /// Compared with VInstructionInterDepository, this row lacks AcSerialNo, LedgerBal, SlipBookTag
    /// and creverify.
    /// </summary>
    [Serializable]
    public class REInstructionInterDepository
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public string cTransferReason { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Ctargetclientid { get; set; }
        public string Cothersettlement { get; set; }
        public string Cmaker { get; set; }
        public double Nconsideration { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        public int? NMODEOFPAYMENT { get; set; }
    }

    /// <summary>
    /// Same members as REJInstructionPool.
    /// </summary>
    [Serializable]
    public class VInstructionPool
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string CCMID { get; set; }
        public string Cmaker { get; set; }
        public string cothermarketcode { get; set; }
        public string cothersettlementno { get; set; }
        public string LedgerBal { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string creverify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
    }

    /// <summary>
    /// Same members as VInstructionPool, including LedgerBal and creverify, unlike most RE types,
    /// which drop them.
    /// </summary>
    [Serializable]
    public class REInstructionPool
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string CCMID { get; set; }
        public string Cmaker { get; set; }
        public string cothermarketcode { get; set; }
        public string cothersettlementno { get; set; }
        public string LedgerBal { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string creverify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
    }

    /// <summary>
    /// Here NTRANSACTION is an int, so it widens to long implicitly when added to Transactions and
    /// needs no parse, while NSERIALNO stays text.
    /// </summary>
    [Serializable]
    public class modAcCloseTransInst
    {
        public string NSERIALNO { get; set; }
        public string Cclientboid { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// Not nullable, so an unset execution date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DEXECUTIONDATE { get; set; }
        public string COTHERDPID { get; set; }
        public string CTRANSFERREASON { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public string CREASONDESCRIPTION { get; set; }
        /// <summary>
        /// The demise indicator and account closure flag are plain strings; the type itself does
        /// not limit their values.
        /// </summary>
        public string CDEMISEINDICATORFLAG { get; set; }
        public string CACCOUNTCLOSUREFLAG { get; set; }
        public string CVERIFY { get; set; }
        public string Cmaker { get; set; }
        public int NTRANSACTION { get; set; }
        public int NSUBTRANSACTION { get; set; }
        public string CCHECKER { get; set; }
    }
}
