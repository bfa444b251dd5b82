/*
 * Serializable carriers for the export screens. Parameter classes name what to export: a type,
 * optionally a maker, and optionally an explicit list of transaction numbers. Row classes each
 * hold one listed line and contain no logic. Quantities are typed differently across them: text in
 * the pay-in, pay-out, inter-depository, inter-settlement, pool, remat and pledge rows; double in
 * the pending rows; int in TempExportDemat; long in modExportBulkInst. DateTime properties are
 * non-nullable except in modExportBulkInst and modLDDematComparison, so an unset date there reads
 * as DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using Model.Settings;

namespace Model.Files
{
    /// <summary>
    /// The instruction type of the export screen.
    /// </summary>
    [Serializable]
    public class ParametersExportInstruction
    {
        /// <summary>
        /// This is the type that the data layer's TypeFilter turns into SQL; for example, PayIn
        /// becomes CSLIPBOOKTAG = 'S'.
        /// </summary>
        public InstructionType instructionType { get; set; }
    }

    /// <summary>
    /// The instructions to write to the depository upload file: those of the type among the new
    /// ones, or only the listed transactions when given.
    /// </summary>
    [Serializable]
    public class TempExportInstruction
    {
        public InstructionType instructionType { get; set; }
        public List<long> Transactions { get; set; }
    }

    /// <summary>
    /// One pay-in row. Every field except Dexecutiondate is text, so the serial, quantity and
    /// transaction numbers must be parsed before any arithmetic. NStatus exists only in this pay
    /// row.
    /// </summary>
    [Serializable]
    public class TempExportPayIn
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public string Cclientname { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Verify { get; set; }
        public string NStatus { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
    }

    /// <summary>
    /// Same fields as TempExportPayIn, without NStatus and with Ctargetclientid added.
    /// </summary>
    [Serializable]
    public class TempExportPayOut
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public string Cclientname { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Ctargetclientid { get; set; }
        public string Verify { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
    }

    /// <summary>
    /// Property for property identical to TempExportPayOut.
    /// </summary>
    [Serializable]
    public class TempExportInterDepository
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public string Cclientname { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Ctargetclientid { get; set; }
        public string Verify { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
    }

    /// <summary>
    /// Has no client BO id. The row carries Cpoolaccountno, the from-market code, the from- and
    /// to-settlement numbers, and Cinstructionreferenceno.
    /// </summary>
    [Serializable]
    public class TempExportInterSettlement
    {
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nserialno { get; set; }
        public string Cfrommarketcode { get; set; }
        public string Cfromsettlementno { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Ctosettlementno { get; set; }
        public string Nquantity { get; set; }
        public string Cinstructionreferenceno { get; set; }
        public string Verify { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string Cpoolaccountno { get; set; }
        public string Cclientname { get; set; }
    }

    /// <summary>
    /// Uses the TempExportPayOut fields without Ctargetclientid, and adds CCMID plus the other
    /// side's market code and settlement number.
    /// </summary>
    [Serializable]
    public class TempExportPoolToPool
    {
        public string Nserialno { get; set; }
        public string Cclientboid { get; set; }
        public string Cclientname { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string CCMID { get; set; }
        public string Verify { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string Cothermarketcode { get; set; }
        public string Cothersettlementno { get; set; }
    }

    /// <summary>
    /// Unlike the Temp rows, NTRANSACTION and NSUBTRANSACTION are long here and CCHECKER is
    /// carried. Most names match columns of the verify lines query, such as CDEMISEINDICATORFLAG
    /// and CACCOUNTCLOSUREFLAG. That query casts NSERIALNO to text, which fits the string property
    /// here.
    /// </summary>
    [Serializable]
    public class modAcClosuerTransmission
    {
        public string NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string COTHERDPID { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public string CREASONDESCRIPTION { get; set; }
        public string CDEMISEINDICATORFLAG { get; set; }
        public string CACCOUNTCLOSUREFLAG { get; set; }
        public string CVERIFY { get; set; }
        public string CMAKER { get; set; }
        public long NTRANSACTION { get; set; }
        public long NSUBTRANSACTION { get; set; }
        public string CCHECKER { get; set; }
    }

    /// <summary>
    /// Nquantity is a double here, unlike the text quantity of the export rows. Creverify matches
    /// the CREVERIFY column of the verify lines query, which is 'N' while CRECHECKER is null and
    /// 'Y' otherwise.
    /// </summary>
    [Serializable]
    public class TempExportPendingInstructionPay
    {
        public string Cclientboid { get; set; }
        public string Cclientname { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public double Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Nserialno { get; set; }
        public string Creverify { get; set; }
    }

    /// <summary>
    /// Uses the pool account rather than a client BO id, with only the from-settlement number;
    /// quantity is a double as in the other pending rows.
    /// </summary>
    [Serializable]
    public class TempExportPendingSettlement
    {
        public string Cpoolaccountno { get; set; }
        public string Cclientname { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public double Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Cfromsettlementno { get; set; }
        public string Nserialno { get; set; }
        public string Creverif { get; set; }
    }

    /// <summary>
    /// Has the fields of TempExportPendingInstructionPay plus Cothercmbpid, Cothermarketcode and
    /// Cothersettlementno.
    /// </summary>
    [Serializable]
    public class TempExportPendingPool
    {
        public string Cclientboid { get; set; }
        public string Cclientname { get; set; }
        public DateTime Dexecutiondate { get; set; }
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public double Nquantity { get; set; }
        public string Cmarkettypedesc { get; set; }
        public string Csettlementno { get; set; }
        public string Nserialno { get; set; }
        public string Creverify { get; set; }
        public string Cothercmbpid { get; set; }
        public string Cothermarketcode { get; set; }
        public string Cothersettlementno { get; set; }
    }

    /// <summary>
    /// The demat, remat or pledge export: the records of the type (of one maker when given), or
    /// only the listed transactions when given.
    /// </summary>
    [Serializable]
    public class TempExportDematRemat
    {
        public modTypes.ImportTypes ExportType { get; set; }
        public string Maker { get; set; }
        public List<long> Transactions { get; set; }
    }

    /// <summary>
    /// NQUANTITY and NTRANSACTION are int here. The distinctive-number range is long, and
    /// DDISPATCHDATE cannot be null.
    /// </summary>
    [Serializable]
    public class TempExportDemat
    {
        public DateTime DENTRYDATE { get; set; }
        public string CDRNNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CISINCODE { get; set; }
        public string cCompanyname { get; set; }
        public int NQUANTITY { get; set; }
        public DateTime DDISPATCHDATE { get; set; }
        /// <summary>
        /// The start and end distinctive numbers are long, so values above Int32.MaxValue fit here.
        /// </summary>
        public long NSTARTDISTINCTIVENO { get; set; }
        public long NENDDISTINCTIVENO { get; set; }
        public string CFOLIONUMBER { get; set; }
        public string cclientname { get; set; }
        public int NTRANSACTION { get; set; }
        public string N { get; set; }
        public string csecondholdername { get; set; }
        public string cthirdholdername { get; set; }
    }

    /// <summary>
    /// Every field except DENTRYDATE is text, including NQUANTITY and NRRNNUMBER; modExportBulkInst
    /// carries NRRNNUMBER as int?.
    /// </summary>
    [Serializable]
    public class TempExportRemat
    {
        public DateTime DENTRYDATE { get; set; }
        public string NRRNNUMBER { get; set; }
        public string CRRFNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CISINCODE { get; set; }
        public string ccompanyname { get; set; }
        public string NTYPEOFSECURITIES { get; set; }
        public string NQUANTITY { get; set; }
        public string ctypeoflot { get; set; }
        public string NTRANSACTION { get; set; }
        public string N { get; set; }
        public string CCLIENTNAME { get; set; }
        public string csecondholder { get; set; }
        public string cthirdholder { get; set; }
    }

    /// <summary>
    /// Dpledgereleasedate cannot be null here, so a row with no release date reads
    /// DateTime.MinValue; modExportBulkInst keeps the same date as DateTime?.
    /// </summary>
    [Serializable]
    public class TempExportPledgeInstruction
    {
        public string Nserialno { get; set; }
        public DateTime Ddateofpledge { get; set; }
        public string Cpledgorboid { get; set; }
        public string Cclientname { get; set; }
        public string Cisinname { get; set; }
        public string Cisincode { get; set; }
        public string Nquantity { get; set; }
        public string Cpledgeedpid { get; set; }
        public string Cpledgeeclientid { get; set; }
        public string Cagreementno { get; set; }
        public string Norderrefno { get; set; }
        public DateTime Dpledgereleasedate { get; set; }
        public string Cmaker { get; set; }
        public string Ntransaction { get; set; }
        public string Nsubtransaction { get; set; }
        public string N { get; set; }
    }

    /// <summary>
    /// Wraps a single date, so a list of dates can travel as objects with an EntryDate property.
    /// </summary>
    [Serializable]
    public class DateCollection
    {
        public DateTime EntryDate { get; set; }
    }

    /// <summary>
    /// The DIS and holding exports: the execution (or holding) dates from FromDate to ToDate.
    /// </summary>
    [Serializable]
    public class modDisExport
    {
        /// <summary>
        /// Both bounds are non-nullable, so an unset bound arrives as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Holds the columns of the pay, inter-settlement, pledge, demat and remat rows side by side.
    /// The pledge release date, the distinctive numbers and NRRNNUMBER are nullable, so a row of
    /// another kind can leave them null. NQUANTITY and NORDERREFNO are long and default to 0.
    /// </summary>
    [Serializable]
    public class modExportBulkInst
    {
        public string CTRANTYPE { get; set; }
        public string NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public long NQUANTITY { get; set; }
        public string CFRMRKT { get; set; }
        public string CFRSETT { get; set; }
        public string CTOMRKT { get; set; }
        public string CTOSETT { get; set; }
        public string CTRCLID { get; set; }
        public string CVERIFY { get; set; }
        public string CMAKER { get; set; }
        public long NTRANSACTION { get; set; }
        public long NSUBTRANSACTION { get; set; }
        public string CAGREEMENTNO { get; set; }
        public string CPLEDGEECLIENTID { get; set; }
        public string CPLEDGEEDPID { get; set; }
        public long NORDERREFNO { get; set; }
        public DateTime? DPLEDGERELEASEDATE { get; set; }
        public string CDRNNUMBER { get; set; }
        public string CRRFNUMBER { get; set; }
        /// <summary>
        /// These are int? here, although TempExportDemat holds the same numbers as long; a value
        /// above Int32.MaxValue fits there but not here.
        /// </summary>
        public int? NSTARTDISTINCTIVENO { get; set; }
        public int? NENDDISTINCTIVENO { get; set; }
        public string CFOLIONUMBER { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public int? NRRNNUMBER { get; set; }
        public string NTYPEOFSECURITIES { get; set; }
        public string CTYPEOFLOT { get; set; }
        public string CREVERIFY { get; set; }
    }

    /// <summary>
    /// One exported file's log entry: name, file date, import or export date, record and failure
    /// counts as long, user and failure reason.
    /// </summary>
    [Serializable]
    public class modExportedFile
    {
        public string CFILENAME { get; set; }
        public DateTime DFILEDATE { get; set; }
        public DateTime DIMPEXPDATE { get; set; }
        public long NNOOFRECORDS { get; set; }
        public long NFAILURERECORDS { get; set; }
        public string CUSERNAME { get; set; }
        public string CFAILUREREASON { get; set; }
    }

    /// <summary>
    /// NTRANSACTIONNO is an int, and the entry time is kept apart from DENTRYDATE as the string
    /// CENTRYTIME.
    /// </summary>
    [Serializable]
    public class modExportClientModification
    {
        public int NTRANSACTIONNO { get; set; }
        public string CREFERENCENO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CSTATUS { get; set; }
        public DateTime DENTRYDATE { get; set; }
        public string CENTRYTIME { get; set; }
    }

    /// <summary>
    /// A DP demat or transfer line beside its LD counterpart; as a parameter, DEXECDATE is the
    /// execution date compared (all dates when null).
    /// </summary>
    [Serializable]
    public class modLDDematComparison
    {
        public DateTime? DEXECDATE { get; set; }
        public string CSLIPNO { get; set; }
        public string CISINCODE { get; set; }
        public string CSCRIPTNAME { get; set; }
        public string DPID { get; set; }
        public string BOID { get; set; }
        /// <summary>
        /// The DP-side and LD-side quantities and dates are nullable and the ids are strings, so
        /// one side of a pair can be held with the other side left null.
        /// </summary>
        public double? QUANTITY { get; set; }
        public DateTime? DLDEXECDATE { get; set; }
        public string CLDISINCODE { get; set; }
        public string LDDPID { get; set; }
        public string LDBOID { get; set; }
        public double? LDQUANTITY { get; set; }
    }

    /// <summary>
    /// A client's ISIN whose quantity from transactions differs from its holding as on DASONDATE.
    /// </summary>
    [Serializable]
    public class modTranscationHoldingComparison
    {
        public string BoID { get; set; }
        public string ClientName { get; set; }
        public DateTime DASONDATE { get; set; }
        public string ISINName { get; set; }
        public string ISINCode { get; set; }
        public double TranQty { get; set; }
        public double HldQty { get; set; }
        /// <summary>
        /// Diff is stored, not computed from TranQty and HldQty, so whoever fills the row sets its
        /// sign. For example, 100 from transactions against 90 held may be stored as 10 or as -10.
        /// </summary>
        public double Diff { get; set; }
    }
}
