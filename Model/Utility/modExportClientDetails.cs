using System;

namespace Model.Utility
{
    /// <summary>
    /// An account of the chart of accounts; on the carry-forward save, the account that takes the
    /// difference of the new year's openings.
    /// </summary>
    [Serializable]
    public class modExportClientDetails
    {
        public string CAccountCode { get; set; }
        public string CAccountName { get; set; }
    }
}
