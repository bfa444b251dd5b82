/*
 * Holds one settlement calendar row whose trade, deadline, pay-in and pay-out dates are
 * non-nullable DateTime, so an unset date reads DateTime.MinValue. The deadline time is a separate
 * string.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportSettlementMaster
    {
        public string CCID { get; set; }
        public string Market { get; set; }
        public string SettleNo { get; set; }
        public DateTime StartTrdDate { get; set; }
        public DateTime EndTrdDate { get; set; }
        public DateTime DeadLineDate { get; set; }
        public string DeadLineTime { get; set; }
        public DateTime PayInDate { get; set; }
        public DateTime PayOutDate { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
