namespace Model.Settings
{
    /// <summary>
    /// Order of an account report: by account code or by account name.
    /// </summary>
    public enum ReportSortOrder
    {
        Code,
        Name
    }
}
