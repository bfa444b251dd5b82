using System;

namespace Model.MISReports.Register
{
    /// <summary>
    /// Criteria of the inward/outward documents register: documents received or given from
    /// DFROMDATE to DTODATE; CINOUTFLAG "I" or "O" for one direction, blank for both.
    /// </summary>
    [Serializable]
    public class InwardOutwardregParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string CINOUTFLAG { get; set; }
    }

    [Serializable]
    public class modInwardOutwardreg
    {
        public DateTime ReceivedDate { get; set; }
        public string CBOID { get; set; }
        public string CName { get; set; }
        public string Receivedby { get; set; }
        public string Operator { get; set; }
        public string RefNo { get; set; }
        public string DocumentDesc { get; set; }
        public string Dispatchby { get; set; }
        public string CINOUTFLAG { get; set; }
    }
}
