using System;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// POA activation letter: the activation period and the client and branch range.
    /// </summary>
    [Serializable]
    public class PoaActivationParam : ReportBase
    {
    }

    /// <summary>
    /// One client whose POA was activated.
    /// </summary>
    [Serializable]
    public class modPoaActivation
    {
        public int INDEX { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CBRANCHNAME { get; set; }
    }
}
