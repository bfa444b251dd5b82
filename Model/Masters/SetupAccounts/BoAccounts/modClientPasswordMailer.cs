using System;

namespace Model.Masters.SetupAccounts.BoAccounts
{
    [Serializable]
    public class modClientPasswordMailer
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CPASSWORD { get; set; }
    }

    /// <summary>
    /// The range of client BOIDs to print mailers for; a blank end leaves that side open.
    /// </summary>
    [Serializable]
    public class modClientPasswordMailerparam
    {
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
    }
}
