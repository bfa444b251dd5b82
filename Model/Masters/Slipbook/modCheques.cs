using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// A slip book issued to a client: its slip range, size, tag and prefix.
    /// </summary>
    [Serializable]
    public class modCheques
    {
        public string CCLIENTBOID { get; set; }
        public double NSTARTCHEQUENO { get; set; }
        public double NENDCHEQUENO { get; set; }
        public int NTOTALCHEQUES { get; set; }
        public string CBOOKTAG { get; set; }
        public string CPREFIX { get; set; }
        public string CDISFORMAT { get; set; }
    }
}
