/*
 * Describes one menu entry and the user's rights on it as plain serializable data; screens read
 * the caption, control name and flags, and the class links none of them.
 */
namespace Model.User
{
    /// <summary>
    /// A menu option with the user's rights on it: VF* tells that the option has the feature, the
    /// plain flag that the user may use it.
    /// </summary>
    [System.Serializable]
    public class modMenu
    {
        public string MenuCaption { get; set; }
        public string MenuName { get; set; }
        public string CControlName { get; set; }
        public bool IsAuthorized { get; set; }
        public int MenuIndex { get; set; }
        public string CQUICKLAUNCHID { get; set; }
        public string KeyGesture { get; set; }
        /// <summary>
        /// Each VF flag has a matching C text and plain flag for the same action (Import, Add,
        /// Export, Edit, Delete, Verify, UnVerify, Others). The class does not force a plain flag
        /// to false when its VF flag is false, so callers must check both.
        /// </summary>
        public bool VFImport { get; set; }
        public bool VFAdd { get; set; }
        public bool VFExport { get; set; }
        public bool VFEdit { get; set; }
        public bool VFDelete { get; set; }
        public bool VFVerify { get; set; }
        public bool VFUnVerify { get; set; }
        public bool VFOthers { get; set; }
        public string CImport { get; set; }
        public string CAdd { get; set; }
        public string CExport { get; set; }
        public string CEdit { get; set; }
        public string CDelete { get; set; }
        public string CVerify { get; set; }
        public string CUnVerify { get; set; }
        public string COthers { get; set; }
        public bool Import { get; set; }
        public bool Add { get; set; }
        public bool Export { get; set; }
        public bool Edit { get; set; }
        public bool Delete { get; set; }
        public bool Verify { get; set; }
        public bool UnVerify { get; set; }
        public bool Others { get; set; }
        public bool IsDisableMask { get; set; }
    }
}
