using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// A DP client with the LD client its LD code names.
    /// </summary>
    [Serializable]
    public class modClientAccountVerification
    {
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CLDFIRMNUMBER { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string cMatchUnMatch { get; set; }
        public string CLDCLIENTNAME { get; set; }
    }
}
