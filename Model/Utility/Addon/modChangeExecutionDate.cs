/*
 * Holds one pending instruction line for the execution-date change;
 * ChangeExecutionDateparam.Details carries a list of these, while the old and new dates are kept
 * on that parameter, not here.
 */
using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// One pending instruction line whose execution date can be changed.
    /// </summary>
    [Serializable]
    public class modChangeExecutionDate
    {
        public double Serial { get; set; }
        public string BOID { get; set; }
        public string CName { get; set; }
        public string ISIN { get; set; }
        public string ScripName { get; set; }
        public string MarketType { get; set; }
        public string DPID { get; set; }
        public string CMBPID { get; set; }
        public string Settlement { get; set; }
        public double Qty { get; set; }
        public string MarketType2 { get; set; }
        public string Settlement2 { get; set; }
    }
}
