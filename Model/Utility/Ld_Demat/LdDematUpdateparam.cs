using System;

namespace Model.Utility.Ld_Demat
{
    /// <summary>
    /// The execution dates and LD firm whose demat postings are checked against the DP's instructions.
    /// </summary>
    [Serializable]
    public class LdDematUpdateparam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string CLDFIRMNUMBER { get; set; }
    }
}
