using System;

namespace Model.Utility
{
    /// <summary>
    /// One line of the daily hit report: a hit, or a count per option, per operator or per hour.
    /// </summary>
    [Serializable]
    public class modDailyHitReport
    {
        public string CMENUNAME { get; set; }
        public string CFIREDFROM { get; set; }
        public string COPERATOR { get; set; }
        public string CTIMEACCESSED { get; set; }
        public string CACCESSEDFROM { get; set; }
        public string CLOGINCOMPUTER { get; set; }
        public string COPTION { get; set; }
        public double TIMES { get; set; }
        public string OPERATOR { get; set; }
        public double HITS { get; set; }
        public string CHOURS { get; set; }
        public double TOTALCOUNT { get; set; }
    }

    /// <summary>
    /// The hits asked for: the date, and a menu option and an operator (blank = all).
    /// </summary>
    [Serializable]
    public class modDailyHitReportParam
    {
        public DateTime DTRANSDATE { get; set; }
        public string CMENUNAME { get; set; }
        public string COPERATOR { get; set; }
    }
}
