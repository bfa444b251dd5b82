namespace CYLEDOR
{
    /// <summary>
    /// Process-wide settings the host sets: IsBranch "N" returns results as objects, any other
    /// value sends them serialised and zipped.
    /// </summary>
    public static class Global
    {
        public static string IsBranch { get; set; }
    }

    /// <summary>
    /// The company the host has opened.
    /// </summary>
    public class Company
    {
        public static Company _Current { get; set; }
        public string CDPID { get; set; }
    }
}
