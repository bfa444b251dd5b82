/*
 * Data types for the global bill report: GlobalBillReportParam carries the request's flags,
 * modClientDetailsX holds one client's heading columns plus one list per section, and most row
 * types after it fill those lists. A second set, the modGlobalBill types, repeats most of the same
 * columns. The two sets share no base type, so moving a row between them means copying it property
 * by property. All members are auto-properties, so lists start null and numbers, flags and
 * non-nullable dates start at 0, false and DateTime.MinValue. Each type is [Serializable]; binary
 * serialization of a modClientDetailsX needs every list element type to be serializable too.
 */
using System;
using System.Collections.Generic;
using Model.Settings;

namespace Model.MainReports
{
    /// <summary>
    /// A global bill request: the bills dated FromDate to ToDate of the client range, and the
    /// sections to print.
    /// </summary>
    [Serializable]
    public class GlobalBillReportParam : ReportBase
    {
        /// <summary>
        /// All eleven flags default to false, so a new request turns on none of these options until
        /// the caller sets them. Nothing here makes them exclusive, so
        /// IsTransactionStatementCharged and IsTransactionStatementAll can both be true at once.
        /// </summary>
        public bool IsGSTBill { get; set; }
        public bool IsUnBilled { get; set; }
        public bool IsAccountingInformation { get; set; }
        public bool IsPrintBillSummary { get; set; }
        public bool IsHoldingStatement { get; set; }
        public bool IsPrintFinancialStatement { get; set; }
        public bool IsTransactionStatementCharged { get; set; }
        public bool IsTransactionStatementAll { get; set; }
        public bool IsAMCInTransaction { get; set; }
        public bool IsNSDLFormat { get; set; }
        public bool IsPrintAccountTransaction { get; set; }
    }

