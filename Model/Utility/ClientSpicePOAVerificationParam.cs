using System;

namespace Model.Utility
{
    /// <summary>
    /// The DP clients checked against the clients of an LD firm.
    /// </summary>
    [Serializable]
    public class ClientSpicePOAVerificationParam
    {
        public string CLDFIRMNUMBER { get; set; }
    }
}
