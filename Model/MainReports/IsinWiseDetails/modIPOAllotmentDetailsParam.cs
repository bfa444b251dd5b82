using System;

namespace Model.MainReports.IsinWiseDetails
{
    /// <summary>
    /// The ISINs allotted in an IPO between FromDate and ToDate, and one of them (CISINCODE) as the
    /// filter of its allottees; the ISIN list also comes back in this shape.
    /// </summary>
    [Serializable]
    public class modIPOAllotmentDetailsParam
    {
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
