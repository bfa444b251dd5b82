using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// A stopped slip range of the enquiry.
    /// </summary>
    [Serializable]
    public class modStoppedSlipDetails
    {
        public string CSTARTSLIPNO { get; set; }
        public string CENDSLIPNO { get; set; }
        public DateTime? DDATE { get; set; }
        public string CYES_NO { get; set; }
        public string CUSRID { get; set; }
        public string CREMARKS { get; set; }
    }
}
