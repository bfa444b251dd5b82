using System;

namespace Model.MainReports
{
    /// <summary>
    /// A ledger account of the client ledger pick-list.
    /// </summary>
    [Serializable]
    public class modFinancialClient
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CBRANCHNAME { get; set; }
    }
}
