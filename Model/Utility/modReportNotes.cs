using System;

namespace Model.Utility
{
    /// <summary>
    /// One note line of a statement ("Line 1"...) and its text.
    /// </summary>
    [Serializable]
    public class modReportNotes
    {
        public string Label { get; set; }
        public string Note { get; set; }
    }
}
