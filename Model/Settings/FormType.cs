namespace Model.Settings
{
    /// <summary>
    /// The screen (form) a request comes from.
    /// </summary>
    public enum FormType
    {
        CPS_CHQ_BOOK_PENDING_SUMMARY,
        LockIn,
        LoanOfferInitiate,
        LoanRequestInitiate
    }
}
