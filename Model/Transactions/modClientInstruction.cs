/*
 * Defines a client delivery slip: a serializable header that owns the on-market and off-market
 * line lists and the scanned image, the two line shapes, and a pair that links a payment-mode code
 * to its description. Each line carries its own client BOID and its own issue and execution dates
 * beside those on the header. The lists have no initializer and are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// The header of a client delivery instruction slip (tag "L"): the slip, its client and
    /// status, and the on-market and off-market lines to save.
    /// </summary>
    [Serializable]
    public class modClientInstruction
    {
        public string CACTION { get; set; }
        /// <summary>
        /// Nullable, so a header without a slip number carries null rather than 0.
        /// </summary>
        public long? SLIPNO { get; set; }
        public string CSERIALNOPFX { get; set; }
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
        public int NOOFINSTRUCTION { get; set; }
        /// <summary>
        /// TOTALQUANTITY is a double while each line's NQUANTITY is text, and nothing in these
        /// classes computes one from the other.
        /// </summary>
        public double TOTALQUANTITY { get; set; }
        public string DORMANT { get; set; }
        public string CISFREEZE { get; set; }
        public DateTime ISSUEDATE { get; set; }
        public DateTime EXECUTIONDATE { get; set; }
        public int INSTRUCTIONMODEID { get; set; }
        /// <summary>
        /// A single int consideration and a single transfer reason code and text cover the whole
        /// slip, unlike the combined slip, which keeps one set per part. Each off-market line holds
        /// its own consideration as a long, so copying a line value into this int needs an explicit
        /// cast.
        /// </summary>
        public int CONSIDARATIONAMOUNT { get; set; }
        public int NTRANSFERREASONCODE { get; set; }
        public string CTRANSFERREASON { get; set; }
        /// <summary>
        /// Raw bytes of the scanned slip. It is null until assigned, as are both lists below.
        /// </summary>
        public byte[] ScannedImage { get; set; }
        public List<modOnMarket> ONMARKET { get; set; }
        public List<modOffMarket> OFFMARKET { get; set; }
    }

    /// <summary>
    /// An on-market line: delivery to a clearing member's pool for a settlement.
    /// </summary>
    [Serializable]
    public class modOnMarket
    {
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
        public string NQUANTITY { get; set; }
        public string COTHERDPID { get; set; }
        public string CBPNAME { get; set; }
        public double NINSTRUCTIONMODE { get; set; }
        /// <summary>
        /// Nullable, while the issue and execution dates on the line are non-nullable and read
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime? ENTRYDATE { get; set; }
    }

    /// <summary>
    /// An off-market line: transfer to another client account, with its buyer and payment details.
    /// </summary>
    [Serializable]
    public class modOffMarket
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
        /// The line keeps its own consideration and flat buyer and payment fields. The instrument
        /// date and payment mode are nullable, so a line without payment details carries null for
        /// both.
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
    /// A lookup pair of an int payment mode code and its text description.
    /// </summary>
    [Serializable]
    public class modPaymentMode
    {
        public int NMODECODE { get; set; }
        public string CMODEDESCRIPTION { get; set; }
    }
}
