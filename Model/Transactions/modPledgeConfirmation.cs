/*
 * Carries one pledge instruction line as a plain serializable property bag. It holds the slip, the
 * pledgor and the ISIN, the instruction, execution, pledge, release and closure dates, and the
 * accept or reject outcome. It has no logic, so every value is whatever the code that fills it
 * assigned.
 */
using System;

namespace Model.Transactions
{
    /// <summary>
    /// A pledge instruction line.
    /// </summary>
    [Serializable]
    public class modPledgeConfirmation
    {
        public long NSLIPNO { get; set; }
        public string CPLEDGORCLIENT { get; set; }
        public string CPLEDGORCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        /// <summary>
        /// A nullable quantity lets a line with no quantity read as null, which is distinct from a
        /// real zero.
        /// </summary>
        public double? NQUANTITY { get; set; }
        public string CINSTNO_PLEDGEORDERNO { get; set; }
        public DateTime? DINSTRUCTIONDATE { get; set; }
        public string CAGREEMENTNUMBER { get; set; }
        public string CACTION { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CPLEDGORDP { get; set; }
        public string CPLEDGORDPNAME { get; set; }
        public string CCLIENTBOID { get; set; }
        public double NTRANSACTION { get; set; }
        public double NSUBTRANSACTION { get; set; }
        /// <summary>
        /// DCLOSUREDATE is the only date here that is not nullable, so an unset value reads as
        /// DateTime.MinValue instead of null.
        /// </summary>
        public DateTime DCLOSUREDATE { get; set; }
        public DateTime? DEXECUTIONDATE { get; set; }
        public string CLOCKINREASON { get; set; }
        public DateTime? DRELEASEDATE { get; set; }
        public DateTime? DPLEDGEDATE { get; set; }
        public string CACCEPTED_REJECTED { get; set; }
        public string CREJECTEDNOTES { get; set; }
        /// <summary>
        /// The lock-in code and the order reference are held as doubles, so compare or format them
        /// with numeric, not text, rules.
        /// </summary>
        public double NLOCKINCODE { get; set; }
        public string CTRAN_SUBTRAN { get; set; }
        public double NORDERREFNO { get; set; }
    }
}
