/*
 * Carries the bill analysis: the criteria (a date range and a band width), one row per amount band
 * with bill counts, totals and percentages, and one zoom row per bill.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Bills dated DFROMDATE to DTODATE, in amount bands NBANDAMOUNT wide.
    /// </summary>
    [Serializable]
    public class modBillAnalysisCriteria
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public double NBANDAMOUNT { get; set; }
    }

    [Serializable]
    public class modBillAnalysis
    {
        public int NORDER { get; set; }
        /// <summary>
        /// NEXCEEDING is a nullable number while NOTEXCEEDING is text, so a band's lower bound may
        /// be absent and its upper bound can hold any text.
        /// </summary>
        public double? NEXCEEDING { get; set; }
        public string NOTEXCEEDING { get; set; }
        public int NNOOFBILLS { get; set; }
        public double NBILLAMOUNT { get; set; }
        public double NBILLINGPERCENTAGE { get; set; }
        public double NBILLAMTPERCENTAGE { get; set; }
    }

    [Serializable]
    public class modBillAnlysisZoom
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public int NBILLNO { get; set; }
        public DateTime DBILLDATE { get; set; }
        public double NAMOUNT { get; set; }
    }
}
