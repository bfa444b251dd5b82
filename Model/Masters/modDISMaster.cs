using System;

namespace Model.Masters
{
    /// <summary>
    /// A DIS slip book issued to a client.
    /// </summary>
    [Serializable]
    public class modDISMaster
    {
        public string CCLIENTBOID { get; set; }
        public string CLNAME { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public long NBOOKNUMBER { get; set; }
        public string CSERIALNOPFX { get; set; }
        public long NSTARTCHEQUENO { get; set; }
        public long NENDCHEQUENO { get; set; }
    }
}
