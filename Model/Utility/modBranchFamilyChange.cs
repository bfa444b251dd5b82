using System;

namespace Model.Utility
{
    /// <summary>
    /// A client moved from its branch and family to new ones, with the result of the move.
    /// </summary>
    [Serializable]
    public class modBranchFamilyChange
    {
        public string CCLIENTCODE { get; set; }
        public string CCLIENTNAME { get; set; }
        public string COLDBRANCHCODE { get; set; }
        public string COLDFAMILYCODE { get; set; }
        public string CNEWBRANCHCODE { get; set; }
        public string CNEWFAMILYCODE { get; set; }
        public string CRESULT { get; set; }
    }
}
