/*
 * Parameter and result rows for bill preparation and re-billing: the period to bill, per-client
 * bill results, missing dates with holiday marks, missing close rates, manual extra charges, and
 * bill lines open to manual amendment. Request types carry only dates; result rows repeat the
 * period and add client, bill number, amount and a status string.
 */
using System;

namespace Model.Transactions.BillDataGeneration
{
    /// <summary>
    /// The period of a bill run (the bill is dated ToDate) and the lock message of the bill date.
    /// </summary>
    [Serializable]
    public class BillPreparationParam
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string cIsBillLocked { get; set; }
    }

    [Serializable]
    public class modBillPrepartion
    {
        /// <summary>
        /// DateTime fields here are not nullable, so an unset one reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime dFromDate { get; set; }
        public DateTime dToDate { get; set; }
        public string cBoid { get; set; }
        public string cClientName { get; set; }
        /// <summary>
        /// A string here, while modReBillGeneration holds NBILLNO as long; copying between them
        /// needs a parse.
        /// </summary>
        public string cBillNo { get; set; }
        public double nBillAmount { get; set; }
        public string cStatus { get; set; }
    }

    [Serializable]
    public class modMissingTranDate
    {
        /// <summary>
        /// Held as a string, unlike dMissingDate in modMissingCloseRate, which is a DateTime;
        /// moving values between them must parse or format.
        /// </summary>
        public string dMissingDate { get; set; }
        public string cIsHoliday { get; set; }
        public string cDescription { get; set; }
    }

    [Serializable]
    public class modMissingCloseRate
    {
        public DateTime dMissingDate { get; set; }
        public string cISINCode { get; set; }
        public double nCloseRate { get; set; }
    }

    /// <summary>
    /// Has the same two dates as BillPreparationParam but no lock message, and as a separate type
    /// it cannot be passed where the other is expected.
    /// </summary>
    [Serializable]
    public class ReBillPreparationParam
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    [Serializable]
    public class modReBillGeneration
    {
        public DateTime DSTARTDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public long NBILLNO { get; set; }
        public double NBILLAMOUNT { get; set; }
        /// <summary>
        /// NDIFF is its own stored value, not worked out here from NNEWAMOUNT and NOLDAMOUNT, so it
        /// holds whatever was set.
        /// </summary>
        public double NOLDAMOUNT { get; set; }
        public double NNEWAMOUNT { get; set; }
        public double NDIFF { get; set; }
        public string CSTATUS { get; set; }
    }

    [Serializable]
    public class modAdditionalCharges
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public int NFEESCODE { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        public double NMANUALRATE { get; set; }
        public string CROWID { get; set; }
        /// <summary>
        /// A string despite its N prefix.
        /// </summary>
        public string NDELETED { get; set; }
    }

    /// <summary>
    /// A charge line of a bill for manual amendment; also the filter of the bill line list.
    /// </summary>
    [Serializable]
    public class modManualBillamendments
    {
        public long NBILLNUMBER { get; set; }
        /// <summary>
        /// Nullable amounts and rates can stay blank instead of 0, which the plain double
        /// NMANUALRATE of modAdditionalCharges cannot.
        /// </summary>
        public double? NBILLAMOUNT { get; set; }
        public DateTime? DTRANSACTIONDATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CDRCR { get; set; }
        public double? NQUANTITY { get; set; }
        /// <summary>
        /// A nullable number despite its C prefix.
        /// </summary>
        public double? CCLRATE { get; set; }
        public double? NRATEAPPLIED { get; set; }
        public double? NNSDLRATEAPPLICABLE { get; set; }
        public double? NMANUALRATE { get; set; }
        /// <summary>
        /// A long here but a string of the same name in modObligationBill; copying between them
        /// needs a parse.
        /// </summary>
        public long NNSDLDPMTRANSACTIONNO { get; set; }
        public int NFEESCODE { get; set; }
        public string CROWID { get; set; }
    }
}
