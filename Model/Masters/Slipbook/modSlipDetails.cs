/*
 * Plain data holder of auto-properties with no logic; [Serializable] lets the runtime's
 * serializers copy an instance whole.
 */
using System;

namespace Model.Masters.Slipbook
{
    /// <summary>
    /// An issued slip book of the enquiry, with its client and dispatch.
    /// </summary>
    [Serializable]
    public class modSlipDetails
    {
        public long NBOOKNO { get; set; }
        /// <summary>
        /// DISSUEDATE is non-nullable, while DDESPATCHDATE below is nullable, so a missing dispatch
        /// date stays null.
        /// </summary>
        public DateTime DISSUEDATE { get; set; }
        /// <summary>
        /// Slip numbers come both as strings and as numbers (NSTARTSLIP, NENDSLIP); nothing here
        /// keeps the two forms in step.
        /// </summary>
        public string CSTARTSLIP { get; set; }
        public string CENDSLIP { get; set; }
        public long NSTARTSLIP { get; set; }
        public long NENDSLIP { get; set; }
        public int NOOFSLIP { get; set; }
        public string CUSRID { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CLIENTNAME { get; set; }
        public DateTime? DDESPATCHDATE { get; set; }
        public string CDESPATCHDESC { get; set; }
        public string CREFERENCE { get; set; }
        public string CSERIALNOPFX { get; set; }
    }
}
