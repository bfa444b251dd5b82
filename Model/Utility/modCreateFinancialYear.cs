using System;

namespace Model.Utility
{
    /// <summary>
    /// A financial year of a company.
    /// </summary>
    [Serializable]
    public class modCreateFinancialYear
    {
        public string CompanyName { get; set; }
        public string FinancialYear { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
