/*
 * Request and row shapes for four slip reports: the POA list, pending slips, reconciliation detail
 * and reconciliation summary. Each report pairs a criteria class with the row class it returns.
 * None of the classes has logic of its own. All are marked Serializable, so serializers that
 * honour that attribute can copy them whole.
 */
using System;

namespace Model.MainReports.SlipReconciliation
{
    /// <summary>
    /// POA list criteria: execution date range, optional POA id.
    /// </summary>
    [Serializable]
    public class modPOAList
    {
        public DateTime dFromDate { get; set; }
        public DateTime dToDate { get; set; }
        /// <summary>
        /// cPOAID is null when not set, because strings default to null. The two dates have no
        /// empty state and read DateTime.MinValue when unset.
        /// </summary>
        public string cPOAID { get; set; }
    }

    /// <summary>
    /// One row of the POA list. NQUANTITY is a long, so it holds only whole values, while VALUE is
    /// a double and can carry fractions.
    /// </summary>
    [Serializable]
    public class POAList
    {
        public int NSERIALNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public long NQUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CMARKETCODE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public double VALUE { get; set; }
        public string CMAKER { get; set; }
    }

    /// <summary>
    /// Unreconciled slips executed up to dAsOnDate, optionally of one branch.
    /// </summary>
    [Serializable]
    public class SlipPendingParam
    {
        public DateTime dAsOnDate { get; set; }
        public string BranchCode { get; set; }
        /// <summary>
        /// IsRetriveZoom is a plain bool, so a request that never sets it reads false.
        /// </summary>
        public bool IsRetriveZoom { get; set; }
    }

    /// <summary>
    /// One pending slip row. dEXECDATE is the only nullable date here, so code that reads these
    /// rows must allow it to be null.
    /// </summary>
    [Serializable]
    public class modSlipPending
    {
        public long nSLIPNO { get; set; }
        public string cIT { get; set; }
        public string cBRCODE { get; set; }
        public string cMODE { get; set; }
        public DateTime? dEXECDATE { get; set; }
        public string cBOID { get; set; }
        public string cBONAME { get; set; }
        public int nNOOFDAYS { get; set; }
        public string cSLIPBOOKTAG { get; set; }
    }

    /// <summary>
    /// Reconciled slips executed in the date range, optionally of one branch.
    /// </summary>
    [Serializable]
    public class SlipReconciliationDetailParam
    {
        public DateTime dFromDate { get; set; }
        public DateTime dToDate { get; set; }
        public string BranchCode { get; set; }
    }

    /// <summary>
    /// Detail row. CDATE is held as text rather than a DateTime, so it sorts and compares as a
    /// string unless it is parsed first.
    /// </summary>
    [Serializable]
    public class modSlipReconciliationDetail
    {
        public string CDATE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CTYPE { get; set; }
        public long NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CLIENTNAME { get; set; }
        public string CISSUEDTO { get; set; }
        /// <summary>
        /// NQTY is a double here, while POAList keeps its NQUANTITY as a long.
        /// </summary>
        public double NQTY { get; set; }
        public double NASONVAL { get; set; }
        public double NTODAYVAL { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
    }

    /// <summary>
    /// Slips executed in the date range, optionally of one branch.
    /// </summary>
    [Serializable]
    public class SlipReconciliationSummaryParam
    {
        public DateTime dFromDate { get; set; }
        public DateTime dToDate { get; set; }
        public string BranchCode { get; set; }
    }

    /// <summary>
    /// Summary row. The three dates are nullable and stay null when absent. NTOTAL, NRECODONE and
    /// NRECOPENDING are plain doubles and default to 0.
    /// </summary>
    [Serializable]
    public class modSlipReconciliationSummary
    {
        public DateTime? DDATEOFISSUE { get; set; }
        public string CBRANCHCODE { get; set; }
        public DateTime? DEXECUTIONDATE { get; set; }
        public string CFILETYPE { get; set; }
        public string CENTRYMETHOD { get; set; }
        public double NTOTAL { get; set; }
        public double NRECODONE { get; set; }
        public double NRECOPENDING { get; set; }
        public string CRECONCILEDBY { get; set; }
        public DateTime? DRECONCILEDON { get; set; }
    }
}
