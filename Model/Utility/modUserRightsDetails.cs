using System;

namespace Model.Utility
{
    [Serializable]
    public class UserRightsDetailsParam
    {
        public string COPERATOR { get; set; }
    }

    /// <summary>
    /// One menu option a user may open, by its menu path, with the rights on it.
    /// </summary>
    [Serializable]
    public class modUserRightsDetails
    {
        public string COPERATOR { get; set; }
        public string CMAINMENU { get; set; }
        public string CSUBMENU1 { get; set; }
        public string CSUBMENU2 { get; set; }
        public string CSUBMENU3 { get; set; }
        public string CSUBMENU4 { get; set; }
        public string CRIGHTS { get; set; }
    }
}
