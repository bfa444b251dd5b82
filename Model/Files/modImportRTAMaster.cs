/*
 * Holds one RTA master row tied to an ISIN: the name, contact person, designation, three address
 * lines, city, pin code, phone, fax and email. Every value is a string, so formats such as the
 * email address are not checked here.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportRTAMaster
    {
        public string RTACode { get; set; }
        public string ISINCode { get; set; }
        public string RTAName { get; set; }
        public string ContactPerson { get; set; }
        public string Designation { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string City { get; set; }
        public string PinCode { get; set; }
        public string TelePhone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
    }
}
