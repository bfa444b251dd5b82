/*
 * Links a client id to a corporate signature id with a signatory count and activation dates, which
 * are kept as strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modCorpSignMapping
    {
        public int nLineNumber { get; set; }
        public string cRecordStatus { get; set; }
        public string cClientid { get; set; }
        public int nSignatoryCount { get; set; }
        public string cCorpSignId { get; set; }
        public string dActivationDate { get; set; }
        public string dDeactivationDate { get; set; }
    }
}
