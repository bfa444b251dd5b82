using System;

namespace Model.MainReports
{
    /// <summary>
    /// Journal lines from FromDate to ToDate of BranchCode (blank: all), of voucher JVCode (blank:
    /// all).
    /// </summary>
    [Serializable]
    public class modJournalRegisterCriteria : ReportBase
    {
        public string JVCode { get; set; }
    }

    /// <summary>
    /// One journal voucher line.
    /// </summary>
    [Serializable]
    public class modJournalRegister
    {
        public DateTime? DJDATE { get; set; }
        public string CVOUCHER { get; set; }
        public string CACCOUNT { get; set; }
        public string CACCNAME { get; set; }
        public string CDC { get; set; }
        public double? NDRAMT { get; set; }
        public double? NCRAMT { get; set; }
        public string CDESC { get; set; }
        public string CMAKER { get; set; }
        public string CIPADDRESS { get; set; }
    }

    [Serializable]
    public class modJVCode
    {
        public string JVCode { get; set; }
    }
}
