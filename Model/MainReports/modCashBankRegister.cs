using System;

namespace Model.MainReports
{
    /// <summary>
    /// The cash or bank account CACCOUNTCODE (CACCOUNTNAME heads the report) from FromDate to
    /// ToDate, of BranchCode (blank: all).
    /// </summary>
    [Serializable]
    public class modCashBankRegisterParam : ReportBase
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
    }

    /// <summary>
    /// One line of a cash or bank book (CBCODE, CBNAME) with the opening and the running balance.
    /// </summary>
    [Serializable]
    public class modCashBankRegister
    {
        public string CBCODE { get; set; }
        public string CBNAME { get; set; }
        public DateTime DCASHBANKDATE { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public string CHEQUENUMBER { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CENTRYDESCRIPTION { get; set; }
        public double? CRECEIPTS { get; set; }
        public double? PAYMENTS { get; set; }
        public double? NVOUCHERAMOUNT { get; set; }
        public double? NOPENINGBALANCE { get; set; }
        public double NBALANCE { get; set; }
        public string CMAKER { get; set; }
        public string CIPADDRESS { get; set; }
    }
}
