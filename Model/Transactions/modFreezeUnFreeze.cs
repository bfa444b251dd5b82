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
        public double NQUANTITY { get; set; }
        public string CFREEZEDESC { get; set; }
        public string CREASONDESCRIPTION { get; set; }
        public string CLEVELDESCRIPTION { get; set; }
        public string CFREEZEREMARK { get; set; }
        public string CBPINSTID { get; set; }
    }
}
