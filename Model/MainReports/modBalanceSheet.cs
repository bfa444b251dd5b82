using System;

namespace Model.MainReports
{
    /// <summary>
    /// One balance sheet line: a liability schedule beside an asset schedule, this year and the
    /// year before.
    /// </summary>
    [Serializable]
    public class modBalanceSheet
    {
        public string cLibilityCode { get; set; }
        public string cLibilityName { get; set; }
        public double nLibilityAmt { get; set; }
        public double nLibilityPrvsAmt { get; set; }
        public string cAssetCode { get; set; }
        public string cAssetName { get; set; }
        public double nAssetAmt { get; set; }
        public double nAssetPrvsAmt { get; set; }
    }
}
