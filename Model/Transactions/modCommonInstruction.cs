/*
 * Holds the data that moves between the common instruction-entry screen and the code that loads
 * and saves it. modCommonInstructionParam carries the slip-level values and modCommonInstruction
 * carries one line. Both are plain auto-property classes with no logic, so no value is checked,
 * derived or kept in step with another, and whatever the caller sets is what a reader gets back.
 * Both are [Serializable], so for binary serialization every property type, InstructionType and
 * Action included, has to be serializable too.
 */
using System;
using Model.Settings;

namespace Model.Transactions
{
    /// <summary>
    /// The header of the common instruction-entry screen: the slip asked for (type, action, slip
    /// number, book tag, LD connection) and what is loaded for it.
    /// </summary>
    [Serializable]
    public class modCommonInstructionParam
    {
        public InstructionType SELECTEDINSTRUCTIONTYPE { get; set; }
        public Model.Settings.Action CACTION { get; set; }
        /// <summary>
        /// Nullable, so null means no slip number is set, which a plain long could not tell apart
        /// from 0.
        /// </summary>
        public long? NSLIPNO { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CLDCONNECTION { get; set; }
        public int INSTRUCTIONTYPE { get; set; }
        public int INSTRUCTIONMODEID { get; set; }
        /// <summary>
        /// DISSUEDATE and DEXECUTIONDATE are not nullable, so an unset value reads as
        /// DateTime.MinValue rather than null, and a reader cannot tell "not set" apart from that
        /// value.
        /// </summary>
        public DateTime DISSUEDATE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CFILENAME { get; set; }
        public string RESULTMESSAGE { get; set; }
        public string CSTATUSCODE { get; set; }
        /// <summary>
        /// Unlike the issue and execution dates, these two are nullable, so null stands for no last
        /// transaction or bill.
        /// </summary>
        public DateTime? LASTTRAN { get; set; }
        public DateTime? LASTBILL { get; set; }
        public string CDORMANT { get; set; }
        public string CISFREEZE { get; set; }
        public string CLIENTSTATUS { get; set; }
        public int CLIENTSTATUSCODE { get; set; }
        public int NTRANCTIONNOEDIT { get; set; }
        public string CFROMMARKETTYPE { get; set; }
        public string CTOMARKETTYPE { get; set; }
        public string CFROMSETTLEMENTNO { get; set; }
        public string CTOSETTLEMENTNO { get; set; }
        public string CTRANSFERREASON { get; set; }
        public int NTRANSFERREASONCODE { get; set; }
        /// <summary>
        /// The three consideration amounts do not share a type: the on-market one is a double,
        /// while the off-market and ID ones are long. Moving a value such as 1234.56 into
        /// OFFCONSIDARATIONAMOUNT needs an explicit cast, which truncates it to 1234.
        /// </summary>
        public double ONCONSIDARATIONAMOUNT { get; set; }
        public int NONTRANSFERREASONCODE { get; set; }
        public int NOFFTRANSFERREASONCODE { get; set; }
        public string COFFTRANSFERREASON { get; set; }
        public long OFFCONSIDARATIONAMOUNT { get; set; }
        public int NIDTRANSFERREASONCODE { get; set; }
        public string CIDTRANSFERREASON { get; set; }
        public long IDCONSIDARATIONAMOUNT { get; set; }
    }

    /// <summary>
    /// A line of the common instruction-entry screen, whatever the instruction type.
    /// </summary>
    [Serializable]
    public class modCommonInstruction
    {
        /// <summary>
        /// A line carries its own copy of the instruction type, separate from the one in the
        /// parameter object, and nothing links the two.
        /// </summary>
        public InstructionType SELECTEDINSTRUCTIONTYPE { get; set; }
        public int NSERIALNO { get; set; }
        /// <summary>
        /// NTRANSACTION is an int here, while the pay-in, pay-out, inter-settlement and
        /// inter-depository lines use long. A long such as 3,000,000,000 cast to int in an
        /// unchecked context wraps to -1,294,967,296.
        /// </summary>
        public int NTRANSACTION { get; set; }
        public int NFILETYPE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CMARKETTYPE { get; set; }
        public string CMARKETCODE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CCCID { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public string CFROMMARKETTYPE { get; set; }
        public string CTOMARKETTYPE { get; set; }
        public string CFROMSETTLEMENTNO { get; set; }
        public string CTOSETTLEMENTNO { get; set; }
        public string COTHERSETTLEMENT { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public DateTime DINSTDATETIME { get; set; }
        public DateTime? ENTRYDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public long NQUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public int NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public string CSTATUSFLAG { get; set; }
        public string CMAKER { get; set; }
        public string COTHERDPID { get; set; }
        public string CBPNAME { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public int NTRANSFERREASONCODE { get; set; }
        public string CTRANSFERREASON { get; set; }
        /// <summary>
        /// CONSIDARATIONAMOUNT is a long here, while the parameter's on-market amount is a double,
        /// so copying that amount into a line needs an explicit cast that drops any fraction.
        /// </summary>
        public long CONSIDARATIONAMOUNT { get; set; }
        public long OFFCONSIDARATIONAMOUNT { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        /// <summary>
        /// Nullable, unlike the other dates of the line, so a line with no payment instrument can
        /// leave it null.
        /// </summary>
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public int NMODEOFPAYMENT { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
    }
}
