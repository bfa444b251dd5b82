namespace Model.Settings
{
    /// <summary>
    /// Kind of pledge a pledge list or verification is for.
    /// </summary>
    public enum Pledge
    {
        Newpledge
    }
}
