using System;

namespace Model.Utility
{
    /// <summary>
    /// A client with an LD code whose outward transfers are restricted.
    /// </summary>
    [Serializable]
    public class modLDRestrictOutwardDetails
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CLDCLIENTCODE { get; set; }
    }
}
