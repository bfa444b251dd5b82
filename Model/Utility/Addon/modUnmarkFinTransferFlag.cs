using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// A client with its LD code and its financial-transfer flag (1 = marked).
    /// </summary>
    [Serializable]
    public class modUnmarkFinTransferFlag
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public int NTRANSFER { get; set; }
    }
}
