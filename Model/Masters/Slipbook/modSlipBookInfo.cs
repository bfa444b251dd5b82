using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// The slip-book enquiry: the book type CSLIPBOOK (as SlipBookTagMaster names it) and either
    /// the book number NBOOKNO or a slip range NSTARTSLIP to NENDSLIP with its prefix.
    /// </summary>
    [Serializable]
    public class modSlipBookInfo
    {
        public string CSLIPBOOK { get; set; }
        public long? NBOOKNO { get; set; }
        public long? NSTARTSLIP { get; set; }
        public long? NENDSLIP { get; set; }
        public string CSERIALNOPFX { get; set; }
    }
}
