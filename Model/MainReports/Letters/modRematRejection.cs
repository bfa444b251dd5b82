/*
 * Declares the row a remat rejection letter is read into: a serializable set of public properties
 * with no logic. It has the same members as modDematRejection.
 */
using System;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// A remat rejection of the registrar with the client's address, for the rejection letter.
    /// </summary>
    [Serializable]
    public class modRematRejection
    {
        public int INDEX { get; set; }
        public string CDRNNO { get; set; }
        public string CDRFNO { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public DateTime? DSETUPDATE { get; set; }
        public DateTime? DCLOSEDATE { get; set; }
        /// <summary>
        /// Requested, accepted and rejected quantities are nullable, so any of them can be null on
        /// a row.
        /// </summary>
        public int? NREQUESTEDQUANTITY { get; set; }
        public int? NACCEPTEDQUANTITY { get; set; }
        public int? NREJECTEDQUANTITY { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CREMARKS { get; set; }
        public string CSTATUS { get; set; }
        public string CREJECTIONREMARK { get; set; }
        /// <summary>
        /// DREMARKDATE is nullable like DSETUPDATE and DCLOSEDATE, so a row without a remark can
        /// leave it null.
        /// </summary>
        public DateTime? DREMARKDATE { get; set; }
        public string CRTACODE { get; set; }
        public string CRTANAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCITY { get; set; }
        public string CPINCODE { get; set; }
        public string CMOBILENUMBER { get; set; }
        public string CADDRESS { get; set; }
        public string CACCOUNTCODE { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CITPANNUMBER { get; set; }
        /// <summary>
        /// DDATEOFBIRTH alone among the dates is non-nullable, so an unset value reads
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DDATEOFBIRTH { get; set; }
    }
}
