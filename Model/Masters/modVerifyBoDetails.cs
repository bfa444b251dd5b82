/*
 * Row types for account verification: a selectable account with maker and checker, a plain
 * description and value pair, and two scanned images, one with the BO suffix and one with POA.
 */
using System;

namespace Model.Masters
{
    /// <summary>
    /// A client account in the verify or unverify list.
    /// </summary>
    [Serializable]
    public class modVerifyBoDetails
    {
        /// <summary>
        /// Starts false, so a new row is unselected.
        /// </summary>
        public bool Select { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string BoID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public string N { get; set; }
    }

    [Serializable]
    public class modOtherDetails
    {
        public string Description { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public class modSignature
    {
        public byte[] PSCANNEDIMAGEBO { get; set; }
        public byte[] PSCANNEDIMAGEPOA { get; set; }
    }
}
