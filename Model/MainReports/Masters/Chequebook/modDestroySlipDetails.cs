using System;

namespace Model.MainReports.Masters.Chequebook
{
    /// <summary>
    /// Slip books destroyed in the period (FromDate to ToDate).
    /// </summary>
    [Serializable]
    public class DestroySlipDetailsParam : ReportBase
    {
    }

    /// <summary>
    /// One destroyed slip book, numbered in the report.
    /// </summary>
    [Serializable]
    public class modDestroySlipDetails
    {
        public int Serialno { get; set; }
        public long Bookno { get; set; }
        public long StartSlipno { get; set; }
        public long EndSlipno { get; set; }
        public string SlipBooktag { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CDISFORMAT { get; set; }
    }
}
