/*
 * Holds one client's address label as serializable data; the clients it covers are picked by the
 * BOID range and branch in modPrintLabelParam.
 */
using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// The address label of a client.
    /// </summary>
    [Serializable]
    public class modPrintLabel
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
    }
}
