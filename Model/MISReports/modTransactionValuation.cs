using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the transaction valuation: transactions from DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class TransactionValuationParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modTransactionValuation
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double NQUANTITY_VALUE { get; set; }
    }
}
