using System;

namespace Model.MainReports
{
    /// <summary>
    /// Criteria of the pledge information: pledges made from FromDate to ToDate by the pledgors
    /// from FromClientCode to ToClientCode (all when blank), valued as on ToDate.
    /// </summary>
    [Serializable]
    public class modPledgeInfoCriteria
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
    }

    [Serializable]
    public class modPledgeInformation
    {
        public DateTime DDATEOFPLEDGE { get; set; }
        public string CPLEDGEORBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public int NTOTALVALUE { get; set; }
        public string CPLEDGEECLIENTID { get; set; }
        public DateTime DPLEDGERELEASEDATE { get; set; }
        public string CAGREEMENTNO { get; set; }
    }
}
