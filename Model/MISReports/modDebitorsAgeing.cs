using System;
using Model.Settings;

namespace Model.MISReports
{
    /// <summary>
    /// Debtors as on AsOnDate of BranchCode (blank: all), client-wise for DebitorsAgeingClientWise,
    /// family-wise otherwise; the balance is aged in entries up to Days1 days old, up to Days2 days
    /// old and older. ISNORMAL shows negative ages as they are, otherwise as 0.
    /// </summary>
    [Serializable]
    public class modDebitorsAgeingParam
    {
        public ReportName ReportName { get; set; }
        public bool ISNORMAL { get; set; }
        public DateTime AsOnDate { get; set; }
        public string BranchCode { get; set; }
        public int Days1 { get; set; }
        public int Days2 { get; set; }
    }

    /// <summary>
    /// A debtor (client or family): balance, its three ages, free holding and its value; Metadata
    /// is true for a frozen account.
    /// </summary>
    [Serializable]
    public class modDebitorAgeingClientWise
    {
        public string CACCOUTCODE { get; set; }
        public string CLIENTNAME { get; set; }
        public double NCURRBALANCE { get; set; }
        public bool Metadata { get; set; }
        public double NNETFINALDRCR1 { get; set; }
        public double NNETFINALDRCR2 { get; set; }
        public double NNETFINALDRCR3 { get; set; }
        public double NHOLDING { get; set; }
        public double NCLOSINGVALUE { get; set; }
        public string CISPOAGIVEN { get; set; }
    }
}
