using System;

namespace Model.Transactions
{
    /// <summary>
    /// Buyer and payment details of an off-market line.
    /// </summary>
    [Serializable]
    public class modBuyersDetails
    {
        public string CBUYERSBANKACCOUNTNUMBER { get; set; }
        public string CBUYERSBANKNAME { get; set; }
        public string CBUYERSNAMES { get; set; }
        public DateTime? DPAYMENTINSTRUMENTDATE { get; set; }
        public int? NMODEOFPAYMENT { get; set; }
        public string CPAYMENTTRANSACTIONREFNO { get; set; }
    }

    /// <summary>
    /// A current holding of a client valued at the closing rate.
    /// </summary>
    [Serializable]
    public class modHoldingDetail
    {
        public string ISINCODE { get; set; }
        public string SRCIPNAME { get; set; }
        public double HOLDING { get; set; }
        public double CLOSINGRATE { get; set; }
        public double VALUE { get; set; }
        public DateTime? HOLDINGDATE { get; set; }
    }
}
