/*
 * Serializable rows for charge overrides: modClientSpecificCharges holds one override, keyed by
 * tariff, fee code, DP id and BOID, with its amount and period. The two smaller classes each pair
 * a code with its description: one for fee codes, one for tariffs.
 */
using System;

namespace Model.Utility
{
    /// <summary>
    /// A charge override for a client (or DP) and fee code; CROWID blank for a new row.
    /// </summary>
    [Serializable]
    public class modClientSpecificCharges
    {
        public string CFEESMAINCODE { get; set; }
        public string CFEESMAINDESCRIPTION { get; set; }
        /// <summary>
        /// Typed long, like NFEESCODE in modClientSpecificChargesFees, so a chosen fee code copies
        /// over without conversion.
        /// </summary>
        public long NFEESCODE { get; set; }
        public string CFEESDESCRIPTION { get; set; }
        public string CDPID { get; set; }
        public string CCLIENTBOID { get; set; }
        public decimal NCHARGES { get; set; }
        /// <summary>
        /// Both dates are nullable, so an override may have no start or no end date instead of a
        /// placeholder value.
        /// </summary>
        public DateTime? DCHARGESTARTDATE { get; set; }
        public DateTime? DCHARGEENDDATE { get; set; }
        public string CROWID { get; set; }
    }

    [Serializable]
    public class modClientSpecificChargesFees
    {
        public string CFEESDESCRIPTION { get; set; }
        public long NFEESCODE { get; set; }
    }

    [Serializable]
    public class modClientSpecificChargesMainfees
    {
        public string CFEESMAINCODE { get; set; }
        public string CFEESMAINDESCRIPTION { get; set; }
    }
}
