/*
 * Pairs an ISIN code with its banned flag, which is held as a string.
 */
using System;

namespace Model.Masters.ViewDetails
{
    [Serializable]
    public class modBannedPoorDetails
    {
        public string CISINCode { get; set; }
        public string CIsBanned { get; set; }
    }
}
