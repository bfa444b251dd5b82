using System;

namespace Model.Transactions
{
    /// <summary>
    /// A freeze or unfreeze instruction.
    /// </summary>
    [Serializable]
    public class modFreezeUnFreeze
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public double? NQUANTITY { get; set; }
        public string CFREEZEDESC { get; set; }
        public string CREASONDESCRIPTION { get; set; }
        public string CLEVELDESCRIPTION { get; set; }
        public string CFREEZEREMARK { get; set; }
        public string CBPINSTID { get; set; }
        public int NREASONCODE { get; set; }
        public int NFREEZEUNFREEZELEVEL { get; set; }
        public DateTime DDATEOFISSUE { get; set; }
        public DateTime? DEXECUTIONDATE { get; set; }
        public long NTRANSACTION { get; set; }
        public int NSUBTRANSACTION { get; set; }
        public string CROWID { get; set; }
        public string CMAKER { get; set; }
    }

    /// <summary>
    /// Filter of the freeze/unfreeze verification screen: ISVERIFY lists entries to verify,
    /// otherwise verified entries to unverify.
    /// </summary>
    [Serializable]
    public class modFreezeUnfreezeParam
    {
        public bool ISVERIFY { get; set; }
    }
}
