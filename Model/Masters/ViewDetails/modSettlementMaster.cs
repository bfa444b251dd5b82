/*
 * Plain [Serializable] holder, with no logic, of a settlement's trade-date range, deadline and
 * pay-in and pay-out dates.
 */
using System;

namespace Model.Masters.ViewDetails
{
    [Serializable]
    public class modSettlementMaster
    {
        public string CCCID { get; set; }
        public string CMARKETCODE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        /// <summary>
        /// All dates are non-nullable and read DateTime.MinValue when unset; the deadline time is
        /// held apart as a string.
        /// </summary>
        public DateTime DSTARTTRADEDATE { get; set; }
        public DateTime DENDTRADEDATE { get; set; }
        public DateTime DDEADLINEDATE { get; set; }
        public string CDEADLINETIME { get; set; }
        public DateTime DPAYINDATE { get; set; }
        public DateTime DPAYOUTDATE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
    }
}
