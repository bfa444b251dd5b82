using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// An issued slip book waiting for verification: book NBOOKNUMBER of the book type CSLIPBOOK
    /// (as SlipBookTagMaster names it), issued to CCLIENTBOID by COPERATOR.
    /// </summary>
    [Serializable]
    public class modVerifySlipBook
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CSLIPBOOK { get; set; }
        public long NBOOKNUMBER { get; set; }
        public string NSTARTCHEQUENO { get; set; }
        public string NENDCHEQUENO { get; set; }
        public long NTOTALCHEQUES { get; set; }
        public DateTime DISSUEDON { get; set; }
        public string COPERATOR { get; set; }
    }
}
