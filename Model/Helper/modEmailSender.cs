using System;

namespace Model.Helper
{
    /// <summary>
    /// One mail to send: recipients, subject, HTML body and one attachment path.
    /// </summary>
    [Serializable]
    public class modEmailSender
    {
        public string CFROM { get; set; }
        public string CTO { get; set; }
        public string CCC { get; set; }
        public string CBCC { get; set; }
        public string CSUBJECT { get; set; }
        public string CMESSAGE { get; set; }
        public string CATTACHEMENT { get; set; }
        public bool SendViaSMTP { get; set; }
        public bool WRITEEMAILLOG { get; set; }
    }

    /// <summary>
    /// The send status of one client's mail.
    /// </summary>
    [Serializable]
    public class modEmailStatus
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CSTATUS { get; set; }
    }
}
