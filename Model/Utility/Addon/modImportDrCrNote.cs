using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// One imported journal line as the result file gives it back.
    /// </summary>
    [Serializable]
    public class modImportDrCrNote
    {
        public string CBRANCHCODE { get; set; }
        public string DDATE { get; set; }
        public string CACCOUNTCODE { get; set; }
        public double NDEBITAMOUNT { get; set; }
        public double NCREDITAMOUNT { get; set; }
        public string CNARRATION { get; set; }
        public string CVOUCHERNUMBER { get; set; }
    }
}
