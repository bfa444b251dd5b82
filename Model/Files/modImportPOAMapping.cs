/*
 * Holds one POA-to-BOID mapping row with creation and deactivation dates as text, map status,
 * holder flag, POA type and Result; this row has no Reason member.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportPOAMapping
    {
        public string BOID { get; set; }
        public string CreationDate { get; set; }
        public string DeactivationDate { get; set; }
        public string MapStatus { get; set; }
        public string HolderFlag { get; set; }
        public string POAID { get; set; }
        public string POAType { get; set; }
        public string Result { get; set; }
    }
}
