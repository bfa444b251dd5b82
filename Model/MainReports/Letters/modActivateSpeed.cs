using System;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// SPEED-e activation letter: the activation period and the client and branch range.
    /// </summary>
    [Serializable]
    public class ActivateSpeedParam : ReportBase
    {
    }

    /// <summary>
    /// One client whose SPEED-e access was activated.
    /// </summary>
    [Serializable]
    public class modActivateSpeed
    {
        public int INDEX { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTFAXNO { get; set; }
        public string CSPEEDEPASSUSER { get; set; }
        public string CSPEEDESCUSER { get; set; }
        public DateTime? DSPEEDEACTDATE { get; set; }
        public string CEMAILADDRESS { get; set; }
    }
}
