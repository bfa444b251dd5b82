/*
 * Holds the criteria and rows of the nominee minor-to-major report. Each row is one client with
 * its codes and opening date, the minor nominee's birth and major dates, and, for up to three
 * nominees, a name, four address lines, a PIN code, a telephone and a mobile number, plus a
 * guardian name.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the nominee minor-to-major report: minor nominees who turn 18 from DFROMDATE to
    /// DTODATE.
    /// </summary>
    [Serializable]
    public class modClientNomineeMinorToMajorparam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modClientNomineeMinortoMajor
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public DateTime? DACCOUNTOPENINGDATE { get; set; }
        /// <summary>
        /// Unlike the nullable dates around it, DNOMINEEMINORDOB is a plain DateTime, so a missing
        /// birth date reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime DNOMINEEMINORDOB { get; set; }
        public DateTime? DMAJORDATE { get; set; }
        public string CNOMINEENAME { get; set; }
        public string CNOMINEEADDRESS1 { get; set; }
        public string CNOMINEEADDRESS2 { get; set; }
        public string CNOMINEEADDRESS3 { get; set; }
        public string CNOMINEEADDRESS4 { get; set; }
        public string CNOMINEEPINCODE { get; set; }
        public string C1STNOMINEENTELNO { get; set; }
        /// <summary>
        /// The mobile fields are strings like the telephone fields, so numbers keep leading zeros
        /// and any formatting. Only the telephone and mobile fields of the first nominee carry the
        /// 1ST marker; its name, address and PIN code fields have none.
        /// </summary>
        public string N1STNOMINEENMOBILENO { get; set; }
        public string C2NDNOMINEENAME { get; set; }
        public string C2NDNOMINEEADDRESS1 { get; set; }
        public string C2NDNOMINEEADDRESS2 { get; set; }
        public string C2NDNOMINEEADDRESS3 { get; set; }
        public string C2NDNOMINEEADDRESS4 { get; set; }
        public string C2NDNOMINEEPINCODE { get; set; }
        public string C2NDNOMINEENTELNO { get; set; }
        public string N2NDNOMINEENMOBILENO { get; set; }
        public string C3RDNOMINEENAME { get; set; }
        public string C3RDNOMINEEADDRESS1 { get; set; }
        public string C3RDNOMINEEADDRESS2 { get; set; }
        public string C3RDNOMINEEADDRESS3 { get; set; }
        public string C3RDNOMINEEADDRESS4 { get; set; }
        public string C3RDNOMINEEPINCODE { get; set; }
        public string C3RDNOMINEENTELNO { get; set; }
        public string N3RDNOMINEENMOBILENO { get; set; }
        public string CGUARDIANNAME { get; set; }
    }
}
