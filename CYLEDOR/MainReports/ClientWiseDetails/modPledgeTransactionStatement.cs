/*
 * Holds the input and output shapes of the pledge transaction statement. modPledgeTransactionParam
 * carries the date range and client-code range that a caller fills in.
 * modPledgeTransactionStatement is one flat row that puts a client's account, branch and family
 * fields beside one transaction's ISIN, quantities and descriptions. Both classes are marked
 * serializable, so their instances can be sent in serialised form rather than returned as objects.
 */
using System;

namespace CYLEDOR.MainReports.ClientWiseDetails
{
    /// <summary>
    /// Criteria of the pledge transaction statement: the pledge movements of the pledgors from
    /// FromClientCode to ToClientCode (all when blank) from FromDate to ToDate.
    /// </summary>
    [Serializable]
    public class modPledgeTransactionParam
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
    }

    /// <summary>
    /// A flat row with no behaviour. Client, branch and family details sit on the same object as
    /// the transaction fields, so one list of rows carries the whole statement.
    /// </summary>
    [Serializable]
    public class modPledgeTransactionStatement
    {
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
        /// <summary>
        /// This is nullable, so a row with no birth date holds null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? DDATEOFBIRTH { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public double BAL { get; set; }
        public int NTRANSACTIONTYPE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        /// <summary>
        /// This is nullable, so a row without a transaction date holds null rather than a default
        /// date.
        /// </summary>
        public DateTime? DTRANSACTIONDATE { get; set; }
        public double NNSDLDPMTRANSACTIONNO { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        /// <summary>
        /// Credit and debit quantities are kept in separate columns beside NQUANTITY. All of them
        /// are double, so fractional quantities are kept.
        /// </summary>
        public double CRNQUANTITY { get; set; }
        public double DRNQUANTITY { get; set; }
        public double NQUANTITY { get; set; }
        public string CTRANTYPEDESCRIPTION { get; set; }
        public double ORD { get; set; }
    }
}
