using System;

namespace Model.MISReports.Register
{
    /// <summary>
    /// Criteria of the inward report: slips inwarded (issue date) from DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modInwardInstructionParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }
}