    /// <summary>
    /// A client of the printed global bill with its sections; a section not asked for is null.
    /// </summary>
    [Serializable]
    public class modClientDetailsX
    {
        public int INDEX { get; set; }
        public string MobileNo { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CCLIENTFAXNO { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CEMAILADDRESS { get; set; }
        /// <summary>
        /// DDATEOFBIRTH is DateTime?, so a client without a date of birth can stay null instead of
        /// showing DateTime.MinValue (0001-01-01).
        /// </summary>
        public DateTime? DDATEOFBIRTH { get; set; }
        /// <summary>
        /// Each list below is null until assigned, and a foreach over a null list throws
        /// NullReferenceException, so readers must test for null first; an empty list is a separate
        /// state from null.
        /// </summary>
        public List<modBillDetailsX> BillDetailsList { get; set; }
        public List<modBillInformationX> BillInformation { get; set; }
        public List<modBillSummaryX> BillSummary { get; set; }
        public List<modHoldingX> HoldingList { get; set; }
        public List<modFinancialX> FinancialList { get; set; }
        public List<modTransactionChargedX> TransactionCharged { get; set; }
        public List<modTransactionAllX> TransactionAll { get; set; }
        public List<modTransactionNSDLFormatX> NSDLFormatList { get; set; }
        /// <summary>
        /// DSTARTDATE and DENDDATE are strings, not dates, so they hold whatever text was set; no
        /// parsing or range check happens in this type.
        /// </summary>
        public string DSTARTDATE { get; set; }
        public string DENDDATE { get; set; }
        public string CCLIENTGSTNO { get; set; }
        public string CNOMINEENAME { get; set; }
        public string C2NDNOMINEENAME { get; set; }
        public string C3RDNOMINEENAME { get; set; }
        public string CGUARDIANNAME { get; set; }
        public string C2ndminornomineeguardianname { get; set; }
        public string C3rdminornomineeguardianname { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public List<modCombinedBillDetails> CombinedBillDetails { get; set; }
        public List<modCombinedBillTrans> CombinedBillTrans { get; set; }
        public List<modCombinedBillFinancial> CombinedBillFinancial { get; set; }
    }

    /// <summary>
    /// One bill row for a client and fee code. The eight columns from NCGSTAMT to NIGSTPERCENT are
    /// double?, so a column that does not apply can be null, while NBILLVALUE and NGSTTOTAL are
    /// plain double and read 0 when unset. NGSTTOTAL is stored, not computed here from the other
    /// columns.
    /// </summary>
    [Serializable]
    public class modBillDetailsX
    {
        public string CCLIENTBOID { get; set; }
        public string CFEESDESCRIPTION { get; set; }
        public int NFEESCODE { get; set; }
        public string CGSTNUMBER { get; set; }
        public string CCORPERSERVICESTATE { get; set; }
        public string CPLACEOFSERVICE { get; set; }
        public double NBILLVALUE { get; set; }
        /// <summary>
        /// NBILLNUMBER is a string despite its N prefix, so ordering rows by it compares text: "10"
        /// comes before "9".
        /// </summary>
        public string NBILLNUMBER { get; set; }
        public DateTime? DBILLDATE { get; set; }
        public DateTime? DSTARTTRANSACTIONDATE { get; set; }
        public DateTime? DENDTRANSACTIONDATE { get; set; }
        public int NORDER { get; set; }
        /// <summary>
        /// C# lifts + over double?, so a sum that includes a null column is null, not a number: 9.0
        /// + null gives null. Use ?? 0 on each term when a numeric total is wanted.
        /// </summary>
        public double? NCGSTAMT { get; set; }
        public double? NCGSTPERCENT { get; set; }
        public double? NSGSTAMT { get; set; }
        public double? NSGSTPERCENT { get; set; }
        public double? NUGSTAMT { get; set; }
        public double? NUGSTPERCENT { get; set; }
        public double? NIGSTAMT { get; set; }
        public double? NIGSTPERCENT { get; set; }
        public double NGSTTOTAL { get; set; }
    }

    /// <summary>
    /// Same eight columns and types as modGlobalBillAccountingInfo. The four amounts are double
    /// while Total and CPREVRCPTDR are strings, so this type does not compute Total from OPENING,
    /// PREVBILL, PREVRCPT and CURBILLAMT; Total holds whatever text was set.
    /// </summary>
    [Serializable]
    public class modBillInformationX
    {
        public DateTime DBILLDATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public double OPENING { get; set; }
        public double PREVBILL { get; set; }
        public double PREVRCPT { get; set; }
        public double CURBILLAMT { get; set; }
        public string CPREVRCPTDR { get; set; }
        public string Total { get; set; }
    }

    /// <summary>
    /// Same columns as modGlobalBillSummary plus NFIRMNUMBER. Its three dates are non-nullable
    /// DateTime, unlike the DateTime? dates of modBillDetailsX, so a missing date reads
    /// DateTime.MinValue rather than null.
    /// </summary>
    [Serializable]
    public class modBillSummaryX
    {
        public int NFIRMNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string NBILLNUMBER { get; set; }
        public DateTime DBILLDATE { get; set; }
        public DateTime DSTARTTRANSACTIONDATE { get; set; }
        public DateTime DENDTRANSACTIONDATE { get; set; }
        public double NBILLVALUE { get; set; }
    }

    /// <summary>
    /// Same seven columns and types as modGlobalBillHoldingStatement. VALUE is stored as set, not
    /// derived from QTY and RATE: QTY 100 and RATE 12.5 show a VALUE of 1250 only if that is what
    /// was assigned.
    /// </summary>
    [Serializable]
    public class modHoldingX
    {
        public string CCLIENTBOID { get; set; }
        public string CISINCODE { get; set; }
        public double QTY { get; set; }
        public string ISIN { get; set; }
        public string HOLDINGDES { get; set; }
        public double RATE { get; set; }
        public double VALUE { get; set; }
    }

    /// <summary>
    /// DEBIT and CREDIT are doubles, but NBALANCE and DFINSTARTDATE are strings, so a balance held
    /// here cannot be summed or compared without parsing. modGlobalBillFinancialStatement keeps
    /// only the seven columns from CACCOUNTCODE to CREDIT, dropping NFIRMNUMBER, NBALANCE and
    /// DFINSTARTDATE.
    /// </summary>
    [Serializable]
    public class modFinancialX
    {
        public int NFIRMNUMBER { get; set; }
        public string CACCOUNTCODE { get; set; }
        public DateTime LDATE { get; set; }
        public string CBANKCHEQUENO { get; set; }
        public string LVOUCHERNUMBER { get; set; }
        public string LNARRATION { get; set; }
        public double DEBIT { get; set; }
        public double CREDIT { get; set; }
        public string NBALANCE { get; set; }
        public string DFINSTARTDATE { get; set; }
    }

    /// <summary>
    /// QUANTITY is a string while CRNQUANTITY and DRNQUANTITY are doubles. This type links none of
    /// them, so QUANTITY is only the text that was loaded.
    /// </summary>
    [Serializable]
    public class modTransactionAllX
    {
        public string QUANTITY { get; set; }
        public int NTRANSACTIONTYPE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CTRANTYPEDESCRIPTION { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string NNSDLDPMTRANSACTIONNO { get; set; }
        public DateTime? DTRANSACTIONDATE { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        public double CRNQUANTITY { get; set; }
        public double NRATEAPPLIED { get; set; }
        public double DRNQUANTITY { get; set; }
        public double MARKETRATE { get; set; }
    }

    /// <summary>
    /// VALUE is a stored double, not worked out here from NQUANTITY with NRATEAPPLIED or
    /// MARKETRATE. DTRANSACTIONDATE is DateTime?, so a row can carry no date.
    /// </summary>
    [Serializable]
    public class modTransactionChargedX
    {
        public int NFIRMNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public DateTime? DTRANSACTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string NNSDLDPMTRANSACTIONNO { get; set; }
        public double NQUANTITY { get; set; }
        public int NTRANSACTIONTYPE { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        public double NRATEAPPLIED { get; set; }
        public double MARKETRATE { get; set; }
        public double VALUE { get; set; }
    }

    /// <summary>
    /// BLANCE is a string, so this balance column is text. ORD here is an int, while
    /// modGlobalBillTransactionStatementCharge keeps ORD as long. Copying that long into this type
    /// therefore needs an explicit cast, which wraps, or throws in a checked context, above
    /// int.MaxValue (2,147,483,647).
    /// </summary>
    [Serializable]
    public class modTransactionNSDLFormatX
    {
        public int NTRANSACTIONTYPE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public DateTime? DTRANSACTIONDATE { get; set; }
        public string NNSDLDPMTRANSACTIONNO { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        public double CRNQUANTITY { get; set; }
        public double DRNQUANTITY { get; set; }
        public double NQUANTITY { get; set; }
        public string BLANCE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CTRANTYPEDESCRIPTION { get; set; }
        public int NFIRMNUMBER { get; set; }
        public int ORD { get; set; }
        public double NMARKETRATE { get; set; }
        public double NMARKETVALUE { get; set; }
        public double NRATEAPPLIED { get; set; }
    }

    /// <summary>
    /// Ties a note text to a ReportName from Model.Settings; nothing here stops two notes from
    /// sharing one ReportName.
    /// </summary>
    [Serializable]
    public class modGlobalBillNotes
    {
        public ReportName GlobalReportType { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// Client heading columns plus CGSTNUMBER, CPLACEOFSERVICE and CCORPERSERVICESTATE, which the
    /// bill row types also carry per row. Unlike modClientDetailsX, it has no section lists, no
    /// branch or family codes and no holder or nominee names.
    /// </summary>
    [Serializable]
    public class modGlobalClientDetails
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CCLIENTFAXNO { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CEMAILADDRESS { get; set; }
        public DateTime? DDATEOFBIRTH { get; set; }
        public string CGSTNUMBER { get; set; }
        public string CPLACEOFSERVICE { get; set; }
        public string CCORPERSERVICESTATE { get; set; }
    }

    /// <summary>
    /// Same columns as modBillDetailsX without NORDER, but the columns from NCGSTAMT to
    /// NIGSTPERCENT are plain double. A double? from modBillDetailsX cannot be assigned to them
    /// directly, so a copy must choose a value for null, for example NCGSTAMT ?? 0.
    /// </summary>
    [Serializable]
    public class modGlobalBillDetails
    {
        public string CCLIENTBOID { get; set; }
        public string CFEESDESCRIPTION { get; set; }
        public string CGSTNUMBER { get; set; }
        public string CCORPERSERVICESTATE { get; set; }
        public int NFEESCODE { get; set; }
        public string CPLACEOFSERVICE { get; set; }
        public double NBILLVALUE { get; set; }
        public string NBILLNUMBER { get; set; }
        public DateTime? DBILLDATE { get; set; }
        public DateTime? DSTARTTRANSACTIONDATE { get; set; }
        public DateTime? DENDTRANSACTIONDATE { get; set; }
        public double NCGSTAMT { get; set; }
        public double NCGSTPERCENT { get; set; }
        public double NSGSTAMT { get; set; }
        public double NSGSTPERCENT { get; set; }
        public double NUGSTAMT { get; set; }
        public double NUGSTPERCENT { get; set; }
        public double NIGSTAMT { get; set; }
        public double NIGSTPERCENT { get; set; }
        public double NGSTTOTAL { get; set; }
    }

    [Serializable]
    public class modGlobalBillAccountingInfo
    {
        public DateTime DBILLDATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public double OPENING { get; set; }
        public double PREVBILL { get; set; }
        public double PREVRCPT { get; set; }
        public double CURBILLAMT { get; set; }
        public string CPREVRCPTDR { get; set; }
        public string Total { get; set; }
    }

    /// <summary>
    /// Holds CRNQUANTITY and DRNQUANTITY together with the NQUANTITY, NRATEAPPLIED, MARKETRATE and
    /// VALUE columns of modTransactionChargedX, adding CCLIENTNAME but dropping NFIRMNUMBER. ORD is
    /// long here, unlike the int ORD of the other transaction rows.
    /// </summary>
    [Serializable]
    public class modGlobalBillTransactionStatementCharge
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime? DTRANSACTIONDATE { get; set; }
        public int NTRANSACTIONTYPE { get; set; }
        public string CTRANTYPEDESCRIPTION { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string NNSDLDPMTRANSACTIONNO { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        public double CRNQUANTITY { get; set; }
        public double DRNQUANTITY { get; set; }
        public double NQUANTITY { get; set; }
        public double NRATEAPPLIED { get; set; }
        public double MARKETRATE { get; set; }
        public double VALUE { get; set; }
        public long ORD { get; set; }
    }

    [Serializable]
    public class modGlobalBillFinancialStatement
    {
        public string CACCOUNTCODE { get; set; }
        public DateTime LDATE { get; set; }
        public string CBANKCHEQUENO { get; set; }
        public string LVOUCHERNUMBER { get; set; }
        public string LNARRATION { get; set; }
        public double DEBIT { get; set; }
        public double CREDIT { get; set; }
    }

    [Serializable]
    public class modGlobalBillHoldingStatement
    {
        public string CCLIENTBOID { get; set; }
        public string CISINCODE { get; set; }
        public double QTY { get; set; }
        public string ISIN { get; set; }
        public string HOLDINGDES { get; set; }
        public double RATE { get; set; }
        public double VALUE { get; set; }
    }

    [Serializable]
    public class modGlobalBillSummary
    {
        public string CCLIENTBOID { get; set; }
        public string NBILLNUMBER { get; set; }
        public DateTime DBILLDATE { get; set; }
        public DateTime DSTARTTRANSACTIONDATE { get; set; }
        public DateTime DENDTRANSACTIONDATE { get; set; }
        public double NBILLVALUE { get; set; }
    }
}
