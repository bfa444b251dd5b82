/*
 * Carries the PMLA value report: a period and a value threshold go in. Each row is one client's
 * transaction day, with identity, contact, occupation and age details plus credit and debit
 * quantities.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the PMLA report: a client's transactions of a day from DFROMDATE to DTODATE
    /// whose value is at least NVALUE.
    /// </summary>
    [Serializable]
    public class modPMLAIncomeValueTranParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public double NVALUE { get; set; }
    }

    [Serializable]
    public class modPMLAIncomeValueTran
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CGROUPCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public string CAIDESCRIPTION { get; set; }
        public string CCATEGORYDESC { get; set; }
        public string CCLIENTADDRESS { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCUSTOMEROCCUPATIONTYPE { get; set; }
        /// <summary>
        /// The birth date is nullable, but NAGENOW below is a plain int, so a row without a birth
        /// date still shows an age, 0 if unset.
        /// </summary>
        public DateTime? DDATEOFBIRTH { get; set; }
        public int NAGENOW { get; set; }
        /// <summary>
        /// Both quantities are nullable, so a day with only debits can leave the credit null
        /// instead of 0.
        /// </summary>
        public double? NCREDITQTY { get; set; }
        public double? NDEBITQTY { get; set; }
        /// <summary>
        /// An int, unlike the double threshold NVALUE, so it holds no fractional part.
        /// </summary>
        public int NVAL { get; set; }
    }
}
