/*
 * Holds one fee code change for a client BOID, with old and new codes and the change date, all as
 * strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportFeesCodeChange
    {
        public string ClientBOID { get; set; }
        public string OldFeesCode { get; set; }
        public string NewFeesCode { get; set; }
        public string ChangeDate { get; set; }
    }
}
