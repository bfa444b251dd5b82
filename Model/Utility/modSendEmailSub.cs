using System;

namespace Model.Utility
{
    /// <summary>
    /// Subject and body of the instruction e-mail.
    /// </summary>
    [Serializable]
    public class modSendEmailSub
    {
        public string CSUBJECT { get; set; }
        public string CBODY { get; set; }
    }
}
