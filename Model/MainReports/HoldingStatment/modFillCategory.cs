using System;

namespace Model.MainReports.HoldingStatment
{
    /// <summary>
    /// One category of the category-wise holding: a customer type, or the promoters (code 0).
    /// </summary>
    [Serializable]
    public class modFillCategory
    {
        public int CustStatusCode { get; set; }
        public string Category { get; set; }
        public string PassChar { get; set; }
    }
}
