/*
 * Holds one line of the PAN-wise report in a single flat shape used for both holding and
 * transaction lines. The account heading fields, covering identity, address, holders, status, PAN
 * and contact, sit on every line. After them come both the holding columns (ISIN, description,
 * quantity, rate, value, balance) and the transaction columns (type, date, number, description,
 * credit, debit and net quantity).
 */
using System;

namespace Model.MainReports.ClientWiseDetails
{
    /// <summary>
    /// One holding (DP595) or transaction (DP420) line of an account with the account's heading.
    /// </summary>
    [Serializable]
    public class modPANwiseHoldingTrans
    {
        /// <summary>
        /// A short, so the firm number must lie between -32768 and 32767.
        /// </summary>
        public short NFIRMNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public DateTime? DDATEOFBIRTH { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public short NBENACCOUNTTYPE { get; set; }
        /// <summary>
        /// Two ISIN properties exist, CISINCODE and ISIN; nothing here ties them together, so they
        /// can differ.
        /// </summary>
        public string CISINCODE { get; set; }
        public string ISIN { get; set; }
        public string HOLDINGDES { get; set; }
        public double QTY { get; set; }
        public double RATE { get; set; }
        public double VALUE { get; set; }
        public double BAL { get; set; }
        public int NTRANSACTIONTYPE { get; set; }
        public string CCOMPANYNAME { get; set; }
        /// <summary>
        /// Nullable, so a line can carry no transaction date.
        /// </summary>
        public DateTime? DTRANSACTIONDATE { get; set; }
        /// <summary>
        /// A double here, but a long in the depository transaction row; a double holds whole
        /// numbers exactly only up to 2^53 (9,007,199,254,740,992).
        /// </summary>
        public double NNSDLDPMTRANSACTIONNO { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        /// <summary>
        /// Credit, debit and net quantity are separate doubles; nothing in this class derives one
        /// from the others.
        /// </summary>
        public double CRNQUANTITY { get; set; }
        public double DRNQUANTITY { get; set; }
        public double NQUANTITY { get; set; }
        public string CTRANTYPEDESCRIPTION { get; set; }
        public double ORD { get; set; }
    }
}
