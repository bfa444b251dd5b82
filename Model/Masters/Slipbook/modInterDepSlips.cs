/*
 * Plain data holder of auto-properties with no logic; [Serializable] lets the runtime's
 * serializers copy an instance whole.
 */
using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// An inter-depository instruction on a slip of the enquired book.
    /// </summary>
    [Serializable]
    public class modInterDepSlips
    {
        public long NSERIALNO { get; set; }
        /// <summary>
        /// Dates are held as strings, so this type does not parse or check them.
        /// </summary>
        public string DDATEOFISSUE { get; set; }
        public string DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        /// <summary>
        /// Nullable, so a missing quantity stays null rather than zero.
        /// </summary>
        public double? NQUANTITY { get; set; }
        public string CMARKETCODE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public string CTARGETCLIENTID { get; set; }
        public string CINTERNO { get; set; }
        public string CBOINSTRUCTIONREF { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string CRECHECKER { get; set; }
        public string DINSTDATETIME { get; set; }
        public string CSTATUS { get; set; }
        /// <summary>
        /// Non-nullable decimal, so an unset amount reads as 0, not null.
        /// </summary>
        public decimal NCONSIDERATIONAMT { get; set; }
        public string CTRANSFERREASON { get; set; }
    }
}
