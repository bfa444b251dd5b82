using System;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// Failed-instruction letter: the period (transaction date) and the client and branch range.
    /// </summary>
    [Serializable]
    public class FailedInstructionParam : ReportBase
    {
    }

    /// <summary>
    /// One failed or rejected NSDL instruction of a client, with the client's address.
    /// </summary>
    [Serializable]
    public class modFailedInstruction
    {
        public int INDEX { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        public string COTHERSETTLENO { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public string CREJECTIONCODE1 { get; set; }
        public DateTime? DTRANSACTIONDATE { get; set; }
        public int NQUANTITY { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTFAXNO { get; set; }
    }
}
