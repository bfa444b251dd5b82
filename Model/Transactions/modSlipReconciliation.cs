/*
 * Holds the request and row shapes for slip reconciliation, all plain serializable data with no
 * behaviour. SlipReconciliationParam carries a branch, serial number, execution date, slip book
 * tag and cIT as filter values, plus an optional SlipList of rows. Each modSlipReconciliation row
 * joins a slip's header values with one line's ISIN, quantity and maker and checker fields, and
 * has a Select flag. modSlipBookBranch repeats only that line-level subset.
 */
using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// Slips of a branch executed on a date (and the zoom of one slip); SlipList carries the slips
    /// to mark (Select) or unmark when saving.
    /// </summary>
    [Serializable]
    public class SlipReconciliationParam
    {
        public string BranchCode { get; set; }
        public string cSerialNo { get; set; }
        /// <summary>
        /// Not nullable, so a request that never sets it carries DateTime.MinValue as its date.
        /// </summary>
        public DateTime dExecutionDate { get; set; }
        public string cSlipBookTag { get; set; }
        public string cIT { get; set; }
        /// <summary>
        /// Null unless assigned, so code reading it must check for null before it iterates.
        /// </summary>
        public List<modSlipReconciliation> SlipList { get; set; }
    }

    /// <summary>
    /// The slip's execution and issue dates are nullable, but DINSTDATETIME is not, so an unset
    /// instruction time reads as DateTime.MinValue.
    /// </summary>
    [Serializable]
    public class modSlipReconciliation
    {
        public string cSLIPNO { get; set; }
        public string cIT { get; set; }
        public string cBRCODE { get; set; }
        public string cCMODE { get; set; }
        public DateTime? dEXECDATE { get; set; }
        public string cBOID { get; set; }
        public string cBONAME { get; set; }
        public string cFMKTTYPE { get; set; }
        public string cFROMSETT { get; set; }
        public string cTMKTTYPE { get; set; }
        public string cTOSETT { get; set; }
        public string cRECO { get; set; }
        /// <summary>
        /// A bool that defaults to false, so rows are unmarked unless the caller sets Select
        /// explicitly.
        /// </summary>
        public bool Select { get; set; }
        public string cSERIALNO { get; set; }
        /// <summary>
        /// Entry method is held twice, as the string cENTRYMETHOD and the int NENTRYMETHOD, and
        /// nothing keeps the two in step.
        /// </summary>
        public string cENTRYMETHOD { get; set; }
        public string cFILETYPE { get; set; }
        public string cSLIPBOOKTAG { get; set; }
        public DateTime? dDDATEOFISSUE { get; set; }
        public long nNBATCHNO { get; set; }
        public string CTRANSFERREASON { get; set; }
        public double NCONSIDARATIONAMOUNT { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double NQUANTITY { get; set; }
        public string CDPID { get; set; }
        public string COTHERCLIENTID { get; set; }
        public string CSTATUS { get; set; }
        public string CLDINSTREFNO { get; set; }
        public string CBOINSTRUCTIONREF { get; set; }
        public DateTime DINSTDATETIME { get; set; }
        public int NENTRYMETHOD { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string CRECHECKER { get; set; }
        public string CPOA { get; set; }
    }

    /// <summary>
    /// Same members as the line part of modSlipReconciliation, but spelled CSERIALNO instead of
    /// cSERIALNO, which matters to case-sensitive mapping.
    /// </summary>
    [Serializable]
    public class modSlipBookBranch
    {
        public string CSERIALNO { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double NQUANTITY { get; set; }
        public string CDPID { get; set; }
        public string COTHERCLIENTID { get; set; }
        public string CSTATUS { get; set; }
        public string CLDINSTREFNO { get; set; }
        public string CBOINSTRUCTIONREF { get; set; }
        public DateTime DINSTDATETIME { get; set; }
        public int NENTRYMETHOD { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string CRECHECKER { get; set; }
    }
}
