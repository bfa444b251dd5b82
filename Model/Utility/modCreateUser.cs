using System;

namespace Model.Utility
{
    /// <summary>
    /// A login user on the create-user screen: AccountStatus "Y" locked, IsPasswordExpired "Y"
    /// expired; AdminRole tells the admin role is granted.
    /// </summary>
    [Serializable]
    public class modCreateUser
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Profile { get; set; }
        public string AccountStatus { get; set; }
        public string IsPasswordExpired { get; set; }
        public bool AdminRole { get; set; }
    }

    /// <summary>
    /// A role granted to a user.
    /// </summary>
    [Serializable]
    public class modUserRoles
    {
        public string Grantee { get; set; }
        public string RoleName { get; set; }
        public bool IsAdminoption { get; set; }
        public bool IsDefaultRole { get; set; }
    }

    /// <summary>
    /// A menu option's roles: the role names that give all, add, edit and delete rights on it.
    /// </summary>
    [Serializable]
    public class modRoles
    {
        public string RoleName { get; set; }
        public bool IsAccessAll { get; set; }
        public bool IsAccessAdd { get; set; }
        public bool IsAccessEdit { get; set; }
        public bool IsAccessDelete { get; set; }
        public string RoleAll { get; set; }
        public string RoleAdd { get; set; }
        public string RoleEdit { get; set; }
        public string RoleDelete { get; set; }
    }

    [Serializable]
    public class ComboboxCollectionMenu
    {
        public string DisplayMember { get; set; }
    }
}
