using System;

namespace Model.Utility
{
    /// <summary>
    /// A login user on the multi-cast menu screen: AccountStatus "Y" locked, IsPasswordExpired "Y"
    /// expired.
    /// </summary>
    [Serializable]
    public class modMultiCastMenu
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Profile { get; set; }
        public string AccountStatus { get; set; }
        public string IsPasswordExpired { get; set; }
    }

    [Serializable]
    public class ComboboxCollection
    {
        public string DisplyMember { get; set; }
    }
}
