/*
 * Serializable record of a region: code and name, three address lines, state, city and PIN, plus
 * CZOCODE and CZONAME, the pair modZonalMaster also carries.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modRegionMaster
    {
        public string CROCODE { get; set; }
        public string CRONAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CSTATE { get; set; }
        public string CCITY { get; set; }
        public string CPIN { get; set; }
        public string CZOCODE { get; set; }
        public string CZONAME { get; set; }
    }
}
