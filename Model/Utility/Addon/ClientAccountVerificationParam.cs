using System;
using System.Collections.Generic;

namespace Model.Utility.Addon
{
    /// <summary>
    /// The DP clients checked against the clients of an LD firm; the save stores the LD codes of Details on the DP clients.
    /// </summary>
    [Serializable]
    public class ClientAccountVerificationParam
    {
        public string CLDFIRMNUMBER { get; set; }
        public List<modClientAccountVerification> Details { get; set; }
    }
}
