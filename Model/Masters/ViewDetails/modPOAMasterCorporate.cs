/*
 * Flat [Serializable] holder with no logic whose one shape serves several kinds of row, so a given
 * row fills only some members; the signatory fields sit at the end.
 */
using System;

namespace Model.Masters.ViewDetails
{
    /// <summary>
    /// A POA with its detail and target-client mapping, or one of its signatories.
    /// </summary>
    [Serializable]
    public class modPOAMasterCorporate
    {
        public string CPOAID { get; set; }
        public string CPOANAME { get; set; }
        public string CPOASHORTNAME { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        /// <summary>
        /// Activation and closure dates are nullable, so an unset date stays null.
        /// </summary>
        public DateTime? DACTIVATIONDATE { get; set; }
        public DateTime? DCLOSUREDATE { get; set; }
        public string CSTATUSCHANGEREASON { get; set; }
        /// <summary>
        /// Signatory counts are plain ints that default to 0; nothing here checks the minimum
        /// against the total.
        /// </summary>
        public int NMINNOOFSIGN { get; set; }
        public int NTOTALNOOFSIGN { get; set; }
        public string CLDVERIFY { get; set; }
        public int? NNATUREOFPOA { get; set; }
        public string CDPID { get; set; }
        public string CCLIENTID { get; set; }
        public string CCMBPID { get; set; }
        public string CCDSLCLIENTCODE { get; set; }
        public string CACTIVEINACTIVE { get; set; }
        public string CSIGNATORYID { get; set; }
        public string CREMARKS { get; set; }
        public string CSIGNATORYSTATUS { get; set; }
        /// <summary>
        /// Signature kept as a raw byte array, null unless it is set.
        /// </summary>
        public byte[] CSIGN { get; set; }
    }
}
