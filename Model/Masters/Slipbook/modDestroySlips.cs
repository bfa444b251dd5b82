using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// The destroy screen's request: the books of tag CSLIPBOOKTAG to list, and the book numbers
    /// NSTARTBOOKNO to NENDBOOKNO to destroy (one book when NENDBOOKNO is empty).
    /// </summary>
    [Serializable]
    public class modDestroySlips
    {
        public string CSLIPBOOKTAG { get; set; }
        public long? NSTARTBOOKNO { get; set; }
        public long? NENDBOOKNO { get; set; }
    }
}
