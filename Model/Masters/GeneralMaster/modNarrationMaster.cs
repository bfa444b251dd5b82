/*
 * Pairs a narration code with its description text; both are strings.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modNarrationMaster
    {
        public string CNARRATIONCODE { get; set; }
        public string CNARRATIONDESC { get; set; }
    }
}
