/*
 * Holds a client's BOID and name with the Reason and Result strings of one signature row.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportClientSignature
    {
        public string BOID { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string ClientName { get; set; }
    }
}
