/*
 * Links a POA ID to a target client through client code, client ID, CMBP ID and DP ID strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportPOATargetClientMapping
    {
        public string ClientCode { get; set; }
        public string ClientID { get; set; }
        public string CMBPID { get; set; }
        public string DPID { get; set; }
        public string POAID { get; set; }
    }
}
