using System;
using System.Collections.Generic;

namespace Model.Utility.Addon
{
    /// <summary>
    /// The list takes the clients marked for the financial transfer to LD in a branch and family
    /// (blank = all); the save unmarks the clients of UnmarkList.
    /// </summary>
    [Serializable]
    public class UnmarkFinTransferFlagParam
    {
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public List<modUnmarkFinTransferFlag> UnmarkList { get; set; }
    }
}
