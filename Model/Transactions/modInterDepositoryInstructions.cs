/*
 * Carries an inter-depository slip between the screen and the save code.
 * modInterDepositoryInstructions holds the slip header, with its lines in INTERDEPOSITORYDETAILS,
 * while the holding and market-type classes serve the look-ups around it. All four are plain
 * auto-property classes, so no total, value or combined string is worked out here; each holds
 * whatever the caller stored.
 */
using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// An inter-depository delivery slip ("N"): the header shown when the slip is looked up, and
    /// the lines it saves. CACTION is "I"/"U" (or "Add"/"Edit" from the common screen).
    /// </summary>
    [Serializable]
    public class modInterDepositoryInstructions
    {
        /// <summary>
        /// Nullable, so an unset slip number is null rather than 0.
        /// </summary>
        public long? SLIPNO { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CACTION { get; set; }
        public string CLDCONNECTION { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string STATUSCODE { get; set; }
        /// <summary>
        /// The financial balances appear twice: as doubles (LDFINANCE, DPFINANCE) and as strings
        /// (FINANCIALBALANCELD, FINANCIALBALANCEDP). Nothing keeps the two forms in step.
        /// </summary>
        public double LDFINANCE { get; set; }
        public string CDISFORMAT { get; set; }
        public double DPFINANCE { get; set; }
        public DateTime? LASTTRAN { get; set; }
        public DateTime? LASTBILL { get; set; }
        public string CLIENTSTATUS { get; set; }
        public int CLIENTSTATUSCODE { get; set; }
        public string RESULTMESSAGE { get; set; }
        public DateTime ISSUEDATE { get; set; }
        public DateTime EXECUTIONDATE { get; set; }
        public int INSTRUCTIONMODEID { get; set; }
        public string FINANCIALBALANCELD { get; set; }
        public string FINANCIALBALANCEDP { get; set; }
        /// <summary>
        /// These are stored counts, not derived from INTERDEPOSITORYDETAILS: a slip with three
        /// lines of 100 each shows 3 and 300 only if the caller sets them.
        /// </summary>
        public int NOOFINSTRUCTION { get; set; }
        public int TOTALQUANTITY { get; set; }
        public string DORMANT { get; set; }
        public string CISFREEZE { get; set; }
        public double CONSIDARATIONAMOUNT { get; set; }
        public string CCDSLCLIENTID { get; set; }
        public string CFILENAME { get; set; }
        public byte[] ScannedImage { get; set; }
        /// <summary>
        /// The list has no initializer, so it is null until assigned, and enumerating it before
        /// then throws NullReferenceException.
        /// </summary>
        public List<modInterDepositoryInstructionsDetail> INTERDEPOSITORYDETAILS { get; set; }
    }

    /// <summary>
    /// A line of an inter-depository slip; CLIENTID is the target client of the other depository.
    /// </summary>
    [Serializable]
    public class modInterDepositoryInstructionsDetail
    {
        public string CMARKETCODE { get; set; }
        public string SETTELMENTNO { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public int NTRANSFERREASONCODE { get; set; }
        public string CTRANSFERREASON { get; set; }
        /// <summary>
        /// QUANTITY is a string, unlike the header's int TOTALQUANTITY, so summing the lines means
        /// parsing each one, e.g. "100" to 100.
        /// </summary>
        public string QUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public long NTRANSACTION { get; set; }
        public string CLIENTID { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// A double here, where the other line classes hold the instruction mode as an int.
        /// </summary>
        public double NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public string CSTATUSFLAG { get; set; }
        public DateTime? ENTRYDATE { get; set; }
        public string COTHERSETTLEMENT { get; set; }
        public string CCCID { get; set; }
        public string MARKETTYPE { get; set; }
        public double CONSIDARATIONAMOUNT { get; set; }
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public int NMODEOFPAYMENT { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
        public bool ISPOA { get; set; }
    }

    /// <summary>
    /// A holding of the slip's client, valued at the closing rate.
    /// </summary>
    [Serializable]
    public class modInterDepositoryInstructionsHolding
    {
        public string ISINCODE { get; set; }
        public string SRCIPNAME { get; set; }
        public double HOLDING { get; set; }
        public double CLOSINGRATE { get; set; }
        /// <summary>
        /// VALUE is stored, not computed: a HOLDING of 100 at a CLOSINGRATE of 25.5 gives 2550 only
        /// if the caller sets it.
        /// </summary>
        public double VALUE { get; set; }
        public DateTime HOLDINGDATE { get; set; }
    }

    /// <summary>
    /// A market type with its clearing corporation; CMarketType is "desc#code-ccid".
    /// </summary>
    [Serializable]
    public class modInterDepositoryInstructionsMarketType
    {
        public string Cccid { get; set; }
        public string Cmarketcode { get; set; }
        public string Cmarkettypedesc { get; set; }
        /// <summary>
        /// The combined CMarketType and CCCIDMARKETCODE strings are separate properties, so
        /// changing Cccid or Cmarketcode does not update them.
        /// </summary>
        public string CMarketType { get; set; }
        public string CCCIDMARKETCODE { get; set; }
    }
}
