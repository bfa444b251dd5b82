using System;
using Model.Settings;

namespace Model.MainReports.VoucherPrinting
{
    /// <summary>
    /// Vouchers to print: IsReceiptPayment is ReceiptRegister, PaymentRegister or JournalRegister;
    /// FromDate to ToDate, of BranchCode and, for receipts and payments, of the cash or bank account
    /// CACCOUNTCODE (blank: all).
    /// </summary>
    [Serializable]
    public class CashBankRcptPymntParam : ReportBase
    {
        public ReportName IsReceiptPayment { get; set; }
        public string CACCOUNTCODE { get; set; }
    }

    /// <summary>
    /// One line of a printed voucher; INDEX numbers the vouchers.
    /// </summary>
    [Serializable]
    public class modCashBankRcptPymnt
    {
        public int INDEX { get; set; }
        public string CACCCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public DateTime DCASHBANKDATE { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public string CCLIENTCODE { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CRECEIPTCHEQUENO { get; set; }
        public double NDEBITAMOUNT { get; set; }
        public double NCREDITAMOUNT { get; set; }
        public string CENTRYDESCRIPTION { get; set; }
        public string CLASTMODIFIEDBY { get; set; }
    }
}
