using System;

namespace Model.MainReports
{
    /// <summary>
    /// One trial balance line (an account, or a group in the summary): opening, period and closing
    /// debit and credit.
    /// </summary>
    [Serializable]
    public class modTrialBalance
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public double NOPDEBIT { get; set; }
        public double NOPCREDIT { get; set; }
        public double NCURDRAMT { get; set; }
        public double NCURCRAMT { get; set; }
        public double NCLDEBIT { get; set; }
        public double NCLCREDIT { get; set; }
    }
}
