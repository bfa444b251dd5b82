using System;

namespace Model.MISReports
{
    /// <summary>
    /// An imported instruction batch, and the criteria of the list: batches of instructions
    /// issued from DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modImportedInstructionsDetails
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public int NTOTAL { get; set; }
        public int NIMPBATCHNO { get; set; }
        public string CSTATUS { get; set; }
        public string CTYPE { get; set; }
        public string CMAKER { get; set; }
    }
}
