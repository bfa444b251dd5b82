using System;

namespace Model.MainReports
{
    /// <summary>
    /// One profit and loss line: an expense account beside an income account.
    /// </summary>
    [Serializable]
    public class modProfitLoss
    {
        public string cExpencesCode { get; set; }
        public string cExpencesName { get; set; }
        public double nExpencesAmt { get; set; }
        public string cIncomeCode { get; set; }
        public string cIncomeName { get; set; }
        public double nIncomeAmt { get; set; }
    }
}
