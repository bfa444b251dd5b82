/*
 * Holds one corporate POA row; ActivationDt and ClosureDt are nullable DateTime, so a missing date
 * is null rather than a default, while the signatory counts MinAuthSign and NoOfAuthSign are
 * unparsed strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportPOAMasterCorporate
    {
        public string POAID { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public string MinAuthSign { get; set; }
        public string NoOfAuthSign { get; set; }
        public string Status { get; set; }
        public DateTime? ActivationDt { get; set; }
        public DateTime? ClosureDt { get; set; }
        public string Remarks { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
