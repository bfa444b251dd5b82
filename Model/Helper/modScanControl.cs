using System;

namespace Model.Helper
{
    /// <summary>
    /// A scanned signature of one holder (F/S/T) of a client.
    /// </summary>
    [Serializable]
    public class modScanControl
    {
        public string CCLIENTBOID { get; set; }
        public string CHOLDERFLAG { get; set; }
        public byte[] PSCANNEDIMAGE { get; set; }
    }
}
