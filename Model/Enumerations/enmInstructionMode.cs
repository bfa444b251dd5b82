namespace Model.Enumerations
{
    /// <summary>
    /// Instruction kinds filed with a scanned slip image under their number.
    /// </summary>
    public enum enmInstructionMode
    {
        Combined = 999
    }
}
