/*
 * Holds one corporate action row as strings: a transaction number, ISIN, description, DC, and
 * Reason and Result.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportCorporateMaster
    {
        public string DMTranNo { get; set; }
        public string DC { get; set; }
        public string ISIN { get; set; }
        public string CADescription { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
