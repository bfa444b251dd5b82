using System;

namespace Model.Masters.SetupAccounts
{
    /// <summary>
    /// A tariff a client's fee code can be changed to, with the date its charges start.
    /// </summary>
    [Serializable]
    public class modChargesMaster
    {
        public string CFEESMAINCODE { get; set; }
        public DateTime DFROMDATE { get; set; }
    }
}
