/*
 * Holds one holding row for a client BOID and ISIN, with quantity, BLFlag, lock code and lock-in
 * release date as unparsed strings, alongside Reason, Result and ErrorMessage.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportTransactionHolding
    {
        public string HoldDate { get; set; }
        public string ClientBOId { get; set; }
        public string ISINCode { get; set; }
        public string Quantity { get; set; }
        public string BLFlag { get; set; }
        public string LockCode { get; set; }
        public string LockinRelDate { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string ErrorMessage { get; set; }
    }
}
