using System;

namespace Model.Masters
{
    /// <summary>
    /// A POA linked to one holder of a client account (current link or one of a modification
    /// request).
    /// </summary>
    [Serializable]
    public class modPOADetails
    {
        public long NTRANSACTIONNO { get; set; }
        public string CHOLDERFLAG { get; set; }
        public string CADDDELFLAG { get; set; }
        public string CPOATYPE { get; set; }
        public string CPOAID { get; set; }
        public string CPOANAME { get; set; }
        public string CPOASTATUS { get; set; }
        public DateTime? DCREATIONDATE { get; set; }
        public DateTime? DDEACTIVATIONDATE { get; set; }
    }
}
