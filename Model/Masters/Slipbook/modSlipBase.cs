using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// A series of slip books received into stock: slips NSTARTSLIPNO to NENDSLIPNO in books
    /// NSTARTBOOKNO to NENDBOOKNO of NNOOFSLIPSPERBOOK slips each.
    /// </summary>
    [Serializable]
    public class modSlipBase
    {
        public long NTRANSACTIONNO { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public DateTime DINWARDDATE { get; set; }
        public long NSTARTSLIPNO { get; set; }
        public long NENDSLIPNO { get; set; }
        public long NSTARTBOOKNO { get; set; }
        public int NNOOFSLIPSPERBOOK { get; set; }
        public long NENDBOOKNO { get; set; }
        public string CSERIALNOPFX { get; set; }
    }
}
