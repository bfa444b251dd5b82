using System;

namespace Model.Transactions
{
    /// <summary>
    /// A slip (or one line of it) rejected at the DP before it reached the depository, with its
    /// reason code.
    /// </summary>
    [Serializable]
    public class modInternalRejection
    {
        public long? NSERIALNO { get; set; }
        public int NINSTRUCTIONTYPE { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CBOOKTYPE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CPREFIX { get; set; }
        public string CISINCODE { get; set; }
        public int NQUANTITY { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string COTHERCOMPANYNAME { get; set; }
        public string CREASONCODE { get; set; }
        public string CREASONDES { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CREMARKS { get; set; }
        public string CROWID { get; set; }
        public string CINSTRUCTIONTYPE { get; set; }
        public string COPERATOR { get; set; }
        public string SerialnoWithPreFix { get; set; }
    }
}
