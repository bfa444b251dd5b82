using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// The clients (BOID range, branch; blank = all) whose labels are printed; as a result, the label sheet layout.
    /// </summary>
    [Serializable]
    public class modPrintLabelParam
    {
        public string CFROMCLIENTBOID { get; set; }
        public string CTOCLIENTBOID { get; set; }
        public string CBRANCHCODE { get; set; }
        public int NLABELROWS { get; set; }
        public int NLABELCOLS { get; set; }
        public int NLABELHEIGHT { get; set; }
        public int NLABELWIDTH { get; set; }
        public int NCOLMARGIN { get; set; }
        public int NROWMARGIN { get; set; }
        public string CPRINTBOID { get; set; }
    }
}
