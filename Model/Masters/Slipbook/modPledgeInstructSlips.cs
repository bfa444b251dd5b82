/*
 * Plain data holder of auto-properties with no logic; [Serializable] lets the runtime's
 * serializers copy an instance whole.
 */
using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// A pledge instruction on a slip of the enquired book.
    /// </summary>
    [Serializable]
    public class modPledgeInstructSlips
    {
        public long NSERIALNO { get; set; }
        /// <summary>
        /// Transaction and pledge dates are strings, while DPLEDGERELEASEDATE below is a typed
        /// DateTime.
        /// </summary>
        public string DTRANSACTIONDATE { get; set; }
        public string DDATEOFPLEDGE { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        /// <summary>
        /// Nullable, so a missing quantity stays null rather than zero.
        /// </summary>
        public double? NQUANTITY { get; set; }
        /// <summary>
        /// Non-nullable, so a release date that is never set reads as DateTime.MinValue.
        /// </summary>
        public DateTime DPLEDGERELEASEDATE { get; set; }
        public string CAGREEMENTNO { get; set; }
        public string CPLEDGEEDPID { get; set; }
        public string CPLEDGEECLIENTID { get; set; }
        public string CBOINSTRUCTIONREF { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string CRECHECKER { get; set; }
        public string DINSTDATETIME { get; set; }
        public string CSTATUS { get; set; }
    }
}
