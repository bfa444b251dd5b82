/*
 * Carries two client-wise requests and their rows. A bill summary over a client range and period
 * returns each bill's number, dates and total, with a year and month. An interest calculation over
 * a client range, period and rate returns, per account code and ledger date, the opening, debit,
 * credit, balance and interest amounts.
 */
using System;
using Model.Settings;

namespace Model.MainReports.ClientWiseDetails
{
    [Serializable]
    public class BillSummaryParam
    {
        public bool IsClientList { get; set; }
        public ReportType ReportType { get; set; }
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string BranchCode { get; set; }
    }

    [Serializable]
    public class modBillSummary
    {
        public string CCLIENTBOID { get; set; }
        public DateTime DBILLDATE { get; set; }
        public int NBILLNO { get; set; }
        public DateTime DSTARTDATE { get; set; }
        public DateTime DENDDATE { get; set; }
        public double NBILLTOTAL { get; set; }
        public int NYEAR { get; set; }
        /// <summary>
        /// The month is a string while the year is an int.
        /// </summary>
        public string CMONTH { get; set; }
        public double NTOTAL { get; set; }
    }

    [Serializable]
    public class modInterestCalculationParam
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
        /// <summary>
        /// A double; nothing here fixes whether it is a percentage or a fraction.
        /// </summary>
        public double InterestRate { get; set; }
    }

    [Serializable]
    public class modInterestCalculation
    {
        public string CACCOUNTCODE { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public DateTime DLEDGERDATE { get; set; }
        /// <summary>
        /// All five amounts are nullable; adding null to any of them gives null, e.g. 500 + null is
        /// null.
        /// </summary>
        public double? NOPENING { get; set; }
        public double? NDEBITAMT { get; set; }
        public double? NCREDITAMT { get; set; }
        public double? NBALANCE { get; set; }
        public double? NINTAMOUNT { get; set; }
    }
}
