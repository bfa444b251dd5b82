using System;

namespace Model.Masters
{
    /// <summary>
    /// A tariff (fee main code) of a client over a period.
    /// </summary>
    [Serializable]
    public class modFeesClientDetails
    {
        public string CFEESMAINCODE { get; set; }
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string CSETASDEFAULT { get; set; }
    }
}
