/*
 * Plain [Serializable] holder pairing an ISIN code and name with a status code and its
 * description.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modCDSLISINMaster
    {
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CSECURITYSTATUS { get; set; }
        public string CSECURITYSTATUSDESC { get; set; }
    }
}
