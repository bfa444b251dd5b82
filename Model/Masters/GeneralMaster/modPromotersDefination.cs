/*
 * Links a client BO id and name to an ISIN code and name, all as strings.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modPromotersDefination
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
    }
}
