using System;

namespace Model.MainReports.Masters.Chequebook
{
    /// <summary>
    /// The days of the period (FromDate to ToDate) on which slip books moved.
    /// </summary>
    [Serializable]
    public class modDISInwardOutwardParam : ReportBase
    {
    }

    /// <summary>
    /// Books of one tag received, issued and destroyed on a date, and the stock left that evening.
    /// </summary>
    [Serializable]
    public class modDISInwardOutward
    {
        public DateTime DINWARDDATE { get; set; }
        public long TOTALINWARD { get; set; }
        public long TOTALOUTWARD { get; set; }
        public long BALANCE { get; set; }
        public long TOTALDESTROY { get; set; }
        public string CSLIPBOOKTAG { get; set; }
    }
}
