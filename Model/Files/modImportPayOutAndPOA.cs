/*
 * Holds one pay-out or POA instruction row as strings. Besides the shared BOID, ISIN, date,
 * quantity and market fields, it carries two sender references, a settlement, a target client and
 * an internal reference.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportPayOutAndPOA
    {
        public string BOID { get; set; }
        public string ISINCode { get; set; }
        public string ExecDate { get; set; }
        public string Quantity { get; set; }
        public string MktCode { get; set; }
        public string SendRef1 { get; set; }
        public string SendRef2 { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string Settle { get; set; }
        public string TargetClient { get; set; }
        public string IntRefNo { get; set; }
    }
}
