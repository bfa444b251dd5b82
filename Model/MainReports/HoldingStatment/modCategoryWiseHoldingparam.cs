using System;

namespace Model.MainReports.HoldingStatment
{
    /// <summary>
    /// The category chosen from the category list (CustStatusCode, 0 for the promoters) and the
    /// holding date.
    /// </summary>
    [Serializable]
    public class modCategoryWiseHoldingparam
    {
        public int CustStatusCode { get; set; }
        public DateTime HoldingDate { get; set; }
    }
}
