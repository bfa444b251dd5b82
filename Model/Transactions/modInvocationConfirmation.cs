/*
 * Carries one pledge invocation between the confirmation screen and the code that saves it, as a
 * flat set of auto-properties with no logic.
 */
using System;

namespace Model.Transactions
{
    /// <summary>
    /// A pledge invocation waiting for confirmation; CSTATUSFLAG "R" rejects it on save.
    /// </summary>
    [Serializable]
    public class modInvocationConfirmation
    {
        public string CAGREEMENTNO { get; set; }
        public string CISINCODE { get; set; }
        public string ISINNAME { get; set; }
        public string CPLEDGORBOID { get; set; }
        public string CLIENTNAME { get; set; }
        /// <summary>
        /// Every date of the invocation is nullable, so an unset date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DTRANSACTIONDATE { get; set; }
        public DateTime? DPLEDGERELEASEDATE { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public int NSERIALNO { get; set; }
        public string CINSTRUCTIONTYPE { get; set; }
        public string CSTATUSFLAG { get; set; }
        public string CPLEDGEEDPID { get; set; }
        public DateTime? DDATEOFPLEDGE { get; set; }
        public DateTime? DLOCKINDATE { get; set; }
        public int NBATCHNO { get; set; }
        public int NFILETYPE { get; set; }
        public int NLOCKINCODE { get; set; }
        /// <summary>
        /// NQUANTITY is an int, so it holds at most 2,147,483,647.
        /// </summary>
        public int NQUANTITY { get; set; }
        public int NSUBTRANSACTION { get; set; }
        public int NTRANSACTION { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public int NORDERREFNO { get; set; }
        /// <summary>
        /// There are four separate rejection-code slots, one string each, rather than a list, so a
        /// fifth code has nowhere to go.
        /// </summary>
        public string CREJECTIONCODE1 { get; set; }
        public string CREJECTIONCODE2 { get; set; }
        public string CREJECTIONCODE3 { get; set; }
        public string CREJECTIONCODE4 { get; set; }
    }
}
