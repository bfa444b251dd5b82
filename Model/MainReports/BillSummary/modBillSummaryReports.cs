/*
 * Shapes two bill summary reports. The general report takes a ReportName, a period, a client
 * range, a branch and a GroupBy string. Its rows carry branch, family and client alongside the
 * bill total, bill amount, NSDL amount and their difference, all nullable. The scheme-wise report
 * filters by a fees main code and returns the same amounts as non-nullable doubles. modBillDates
 * holds a single optional bill date.
 */
using System;
using Model.Settings;

namespace Model.MainReports.BillSummary
{
    [Serializable]
    public class modBillDates
    {
        public DateTime? BillDate { get; set; }
    }

    [Serializable]
    public class modBillSummaryCriteria
    {
        public ReportName ReportNameProp { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
        public string BranchCode { get; set; }
        /// <summary>
        /// A free string; nothing here limits which groupings it names.
        /// </summary>
        public string GroupBy { get; set; }
    }

    [Serializable]
    public class modBillSummaryRpt
    {
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISBSDA { get; set; }
        public DateTime? DBILLDATE { get; set; }
        /// <summary>
        /// An int? here, but a long in the scheme-wise row.
        /// </summary>
        public int? NBILLNUMBER { get; set; }
        public DateTime DSTARTTRANSACTIONDATE { get; set; }
        public DateTime DENDTRANSACTIONDATE { get; set; }
        /// <summary>
        /// Despite the D prefix, these four are amounts (double?), not dates.
        /// </summary>
        public double? DTOTAL { get; set; }
        public double? DBILLAMOUNT { get; set; }
        public double? DNSDLAMOUNT { get; set; }
        /// <summary>
        /// Nullable like its neighbours; lifted subtraction such as 120.0 - null yields null, not
        /// 120.
        /// </summary>
        public double? DDIFF { get; set; }
    }

    [Serializable]
    public class SchemeWiseBillSummaryParam
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string FeesMainCode { get; set; }
    }

    [Serializable]
    public class modSchemeWiseBillSummary
    {
        public string CFEESMAINCODE { get; set; }
        public long NBILLNUMBER { get; set; }
        public DateTime DBILLDATE { get; set; }
        public DateTime DSTARTTRANSACTIONDATE { get; set; }
        public DateTime DENDTRANSACTIONDATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public double NBILLAMOUNT { get; set; }
        public double NNSDLAMOUNT { get; set; }
        public double NDIFF { get; set; }
        public string CISBSDA { get; set; }
    }
}
