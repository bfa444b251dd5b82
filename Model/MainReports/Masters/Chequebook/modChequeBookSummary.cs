using System;

namespace Model.MainReports.Masters.Chequebook
{
    /// <summary>
    /// Slip books received into stock in the period (FromDate to ToDate).
    /// </summary>
    [Serializable]
    public class ChequeBookSummaryParam : ReportBase
    {
    }

    /// <summary>
    /// The books received on a date, by book type, book size, format and series.
    /// </summary>
    [Serializable]
    public class modChequeBookSummary
    {
        public string CBOOKTYPE { get; set; }
        public DateTime DINWARDDATE { get; set; }
        public int NNOOFBOOKS { get; set; }
        public int NNOOFSLIPSPERBOOK { get; set; }
        public string COPERATOR { get; set; }
        public string CDISFORMAT { get; set; }
        public string CSERIALNOPFX { get; set; }
    }
}
