/*
 * Plain data holder of auto-properties with no logic; [Serializable] lets the runtime's
 * serializers copy an instance whole.
 */
using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// An inter-settlement instruction on a slip of the enquired book.
    /// </summary>
    [Serializable]
    public class modInterSettlementSlips
    {
        public long NSERIALNO { get; set; }
        /// <summary>
        /// Dates are strings, so nothing here parses or checks them.
        /// </summary>
        public string DDATEOFISSUE { get; set; }
        public string DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        /// <summary>
        /// Nullable, so a missing quantity stays null rather than zero.
        /// </summary>
        public double? NQUANTITY { get; set; }
        /// <summary>
        /// The From pair here and the To pair below take the place of the single CMARKETCODE and
        /// CSETTLEMENTNO that the other slip types carry.
        /// </summary>
        public string CFROMMARKETCODE { get; set; }
        public string CFROMSETTLEMENTNO { get; set; }
        public string CTOMARKETCODE { get; set; }
        public string CTOSETTLEMENTNO { get; set; }
        public string CINTERNO { get; set; }
        public string CBOINSTRUCTIONREF { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string CRECHECKER { get; set; }
        public string DINSTDATETIME { get; set; }
        public string CSTATUS { get; set; }
    }
}
