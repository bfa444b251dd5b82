namespace Model.Settings
{
    /// <summary>
    /// The digital signature file type of the installation, stored by member name; i is the
    /// default.
    /// </summary>
    public enum DigitalSignatureType
    {
        i
    }
}
