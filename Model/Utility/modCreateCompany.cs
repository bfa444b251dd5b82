/*
 * A serializable record of one company: its number and DP id, address and contact details,
 * registration numbers, and two images held as raw bytes.
 */
using System;

namespace Model.Utility
{
    /// <summary>
    /// A DP company as the create-company screen lists and saves it.
    /// </summary>
    [Serializable]
    public class modCreateCompany
    {
        public int CompanyFirmNumber { get; set; }
        public string DPID { get; set; }
        public string CompanyName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Held as an int, so a leading zero is dropped and only digits fit.
        /// </summary>
        public int Pincode { get; set; }
        public string EmailAddress { get; set; }
        public string Fax { get; set; }
        public string Telephone { get; set; }
        public string SEBINo { get; set; }
        public string PANNo { get; set; }
        public string STRegNo { get; set; }
        /// <summary>
        /// Nullable, so the date may be left empty.
        /// </summary>
        public DateTime? STRegDate { get; set; }
        public string CTOLLFREENO { get; set; }
        public string CWEBSITE { get; set; }
        public string CCIN { get; set; }
        /// <summary>
        /// Both byte arrays stay null until set; no image format is enforced by this class.
        /// </summary>
        public byte[] LogoByte { get; set; }
        public byte[] LicenceByte { get; set; }
    }
}
