using System;

namespace Model.MainReports.Masters.Chequebook
{
    /// <summary>
    /// Slip books issued in the period (FromDate to ToDate), to the clients FromClientCode to
    /// ToClientCode (blank: all).
    /// </summary>
    [Serializable]
    public class ChequeIssueInfoParam : ReportBase
    {
    }

    /// <summary>
    /// One issued book, numbered per client (NINDEX), with its dispatch and export status.
    /// </summary>
    [Serializable]
    public class modChequeIssueInfo
    {
        public int NINDEX { get; set; }
        public long NBOOKNUMBER { get; set; }
        public string CISSUEDON { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public long NSTARTCHEQUENO { get; set; }
        public long NENDCHEQUENO { get; set; }
        public long NTOTALCHEQUES { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CSLIPBOOKTAGCODE { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CDISFORMAT { get; set; }
        public string CEXPORTSTATUS { get; set; }
        public long NDISINSTRUCTIONID { get; set; }
        public string NDESPATCHCODE { get; set; }
        public string CCOURIERNAME { get; set; }
        public DateTime? DDESPATCHDATE { get; set; }
        public string CREFERENCE { get; set; }
        public string COPERATOR { get; set; }
        public string CCHECKER { get; set; }
    }
}
