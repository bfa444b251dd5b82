using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the exceptional report: CEXCEPTIONTYPE "NOPAN", "NOEMAIL" or "NOMOBILE" (active
    /// clients lacking it, with their opening date) or "DEBITBALANCE" (clients whose ledger balance
    /// up to DASONDATE is a debit, with the balance).
    /// </summary>
    [Serializable]
    public class modExceptionalCriteria
    {
        public string CEXCEPTIONTYPE { get; set; }
        public DateTime DASONDATE { get; set; }
    }

    [Serializable]
    public class modExceptionalReport
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public object CEXTRADETAILS { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CLDCLIENTCODE { get; set; }
    }
}
