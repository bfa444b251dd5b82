/*
 * Holds one bank statement line; Credit, Debit and Date are strings, so whoever reads them must
 * parse the amounts and dates, and any of them may be null.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportBankStatement
    {
        public string AccountNumber { get; set; }
        public string BankCode { get; set; }
        public string ChequeNumber { get; set; }
        public string Credit { get; set; }
        public string Date { get; set; }
        public string Debit { get; set; }
        public string Description { get; set; }
        public string Reason { get; set; }
        public string Status { get; set; }
    }
}
