/*
 * Holds the mail server settings as serializable data; being marked Serializable lets it travel
 * inside modUsers.SMTPSettings when that object is serialized.
 */
namespace Model.User
{
    /// <summary>
    /// The mail server settings of the installation.
    /// </summary>
    [System.Serializable]
    public class modSMTPSettings
    {
        public string CHOSTEMAILID { get; set; }
        public bool ENABLESSL { get; set; }
        public int NPORT { get; set; }
        public string CHOSTPASSWORD { get; set; }
        public string CHOSTUSERNAME { get; set; }
        public string CHOSTNAME { get; set; }
        public string CTOEMAILID { get; set; }
        public string CDOMAINNAME { get; set; }
    }
}
