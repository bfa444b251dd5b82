using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// One saved instruction slip on the scanning screen, with its scanned image; CSTATUS
    /// "Success" marks a row scanned and to be saved.
    /// </summary>
    [Serializable]
    public class modInstructionsScan
    {
        public string CINSTTYPE { get; set; }
        public string CSERIALNO { get; set; }
        public long NTRANSACTION { get; set; }
        public long NINSTTYPE { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CFILENAME { get; set; }
        public byte[] PSCANNEDIMAGE { get; set; }
        public long NNOOFANNEXURE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CROWID { get; set; }
        public string CSTATUS { get; set; }
    }

    /// <summary>
    /// The slips of the execution dates DFROMDATE to DTODATE, and the scanned rows to save.
    /// </summary>
    [Serializable]
    public class InstructionsScanParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public List<modInstructionsScan> INSTRUCTIONLIST { get; set; }
    }
}
