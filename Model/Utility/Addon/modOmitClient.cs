using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// A client with its omit flags (Y/N) for the bill, the holding and the transaction statements.
    /// </summary>
    [Serializable]
    public class modOmitClient
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string COMITBILL { get; set; }
        public string COMITHOLDING { get; set; }
        public string COMITTRANSACTION { get; set; }
    }
}
