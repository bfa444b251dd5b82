/*
 * Holds one inter-settlement instruction row from FromMkt and FromSettle to ToMkt and ToSettle;
 * all values are strings, so quantity and date checks belong to the code that fills or reads the
 * row.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportInterSettlement
    {
        public string BOID { get; set; }
        public string ISINCode { get; set; }
        public string ExecDate { get; set; }
        public string Quantity { get; set; }
        public string FromMkt { get; set; }
        public string FromSettle { get; set; }
        public string ToMkt { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string ToSettle { get; set; }
        public string IntRefNo { get; set; }
        public string SendRefNo1 { get; set; }
        public string SendRefNo2 { get; set; }
    }
}
