/*
 * Defines row shapes for instruction lines listed for rejection (the REJ types) and for
 * unverifying (the UN types), one pair for each of pay-in, pay-out, inter-settlement,
 * inter-depository and pool. Each is a serializable property bag with no behaviour. Apart from
 * Dexecutiondate, every member is a string, so serial numbers, quantities, balances and
 * transaction numbers arrive as text and must be parsed before any arithmetic or numeric
 * comparison. Every UN type drops LedgerBal and creverify from its REJ counterpart, and some drop
 * further members as well.
 */
using System;

namespace Model.Transactions
{
    /// <summary>
    /// A pay-in (or DIS) line pending verification, as listed for rejection.
    /// </summary>
    [Serializable]
    public class REJInstructionPayIn
    {
        /// <summary>
        /// Kept as text, so sorting rows by it is lexical: "10" sorts before "9" unless each value
        /// is parsed first.
        /// </summary>
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        /// <summary>
        /// Not nullable, so a row built without a date holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string CisinName { get; set; }
        /// <summary>
        /// A quantity such as "100" must be parsed, for example with double.Parse, before it can be
        /// totalled or checked against LedgerBal, which is also text.
        /// </summary>
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Cmaker { get; set; }
        public string CBMPId { get; set; }
        public string Cclientname { get; set; }
        public string LedgerBal { get; set; }
        public string DPCMName { get; set; }
        /// <summary>
        /// Transaction numbers are strings here, but modVerifyInstruction.Transactions is a
        /// List&lt;long&gt;, so moving a row's number into it needs a parse, for example "1234"
        /// becomes 1234L.
        /// </summary>
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
        /// <summary>
        /// creverify and Verify are separate text values on the same row, and nothing in the type
        /// ties one to the other.
        /// </summary>
        public string creverify { get; set; }
        public string Verify { get; set; }
        public string N { get; set; }
    }

    /// <summary>
    /// A pay-out (or DIS debit) line pending verification, as listed for rejection.
    /// </summary>
    [Serializable]
    public class REJInstructionPayOut
    {
        /// <summary>
        /// Pay-out rows add a transfer reason, a target client and another client's BOID to the
        /// pay-in shape, and they drop CBMPId and N.
        /// </summary>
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
        /// <summary>
        /// Ctargetclientid, cotherclientboid and OtherClient are three independent members; filling
        /// one does not fill the others.
        /// </summary>
        public string Ctargetclientid { get; set; }
        public string cotherclientboid { get; set; }
        public string LedgerBal { get; set; }
        public string DPCMName { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
        /// <summary>
        /// The slip book tag appears only on the pay-out rows in this group.
        /// </summary>
        public string cslipbooktag { get; set; }
        public string creverify { get; set; }
        public string OtherClient { get; set; }
    }

    /// <summary>
    /// An inter-settlement line pending verification, as listed for rejection.
    /// </summary>
    [Serializable]
    public class REJInstructionInterSettelement
    {
        /// <summary>
        /// Inter-settlement rows have no client BOID. They describe a move from one market and
        /// settlement pair to another, and the pool account and instruction reference identify the
        /// line.
        /// </summary>
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nserialno { get; set; }
        public string Cfrommarketcode { get; set; }
        public string Cfromsettlementno { get; set; }
        /// <summary>
        /// The mixed casing (ctomarketcode beside Cfrommarketcode) must be kept exactly, because C#
        /// member names are case-sensitive and name-based binding or mapping will not pair
        /// different spellings.
        /// </summary>
        public string ctomarketcode { get; set; }
        public string Ctosettlementno { get; set; }
        public string Nquantity { get; set; }
        public string Cmaker { get; set; }
        /// <summary>
        /// The lowercase cccid differs from the CCMID spelling on the pool rows, and the two are
        /// separate members of different types.
        /// </summary>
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
    /// An inter-depository line pending verification, as listed for rejection.
    /// </summary>
    [Serializable]
    public class REJInstructionInterDepository
    {
        /// <summary>
        /// Inter-depository rows carry a target client and an other-settlement value in addition to
        /// the pay-in style fields.
        /// </summary>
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
        /// <summary>
        /// Cothersettlement exists here but not on UNInstructionInterDepository, so copying a row
        /// of this type into that one loses it.
        /// </summary>
        public string Cothersettlement { get; set; }
        public string Cmaker { get; set; }
        public string LedgerBal { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string creverify { get; set; }
        public string cchecker { get; set; }
    }

    /// <summary>
    /// A pool line pending verification, as listed for rejection.
    /// </summary>
    [Serializable]
    public class REJInstructionPool
    {
        /// <summary>
        /// Pool rows name a clearing member in CCMID, plus an other market and settlement pair for
        /// the line.
        /// </summary>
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
        /// <summary>
        /// cothermarketcode and cothersettlementno start with a lowercase c, unlike most members
        /// here, and any name-matched binding must use this exact spelling.
        /// </summary>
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
    /// A verified pay-in line, as listed for unverifying.
    /// </summary>
    [Serializable]
    public class UNInstructionPayIn
    {
        /// <summary>
        /// Same members as REJInstructionPayIn except LedgerBal, DPCMName and creverify, so a
        /// mapper from the REJ row can copy the rest by name.
        /// </summary>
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
        public string Verify { get; set; }
        public string N { get; set; }
    }

    /// <summary>
    /// A verified pay-out line, as listed for unverifying.
    /// </summary>
    [Serializable]
    public class UNInstructionPayOut
    {
        /// <summary>
        /// Compared with REJInstructionPayOut, this row also lacks Ctargetclientid and
        /// cotherclientboid but keeps OtherClient and cslipbooktag.
        /// </summary>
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
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
        public string cslipbooktag { get; set; }
        public string OtherClient { get; set; }
    }

    /// <summary>
    /// A verified inter-settlement line, as listed for unverifying.
    /// </summary>
    [Serializable]
    public class UNInstructionInterSettelement
    {
        /// <summary>
        /// Same members as REJInstructionInterSettelement except LedgerBal and creverify.
        /// </summary>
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
        public string Cclientname { get; set; }
        public string Cinstructionreferenceno { get; set; }
        public string Cpoolaccountno { get; set; }
        public string cchecker { get; set; }
        public string Verify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
    }

    /// <summary>
    /// A verified inter-depository line, as listed for unverifying.
    /// </summary>
    [Serializable]
    public class UNInstructionInterDepository
    {
        /// <summary>
        /// Compared with REJInstructionInterDepository, this row also lacks Cothersettlement, so
        /// only Ctargetclientid identifies the counterparty.
        /// </summary>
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
        public string Cmaker { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
    }

    /// <summary>
    /// A verified pool line, as listed for unverifying.
    /// </summary>
    [Serializable]
    public class UNInstructionPool
    {
        /// <summary>
        /// Same members as REJInstructionPool except LedgerBal and creverify.
        /// </summary>
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string CCMID { get; set; }
        /// <summary>
        /// Spelled cmaker here but Cmaker on REJInstructionPool, so a case-sensitive copy by member
        /// name leaves this value unset.
        /// </summary>
        public string cmaker { get; set; }
        public string cothermarketcode { get; set; }
        public string cothersettlementno { get; set; }
        public string Cclientname { get; set; }
        public string Verify { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string cchecker { get; set; }
    }
}
