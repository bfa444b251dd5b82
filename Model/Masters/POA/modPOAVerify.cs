/*
 * Serializable, logic-free record of one POA link change of a client holder, pairing the maker who
 * entered it (CMAKER) with the checker (CCHECKER), beside the client's second and third holder
 * names.
 */
using System;

namespace Model.Masters.POA
{
    /// <summary>
    /// A POA link change waiting for (or given) the checker's verification.
    /// </summary>
    [Serializable]
    public class modPOAVerify
    {
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CHOLDER { get; set; }
        public string CADDDELETE { get; set; }
        public string CPOATYPE { get; set; }
        public string CPOAID { get; set; }
        public string CPOANAME { get; set; }
        public string CMAKER { get; set; }
        public string CSECONDHOLDER { get; set; }
        public string CTHIRDHOLDER { get; set; }
        public string CCHECKER { get; set; }
    }
}
