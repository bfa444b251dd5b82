/*
 * Flat row for a holding statement in which each holding line repeats the client's heading
 * columns, so one list of these rows carries both the heading and the lines. It has every column
 * of modClientwiseHoldingDetails plus DHOLDINGDATE and DCLOSINGDATE, and no logic; values are
 * whatever the loader assigns.
 */
using System;

namespace Model.MainReports
{
    /// <summary>
    /// One holding line of a client with the client's heading details.
    /// </summary>
    [Serializable]
    public class modHoldingXReport
    {
        /// <summary>
        /// INDEX has no range or uniqueness rule here and is 0 when unset.
        /// </summary>
        public int INDEX { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTTELEPHONENO { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public DateTime? DDATEOFBIRTH { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public int NBENACCOUNTTYPE { get; set; }
        public string CISINCODE { get; set; }
        public string ISIN { get; set; }
        public string HOLDINGDES { get; set; }
        /// <summary>
        /// VALUE is stored, not derived from QTY and RATE; nothing here keeps the three consistent.
        /// </summary>
        public double QTY { get; set; }
        public double RATE { get; set; }
        public double VALUE { get; set; }
        /// <summary>
        /// DHOLDINGDATE and DCLOSINGDATE are non-nullable, unlike DDATEOFBIRTH, so a row whose
        /// dates were never set reads DateTime.MinValue (0001-01-01) rather than null.
        /// </summary>
        public DateTime DHOLDINGDATE { get; set; }
        public DateTime DCLOSINGDATE { get; set; }
        public double BAL { get; set; }
        public string CNOMINEENAME { get; set; }
        public string CGUARDIANNAME { get; set; }
        public string C2ndNOMINEENAME { get; set; }
        public string C2ndGUARDIANNAME { get; set; }
        public string C3rdNOMINEENAME { get; set; }
        public string C3rdGUARDIANNAME { get; set; }
    }
}
