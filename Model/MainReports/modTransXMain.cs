/*
 * Master row for a client's transaction statement, with the same properties as modTransaction: the
 * client's heading columns and one transaction's columns. It adds MODTRANSXDETAIL, a list of
 * modTransXDetail lines whose columns all appear here as well. The type holds data only, and
 * nothing ties the master's own transaction columns to the lines in its list.
 */
using System;
using System.Collections.Generic;

namespace Model.MainReports
{
    /// <summary>
    /// One transaction line of a client with the client's heading details.
    /// </summary>
    [Serializable]
    public class modTransXMain
    {
        public int INDEX { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string CCLIENTPINCODE { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        /// <summary>
        /// DDATEOFBIRTH is non-nullable here, so a client without one reads DateTime.MinValue, not
        /// null.
        /// </summary>
        public DateTime DDATEOFBIRTH { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public string CUSTOMERSUBSTATUS { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CCUSTOMERCATEGORY { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CLDCLIENTCODE { get; set; }
        public double NBAL { get; set; }
        public string CITPANNUMBER { get; set; }
        public string CCLIENTMOBILENO { get; set; }
        public int NTRANSACTIONTYPE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public string NNSDLDPMTRANSACTIONNO { get; set; }
        public string CNSDLDESCRIPTION { get; set; }
        /// <summary>
        /// The three quantities are strings, so sums need parsing, and text ordering puts "1000"
        /// before "200".
        /// </summary>
        public string CRNQUANTITY { get; set; }
        public string DRNQUANTITY { get; set; }
        public string NQUANTITY { get; set; }
        public string CTRANTYPEDESCRIPTION { get; set; }
        public int ORD { get; set; }
        public string CNOMINEENAME { get; set; }
        public string CGUARDIANNAME { get; set; }
        public string C2NDNOMINEENAME { get; set; }
        public string C2ndminornomineeguardianname { get; set; }
        public string C3RDNOMINEENAME { get; set; }
        public string C3rdminornomineeguardianname { get; set; }
        /// <summary>
        /// MODTRANSXDETAIL is null until assigned; a foreach over it then throws
        /// NullReferenceException.
        /// </summary>
        public List<modTransXDetail> MODTRANSXDETAIL { get; set; }
    }
}
