/*
 * Defines two independent serializable row shapes for remat processing: a registrar rejection
 * record and a row of the verify/unverify/reject list. Neither shape references the other, and
 * each is filled and read as a plain set of properties.
 */
using System;

namespace Model.Transactions.Remat
{
    /// <summary>
    /// A remat request as the registrar rejects it (RRN in CDRNNO, RRF in CDRFNUMBER).
    /// </summary>
    [Serializable]
    public class modRematRejectionTrn
    {
        public string CDRNNO { get; set; }
        public string CDRFNUMBER { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public DateTime DSETUPDATE { get; set; }
        public int NTOTCERT { get; set; }
        /// <summary>
        /// The requested, accepted and rejected quantities are three separate ints, and no member
        /// here derives one of them from the others.
        /// </summary>
        public int NREQUESTEDQUANTITY { get; set; }
        public int NACCEPTEDQUANTITY { get; set; }
        public int NREJECTEDQUANTITY { get; set; }
        public int NREJECTIONCODE { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CREMARKS { get; set; }
        public string CREJECTIONREMARK { get; set; }
        public string CSTATUS { get; set; }
        public DateTime DCLOSEDATE { get; set; }
        public DateTime? DREMARKDATE { get; set; }
    }

    /// <summary>
    /// NRRNNUMBER and NTRANSACTION are long here, as in modRematEntry. The quantity is int here,
    /// where the entry holds a nullable double.
    /// </summary>
    [Serializable]
    public class modRematVerifyUnverifyReject
    {
        public DateTime DENTRYDATE { get; set; }
        public string CRRFNUMBER { get; set; }
        public long NRRNNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CISINCODE { get; set; }
        public int NQUANTITY { get; set; }
        public string CTYPEOFSECURITIES { get; set; }
        public string CTYPEOFLOT { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public long NTRANSACTION { get; set; }
        public string CSECONDHOLDER { get; set; }
        public string CTHIRDHOLDER { get; set; }
    }
}
