/*
 * Holds two record shapes: modInwardOutward for a single client document movement and
 * modInwardOutwardRegister for one mail-register line. Both are auto-property classes with no
 * logic.
 */
using System;

namespace Model.Transactions
{
    /// <summary>
    /// A document received from (I) or given to (O) a client.
    /// </summary>
    [Serializable]
    public class modInwardOutward
    {
        public string CCLIENTBOID { get; set; }
        public int NDOCUMENTCODE { get; set; }
        public string CDOCUMENTDESC { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an unset one reads as DateTime.MinValue.
        /// </summary>
        public DateTime DDOCUMENTDATE { get; set; }
        public DateTime DRECGIVDATE { get; set; }
        public int NDISPATCHCODE { get; set; }
        public string CREFERENCE { get; set; }
        public string CINOUTFLAG { get; set; }
        public string CRECGIVBY { get; set; }
        public int NTRANSACTION { get; set; }
    }

    /// <summary>
    /// One line of the inward/outward mail register; CINOUTCBO is "Inward Register" or
    /// "Outward Register".
    /// </summary>
    [Serializable]
    public class modInwardOutwardRegister
    {
        public DateTime DDATE { get; set; }
        public string CRECEIVEDFROM { get; set; }
        public string CDPID { get; set; }
        public string CTRADINGCODE { get; set; }
        public string CNAME { get; set; }
        /// <summary>
        /// The only nullable date of the register line, so a line without it can leave it null.
        /// </summary>
        public DateTime? DRTODATE { get; set; }
        public int NQUANTITY { get; set; }
        public string CPARTICULAR { get; set; }
        public string CDESCRIPTION { get; set; }
        public string CDRFDRNNUMBER { get; set; }
        public int NNOOFCERTIFICATE { get; set; }
        public string CSIGNATURE { get; set; }
        public string CACTIONTAKEN { get; set; }
        public string CREASONFORPENDING { get; set; }
        public string CREMARKS { get; set; }
        public string CREMARKS1 { get; set; }
        public string CTHROUGH { get; set; }
        public string CWAYBILLNO { get; set; }
        public string CRTOREASON { get; set; }
        public string CRESENDDETAILS { get; set; }
        public string CDESTINATION { get; set; }
        public string CCITY { get; set; }
        /// <summary>
        /// Kept as a string, so any leading zeros of a code survive.
        /// </summary>
        public string CPINCODE { get; set; }
        public string ROWID { get; set; }
        /// <summary>
        /// Also a free string; nothing here limits it to the two register names.
        /// </summary>
        public string CINOUTCBO { get; set; }
    }
}
