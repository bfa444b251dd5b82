using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the dormancy report: as on DASONDATE, an account without a transaction for
    /// NDORMANTDAYS days or more is dormant; CDORMANTONLY "Y" lists only those.
    /// </summary>
    [Serializable]
    public class DormantAccountParamReport
    {
        public DateTime DASONDATE { get; set; }
        public int NDORMANTDAYS { get; set; }
        public string CDORMANTONLY { get; set; }
    }

    [Serializable]
    public class modDormantAccountReport
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public DateTime DTRANBEFORE { get; set; }
        public DateTime DCURRENTPERIOD { get; set; }
        public int NDAYS { get; set; }
        public int NDORMANTDAYS { get; set; }
        public string CDORMANT { get; set; }
    }
}
