using System;
using Model.MainReports;

namespace Model.Utility.Addon
{
    /// <summary>
    /// The cash/bank vouchers of a series dated FromDate to ToDate, to delete.
    /// </summary>
    [Serializable]
    public class modBulkCashBankEntriesDelete : ReportBase
    {
        public string CSERIESCODE { get; set; }
    }
}
