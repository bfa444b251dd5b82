using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// A POA instruction slip (a slip of a book issued to a POA, CCLIENTBOID being the POA id): the
    /// slip, its market and dates, and the lines to save in POAINSTRUCTIONS.
    /// </summary>
    [Serializable]
    public class modPOAInstructionParam
    {
        public string CACTION { get; set; }
        public long? SLIPNO { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DISSUEDON { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public int INSTRUCTIONMODEID { get; set; }
        public string MARKETTYPE { get; set; }
        public string MARKETDESC { get; set; }
        public string ICMARKETCODE { get; set; }
        public string CCID { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public int NREASONCODE { get; set; }
        public string CTRANSFERREASON { get; set; }
        public double CONSIDARATIONAMOUNT { get; set; }
        public int ITRANNO { get; set; }
        public byte[] ScannedImage { get; set; }
        public List<modPOAInstruction> POAINSTRUCTIONS { get; set; }
    }

    /// <summary>
    /// One line of a POA instruction slip: the client (BOID) whose securities the POA delivers.
    /// </summary>
    [Serializable]
    public class modPOAInstruction
    {
        public string BOID { get; set; }
        public string BONAME { get; set; }
        public string ISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string COTHERDPID { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public double NQUANTITY { get; set; }
    }
}
