/*
 * Holds one client modification response row: the BOID, the client and short names, and Reason and
 * Result strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportResponseClientModfi
    {
        public string Reason { get; set; }
        public string ClientBOID { get; set; }
        public string ClientName { get; set; }
        public string ShortName { get; set; }
        public string Result { get; set; }
    }
}
