/*
 * One client's section of the combined statement: heading details followed by four child lists.
 * The flags of modTransactionHoldingFinanceParam choose which parts are requested. The lists have
 * no initializer, unlike the request's StatusList, so each stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace Model.MainReports.XtraReports
{
    /// <summary>
    /// One client of the combined statement with its holdings, transactions and ledger.
    /// </summary>
    [Serializable]
    public class modTransactionHoldingFinance
    {
        public int INDEX { get; set; }
        public string CCLIENTBOID { get; set; }
        public int NFIRMNUMBER { get; set; }
        /// <summary>
        /// CDPSTATUS has the same name and type as modDPStatus.CDPSTATUS. In the request's
        /// StatusList, entries with Metadata set mark the statuses to keep.
        /// </summary>
        public string CDPSTATUS { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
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
        public List<modClientHolding> HoldingList { get; set; }
        public List<modClientTransaction> TransactionList { get; set; }
        /// <summary>
        /// NSDLTransactionList reuses the row type of TransactionList. The request has a separate
        /// BISNSDL flag for it.
        /// </summary>
        public List<modClientTransaction> NSDLTransactionList { get; set; }
        public List<modClientFinancial> FinancialList { get; set; }
    }
}
