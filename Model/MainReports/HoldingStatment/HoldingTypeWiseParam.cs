using System;

namespace Model.MainReports.HoldingStatment
{
    /// <summary>
    /// A client or a holding type of the lookups, and the filter of the holding-type-wise report
    /// (CHOLDINGTYPE, CBOID and CISINCODE, blank for all, as on HoldingDate).
    /// </summary>
    [Serializable]
    public class HoldingTypeWiseParam
    {
        public string CBOID { get; set; }
        public string CBONAME { get; set; }
        public int CHOLDINGTYPE { get; set; }
        public string CHOLDINGTYPEDESC { get; set; }
        public string CISINCODE { get; set; }
        public DateTime HoldingDate { get; set; }
    }
}
