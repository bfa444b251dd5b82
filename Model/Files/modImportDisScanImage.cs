/*
 * Holds one scanned instruction image, with batch and line numbers as long values; the image
 * property stores the array reference assigned and is null until set.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportDisScanImage
    {
        public long NBATCHNO { get; set; }
        public long NLINENO { get; set; }
        public string CSERIALNO { get; set; }
        public string CINSTRUCTIONTYPE { get; set; }
        public byte[] PDIGITALLYSIGNEDIMG { get; set; }
        public string CSEQUENCENUMBER { get; set; }
        public string CSTATUS { get; set; }
    }
}
