using System;
using Model.Settings;

namespace Model.MainReports.HoldingStatment
{
    /// <summary>
    /// Branchwiseholding reads BranchCode, Familywiseholding FamilyCode; holdings as on HoldingDate.
    /// </summary>
    [Serializable]
    public class HoldingStatementParam
    {
        public ReportName ReportName { get; set; }
        public string BranchCode { get; set; }
        public string FamilyCode { get; set; }
        public DateTime HoldingDate { get; set; }
    }
}
