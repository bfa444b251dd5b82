/*
 * Holds one COD transaction row: line number, ISIN, DPM transaction number, quantity and date as
 * strings, plus Reason and Result.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportTransactionCOD
    {
        public string LineNo { get; set; }
        public string ISINCode { get; set; }
        public string DPMTTransactionNo { get; set; }
        public string Quantity { get; set; }
        public string TransactionDate { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
