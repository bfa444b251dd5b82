using System;

namespace Model.Utility
{
    /// <summary>
    /// The financial transfer to LD: the DP JV series and account, the LD firm, JV series and
    /// account. The NLASTSERIESNO values are the next numbers of the series.
    /// </summary>
    [Serializable]
    public class modFinancialTransferToLD
    {
        public string CSERIESCODE { get; set; }
        public int NLASTSERIESNO { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string LDFIRMNUMBER { get; set; }
        public string LDSERIESCODE { get; set; }
        public int LDLASTSERIESNO { get; set; }
        public string LDCACCOUNTCODE { get; set; }
        public string LDCACCOUNTNAME { get; set; }
    }
}
