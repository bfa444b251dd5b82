/*
 * Holds the criteria and rows of the minor-to-major report; each row is one client with branch,
 * group and family codes, contact details, date of birth and the date the client becomes a major.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the minor-to-major report: minor clients who turn 18 from DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modClientMinorToMajorparam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modClientMinorToMajor
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CLDCLIENTCODE { get; set; }
        /// <summary>
        /// All three dates are nullable, so a row can lack an opening, birth or major date and
        /// readers must handle null.
        /// </summary>
        public DateTime? DACCOUNTOPENINGDATE { get; set; }
        public DateTime? DDATEOFBIRTH { get; set; }
        public DateTime? DMAJORDATE { get; set; }
        public string CFATHERHUSBANDNAME { get; set; }
        public string CCLIENTADDRESS { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTMOBILENO { get; set; }
    }
}
