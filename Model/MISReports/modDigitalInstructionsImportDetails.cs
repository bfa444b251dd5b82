using System;

namespace Model.MISReports
{
    /// <summary>
    /// A digital instruction (e-DIS) file import, and the criteria of its log: imports from
    /// DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modDigitalInstructionsImportDetails
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public DateTime DIMPORTDATE { get; set; }
        public string CFILETYPE { get; set; }
        public string CIMPORTFILENAME { get; set; }
        public string CSIGNFILENAME { get; set; }
        public string COPERATOR { get; set; }
        public string CSTATUS { get; set; }
    }
}
