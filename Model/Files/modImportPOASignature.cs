/*
 * Holds one POA signature row by identity and signatory name, plus Reason and Result strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportPOASignature
    {
        public string POASignIdentity { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string SignatoryName { get; set; }
    }
}
