using System;
using System.Collections.Generic;

namespace Model.Transactions.BankReconciliation
{
    /// <summary>
    /// A bank statement line of the automatic reconciliation, with the voucher it is (or is
    /// proposed to be) matched to.
    /// </summary>
    [Serializable]
    public class modBankStatementAutoReco
    {
        public DateTime? DTRANDATE { get; set; }
        public string CCHEQUENO { get; set; }
        public string CPARTICULARS { get; set; }
        public double? NDEBITAMOUNT { get; set; }
        public double? NCREDITAMOUNT { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public long NENTRYNUMBER { get; set; }
        public int NBANKRECO { get; set; }
        public string CDEPOSITBRANCH { get; set; }
    }

    /// <summary>
    /// A cash-book entry (cash/bank voucher) of the bank account.
    /// </summary>
    [Serializable]
    public class modCashBankAutoReco
    {
        public string CCASHVOUCHERNUMBER { get; set; }
        public DateTime? DCASHBANKDATE { get; set; }
        public string CCASHCHEQUENO { get; set; }
        public string CENTRYDESCRIPTION { get; set; }
        public double? NCASHCREDITAMOUNT { get; set; }
        public double? NCASHDEBITAMOUNT { get; set; }
        public string CBRANCHCODE { get; set; }
        public int NCASHBANKRECO { get; set; }
        public string CFINANCIALYEAR { get; set; }
        public string CUPD { get; set; }
        public string NCOL { get; set; }
    }

    /// <summary>
    /// What the automatic reconciliation saves: the bank account and its statement lines, each
    /// with the voucher number it is matched to (blank = left open).
    /// </summary>
    [Serializable]
    public class modAutoReconciliation
    {
        public string CACCOUNTCODE { get; set; }
        public List<modBankStatementAutoReco> BANKSTATEMENT { get; set; }
    }
}
