using System;

namespace Model.MainReports.Masters.Chequebook
{
    /// <summary>
    /// Slips stopped in the period (FromDate to ToDate), of the clients FromClientCode to
    /// ToClientCode (blank: all).
    /// </summary>
    [Serializable]
    public class StopChequeParam : ReportBase
    {
    }

    /// <summary>
    /// One stopped slip range, with its client, reason and export status.
    /// </summary>
    [Serializable]
    public class modStopCheque
    {
        public string CBOOKTYPE { get; set; }
        public DateTime DSTOPDATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public long NSTARTCHEQUENO { get; set; }
        public long NENDCHEQUENO { get; set; }
        public string CREMARKS { get; set; }
        public string COPERATOR { get; set; }
        public string CDISFORMAT { get; set; }
        public int NTOTALCHEQUES { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CDISSTATUS { get; set; }
        public string CREASONDESCRIPTION { get; set; }
        public string CEXPORTSTATUS { get; set; }
        public long NDISINSTRUCTIONID { get; set; }
    }
}
