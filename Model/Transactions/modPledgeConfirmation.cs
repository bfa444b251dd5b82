using System;

namespace Model.Transactions
{
    /// <summary>
    /// A pledge instruction line.
    /// </summary>
    [Serializable]
    public class modPledgeConfirmation
    {
        public long NSLIPNO { get; set; }
        public string CPLEDGORCLIENT { get; set; }
        public string CPLEDGORCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public double? NQUANTITY { get; set; }
    }
}
