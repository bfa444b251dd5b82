using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// A slip book issued (or to issue) to a client or a POA: book NSTARTBOOKNO of tag
    /// CSLIPBOOKTAG, issued on DINWARDDATE, dispatched on DDISPATCHDATE by mode CMODE (a
    /// DispatchMaster code); NPAYIN to NUSEDSLIP count the client's slips used so far.
    /// </summary>
    [Serializable]
    public class modAssignSlip
    {
        public int NPAYIN { get; set; }
        public int NPAYOUT { get; set; }
        public int NINTERDEPOSITORY { get; set; }
        public int NINTERSETTLEMENT { get; set; }
        public int NUSEDSLIP { get; set; }
        public string COPERATOR { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public int NNOOFSLIPSPERBOOK { get; set; }
        public long NSTARTSLIPNO { get; set; }
        public long NENDSLIPNO { get; set; }
        public string CSTATUS { get; set; }
        public string CSTARTSLIPNO { get; set; }
        public string CENDSLIPNO { get; set; }
        public string CDISFORMAT { get; set; }
        public long NSTARTBOOKNO { get; set; }
        public long NENDBOOKNO { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public DateTime? DINWARDDATE { get; set; }
        public string CSLIPBOOKCODE { get; set; }
        public DateTime? DDISPATCHDATE { get; set; }
        public string CREFERENCE { get; set; }
        public int CMODE { get; set; }
        public string Iccouriername { get; set; }
        public string CSERIALNOPFX { get; set; }
    }
}
