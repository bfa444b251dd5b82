namespace Model.Settings
{
    /// <summary>
    /// What a job sends back: the objects themselves in Data, or serialised (and zipped) bytes.
    /// </summary>
    [System.Serializable]
    public class modZipClass
    {
        public object Data { get; set; }
        public string ZipFileName { get; set; }
        public byte[] ZipFileBytes { get; set; }
        public string ZipFilePath { get; set; }
        public bool IsCompressed { get; set; }
    }
}
