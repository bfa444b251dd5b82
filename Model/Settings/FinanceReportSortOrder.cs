namespace Model.Settings
{
    /// <summary>
    /// Order of the client ledger report.
    /// </summary>
    public enum FinanceReportSortOrder
    {
        ClientCode,
        ClientName
    }
}
