using System;
using Model.MainReports;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// One address change of a client, old and new address.
    /// </summary>
    [Serializable]
    public class modChangeOfAddress
    {
        public int INDEX { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTTELEPHONENONEW { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1OLD { get; set; }
        public string CCLIENTADDRESS2OLD { get; set; }
        public string CCLIENTADDRESS3OLD { get; set; }
        public string CCLIENTADDRESS4OLD { get; set; }
        public string CCLIENTPINCODEOLD { get; set; }
        public string CCLIENTADDRESS1NEW { get; set; }
        public string CCLIENTADDRESS2NEW { get; set; }
        public string CCLIENTADDRESS3NEW { get; set; }
        public string CCLIENTADDRESS4NEW { get; set; }
        public string CCLIENTPINCODENEW { get; set; }
        public string CEMAILADDRESSNEW { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CBRANCHCODE { get; set; }
    }

    /// <summary>
    /// The change-of-address letter request: changes made FromDate to ToDate in the client and
    /// branch range.
    /// </summary>
    [Serializable]
    public class ChangeOfAddressParam : ReportBase
    {
    }
}
