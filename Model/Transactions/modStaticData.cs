/*
 * Holds three plain serializable shapes with no behaviour. One is an ISIN with its names and
 * security status, one is a BPID with its associated CCID and name, and one is a saved slip line
 * with BO, ISIN, quantity, reference and status for display after a save.
 */
using System;

namespace Model.Transactions
{
    [Serializable]
    public class modISINDetail
    {
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string CISINSHORTNAME { get; set; }
        public string CSECURITYSTATUS { get; set; }
        public string CSECURITYDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modBPIDDetail
    {
        public string Cbpid { get; set; }
        public string Cassociatedccid { get; set; }
        public string Cbpname { get; set; }
    }

    /// <summary>
    /// A line of a saved instruction slip, shown after the save.
    /// </summary>
    [Serializable]
    public class modAfterSaveInst
    {
        /// <summary>
        /// Nullable, so a line shown without a slip number holds null rather than 0.
        /// </summary>
        public long? NSLIPNO { get; set; }
        public string CBOID { get; set; }
        public string CBONAME { get; set; }
        public string Cisincode { get; set; }
        public string Cisinname { get; set; }
        /// <summary>
        /// A numeric quantity here, unlike the text quantities on the verify rows.
        /// </summary>
        public double Nquantity { get; set; }
        public string Crefrence { get; set; }
        public string CSTATUSFLAG { get; set; }
    }
}
