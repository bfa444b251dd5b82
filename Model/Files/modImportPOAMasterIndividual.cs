/*
 * Holds one individual POA row; as in the corporate form, the activation and closure dates are
 * nullable DateTime and the other fields are strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportPOAMasterIndividual
    {
        public string POAID { get; set; }
        public string POAName { get; set; }
        public string ShortName { get; set; }
        public string Status { get; set; }
        public DateTime? ActivationDt { get; set; }
        public DateTime? ClosureDt { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
