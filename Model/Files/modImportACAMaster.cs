/*
 * Holds one ACA master row as plain strings: a transaction number, base, debit and credit ISINs, a
 * description, and Reason and Result.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportACAMaster
    {
        public string DMTranNo { get; set; }
        public string BaseISIN { get; set; }
        public string DebitISIN { get; set; }
        public string CreditISIN { get; set; }
        public string ACADescription { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
