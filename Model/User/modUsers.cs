/*
 * Holds the logged-in user's session data, including firm, year, paths, database and mail
 * settings, as one serializable object.
 */
namespace Model.User
{
    /// <summary>
    /// The logged-in user, as the service host builds it after login; every bll and dal class is
    /// constructed with it.
    /// </summary>
    [System.Serializable]
    public class modUsers
    {
        public string LoginName { get; set; }
        public bool IsBranchLogin { get; set; }
        /// <summary>
        /// LoginTime is not nullable, so an object that no login has filled holds
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime LoginTime { get; set; }
        /// <summary>
        /// FirmNumber is an int like modCompany.NFirmNumber, while FinancialYear and DPID are
        /// strings like modCompany.CFinancialYear and CDPID.
        /// </summary>
        public int FirmNumber { get; set; }
        public string FinancialYear { get; set; }
        public string DPID { get; set; }
        public string GSTPREFIX { get; set; }
        public bool IsDisableMask { get; set; }
        public string COUTPUTFOLDERPATH { get; set; }
        public string CLDCONNECTIONSTRING { get; set; }
        public string CDOMAINNAME { get; set; }
        public string DBServerUserName { get; set; }
        public string DBServerPassword { get; set; }
        public bool isFTPUpload { get; set; }
        public string CFTPDBUSERNAME { get; set; }
        public string CFTPDBPASSWORD { get; set; }
        public string Password { get; set; }
        public Model.Settings.DigitalSignatureType DigitalSignatureType { get; set; }
        public string CDigitalSignType { get; set; }
        public string DBFileDirectory { get; set; }
        public string CDOWNLOADURL { get; set; }
        public string CBRANCHDOWNLOADURL { get; set; }
        public modSMTPSettings SMTPSettings { get; set; }
        /// <summary>
        /// UserBranchList is null until assigned; it has the same List&lt;string&gt; type as
        /// modBranchLogin.UserBranch.
        /// </summary>
        public System.Collections.Generic.List<string> UserBranchList { get; set; }
    }
}
