/*
 * Holds one inter-depository instruction row as strings; Quantity and ExecDate are unparsed, so an
 * empty or non-numeric quantity is kept exactly as given. Three reference numbers sit alongside
 * the market and settlement fields.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportInterDepository
    {
        public string BOID { get; set; }
        public string ISINCode { get; set; }
        public string ExecDate { get; set; }
        public string Quantity { get; set; }
        public string MktCode { get; set; }
        public string Settlement { get; set; }
        public string OtherClient { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string InternalRefNo { get; set; }
        public string BORefNo { get; set; }
        public string SenderRefNo { get; set; }
        public string OtherSettlement { get; set; }
    }
}
