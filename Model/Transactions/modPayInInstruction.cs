/*
 * Carries pay-in, pay-out and inter-settlement slips: one header class, modPayInInstruction, with
 * a separate list per slip kind, and one line class for each kind. Nothing here picks the list
 * from INSTRUCTIONTYPE. The caller fills the list that matches the slip, and the other two stay
 * null unless set. All classes are auto-property holders with no logic.
 */
using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// A pay-in ("S"), pay-out ("T") or inter-settlement ("SS") slip: the header shown when the
    /// slip is looked up, and the lines it saves.
    /// </summary>
    [Serializable]
    public class modPayInInstruction
    {
        /// <summary>
        /// Nullable, so null means no slip number is set.
        /// </summary>
        public long? NSLIPNO { get; set; }
        public string CSERIALNOPFX { get; set; }
        public int INSTRUCTIONTYPE { get; set; }
        public int INSTRUCTIONMODEID { get; set; }
        public DateTime DISSUEDATE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CFILENAME { get; set; }
        /// <summary>
        /// The count and total are stored in three forms: the int and double here and the combined
        /// string CNOOFINST_TOTQTY. None is derived from the detail lists, so a slip of two lines
        /// of 50 shows 2 and 100 only if the caller sets them.
        /// </summary>
        public int NOOFINSTRUCTION { get; set; }
        public double TOTALQUANTITY { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CSTATUSCODE { get; set; }
        public string CNOOFINST_TOTQTY { get; set; }
        public double DPFINANCE { get; set; }
        public DateTime? ENTRYDATE { get; set; }
        public string CDormant { get; set; }
        public string ClientStatus { get; set; }
        public string CRESULTMESSAGE { get; set; }
        public int CLIENTSTATUSCODE { get; set; }
        /// <summary>
        /// The last transaction and bill are strings here, while the common screen's parameter
        /// holds them as nullable DateTime, so moving between the two means parsing or formatting.
        /// </summary>
        public string CLasttran { get; set; }
        public string CLastbill { get; set; }
        public string CTRANSFERREASON { get; set; }
        public int NTRANSFERREASONCODE { get; set; }
        public double CONSIDARATIONAMOUNT { get; set; }
        public byte[] ScannedImage { get; set; }
        /// <summary>
        /// Each list is null until assigned, so enumerating an unfilled one throws
        /// NullReferenceException.
        /// </summary>
        public List<modPayInInstDetail> PAYINDETAILS { get; set; }
        public List<modPayOutInstDetail> PAYOUTDETAILS { get; set; }
        public List<modInterSettelmentDetail> INTERSETTELMENTDETAILS { get; set; }
    }

    /// <summary>
    /// A line of a pay-in slip.
    /// </summary>
    [Serializable]
    public class modPayInInstDetail
    {
        /// <summary>
        /// The serial number and transaction are long here but int in modCommonInstruction. Copying
        /// a long into the int needs an explicit cast, and a value past 2,147,483,647 wraps in an
        /// unchecked context.
        /// </summary>
        public long NSERIALNO { get; set; }
        public string CMARKETTYPE { get; set; }
        public string CMARKETCODE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double NQUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public long NTRANSACTION { get; set; }
        public int NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public int NFILETYPE { get; set; }
        public string CSTATUSFLAG { get; set; }
        public string CMAKER { get; set; }
        /// <summary>
        /// Only the pay-in line carries DINSTDATETIME and CMAKER; the pay-out and inter-settlement
        /// lines have no such fields.
        /// </summary>
        public DateTime DINSTDATETIME { get; set; }
        public string CCCID { get; set; }
    }

    /// <summary>
    /// A line of a pay-out slip, with the off-market payment details.
    /// </summary>
    [Serializable]
    public class modPayOutInstDetail
    {
        public long NSERIALNO { get; set; }
        public string CMARKETTYPE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CMARKETCODE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double NQUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public long NTRANSACTION { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public int NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public string COTHERDPID { get; set; }
        public string CSTATUSFLAG { get; set; }
        public string CCCID { get; set; }
        /// <summary>
        /// A double here but a long in modCommonInstruction, so copying from this line needs an
        /// explicit cast that truncates, e.g. 99.9 to 99.
        /// </summary>
        public double CONSIDARATIONAMOUNT { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        /// <summary>
        /// Nullable, as in the other line classes, while DDATEOFISSUE and DEXECUTIONDATE are not.
        /// </summary>
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public int NMODEOFPAYMENT { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        /// <summary>
        /// The transfer reason code of the line.
        /// </summary>
        public int cnt { get; set; }
    }

    /// <summary>
    /// A line of an inter-settlement slip: from one market/settlement to another.
    /// </summary>
    [Serializable]
    public class modInterSettelmentDetail
    {
        /// <summary>
        /// The from and to sides each have a market type, market code, settlement number and market
        /// field, plus CCCID and COTHERCCID. Nothing checks that the two sides differ.
        /// </summary>
        public string CFROMMARKETTYPE { get; set; }
        public string CTOMARKETTYPE { get; set; }
        public long NSERIALNO { get; set; }
        public string CPOOLACCOUNTNO { get; set; }
        public string CFROMMARKETCODE { get; set; }
        public string CFROMSETTLEMENTNO { get; set; }
        public string CTOMARKETCODE { get; set; }
        public string CTOSETTLEMENTNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double NQUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CFROMMARKET { get; set; }
        public string CTOMARKET { get; set; }
        public long NTRANSACTION { get; set; }
        public int NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public string CSTATUSFLAG { get; set; }
        public string CCCID { get; set; }
        public string COTHERCCID { get; set; }
    }
}
