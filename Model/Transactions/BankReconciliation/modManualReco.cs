using System;

namespace Model.Transactions.BankReconciliation
{
    /// <summary>
    /// A cash/bank voucher of the manual reconciliation, with its clearance date (NBANKRECO as
    /// yyyymmdd, or CCLEARANCEDATE dd/MM/yyyy). As the request: CACCOUNTCODE is the bank account
    /// and DCASHBANKDATE the date up to which vouchers are listed (none = all).
    /// </summary>
    [Serializable]
    public class modManualReco
    {
        public DateTime? DCASHBANKDATE { get; set; }
        public string CVOUCHERNUMBER { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CCHEQUENUMBER { get; set; }
        public string CENTRYDESCRIPTION { get; set; }
        public double? NCR { get; set; }
        public double? NDR { get; set; }
        public int? NBANKRECO { get; set; }
        public int? NSELECT { get; set; }
        public string CCLEARANCEDATE { get; set; }
    }
}
