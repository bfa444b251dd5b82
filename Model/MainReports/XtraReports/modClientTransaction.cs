/*
 * One transaction line of a client. The same type fills both TransactionList and
 * NSDLTransactionList of modTransactionHoldingFinance.
 */
using System;

namespace Model.MainReports.XtraReports
{
    [Serializable]
    public class modClientTransaction
    {
        public int NTRANSACTIONTYPE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public DateTime? DTRANSACTIONDATE { get; set; }
        public double? NNSDLDPMTRANSACTIONNO { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        /// <summary>
        /// CRNQUANTITY, DRNQUANTITY and NQUANTITY are each nullable, so any one of them can be
        /// absent independently of the others.
        /// </summary>
        public double? CRNQUANTITY { get; set; }
        public double? DRNQUANTITY { get; set; }
        public double? NQUANTITY { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CTRANTYPEDESCRIPTION { get; set; }
        public int NFIRMNUMBER { get; set; }
        public int ORD { get; set; }
    }
}
