using System;
using Model.Settings;

namespace Model.MainReports
{
    /// <summary>
    /// What every report request carries: the report and its form, the period and the client and
    /// branch range; the branch pair is also a branch pick-list row.
    /// </summary>
    [Serializable]
    public class ReportBase
    {
        public ReportName ReportName { get; set; }
        public ReportType ReportType { get; set; }
        public string ReportFileName { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
    }
}
