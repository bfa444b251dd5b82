using System;

namespace Model.Utility
{
    /// <summary>
    /// A client's SPICE POA flag (1/0) in the DP and in LD.
    /// </summary>
    [Serializable]
    public class modClientSpicePOAVerification
    {
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CLDFIRMNUMBER { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CLDCLIENTNAME { get; set; }
        public int NDPSPICEPOA { get; set; }
        public int NLDSPICEPOA { get; set; }
        public string CMATCHUnMATCH { get; set; }
    }
}
