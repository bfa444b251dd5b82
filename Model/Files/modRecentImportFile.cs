/*
 * Describes one import or export run of a file: the file, the user, when the run happened, its
 * record counts and status, plus a StartDate/EndDate pair and a folder name.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modRecentImportFile
    {
        public string FileType { get; set; }
        public string FileName { get; set; }
        public DateTime? FileDate { get; set; }
        public string FileTime { get; set; }
        public string UserName { get; set; }
        public DateTime? ImpExpDate { get; set; }
        public string ImpExpStartTime { get; set; }
        /// <summary>
        /// ImpExpEndDate is a string, unlike the nullable DateTime dates here, so it holds whatever
        /// text the caller set.
        /// </summary>
        public string ImpExpEndDate { get; set; }
        /// <summary>
        /// Nothing here keeps SuccessRecords plus FailureRecords equal to TotalNoOfRecords; the
        /// three counts are stored as given.
        /// </summary>
        public int TotalNoOfRecords { get; set; }
        public int SuccessRecords { get; set; }
        public int FailureRecords { get; set; }
        public string ImpExpStatus { get; set; }
        public string SuccessFailureStatus { get; set; }
        public string FailureReason { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string FolderName { get; set; }
    }
}
