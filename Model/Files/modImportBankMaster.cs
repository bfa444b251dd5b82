/*
 * Holds one bank branch row as a serializable set of strings: the ID, IFSC, MICR, names, four
 * address lines, pincode and status. Format checks such as code length are not made here.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportBankMaster
    {
        public string BankId { get; set; }
        public string BankIFSC { get; set; }
        public string BankMICR { get; set; }
        public string BankName { get; set; }
        public string BranchName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Pincode { get; set; }
        public string Status { get; set; }
        public string Result { get; set; }
    }
}
