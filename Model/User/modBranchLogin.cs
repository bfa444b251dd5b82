using System.Collections.Generic;

namespace Model.User
{
    /// <summary>
    /// The branch flags and branches of a user after the login check.
    /// </summary>
    [System.Serializable]
    public class modBranchLogin
    {
        public bool IsBranchLogin { get; set; }
        public bool IsViewBranchLogin { get; set; }
        public List<string> UserBranch { get; set; }
    }
}
