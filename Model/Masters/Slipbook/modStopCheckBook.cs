using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// Slips NSTARTCHEQUENO to NENDCHEQUENO of a book issued to ClientID, stopped with a reason
    /// (NREASONCODE, a DIS reason of the stop screen); IsSaved marks a stop that is already stored.
    /// </summary>
    [Serializable]
    public class modStopCheckBook
    {
        public string CSLIPBOOK { get; set; }
        public double NSTARTCHEQUENO { get; set; }
        public double NENDCHEQUENO { get; set; }
        public string cSTARTCHEQUENO { get; set; }
        public string cENDCHEQUENO { get; set; }
        public DateTime? DSTOPDATE { get; set; }
        public string CREMARKS { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CSTATUS { get; set; }
        public string ClientID { get; set; }
        public string pfxSTARTCHEQUENO { get; set; }
        public string pfxENDCHEQUENO { get; set; }
        public string CSLIPSTATUS { get; set; }
        public string CDISFORMAT { get; set; }
        public bool IsSaved { get; set; }
        public int NREASONCODE { get; set; }
    }
}
