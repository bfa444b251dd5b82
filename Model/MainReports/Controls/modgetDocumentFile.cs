using System;

namespace Model.MainReports.Controls
{
    /// <summary>
    /// A stored document asked for: its folder under the application folder and its file name.
    /// </summary>
    [Serializable]
    public class modgetDocumentFile
    {
        public string Folder { get; set; }
        public string FileName { get; set; }
    }
}
