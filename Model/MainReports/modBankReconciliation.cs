using System;

namespace Model.MainReports
{
    /// <summary>
    /// Request of the bank reconciliation statement: the bank or cash account and the date.
    /// </summary>
    [Serializable]
    public class modBankReconciliationparam
    {
        public string CACCOUNTCODE { get; set; }
        public DateTime DASONDATE { get; set; }
    }

    /// <summary>
    /// A voucher of the account not cleared by the bank on the date.
    /// </summary>
    [Serializable]
    public class PaymentNotCleared
    {
        public DateTime DVOUCHERDATE { get; set; }
        public string CVOUCHERNO { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CCHEQUENO { get; set; }
        public string CNARRATION { get; set; }
        public double? NVOUCHERAMT { get; set; }
        public string CDRCR { get; set; }
        public string CACCOUNTCODE1 { get; set; }
        public string CRECEIPTPAYMENT { get; set; }
    }

    /// <summary>
    /// A deposit on the bank statement with no voucher.
    /// </summary>
    [Serializable]
    public class DirectBankDeposits
    {
        public DateTime DTRANDATE { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public string CCHEQUENO { get; set; }
        public string CPARTICULARS { get; set; }
        public double? NCREDITAMOUNT { get; set; }
    }

    /// <summary>
    /// A withdrawal on the bank statement with no voucher.
    /// </summary>
    [Serializable]
    public class DirectBankPayments
    {
        public DateTime DTRANDATE { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public string CCHEQUENO { get; set; }
        public string CPARTICULARS { get; set; }
        public double? NDEBITAMOUNT { get; set; }
    }

    /// <summary>
    /// Book and bank balances of the statement.
    /// </summary>
    [Serializable]
    public class modBankReconciliation
    {
        public double NCLOSINGBALANCE { get; set; }
        public double? NBANKBALANCE { get; set; }
        public string ClosingCrDr { get; set; }
        public string BkCrDr { get; set; }
    }
}
