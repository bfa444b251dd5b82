/*
 * Plain [Serializable] holder with no logic: identity, type, name, role, status text and category,
 * four address lines, zip, phone, fax and three associated IDs, all held as strings.
 */
using System;

namespace Model.Masters.ViewDetails
{
    [Serializable]
    public class modBp
    {
        public string CBPID { get; set; }
        public string CBPTYPE { get; set; }
        public string CBPNAME { get; set; }
        public string CBPROLE { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CBPCATEGORY { get; set; }
        public string CBPADDRESS1 { get; set; }
        public string CBPADDRESS2 { get; set; }
        public string CBPADDRESS3 { get; set; }
        public string CBPADDRESS4 { get; set; }
        public string CBPZIPCODE { get; set; }
        public string CBPPHONE { get; set; }
        public string CBPFAX { get; set; }
        /// <summary>
        /// The associated IDs are plain strings; nothing here links them to other records or checks
        /// them.
        /// </summary>
        public string CASSOCIATEDCCID { get; set; }
        public string CASSOCIATEDDPID { get; set; }
        public string CASSOCIATEDCCCMID { get; set; }
    }
}
