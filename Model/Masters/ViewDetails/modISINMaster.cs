/*
 * Plain [Serializable] holder with no logic for an ISIN's company, registrar, security and status
 * fields.
 */
using System;

namespace Model.Masters.ViewDetails
{
    [Serializable]
    public class modISINMaster
    {
        public string CISINCODE { get; set; }
        public string CCOMPANYCODE { get; set; }
        public string CISINSHORTNAME { get; set; }
        public string CRTACODE { get; set; }
        public string CRTANAME { get; set; }
        public string CBOOKINGBASIS { get; set; }
        public string CCOMPANYNAME { get; set; }
        /// <summary>
        /// Security type and subtype are non-nullable ints, so an unset value reads as 0, while the
        /// status and description fields beside them are text.
        /// </summary>
        public int NSECURITYTYPE { get; set; }
        public int NSECURITYSUBTYPE { get; set; }
        public string CSECURITYDESCRIPTION { get; set; }
        public string CSECURITYSTATUS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public double NFACEVALUE { get; set; }
    }
}
