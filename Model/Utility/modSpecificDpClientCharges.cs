using System;

namespace Model.Utility
{
    /// <summary>
    /// A specific charge entry for a CDSL DP id and BOID; CROWID blank for a new row.
    /// </summary>
    [Serializable]
    public class modSpecificDpClientCharges
    {
        public string CCDSLDPID { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CROWID { get; set; }
    }
}
