using System;

namespace Model.MainReports
{
    /// <summary>
    /// Clients FromClientCode..ToClientCode (blank: all) of BranchCode (blank: all), ledger from
    /// FromDate to ToDate, holdings as on ToDate.
    /// </summary>
    [Serializable]
    public class modFinancialSummaryParam : ReportBase
    {
    }

    /// <summary>
    /// A client's opening, period and closing ledger totals, its free holding (NFREEBAL), that
    /// holding's value (NVAL) and the cover of the closing debit by it in percent (NPER).
    /// </summary>
    [Serializable]
    public class modFinancialSummary
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public double? NOPENINGDEBIT { get; set; }
        public double? NOPENINGCREDIT { get; set; }
        public double? NCURRENTDEBIT { get; set; }
        public double? NCURRENTCREDIT { get; set; }
        public double? NCLOSINGDEBIT { get; set; }
        public double? NCLOSINGCREDIT { get; set; }
        public double? NFREEBAL { get; set; }
        public double? NVAL { get; set; }
        public double? NPER { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CROCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CLDCLIENTCODE { get; set; }
    }
}
