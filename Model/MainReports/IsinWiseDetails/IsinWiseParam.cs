using System;

namespace Model.MainReports.IsinWiseDetails
{
    /// <summary>
    /// FromClientCode..ToClientCode is the ISIN range (blank: all); holdings as on HoldingDate,
    /// transactions from FromDate to ToDate. bGetWithDetails also returns the details of the first
    /// ISIN found.
    /// </summary>
    [Serializable]
    public class IsinWiseParam
    {
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
        public bool bGetWithDetails { get; set; }
        public DateTime HoldingDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
