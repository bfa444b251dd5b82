using System;

namespace Model.Utility
{
    /// <summary>
    /// The closing balance of an account in a branch: a debit balance in Debit, a credit balance
    /// in Credit.
    /// </summary>
    [Serializable]
    public class modExportClosingBalToNewYear
    {
        public string CBRANCHCODE { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public double? Debit { get; set; }
        public double? Credit { get; set; }
    }
}
