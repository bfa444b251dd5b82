/*
 * Lists one client for signature scanning: DP reference, BO id, name, a POA value and a scanned
 * flag, all as strings.
 */
using System;

namespace Model.Masters.SetupAccounts.BoAccounts
{
    [Serializable]
    public class modBoSignatureScan
    {
        public string CDPREFNO { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CPOA { get; set; }
        public string CISSCANNED { get; set; }
    }
}
