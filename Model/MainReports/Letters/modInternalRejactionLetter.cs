using System;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// Internal rejection letter: the execution period and the client and branch range.
    /// </summary>
    [Serializable]
    public class modInternalParam : ReportBase
    {
    }

    /// <summary>
    /// One instruction the DP rejected, with its reason and the client's address.
    /// </summary>
    [Serializable]
    public class modInternalRejactionLetter
    {
        public int INDEX { get; set; }
        public long NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public double? NQUANTITY { get; set; }
        public DateTime? DEXECUTIONDATE { get; set; }
        public string CREASONCODE { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CREMARKS { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINODE { get; set; }
        public string CCLIENTMOBILE { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
    }
}
