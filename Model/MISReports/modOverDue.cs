/*
 * Carries the overdue report: a single as-on date goes in. Each row is one instruction with its
 * dates, security, market, settlement, batch, maker, checker, rechecker and status.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the overdue report: instructions not yet executed whose execution date is
    /// before DASONDATE.
    /// </summary>
    [Serializable]
    public class modOverDueCriteria
    {
        public DateTime DASONDATE { get; set; }
    }

    [Serializable]
    public class modOverDue
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// A long here, while the maker/checker rows hold their serial number as a string.
        /// </summary>
        public long NSERIALNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        /// <summary>
        /// This is the date that the criteria's DASONDATE is compared with.
        /// </summary>
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CMARKETCODE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public int NBATCHNO { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CINSTRUCTION { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string CRECHECKER { get; set; }
        public string CTRANSSTATUS { get; set; }
        /// <summary>
        /// Non-nullable, so an unset quantity reads 0 rather than null.
        /// </summary>
        public double NQUANTITY { get; set; }
    }
}
