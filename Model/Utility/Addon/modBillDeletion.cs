using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// Bill deletion criteria: a bill date and a bill number range, a client range or all (UDS).
    /// </summary>
    [Serializable]
    public class modBillDeletion
    {
        public DateTime BillDate { get; set; }
        public DateTime FromTranDate { get; set; }
        public DateTime ToTranDate { get; set; }
        public string FromBill { get; set; }
        public string ToBill { get; set; }
        public string FromBillClientCode { get; set; }
        public string ToBillClientCode { get; set; }
        public bool BillCriteria { get; set; }
        public bool ClientCodeCriteria { get; set; }
        public bool UDSCriteria { get; set; }
        public string FromClientName { get; set; }
        public string ToClientName { get; set; }
    }
}
