using System;

namespace Model.MainReports.Masters.Chequebook
{
    /// <summary>
    /// Slips used by instructions executed in the period (FromDate to ToDate), of the clients
    /// FromClientCode to ToClientCode (blank: all).
    /// </summary>
    [Serializable]
    public class DailySlipUsageParam : ReportBase
    {
    }

    /// <summary>
    /// One slip used, with its instruction type.
    /// </summary>
    [Serializable]
    public class modDailySlipUsage
    {
        public long NFILETYPE { get; set; }
        public string CDESCRIPTION { get; set; }
        public long NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CDISFORMAT { get; set; }
    }
}
