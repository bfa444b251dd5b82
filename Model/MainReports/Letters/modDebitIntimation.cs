using System;
using Model.Settings;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// Debit-intimation letter: dues as on ToDate for the client and branch range; ReportType1 Email
    /// mails each client instead, CPHONENO is the help-line number in the mail.
    /// </summary>
    [Serializable]
    public class DebitIntimationParam : ReportBase
    {
        public ReportType1 ReportType1 { get; set; }
        public string CPHONENO { get; set; }
    }

    /// <summary>
    /// One client account with dues outstanding as on a date.
    /// </summary>
    [Serializable]
    public class modDebitIntimation
    {
        public int INDEX { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTFAXNO { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public double NBAL { get; set; }
        public string dAccountopeningDate { get; set; }
        public string CEMAILADDRESS { get; set; }
        public DateTime? DDATEOFBIRTH { get; set; }
        public string CITPANNUMBER { get; set; }
        public DateTime ASONDATE { get; set; }
    }
}
