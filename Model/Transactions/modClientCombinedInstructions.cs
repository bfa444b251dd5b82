/*
 * Defines a combined slip whose serializable header owns three line lists (on-market, off-market
 * and inter-depository) and the scanned image bytes. The header keeps a separate transfer reason
 * code, reason text and consideration for each of the three parts. The lists have no initializer
 * and are null until created. The on-market line nests its buyer and payment details in a
 * modBuyersDetails object, while the other two line types repeat those fields as flat properties.
 */
using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// The header of a combined debit/credit slip (tag "LN"): the slip, its client and status, the
    /// transfer reason and consideration of each part, and the three kinds of lines to save.
    /// </summary>
    [Serializable]
    public class modClientCombinedInstructions
    {
        public string CACTION { get; set; }
        /// <summary>
        /// Nullable, so a header without a slip number carries null rather than 0.
        /// </summary>
        public long? SLIPNO { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CLDCONNECTION { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string STATUSCODE { get; set; }
        public double LDFINANCE { get; set; }
        public double DPFINANCE { get; set; }
        public DateTime? LASTTRAN { get; set; }
        public DateTime? LASTBILL { get; set; }
        public string CLIENTSTATUS { get; set; }
        public int CLIENTSTATUSCODE { get; set; }
        public string RESULTMESSAGE { get; set; }
        public string FINANCIALBALANCELD { get; set; }
        public string FINANCIALBALANCEDP { get; set; }
        public string DORMANT { get; set; }
        public string CISFREEZE { get; set; }
        public DateTime ISSUEDATE { get; set; }
        public DateTime EXECUTIONDATE { get; set; }
        public int INSTRUCTIONMODEID { get; set; }
        /// <summary>
        /// Each part pairs an int reason code with its text, and nothing here keeps the code and
        /// the text consistent.
        /// </summary>
        public int NONTRANSFERREASONCODE { get; set; }
        public string CONTRANSFERREASON { get; set; }
        public int NOFFTRANSFERREASONCODE { get; set; }
        public string COFFTRANSFERREASON { get; set; }
        public int NIDTRANSFERREASONCODE { get; set; }
        public string CIDTRANSFERREASON { get; set; }
        /// <summary>
        /// The header holds each consideration as a whole-number long. The inter-depository line
        /// holds CONSIDARATIONAMOUNT as a double, so copying that value up needs a cast that drops
        /// any fraction.
        /// </summary>
        public long ONCONSIDARATIONAMOUNT { get; set; }
        public long OFFCONSIDARATIONAMOUNT { get; set; }
        public long IDCONSIDARATIONAMOUNT { get; set; }
        public int NTRANCTIONNOEDIT { get; set; }
        /// <summary>
        /// Raw bytes of the scanned slip. It is null until assigned, as are the three lists below.
        /// </summary>
        public byte[] ScannedImage { get; set; }
        public List<modClientCombinedOnMarket> ONMARKET { get; set; }
        public List<modClientCombinedOffMarket> OFFMARKET { get; set; }
        public List<modClientInterDepository> INTERDEPOSITORY { get; set; }
    }

    [Serializable]
    public class modClientCombinedOnMarket
    {
        /// <summary>
        /// NTRANSACTION is a double on the on- and off-market lines but a long on the
        /// inter-depository line.
        /// </summary>
        public double NTRANSACTION { get; set; }
        public int NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CMARKETCODE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CMarketType { get; set; }
        public string CCCID { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        /// <summary>
        /// Quantity is text, so numeric checks need parsing first.
        /// </summary>
        public string NQUANTITY { get; set; }
        public string COTHERDPID { get; set; }
        public string CBPNAME { get; set; }
        public double NINSTRUCTIONMODE { get; set; }
        public DateTime? ENTRYDATE { get; set; }
        /// <summary>
        /// The buyer and payment details are nested here in one object rather than flattened as on
        /// the other two line types. This property is null until assigned.
        /// </summary>
        public modBuyersDetails modbuyersdetailsOn { get; set; }
    }

    [Serializable]
    public class modClientCombinedOffMarket
    {
        public double NTRANSACTION { get; set; }
        public int NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string NQUANTITY { get; set; }
        public string COTHERDPID { get; set; }
        public string CBPNAME { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public DateTime? ENTRYDATE { get; set; }
        /// <summary>
        /// The payment date and payment mode on this line are nullable, so a line without payment
        /// details carries null for both.
        /// </summary>
        public long OFFCONSIDARATIONAMOUNT { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public int? NMODEOFPAYMENT { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        /// <summary>
        /// The transfer reason code of the line.
        /// </summary>
        public int cnt { get; set; }
    }

    /// <summary>
    /// An inter-depository line of a combined slip; CLIENTID is the target client id.
    /// </summary>
    [Serializable]
    public class modClientInterDepository
    {
        public long NTRANSACTION { get; set; }
        public string CMARKETCODE { get; set; }
        public string SETTELMENTNO { get; set; }
        public string COTHERSETTLEMENT { get; set; }
        public string CCCID { get; set; }
        public string MARKETTYPE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string QUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CLIENTID { get; set; }
        public double NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public string CSTATUSFLAG { get; set; }
        public DateTime? ENTRYDATE { get; set; }
        /// <summary>
        /// ENTRYDATE and ISSUEDATE are nullable on this line, but DEXECUTIONDATE is not, so an
        /// unset execution date reads DateTime.MinValue.
        /// </summary>
        public DateTime? ISSUEDATE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public double CONSIDARATIONAMOUNT { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public int? NMODEOFPAYMENT { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        /// <summary>
        /// The transfer reason code of the line.
        /// </summary>
        public int cnt { get; set; }
    }
}
