using System;

namespace Model.Transactions
{
    /// <summary>
    /// A pledge request: the slip and pledgor, the pledgee and the pledged ISIN and quantity.
    /// </summary>
    [Serializable]
    public class modPledgeRequest
    {
        public string CACTION { get; set; }
        public string NSLIPNO { get; set; }
        public int NTRANSACTION { get; set; }
        public int NSUBTRANSACTION { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public int NINSTRUCTIONTYPE { get; set; }
        public string CINSTRUCTIONTYPE { get; set; }
        public string CINSTRUCTIONTYPEDESCRIPTION { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public int NCUSTOMERSTATUSCODE { get; set; }
        public string DORMANT { get; set; }
        public string ClientStatus { get; set; }
        public string CPLEDGEEDPID { get; set; }
        public string CPLEDGEECLIENTID { get; set; }
        public DateTime DDATEOFPLEDGE { get; set; }
        public DateTime? DPLEDGERELEASEDATE { get; set; }
        public string CAGREEMENTNO { get; set; }
        public int NLOCKINCODE { get; set; }
        public string CLOCKINDESCRIPTION { get; set; }
        public string CLOCKEDTYPEDESCRIPTION { get; set; }
        public DateTime? DLOCKINDATE { get; set; }
        public string CSTATUSFLAG { get; set; }
        public string CISINCODE { get; set; }
        public string ISINNAME { get; set; }
        public double NQUANTITY { get; set; }
        public string CVERIFY { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string NORDERREFNO { get; set; }
    }

    /// <summary>
    /// A pledged line of a slip.
    /// </summary>
    [Serializable]
    public class modPledgeRequestInstruction
    {
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string NQUANTITY { get; set; }
    }

    /// <summary>
    /// A pledgee depository participant.
    /// </summary>
    [Serializable]
    public class modBPDetail
    {
        public string CBPID { get; set; }
        public string CBPNAME { get; set; }
    }

    [Serializable]
    public class modPledgeIsinDetail
    {
    }

    /// <summary>
    /// A client that may pledge, with its depository status.
    /// </summary>
    [Serializable]
    public class modPledgeClientBODetail
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTSTATUS { get; set; }
    }

    /// <summary>
    /// A pending pledge date of an instruction type.
    /// </summary>
    [Serializable]
    public class modPledgeDates
    {
        public string pledge { get; set; }
        public DateTime pledgeDate { get; set; }
    }
}
