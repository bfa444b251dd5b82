/*
 * Holds one remat request as a flat serializable record: request and registrar numbers, holders,
 * lock-in and courier dispatch details.
 */
using System;

namespace Model.Transactions.Remat
{
    /// <summary>
    /// A demat or remat request.
    /// </summary>
    [Serializable]
    public class modRematEntry
    {
        public string CRRFNUMBER { get; set; }
        public int NNOOFCERTIFICATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        /// <summary>
        /// Nullable, so an unset quantity stays null rather than 0.
        /// </summary>
        public double? NQUANTITY { get; set; }
        public long NTRANSACTION { get; set; }
        public DateTime DENTRYDATE { get; set; }
        public long NRRNNUMBER { get; set; }
        public int NTYPEOFSECURITIES { get; set; }
        public string CSECONDHOLDER { get; set; }
        public string CTHIRDHOLDER { get; set; }
        public string CRRNSTATUS { get; set; }
        public string CTYPEOFLOT { get; set; }
        /// <summary>
        /// Nullable, whereas DENTRYDATE and DDispatchDate are non-nullable and read
        /// DateTime.MinValue when never set.
        /// </summary>
        public DateTime? DLOCKINRELEASEDATE { get; set; }
        public int NLOCKINCODE { get; set; }
        public string CLOCKINREMARKS { get; set; }
        public string CMAKER { get; set; }
        public string CSTATUSFLAG { get; set; }
        public int NFILETYPE { get; set; }
        public string CIsMutualFundISIN { get; set; }
        public string CAllUnitsAmountNone { get; set; }
        public string CCourierCode { get; set; }
        public string CInternalID { get; set; }
        public DateTime DDispatchDate { get; set; }
    }
}
