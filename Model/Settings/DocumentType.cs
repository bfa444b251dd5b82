namespace Model.Settings
{
    /// <summary>
    /// Depository document (instruction) codes under which a scanned slip is filed.
    /// </summary>
    public enum DocumentType
    {
        PoolTransferInstruction = 912
    }
}
