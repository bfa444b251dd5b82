/*
 * Plain [Serializable] holder with no logic for a family's code and name, its branch, address,
 * dates and contact, plus two int members.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modFamilyMaster
    {
        public string CFAMILYCODE { get; set; }
        public string CFAMILYNAME { get; set; }
        /// <summary>
        /// Branch code and name are copied onto the family as text; nothing here keeps them
        /// consistent with the branch records.
        /// </summary>
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCOUNTRY { get; set; }
        public string CCITY { get; set; }
        public string CSTATE { get; set; }
        public string CPIN { get; set; }
        /// <summary>
        /// Both dates are nullable; NROWNO and T1 below are ints that read 0 when unset.
        /// </summary>
        public DateTime? DACTIVATEDATE { get; set; }
        public DateTime? DDEACTIVATEDATE { get; set; }
        public int NROWNO { get; set; }
        public string CCONTACTPERSON { get; set; }
        public string CDESIGNATION { get; set; }
        public int T1 { get; set; }
    }
}
