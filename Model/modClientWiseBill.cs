/*
 * Two serializable rows of a client's bills: modClientWiseBill is one bill line per fee code, with
 * its total value and NSDL charge. modClientWiseBillDetail is one transaction behind a bill.
 */
using System;

namespace Model
{
    [Serializable]
    public class modClientWiseBill
    {
        public DateTime DBILLDATE { get; set; }
        public int NBILLNO { get; set; }
        public string CFEESDESCRIPTION { get; set; }
        public int NFEESCODE { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays null instead of reading 0; the detail row's amounts
        /// are not nullable.
        /// </summary>
        public double? NBILLVALUE { get; set; }
        public double? NSDLCHARGE { get; set; }
        public string CCLIENTBOID { get; set; }
        public DateTime DSTSRTBILLDATE { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// The first and last transaction dates covered by the bill.
        /// </summary>
        public DateTime Dstarttransactiondate { get; set; }
        public DateTime Dendtransactiondate { get; set; }
    }

    [Serializable]
    public class modClientWiseBillDetail
    {
        /// <summary>
        /// Shares NBILLNO and NFEESCODE with modClientWiseBill, so a detail row can be matched to
        /// its bill line.
        /// </summary>
        public int NBILLNO { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public DateTime DBILLDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CFEESDESCRIPTION { get; set; }
        public string CDRCR { get; set; }
        public double NQUANTITY { get; set; }
        /// <summary>
        /// Plain doubles, so amounts that are not filled in read 0.
        /// </summary>
        public double NVALUE { get; set; }
        public double NCHARGES { get; set; }
        public double NSDLCHARGE { get; set; }
        public string CBOID { get; set; }
        public DateTime DSTSRTBILLDATE { get; set; }
        public int NFEESCODE { get; set; }
        public string CCLIENTNAME { get; set; }
    }
}
