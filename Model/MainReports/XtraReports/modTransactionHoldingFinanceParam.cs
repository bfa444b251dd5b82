using System;
using System.Collections.Generic;

namespace Model.MainReports.XtraReports
{
    /// <summary>
    /// The clients FromClientCode..ToClientCode (blank: all); holdings as on ToDate, transactions
    /// and ledger from FromDate to ToDate, each part only when its flag is set.
    /// </summary>
    [Serializable]
    public class modTransactionHoldingFinanceParam
    {
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public bool BISHOLDING { get; set; }
        public bool BISTRANSACTION { get; set; }
        public bool BISNSDL { get; set; }
        public bool BISFINANCE { get; set; }
        public List<modDPStatus> StatusList { get; set; } = new List<modDPStatus>();
    }
}
