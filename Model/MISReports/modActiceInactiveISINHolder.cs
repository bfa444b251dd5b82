using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the ISIN holder list: holdings as on DHOLDINGDATE in ISINs that are active
    /// (CSTATUS "A"), inactive ("I") or either (any other value).
    /// </summary>
    [Serializable]
    public class modActiceInactiveISINHolder
    {
        public DateTime DHOLDINGDATE { get; set; }
        public string CSTATUS { get; set; }
    }

    [Serializable]
    public class ActiceInactiveISINHolderDetails
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public double NFEEBALANCE { get; set; }
        public double NMARKETRATE { get; set; }
        public double NVALUATION { get; set; }
        public double NLEDBALANCE { get; set; }
    }
}
