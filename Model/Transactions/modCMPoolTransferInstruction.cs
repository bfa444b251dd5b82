using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// A CM pool transfer slip ("ST"): the header shown when the slip is looked up, and the lines
    /// it saves. CACTION is "I" for a new slip, "U" to edit a saved one.
    /// </summary>
    [Serializable]
    public class modCMPoolTransferInstruction
    {
        public long? SLIPNO { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CACTION { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public int CLIENTSTATUSCODE { get; set; }
        public int NOOFINSTRUCTION { get; set; }
        public int TOTALQUANTITY { get; set; }
        public string DORMANT { get; set; }
        public string STATUSCODE { get; set; }
        public string LASTTRAN { get; set; }
        public string LASTBILL { get; set; }
        public byte[] ScannedImage { get; set; }
        public List<modCMPoolTransInst> CMPOOLDETAILS { get; set; }
    }

    /// <summary>
    /// A line of a CM pool transfer slip: from the client's market/settlement to another clearing
    /// member's (COTHERCMBPID) market/settlement.
    /// </summary>
    [Serializable]
    public class modCMPoolTransInst
    {
        public long NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CMARKETCODE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double NQUANTITY { get; set; }
        public string CINSTRUCTIONREFERENCENO { get; set; }
        public string CMARKETTYPEDESC { get; set; }
        public long NTRANSACTION { get; set; }
        public string CCCMID { get; set; }
        public int NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public string CSTATUSFLAG { get; set; }
        public string COTHERCMBPID { get; set; }
        public string COTHERMARKETCODE { get; set; }
        public string COTHERSETTLEMENTNO { get; set; }
        public string CMARKETTYPEDESCTO { get; set; }
        public string CCCID { get; set; }
        public string COTHERCCID { get; set; }
    }
}
