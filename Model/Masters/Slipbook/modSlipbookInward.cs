using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// The inward screen: a series to save (NTRANSACTIONNO 0 for a new one, prefix CSLIPPERFIX,
    /// CDISFORMAT 'N' for the old format), one of its books in the list (NSTARTBOOKNO, slip range
    /// CSTARTSLIPNO to CENDSLIPNO, Alloted and the client it went to), or its book totals.
    /// </summary>
    [Serializable]
    public class modSlipbookInward : modSlipBase
    {
        public string CSLIPPERFIX { get; set; }
        public string CDISFORMAT { get; set; }
        public string CSTARTSLIPNO { get; set; }
        public string CENDSLIPNO { get; set; }
        public string Alloted { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime? DISSUEDON { get; set; }
        public string CSTATUS { get; set; }
        public long NRECEVIED { get; set; }
        public long NALLOTED { get; set; }
        public long NDESTROYED { get; set; }
    }
}
