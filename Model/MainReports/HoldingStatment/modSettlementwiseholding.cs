/*
 * Carries one pool holding of a client in one ISIN and settlement, with the market, the client's
 * name, four address lines, pincode, branch and family code.
 */
using System;

namespace Model.MainReports.HoldingStatment
{
    [Serializable]
    public class modSettlementwiseholding
    {
        public int NBENACCOUNTTYPE { get; set; }
        public string HOLDINGDES { get; set; }
        /// <summary>
        /// Balance, rate and value are nullable, so a missing figure stays null instead of reading
        /// as zero, and any total must handle null explicitly.
        /// </summary>
        public double? NFREEBALANCE { get; set; }
        public double? CLOSINGRATE { get; set; }
        public double? HOLDINGVALUE { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CMARKETCODE { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
    }
}
