/*
 * Flat [Serializable] holder with no logic; each charge row also repeats its tariff's code,
 * description, operator and flags.
 */
using System;

namespace Model.Masters
{
    /// <summary>
    /// A charge line of a tariff, with the tariff's own fields.
    /// </summary>
    [Serializable]
    public class modChargeMaster
    {
        public int NFEESCODE { get; set; }
        public string CFEESDESCRIPTION { get; set; }
        /// <summary>
        /// Amount, limit and rate fields are nullable doubles, so an unset one stays null rather
        /// than 0.
        /// </summary>
        public double? NFIXEDAMOUNT { get; set; }
        public double? NMINIMUM { get; set; }
        public double? NMAXIMUM { get; set; }
        public double? NPERCENTAGE { get; set; }
        public double? NPERCERTIFICATE { get; set; }
        public string CCERTQTY { get; set; }
        /// <summary>
        /// A plain int that reads 0 when unset, unlike the nullable NFREE below.
        /// </summary>
        public int NMULTIPLEOFF { get; set; }
        public int? NFREE { get; set; }
        /// <summary>
        /// Start and end dates are non-nullable and read DateTime.MinValue when unset.
        /// </summary>
        public DateTime DCHARGESTARTDATE { get; set; }
        public DateTime DCHARGESENDDATE { get; set; }
        public string CFEESMAINCODE { get; set; }
        public string CFEESMAINDESCRIPTION { get; set; }
        public string COPERATOR { get; set; }
        public int NAMCCODE { get; set; }
        public string CSETASDEFAULT { get; set; }
        public string CHOLDINGCHECK { get; set; }
    }
}
