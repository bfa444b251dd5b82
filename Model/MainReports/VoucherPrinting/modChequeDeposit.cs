using System;

namespace Model.MainReports.VoucherPrinting
{
    /// <summary>
    /// Cheques received from FromDate to ToDate into the bank account CACCOUNTCODE (blank: every
    /// bank account), of BranchCode (blank: all).
    /// </summary>
    [Serializable]
    public class ChequeDepositParam : ReportBase
    {
        public string CACCOUNTCODE { get; set; }
    }

    /// <summary>
    /// One cheque of a deposit slip; INDEX numbers the bank accounts.
    /// </summary>
    [Serializable]
    public class modChequeDeposit
    {
        public int INDEX { get; set; }
        public DateTime? DCASHBANKDATE { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CBANKNAME { get; set; }
        public string CCHEQUENUMBER { get; set; }
        public double NCREDITAMOUNT { get; set; }
        public double NVOUCHERAMOUNT { get; set; }
        public string CENTRYDESCRIPTION { get; set; }
    }
}
