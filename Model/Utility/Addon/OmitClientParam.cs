using System;
using System.Collections.Generic;

namespace Model.Utility.Addon
{
    /// <summary>
    /// The clients (with their omit flags for the save) of an imported list.
    /// </summary>
    [Serializable]
    public class OmitClientParam
    {
        public List<modOmitClient> ImportList { get; set; }
    }
}
