using System;

namespace Model.Masters.SetupAccounts
{
    /// <summary>
    /// A change of a client's tariff from a date. src/ only passes it on; the members are what
    /// the change needs.
    /// </summary>
    [Serializable]
    public class ChangeFeesCodeEntity
    {
        public string CCLIENTBOID { get; set; }
        public string CFEESMAINCODE { get; set; }
        public DateTime DFROMDATE { get; set; }
    }
}
