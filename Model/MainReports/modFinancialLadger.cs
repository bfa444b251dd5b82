/*
 * One line of a client ledger printout. Every line carries the client's heading details alongside
 * the ledger columns from LDATE to NENTRYCODE. Because the heading fields repeat on each line, any
 * single line of a client can supply that client's heading.
 */
using System;

namespace Model.MainReports
{
    /// <summary>
    /// One ledger line of a client with the client's heading details.
    /// </summary>
    [Serializable]
    public class modFinancialLadger
    {
        public int INDEX { get; set; }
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
        /// <summary>
        /// DDATEOFBIRTH is nullable, so a client with no date of birth gives null.
        /// </summary>
        public DateTime? DDATEOFBIRTH { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public DateTime? LDATE { get; set; }
        public string LVOUCHERNUMBER { get; set; }
        public string BCODE { get; set; }
        public string BCHEQUENO { get; set; }
        public string LNARRATION { get; set; }
        /// <summary>
        /// DEBIT, CREDIT and NBALANCE are nullable doubles here, whereas modClientFinancial keeps
        /// its NBALANCE as a string.
        /// </summary>
        public double? DEBIT { get; set; }
        public double? CREDIT { get; set; }
        public double? NBALANCE { get; set; }
        /// <summary>
        /// NENTRYCODE is a non-nullable int and reads 0 when not set.
        /// </summary>
        public int NENTRYCODE { get; set; }
    }
}
