/*
 * Shapes the maker/checker report: one criteria object selects the report, and five row types hold
 * its outputs. These are a per-type summary, instruction lines, opened accounts, and DIS issue and
 * stop lines. Every row type except the summary names its maker. The instruction, account-opening
 * and DIS issue rows also name a checker, the instruction row a rechecker as well, and the stop
 * row names no checker.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the maker/checker report, from DFROMDATE to DTODATE: ReportName AccountOpening
    /// gives the accounts opened; otherwise CINSTRUCTIONTYPE "AllInstructionSummary", "DISIssue",
    /// "DISStop", or a slip-book tag (blank for all) for the instructions entered.
    /// </summary>
    [Serializable]
    public class modMakerChekerReportParam
    {
        public Model.Settings.ReportName ReportName { get; set; }
        public string CINSTRUCTIONTYPE { get; set; }
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modMakerChekerAllInstruction
    {
        public string CTP { get; set; }
        public int NTOTAL { get; set; }
        /// <summary>
        /// Nullable, so a type with no quantity shows null rather than 0.
        /// </summary>
        public double? NQUANTITY { get; set; }
        /// <summary>
        /// The lowest and highest serials are strings, not numbers; compared as text, "10" orders
        /// before "9".
        /// </summary>
        public string NMINNSERIAL { get; set; }
        public string NMAXNSERIAL { get; set; }
    }

    [Serializable]
    public class modMakerChekerInstruction
    {
        public DateTime DDATEOFISSUE { get; set; }
        public string NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CISINCODE { get; set; }
        public double? NQUANTITY { get; set; }
        public string CLRT { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINNAME { get; set; }
        /// <summary>
        /// Unlike the nullable quantity, the value is a plain double and reads 0 when unset.
        /// </summary>
        public double NVALUE { get; set; }
        public string CMAKER { get; set; }
        /// <summary>
        /// The checker is spelled CHECKER here and in the DIS issue row, but CCHECKER in the
        /// account-opening row; any name-based column mapping has to use each spelling.
        /// </summary>
        public string CHECKER { get; set; }
        public string CRECHECKER { get; set; }
    }

    [Serializable]
    public class modMakerChekerAccountOpeing
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public DateTime DACCOUNTOPENINGDATE { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
    }

    [Serializable]
    public class modDISIssueMakerChekerInstruction
    {
        public DateTime DISSUEDON { get; set; }
        /// <summary>
        /// Cheque numbers are strings, so leading zeros such as in "000125" survive.
        /// </summary>
        public string CSTARTCHEQUENO { get; set; }
        public string CENDCHEQUENO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// A long, so book numbers beyond the int range fit.
        /// </summary>
        public long NBOOKNUMBER { get; set; }
        public string CMAKER { get; set; }
        public string CHECKER { get; set; }
        public string CSLIPBOOKTAG { get; set; }
    }

    [Serializable]
    public class modDISStopMakerChekerInstruction
    {
        public DateTime DSTOPDATE { get; set; }
        public string CSTARTCHEQUENO { get; set; }
        public string CENDCHEQUENO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CMAKER { get; set; }
        /// <summary>
        /// This row has a maker but no checker property.
        /// </summary>
        public string CSLIPBOOKTAG { get; set; }
    }
}
