using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// A book in stock that can still be destroyed.
    /// </summary>
    [Serializable]
    public class modDestroyIssueSlips
    {
        public DateTime DINWARDDATE { get; set; }
        public long NBOOKNUMBER { get; set; }
        public string CSTARTSLIPNO { get; set; }
        public string CENDSLIPNO { get; set; }
        public long NSTARTSLIPNO { get; set; }
        public long NENDSLIPNO { get; set; }
        public int NNOOFSLIPSPERBOOK { get; set; }
    }
}
