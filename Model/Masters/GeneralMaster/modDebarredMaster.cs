/*
 * Holds one debarred account: a numeric code, name and address, an optional pin code, PAN, two
 * phone numbers, a start-to-end date span and a remark.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modDebarredMaster
    {
        public int NCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCITY { get; set; }
        public int? NPINCODE { get; set; }
        public string CPANNUMBER { get; set; }
        public string CTELEPHONE1 { get; set; }
        public string CTELEPHONE2 { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an unset one reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime DSTARTDATE { get; set; }
        public DateTime DENDDATE { get; set; }
        public string CREMARK { get; set; }
    }
}
