using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// The interest JV to post (period, rate, JV series and date, interest income account) and an
    /// account of the screen's list.
    /// </summary>
    [Serializable]
    public class modInterestCalculationJV
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CSERIESCODE { get; set; }
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public DateTime DJVDATE { get; set; }
        public double NINTERESTRATE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CNARRATION { get; set; }
    }

    /// <summary>
    /// One posted interest voucher, as read back from the result file.
    /// </summary>
    [Serializable]
    public class modInterestCal
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string DJVDATE { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public string CINTEREST { get; set; }
        public string CNARRATION { get; set; }
    }
}
