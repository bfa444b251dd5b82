using System;

namespace Model.MainReports
{
    /// <summary>
    /// A bank statement line with the running balance; as the request, CACCOUNTCODE is the bank
    /// account and FromDate/ToDate the period (a default date leaves that end open).
    /// </summary>
    [Serializable]
    public class modBankStatement
    {
        public string CACCOUNTCODE { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime DTRANDATE { get; set; }
        public string CCHEQUENO { get; set; }
        public string CPARTICULARS { get; set; }
        public string CDEPOSITBRANCH { get; set; }
        public double? NCREDITAMOUNT { get; set; }
        public double? NDEBITAMOUNT { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public double? RBALANCE { get; set; }
    }
}
