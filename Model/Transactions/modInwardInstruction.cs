using System;

namespace Model.Transactions
{
    /// <summary>
    /// A slip received at the DP (inward): the slip, its client, the number of instructions and the
    /// total quantity on it. CBOOKTYPE "RP" is a repurchase slip (tag "R", type 900).
    /// </summary>
    [Serializable]
    public class modInwardInstruction
    {
        public long? NSERIALNO { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CSERIALNO { get; set; }
        public int NNOOFINSTRUCTION { get; set; }
        public double NTOTALQTY { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public int NTRANSACTION { get; set; }
        public int NINSTRUCTIONTYPE { get; set; }
        public string CBOOKTYPE { get; set; }
        public string CBookTypeDesc { get; set; }
        public Model.Settings.Action Action { get; set; }
    }
}
