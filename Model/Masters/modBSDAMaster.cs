using System;

namespace Model.Masters
{
    /// <summary>
    /// A BSDA charge slab by holding value and debt-security value; DENDDATE MinValue is open.
    /// </summary>
    [Serializable]
    public class modBSDAMaster
    {
        public long NVALUTIONFROM { get; set; }
        public long NVALUATIONTO { get; set; }
        public long NDEBTVALUTIONFROM { get; set; }
        public long NDEBTVALUATIONTO { get; set; }
        public double? NCHARGES { get; set; }
        public DateTime DSTARTDATE { get; set; }
        public DateTime DENDDATE { get; set; }
    }
}
