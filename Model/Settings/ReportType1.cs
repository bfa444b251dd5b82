namespace Model.Settings
{
    /// <summary>
    /// The variant of a letter asked for (DRN pending list, Torvoza layout, old and new remat,
    /// sent by mail).
    /// </summary>
    public enum ReportType1
    {
        None,
        DrnPending,
        Torvoza,
        OldandNewRemat,
        Email
    }
}
