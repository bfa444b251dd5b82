using System;

namespace Model.MainReports
{
    /// <summary>
    /// Request of the client ledger: the client, family and branch range, the period and the
    /// financial year; SortOrder is a FinanceReportSortOrder value.
    /// </summary>
    [Serializable]
    public class FinanceReportParam : ReportBase
    {
        public string ClientID { get; set; }
        public string ScreenClientCode { get; set; }
        public string FromFamilyCode { get; set; }
        public string ToFamilyCode { get; set; }
        public bool IsScreen { get; set; }
        public int SortOrder { get; set; }
        public string FinancialYear { get; set; }
        public bool PrintSysAccount { get; set; }
    }
}
