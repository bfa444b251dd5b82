/*
 * One ledger line of a client, gathered in the FinancialList of modTransactionHoldingFinance.
 * DEBIT and CREDIT may be null, and NBALANCE is held as text rather than a number.
 */
using System;

namespace Model.MainReports.XtraReports
{
    [Serializable]
    public class modClientFinancial
    {
        public string CCLIENTBOID { get; set; }
        public string CACCOUNTNAME { get; set; }
        public DateTime? LDATE { get; set; }
        public string LVOUCHERNUMBER { get; set; }
        public string LNARRATION { get; set; }
        public double? DEBIT { get; set; }
        public double? CREDIT { get; set; }
        public string NBALANCE { get; set; }
        public string CBCODE { get; set; }
        public string CBANKCHEQUENO { get; set; }
        public int NFIRMNUMBER { get; set; }
        public int NENTRYCODE { get; set; }
    }
}
