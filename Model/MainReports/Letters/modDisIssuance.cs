using System;
using System.Collections.Generic;
using Model.MainReports;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// One client of the DIS issuance letter with its issued slip books and, for delivery
    /// instructions, its unused slips.
    /// </summary>
    [Serializable]
    public class modDisIssuance
    {
        public int INDEX { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTFAXNO { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public List<modClientSlip> SlipDetails { get; set; }
        public List<modClientDis> UNUSEDDIS { get; set; }
    }

    /// <summary>
    /// One slip book issued to a client.
    /// </summary>
    [Serializable]
    public class modClientSlip
    {
        public int NSRNO { get; set; }
        public int NBOOKSIZE { get; set; }
        public long NSTARTCHEQUENO { get; set; }
        public long NENDCHEQUENO { get; set; }
        public string CBOOKTYPE { get; set; }
    }

    /// <summary>
    /// A run of unused slips NSLIPNUMBERFROM to NTOSLIPNO of a book issued to a client.
    /// </summary>
    [Serializable]
    public class modClientDis
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public long? NSLIPNUMBERFROM { get; set; }
        public long? NTOSLIPNO { get; set; }
        public string CINSTRUCTIONTYPE { get; set; }
        public string DISSUEDATE { get; set; }
        public int NBOOKSIZE { get; set; }
        public int NLEAVES { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CDISFORMAT { get; set; }
        public bool Metadata { get; set; }
    }

    /// <summary>
    /// The DIS issuance letter request: books issued FromDate to ToDate in the client and branch
    /// range; IsDeliveryInst adds each client's unused slips.
    /// </summary>
    [Serializable]
    public class DisIssuanceParam : ReportBase
    {
        public bool IsDeliveryInst { get; set; }
    }
}
