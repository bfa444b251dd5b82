/*
 * One holding line of a client, gathered in HoldingList. QTY, RATE and VALUE are nullable, so a
 * line may leave any of them unset.
 */
using System;

namespace Model.MainReports.XtraReports
{
    [Serializable]
    public class modClientHolding
    {
        public int NBENACCOUNTTYPE { get; set; }
        public string CISINCODE { get; set; }
        public string ISIN { get; set; }
        public string HOLDINGDES { get; set; }
        public double? QTY { get; set; }
        public double? RATE { get; set; }
        public double? VALUE { get; set; }
        public string CCLIENTBOID { get; set; }
    }
}
