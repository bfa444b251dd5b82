namespace Model.Settings
{
    /// <summary>
    /// The form a report is asked in (screen list, print, file, report designer...).
    /// </summary>
    public enum ReportType
    {
        All,
        AllTransactions,
        BillSummary,
        Columnwise,
        Digital,
        Email,
        Excel,
        Ladger,
        LadgerWithAddress,
        MobilePDF,
        Print,
        Text,
        Unmasked,
        XtraReport
    }
}
