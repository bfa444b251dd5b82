/*
 * Two [Serializable] holders with no logic: modRTAMaster carries an RTA's ISIN, contact and
 * address fields, and modRTAMasterUDS a smaller row of codes and names.
 */
using System;

namespace Model.Masters.ViewDetails
{
    [Serializable]
    public class modRTAMaster
    {
        public string CRTACODE { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CRTANAME { get; set; }
        public string CCONTACTPERSON { get; set; }
        public string CDESIGNATION { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCITY { get; set; }
        public string CPINCODE { get; set; }
        public string CSTATE { get; set; }
        public string CTELNO { get; set; }
        public string CFAXNO { get; set; }
        public string CEMAILID { get; set; }
        /// <summary>
        /// Face value is a non-nullable double, so it reads 0 when unset.
        /// </summary>
        public double NFACEVALUE { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
    }

    /// <summary>
    /// Repeats CRTACODE, CISINCODE and CRTANAME from modRTAMaster and adds CDRNCODE; the two
    /// classes are independent and share no base type.
    /// </summary>
    [Serializable]
    public class modRTAMasterUDS
    {
        public string CDRNCODE { get; set; }
        public string CRTACODE { get; set; }
        public string CISINCODE { get; set; }
        public string CRTANAME { get; set; }
    }
}
