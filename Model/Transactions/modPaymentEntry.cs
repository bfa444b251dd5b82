using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// A cash/bank voucher series offered on the payment entry screen.
    /// </summary>
    [Serializable]
    public class modPaymentVoucherSeries
    {
        public int NFIRMNUMBER { get; set; }
        public string CSERIESCODE { get; set; }
        public string CSERIESDESCRIPTION { get; set; }
        public string CSERIESTAG { get; set; }
        public string CSERIESMONTH { get; set; }
        public string CSERIESTYPE { get; set; }
        public DateTime? DSERIESDATE { get; set; }
        public int NLASTSERIESNO { get; set; }
        public string CBRANCHCODE { get; set; }
        public int NCORRELATE { get; set; }
        public string CBANKCODE { get; set; }
        public string CLDVERIFY { get; set; }
        public string CFINANCIALYEAR { get; set; }
    }

    [Serializable]
    public class modPaymentBranchDetail
    {
        public int NFIRMNUMBER { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
    }

    /// <summary>
    /// A cash or bank account of the payment entry screen.
    /// </summary>
    [Serializable]
    public class modPaymentGeneralAccounts
    {
        public int NFIRMNUMBER { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CGROUPCODE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CDPACCOUNT { get; set; }
    }

    /// <summary>
    /// A ledger account (or a client) that a voucher line may post to.
    /// </summary>
    [Serializable]
    public class modGeneralAcct
    {
        public int NFIRMNUMBER { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CGROUPCODE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CDPACCOUNT { get; set; }
    }

    /// <summary>
    /// Cash/bank voucher header: CACCOUNTCODE is the cash or bank account, CDEBITCREDIT "D" for a
    /// receipt (the account is debited) or "C" for a payment; CDOCUMENT the voucher number, CMUACT
    /// "I" insert or "U" update; PAYMENTDETAILS the party lines the save posts.
    /// </summary>
    [Serializable]
    public class modPaymentEntry
    {
        public DateTime DVOUCHERDATE { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public double NAMOUNT { get; set; }
        public string CCHEQUENUMBER { get; set; }
        public string CDEBITCREDIT { get; set; }
        public string CCONTRAENTRY { get; set; }
        public int NLASTSERIESNO { get; set; }
        public string CDOCUMENT { get; set; }
        public string CENTRYTYPE { get; set; }
        public string CSERIESCODE { get; set; }
        public string CMUACT { get; set; }
        public List<modPaymentDetaill> PAYMENTDETAILS { get; set; }
    }

    /// <summary>
    /// A party line of a cash/bank voucher.
    /// </summary>
    [Serializable]
    public class modPaymentDetaill
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public double NDEBITAMOUNT { get; set; }
        public double NCREDITAMOUNT { get; set; }
        public string CDEBITCREDIT { get; set; }
        public string CBANKCODE { get; set; }
        public string CCHEQUE { get; set; }
        public string CACCOUNT { get; set; }
        public string CNARRATION { get; set; }
    }

    [Serializable]
    public class modPaymentLedger
    {
        public double NCASHBANKBALANCEAMOUNT { get; set; }
    }

    /// <summary>
    /// A bank account of a client, for a receipt.
    /// </summary>
    [Serializable]
    public class modReciptBankDetail
    {
        public int NFIRMNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string CBANKACCOUNTNUMBER { get; set; }
        public int NBANKACCOUNTTYPE { get; set; }
        public string CBANKNAME { get; set; }
        public string CBANKPINCODE { get; set; }
        public string CBANKMICRCODE { get; set; }
        public string CIFSCCODE { get; set; }
    }

    [Serializable]
    public class modCashBankReceiptPreview
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CDOCUMENT { get; set; }
        public DateTime DCASHBANKDATE { get; set; }
    }
}
