/*
 * Holds one signatory of a corporate signature: id, signature type, name and a result text, plus
 * line number and record status.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modCorpSignMember
    {
        public int nLineNumber { get; set; }
        public string cRecordStatus { get; set; }
        public string cSignatoryId { get; set; }
        public string cSignatureType { get; set; }
        public string cSignatoryName { get; set; }
        public string cResult { get; set; }
    }
}
