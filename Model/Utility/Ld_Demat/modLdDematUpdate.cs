using System;

namespace Model.Utility.Ld_Demat
{
    /// <summary>
    /// A DP delivery instruction beside the LD demat posting it is paired with.
    /// </summary>
    [Serializable]
    public class modLdDematUpdate
    {
        public DateTime ExecDate { get; set; }
        public double Slip { get; set; }
        public string ISINCode { get; set; }
        public string ScripName { get; set; }
        public string DPID { get; set; }
        public string BOID { get; set; }
        public double Qty { get; set; }
        public DateTime LdExecDate { get; set; }
        public string LdISINCode { get; set; }
        public string LdDpId { get; set; }
        public string LdBoid { get; set; }
        public double LdQty { get; set; }
    }
}
