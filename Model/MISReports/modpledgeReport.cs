using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the pledge MIS report: pledge orders made from FromDate to ToDate, of one
    /// pledgor when CPLEDGORBOID is given; closures and invocations are counted up to ToDate.
    /// </summary>
    [Serializable]
    public class modpledgeReport
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string CPLEDGORBOID { get; set; }
    }

    [Serializable]
    public class PledgeReport
    {
        public string TranDate { get; set; }
        public string PledgorDPID { get; set; }
        public string PledgorID { get; set; }
        public string PledgorName { get; set; }
        public string OrderNO { get; set; }
        public string ISINCode { get; set; }
        public string ISINName { get; set; }
        public string PledgeeDP { get; set; }
        public string PledgeeID { get; set; }
        public string PledgeeName { get; set; }
        public double Qty { get; set; }
        public double CLosedQty { get; set; }
        public double INvokedQty { get; set; }
        public double CurrQty { get; set; }
        public string Status { get; set; }
        public DateTime? Dexecutiondate { get; set; }
        public DateTime? Dclosuredate { get; set; }
        public string Pledgeedpname { get; set; }
        public string PLEDGORCLIENTNAME { get; set; }
    }
}
