using System;
using Model.Settings;

namespace Model.MainReports.ClientWiseDetails
{
    /// <summary>
    /// The accounts whose first holder has the PAN CITPANNUMBER: DP595 their holdings as on
    /// HoldingDate, DP420 their transactions from FromDate to ToDate.
    /// </summary>
    [Serializable]
    public class modPANwiseHoldingCriteria
    {
        public ReportName ReportName { get; set; }
        public string CITPANNUMBER { get; set; }
        public DateTime HoldingDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
