namespace Model.Settings
{
    /// <summary>
    /// Which maker-checker entries a verification screen lists: those waiting for verification,
    /// or those verified that may be unverified.
    /// </summary>
    public enum ApproveType
    {
        Verify,
        UnVerify
    }
}
