/*
 * Carries one corporate-signature record as plain serializable properties. The two counts are ints
 * that default to 0, and every date is a string.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modCorpSign
    {
        public int nLineNumber { get; set; }
        public string cRecordStatus { get; set; }
        public string cCorpSignId { get; set; }
        public string CorpSignShortName { get; set; }
        public string CorpSignDescription { get; set; }
        public int nMinSignatory { get; set; }
        public int nSignatoryCount { get; set; }
        /// <summary>
        /// These dates are strings rather than DateTime, so an empty or unparsed value passes
        /// through unchanged.
        /// </summary>
        public string dSignActivationDate { get; set; }
        public string dAcCloseSspnsDate { get; set; }
        public string cChangeReason { get; set; }
        public string cOperationMode { get; set; }
        public string cSignatoryId { get; set; }
        public string dActivationDate { get; set; }
        public string dDeactivationDate { get; set; }
        public string cStatus { get; set; }
    }
}
