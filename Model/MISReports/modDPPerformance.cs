/*
 * Carries the DP performance report as plain values: a criteria object, per-book-type summary
 * rows, and zoom rows of single instructions. The summary row and the criteria both carry
 * CINSTTYPE, which links a summary line to its zoom.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the DP performance report: instructions executed from DFROMDATE to DTODATE;
    /// the zoom lists those of the book type CINSTTYPE.
    /// </summary>
    [Serializable]
    public class modDPPerformanceCriteria
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string CINSTTYPE { get; set; }
    }

    [Serializable]
    public class modDPPerformance
    {
        public string CINSTTYPE { get; set; }
        public int NNOOFACCOUNTS { get; set; }
        public int NTOTALTRANSACTION { get; set; }
        public int NTOTALSLIPS { get; set; }
    }

    [Serializable]
    public class modDpPerformanceZoom
    {
        public string NSERIALNO { get; set; }
        public DateTime DTRANDATE { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CSCRIPNAME { get; set; }
        public string CDESCRIPTION { get; set; }
        /// <summary>
        /// A double, so fractional quantities pass through without rounding.
        /// </summary>
        public double NQUANTITY { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        /// <summary>
        /// Both account dates are non-nullable; one left unset reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime DOPENINGDATE { get; set; }
        public DateTime DCLOSINGDATE { get; set; }
    }
}
