using System;

namespace Model.MainReports.HoldingStatment
{
    /// <summary>
    /// Pool holdings of the clients FromClientCode..ToClientCode (blank: all) as on HoldingDate, of
    /// one settlement (CSETTLEMENTNO, blank: all).
    /// </summary>
    [Serializable]
    public class modSettlementwiseholdingParam
    {
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public DateTime HoldingDate { get; set; }
    }
}
