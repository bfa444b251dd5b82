/*
 * Defines the data of the account-closure screen: a client header with its status, ledger and DP
 * balances and closure dates, and three row shapes for the client's pending on-market, off-market
 * and inter-depository lines. The header holds no list of these rows, so they travel as separate
 * collections beside it.
 */
using System;

namespace Model.Transactions
{
    /// <summary>
    /// The client of the account-closure screen: status, balances and pending instructions; the
    /// closure instruction saved for it (CACTION "I"/"U", issue and execution dates).
    /// </summary>
    [Serializable]
    public class modClientCloseInstruction
    {
        public string CACTION { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CSTATUSCODE { get; set; }
        /// <summary>
        /// The numeric balances sit beside the FINANCIALBALANCELD and FINANCIALBALANCEDP text
        /// fields, and nothing here keeps the number and the text in step.
        /// </summary>
        public double NLDFINANCE { get; set; }
        public double NDPFINANCE { get; set; }
        public string CDORMANT { get; set; }
        /// <summary>
        /// Nullable, so a client with no transaction or bill yet carries null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? LASTTRAN { get; set; }
        public DateTime? LASTBILL { get; set; }
        public int CLIENTSTATUSCODE { get; set; }
        public string CLIENTSTATUS { get; set; }
        public string RESULTMESSAGE { get; set; }
        public string FINANCIALBALANCELD { get; set; }
        public string FINANCIALBALANCEDP { get; set; }
        /// <summary>
        /// The instruction count and total quantity are both ints, so the total holds only whole
        /// quantities.
        /// </summary>
        public int NOOFINSTRUCTION { get; set; }
        public int TOTALQUANTITY { get; set; }
        /// <summary>
        /// Non-nullable, so an unset execution or issue date reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime EXECUTIONDATE { get; set; }
        public DateTime ISSUEDATE { get; set; }
    }

    /// <summary>
    /// A pending on-market line of the client.
    /// </summary>
    [Serializable]
    public class modClientCloseOnMarket
    {
        public int NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CMARKETCODE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        /// <summary>
        /// Quantity is text, while NTRANSACTION and NINSTRUCTIONMODE are doubles, so any numeric
        /// check on the quantity needs parsing first.
        /// </summary>
        public string NQUANTITY { get; set; }
        public double NTRANSACTION { get; set; }
        public string COTHERDPID { get; set; }
        public string CBPNAME { get; set; }
        public string CCCID { get; set; }
        public string CMarketType { get; set; }
        public double NINSTRUCTIONMODE { get; set; }
        public DateTime ENTRYDATE { get; set; }
    }

    /// <summary>
    /// A pending off-market line of the client.
    /// </summary>
    [Serializable]
    public class modClientCloseOffMarket
    {
        public int NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string NQUANTITY { get; set; }
        public double NTRANSACTION { get; set; }
        public string COTHERDPID { get; set; }
        public string CBPNAME { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public DateTime ENTRYDATE { get; set; }
    }

    /// <summary>
    /// A pending inter-depository line of the client; CLIENTID is the target client.
    /// </summary>
    [Serializable]
    public class modClientCloseInterDepository
    {
        public string CMARKETCODE { get; set; }
        public string SETTELMENTNO { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        /// <summary>
        /// Quantity is held as text. NTRANSACTION is int on this row, while the on- and off-market
        /// rows hold it as a double.
        /// </summary>
        public string QUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public int NTRANSACTION { get; set; }
        public string CLIENTID { get; set; }
        public double NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public string CSTATUSFLAG { get; set; }
        public DateTime ENTRYDATE { get; set; }
        public string COTHERSETTLEMENT { get; set; }
        public string CCCID { get; set; }
        public string MARKETTYPE { get; set; }
    }
}
