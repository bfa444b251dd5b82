using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the BSDA report: active clients (of one branch, or all when CBRANCHCODE is
    /// empty) with their holdings as on DHOLDINGDATE.
    /// </summary>
    [Serializable]
    public class BSDAReportParam
    {
        public DateTime DHOLDINGDATE { get; set; }
        public string CBRANCHCODE { get; set; }
    }

    [Serializable]
    public class modBSDAReport
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public decimal NVALUE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public decimal NNONDEBTSECURITIESVALUATION { get; set; }
        public decimal NDEBTSECURITIESVALUATION { get; set; }
        public string CBSDAFLAG { get; set; }
    }
}
