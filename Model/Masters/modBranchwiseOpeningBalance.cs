using System;

namespace Model.Masters
{
    /// <summary>
    /// Opening balance of an account in a branch; as a parameter, COPTION "I" imports in the
    /// format CFORMAT.
    /// </summary>
    [Serializable]
    public class modBranchwiseOpeningBalance
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public double? NOPENING { get; set; }
        public string CDEBITCREDIT { get; set; }
        public string CBRANCHCODE { get; set; }
        public double? NSERVICETAX { get; set; }
        public string COPTION { get; set; }
        public string CFORMAT { get; set; }
    }
}
