/*
 * Holds the inputs and result rows of the high-value transaction report, one criteria object per
 * query and one row object per instruction returned. Both are serializable property bags with no
 * logic of their own.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the high-value report: instructions executed from DFROMDATE to DTODATE whose
    /// value is at least NVALUE.
    /// </summary>
    [Serializable]
    public class modHighValueTxnCriteria
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public double NVALUE { get; set; }
    }

    [Serializable]
    public class modHighValueTransaction
    {
        public long NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// Nullable, like NQUANTITY and NHIGHVALUE, so a row may carry no value here; readers must
        /// check HasValue rather than assume zero.
        /// </summary>
        public DateTime? DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double? NQUANTITY { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string CRECHECKER { get; set; }
        public string CSTATUS { get; set; }
        public double? NHIGHVALUE { get; set; }
    }
}
