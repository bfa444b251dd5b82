using System;

namespace Model.MISReports
{
    /// <summary>
    /// Vouchers posted from FromDate to ToDate, of BranchCode (blank: all).
    /// </summary>
    [Serializable]
    public class LedgerRegisterParam
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string BranchCode { get; set; }
    }

    /// <summary>
    /// A posted voucher: its date, number, posting time, branch and amount.
    /// </summary>
    [Serializable]
    public class modLedgerRegister
    {
        public DateTime DLEDGERDATE { get; set; }
        public string CLEDGERVOUCHERNUMBER { get; set; }
        public DateTime DTLEDGERDATETIME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public double NAMOUNT { get; set; }
    }
}
