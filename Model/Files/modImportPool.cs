/*
 * Holds one pool instruction row as strings, naming the other side by OthCMBP, OthMkt and
 * OthSettle next to its own Settle, with a single sender reference.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportPool
    {
        public string BOID { get; set; }
        public string ISINCode { get; set; }
        public string ExecDate { get; set; }
        public string Quantity { get; set; }
        public string Settle { get; set; }
        public string OthCMBP { get; set; }
        public string OthMkt { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string OthSettle { get; set; }
        public string SendRefNo1 { get; set; }
    }
}
