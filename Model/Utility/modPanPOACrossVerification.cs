/*
 * A serializable row that sets a DP client beside its LD client, for either the POA-and-status
 * check or the PAN check.
 */
using System;

namespace Model.Utility
{
    /// <summary>
    /// A DP client against its LD client: POA and status, or PAN.
    /// </summary>
    [Serializable]
    public class modPanPOACrossVerification
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        /// <summary>
        /// Every field is a string, so flags and codes on both sides are compared as text.
        /// </summary>
        public string POA { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string FIRMNUMBER { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public string FIBSACCT { get; set; }
        public string OOWNCODE { get; set; }
        public string CPOWEROFATTORNEY { get; set; }
        public string LDSTATUS { get; set; }
        /// <summary>
        /// Holds the outcome of the comparison as text.
        /// </summary>
        public string MATCH_UNMATCH { get; set; }
        public string CITPANNUMBER { get; set; }
        public string PANGIR { get; set; }
    }
}
