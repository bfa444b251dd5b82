namespace Model.Settings
{
    /// <summary>
    /// What a screen does with the record it loads or saves.
    /// </summary>
    public enum Action
    {
        Add,
        Edit,
        Modify,
        Search
    }
}
