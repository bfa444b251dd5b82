/*
 * Serves each of its uses with one flat field set, so a given row fills only some fields: totals
 * with rounded amount and difference, per-transaction charges with taxes and market charges, or
 * address, balance and period details.
 */
using System;

namespace Model.Transactions.BillDataGeneration
{
    /// <summary>
    /// A client's obligation (charges of the period not yet billed), a charge line of it, or a
    /// line of the obligation report.
    /// </summary>
    [Serializable]
    public class modObligationBill
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CLDCLIENTCODE { get; set; }
        /// <summary>
        /// NDIFF is stored beside NOBLIGATEDBILL and NROUNDEDBILLAMT, and nothing here derives it
        /// from them.
        /// </summary>
        public double NOBLIGATEDBILL { get; set; }
        public double NROUNDEDBILLAMT { get; set; }
        public double NDIFF { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        /// <summary>
        /// Tax amounts are nullable, so a missing tax is null, not 0; adding a null double? to a
        /// number gives null, so sums need null handling.
        /// </summary>
        public double? NSERVICETAX { get; set; }
        public double? NSWACHABHARATCESS { get; set; }
        public double? NKRISHIKALYANCESS { get; set; }
        public double? NCGSTAMT { get; set; }
        public double? NSGSTAMT { get; set; }
        public double? NUGSTAMT { get; set; }
        public double? NIGSTAMT { get; set; }
        public string CNEWFEESDESCRIPTION { get; set; }
        /// <summary>
        /// A string here, while modManualBillamendments holds the same name as long.
        /// </summary>
        public string NNSDLDPMTRANSACTIONNO { get; set; }
        public string CMARKETCODE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public double? NQUANTITY { get; set; }
        public double? NRATE { get; set; }
        public double? NMARKETCHARGES { get; set; }
        public double? NADDITIONALCHARGES { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CADDRESS4 { get; set; }
        public string CPINCODE { get; set; }
        public string CPHONE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CJOINTS { get; set; }
        public double NPREVIOUSBAL { get; set; }
        public double NOTHERADJUSTMENT { get; set; }
        public double? NPAYMENTRECEIVED { get; set; }
        public DateTime DBILLFROM { get; set; }
        public DateTime DBILLTO { get; set; }
        /// <summary>
        /// A plain double beside the nullable per-tax amounts, so it reads 0 when unset.
        /// </summary>
        public double NGSTAMT { get; set; }
    }
}
