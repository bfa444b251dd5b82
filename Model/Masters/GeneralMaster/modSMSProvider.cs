/*
 * Holds one SMS provider's settings: its link, the sender, and caption strings for user id,
 * password, phone number, text and flash flag. Stored values exist only for the user id, password
 * and flash flag; phone number and text have a caption only.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modSMSProvider
    {
        public int NSMSPROVIDER { get; set; }
        public string CSMSPROVIDERLINK { get; set; }
        public string CSMSUSERIDCAPTION { get; set; }
        public string CSMSUSERID { get; set; }
        public string CSMSUSERPWDCAPTION { get; set; }
        public string CSMSUSERPWD { get; set; }
        public string CPHONENOCAPTION { get; set; }
        public string CTEXTCAPTION { get; set; }
        public string CFLASHSMSCAPTION { get; set; }
        public string CFLASHSMS { get; set; }
        public string CMESSAGESENDER { get; set; }
    }
}
