using System;

namespace Model.MISReports
{
    /// <summary>
    /// A holding type of the lookup.
    /// </summary>
    [Serializable]
    public class modHoldingType
    {
        public int NHOLDINGTYPE { get; set; }
        public string CHOLDINGTYPEDESCRIPTION { get; set; }
    }

    /// <summary>
    /// Criteria of the holding pattern: client-wise (ReportName.ClientWiseHoldingPattern) or
    /// ISIN-wise, holdings as on DHOLDINGDATE of one holding type (0 = every type).
    /// </summary>
    [Serializable]
    public class modClientWiseHoldingPattern
    {
        public Model.Settings.ReportName ReportName { get; set; }
        public DateTime DHOLDINGDATE { get; set; }
        public int NHOLDINGTYPE { get; set; }
    }

    /// <summary>
    /// One client (or ISIN, in CCLIENTBOID and CCLIENTNAME) with its balance, value and share of
    /// the total value.
    /// </summary>
    [Serializable]
    public class modClientWiseHolding
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public double? NFREEBAL { get; set; }
        public double? NVAL { get; set; }
        public double? NPER { get; set; }
    }
}
