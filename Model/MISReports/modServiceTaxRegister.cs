/*
 * Holds one row of the service tax register: a client, the billed period, the bill number, taxable
 * and non-taxable amounts, bill totals, and each tax and cess.
 */
using System;

namespace Model.MISReports
{
    [Serializable]
    public class modServiceTaxRegister
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DSTARTTRANSACTIONDATE { get; set; }
        public DateTime DENDTRANSACTIONDATE { get; set; }
        /// <summary>
        /// A nullable double, where other bill rows use int or long for the bill number.
        /// </summary>
        public double? NBILLNUMBER { get; set; }
        public double? NTAXABLE { get; set; }
        public double? NWITHOUTTAXABLE { get; set; }
        public double? NBILLAMT { get; set; }
        public double? NSMRYBILLAMT { get; set; }
        public double? NSERVICETAX { get; set; }
        public double? NSERVICETAXII { get; set; }
        public double? NSERVICETAXIII { get; set; }
        public double? SWACHABHARATCESS { get; set; }
        public double? NKRISHIKALYANCESS { get; set; }
        /// <summary>
        /// Every amount here is nullable; a lifted sum such as CGSTVALUE + SGSTVALUE is null when
        /// either side is null.
        /// </summary>
        public double? CGSTVALUE { get; set; }
        public double? SGSTVALUE { get; set; }
        public double? UGSTVALUE { get; set; }
        public double? IGSTVALUE { get; set; }
    }
}
