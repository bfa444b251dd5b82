/*
 * Plain [Serializable] holder with no logic for a branch's address, contacts, status and dates,
 * plus two int members at the end.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modBranch
    {
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CBRANCHADDRESS1 { get; set; }
        public string CBRANCHADDRESS2 { get; set; }
        public string CBRANCHADDRESS3 { get; set; }
        public string CBRANCHCITY { get; set; }
        public string CBRANCHSTATE { get; set; }
        public string CBRANCHCOUNTRY { get; set; }
        public string CBRANCHZIP { get; set; }
        public string CBRANCHPHONE1 { get; set; }
        public string CBRANCHFAX { get; set; }
        public string CBRANCHEMAIL { get; set; }
        /// <summary>
        /// CROCODE and CRONAME are copied onto the branch as plain text; nothing here keeps them
        /// matching any other record.
        /// </summary>
        public string CROCODE { get; set; }
        public string CRONAME { get; set; }
        /// <summary>
        /// Both dates are nullable, so either one can stay null.
        /// </summary>
        public DateTime? DACTIVATEDATE { get; set; }
        public DateTime? DDEACTIVATEDATE { get; set; }
        public string CREMARKS { get; set; }
        public string CBRANCHSTATUS { get; set; }
        public string CCONTACTPERSON { get; set; }
        public string CDESIGNATION { get; set; }
        public string CPERSONTRAINEDIN { get; set; }
        /// <summary>
        /// NROWNO and T1 are non-nullable ints, so each reads 0 when it is not set.
        /// </summary>
        public int NROWNO { get; set; }
        public int T1 { get; set; }
    }
}
