using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// A destroyed book, with who destroyed it and when.
    /// </summary>
    [Serializable]
    public class modBeforeDestroySlips
    {
        public long NBOOKNUMBER { get; set; }
        public string CSTARTSLIPNO { get; set; }
        public string CENDSLIPNO { get; set; }
        public long NSTARTSLIPNO { get; set; }
        public long NENDSLIPNO { get; set; }
        public string CDESTROYEDBY { get; set; }
        public DateTime DMODIFIEDDATE { get; set; }
    }
}
