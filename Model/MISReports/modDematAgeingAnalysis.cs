/*
 * Holds the request and row shapes of the demat and remat ageing reports. Neither request type
 * adds a member, so a request is only what it inherits from ReportBase, and the two requests
 * differ only by type. The two row types list the same columns in the same order. The one
 * difference is the close date, which is nullable for remat and not for demat. Nothing here
 * computes an age; the rows only carry the dates and quantities.
 */
using System;
using Model.MainReports;

namespace Model.MISReports
{
    /// <summary>
    /// Demat ageing: the requests entered in the period (FromDate..ToDate) of the client and
    /// branch range.
    /// </summary>
    [Serializable]
    public class modDematAgeingAnalysisParam : ReportBase
    {
    }

    [Serializable]
    public class modDematAgeingAnalysis
    {
        /// <summary>
        /// Both request numbers are long rather than int, so values above 2,147,483,647 still fit.
        /// </summary>
        public long NDRNNO { get; set; }
        public long NDRFNO { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CRTACODE { get; set; }
        public string CRTANAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CREFNO { get; set; }
        public DateTime DSETUPDATE { get; set; }
        /// <summary>
        /// Not nullable, so a demat row can never hold null here; a row built without it reads
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DCLOSEDATE { get; set; }
        /// <summary>
        /// The three quantities are nullable, so null stays distinct from 0; lifted arithmetic
        /// returns null if any operand is null, e.g. 100 + null gives null, not 100.
        /// </summary>
        public double? NREQUESTEDQUANTITY { get; set; }
        public double? NACCEPTEDQUANTITY { get; set; }
        public double? NREJECTEDQUANTITY { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CSTATUS { get; set; }
    }

    /// <summary>
    /// Remat ageing: the requests entered in the period of the client and branch range.
    /// </summary>
    [Serializable]
    public class modRematAgeingAnalysisParam : ReportBase
    {
    }

    [Serializable]
    public class modRematAgeingAnalysis
    {
        public long NDRNNO { get; set; }
        public long NDRFNO { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CRTACODE { get; set; }
        public string CRTANAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CREFNO { get; set; }
        public DateTime DSETUPDATE { get; set; }
        /// <summary>
        /// Nullable here, unlike the demat row, so a remat row can carry no close date at all.
        /// </summary>
        public DateTime? DCLOSEDATE { get; set; }
        public double? NREQUESTEDQUANTITY { get; set; }
        public double? NACCEPTEDQUANTITY { get; set; }
        public double? NREJECTEDQUANTITY { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CSTATUS { get; set; }
    }
}
