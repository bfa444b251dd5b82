/*
 * Holds one BP list row: the BPID, name, four address lines, pincode, phone and fax, with Reason
 * and Result, all strings and all null until set.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportList
    {
        public string BPAddress1 { get; set; }
        public string BPAddress2 { get; set; }
        public string BPAddress3 { get; set; }
        public string BPAddress4 { get; set; }
        public string BPID { get; set; }
        public string BPName { get; set; }
        public string FaxNo { get; set; }
        public string PhoneNo { get; set; }
        public string Pincode { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
