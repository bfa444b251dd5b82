/*
 * Carries the depository transaction list: a period goes in, and each row is one transaction with
 * its parties, direction, quantity and market value.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the depository transaction list: transactions from DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modNSDLImplementationParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modNSDLInstruction
    {
        public string CSERIALNO { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        /// <summary>
        /// A long, so transaction numbers past the int range fit.
        /// </summary>
        public long NNSDLDPMTRANSACTIONNO { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CTRANSFEREDTO { get; set; }
        /// <summary>
        /// A free string; nothing here restricts it to a debit or credit code.
        /// </summary>
        public string CDRCR { get; set; }
        public double NQUANTITY { get; set; }
        /// <summary>
        /// A plain double, held without rounding to currency units.
        /// </summary>
        public double MARKETVALUE { get; set; }
        public string CMARKETCODE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public string CCMBPID { get; set; }
    }
}
