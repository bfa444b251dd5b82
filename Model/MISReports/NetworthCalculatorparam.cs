using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria and result of the net worth check: the value of the holdings as on AsONDate, split
    /// by clearing members, promoters and banks, against the company's net worth and the value of
    /// holdings it allows (AllowedNetworth).
    /// </summary>
    [Serializable]
    public class NetworthCalculatorparam
    {
        public string FinancialYear { get; set; }
        public DateTime AsONDate { get; set; }
        public double NetworthofCompany { get; set; }
        public double AllowedNetworth { get; set; }
        public double ClearingMembervalue { get; set; }
        public double PromotorsHolding { get; set; }
        public double BanksHolding { get; set; }
        public double All { get; set; }
        public double PercentHolding { get; set; }
        public double ValueofHolding { get; set; }
        public double PercentHoldingNetworth { get; set; }
    }
}
