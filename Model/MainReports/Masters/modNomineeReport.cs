using System;
using Model.MainReports;

namespace Model.MainReports.Masters
{
    /// <summary>
    /// The nominee register request (ReportName NomineeRegister); any other ReportName asks for
    /// the clients' opening balances. Clients in the client and branch range.
    /// </summary>
    [Serializable]
    public class modNomineeReportParam : ReportBase
    {
    }

    /// <summary>
    /// One client of the nominee register with its three nominees, each address on one line.
    /// </summary>
    [Serializable]
    public class modNomineeRegister
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CNOMINEENAME { get; set; }
        public string CNOMINEEADDRESS1 { get; set; }
        public DateTime? DNOMINEEMINORDOB { get; set; }
        public string CNOMINEEMINOR { get; set; }
        public string CSHNOMINEENAME { get; set; }
        public string CSHNOMINEEADDRESS1 { get; set; }
        public DateTime? DSHNOMINEEDOB { get; set; }
        public string CSHNOMINEEMINOR { get; set; }
        public string CTHNOMINEENAME { get; set; }
        public string CTHNOMINEEADDRESS1 { get; set; }
        public DateTime? DTHNOMINEEDOB { get; set; }
        public string CTHNOMINEEMINOR { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
    }

    /// <summary>
    /// The opening balance of a client's account: debit or credit.
    /// </summary>
    [Serializable]
    public class modOpeningBalance
    {
        public string CACCOUNTCODE { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public double? NDEBIT { get; set; }
        public double? NCREDIT { get; set; }
    }
}
