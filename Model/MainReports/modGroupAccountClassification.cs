using System;

namespace Model.MainReports
{
    /// <summary>
    /// The accounts of group CGROUPCODE, ledger from FromDate to ToDate of BranchCode (blank: all).
    /// </summary>
    [Serializable]
    public class GroupAccountClassificationParam : ReportBase
    {
        public string CGROUPCODE { get; set; }
    }

    /// <summary>
    /// An account's debits and credits of the period and their net, on the debit or credit side.
    /// </summary>
    [Serializable]
    public class modGroupAccountClassification
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public double NDRAMOUNT { get; set; }
        public double NCRAMOUNT { get; set; }
        public double NNETTOTALCR { get; set; }
        public double NNETTOTALDR { get; set; }
    }
}
