/*
 * Holds the DP income report: date-range criteria, and rows per charges header with account and
 * slip counts, billed amount and transaction value.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Bills dated DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modDPIncomeReportCriteria
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modDPIncomeReport
    {
        public string CCHARGESHEADER { get; set; }
        /// <summary>
        /// The counts are decimal like the amounts, so they can hold fractions, which an int field
        /// could not.
        /// </summary>
        public decimal NNOOFACCOUNTS { get; set; }
        public decimal NBILLEDAMOUNT { get; set; }
        public decimal NNOOFSLIPSREQUESTS { get; set; }
        public decimal NTRANSACTIONVALUE { get; set; }
    }
}
