/*
 * Serializable record of a sub-family: its own code and name, the family code and name it carries,
 * and an address of three lines, country, state, city and PIN.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modSubFamilyMaster
    {
        public string CSUBFAMILYCODE { get; set; }
        public string CSUBFAMILYNAME { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCOUNTRY { get; set; }
        public string CSTATE { get; set; }
        public string CCITY { get; set; }
        public string CPIN { get; set; }
    }
}
