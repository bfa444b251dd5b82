using System;

namespace Model.MISReports.Register
{
    /// <summary>
    /// Criteria of the POA register: client-POA links created from DFROMDATE to DTODATE, of the
    /// POA CPOAID (blank for all).
    /// </summary>
    [Serializable]
    public class modPOARegisterReportParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string CPOAID { get; set; }
    }

    [Serializable]
    public class modPOARegister
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DCREATIONDATE { get; set; }
        public string CPOANAME { get; set; }
        public string CPOAID { get; set; }
        public DateTime? DDEACTIVATIONDATE { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CLDCLIENTCODE { get; set; }
    }
}
