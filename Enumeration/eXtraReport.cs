namespace Enumeration
{
    /// <summary>
    /// The statement a report's notes are for; the value is the notes code (ReportNotes.NCODE).
    /// </summary>
    public enum eXtraReport
    {
        Holding = 1,
        Transaction = 2
    }

    /// <summary>
    /// The sub-report asking for notes.
    /// </summary>
    public enum eXtraReportSub
    {
        DPGetDPSatus,
        TransactionHoldingFinance
    }
}
