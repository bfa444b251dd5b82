using System;

namespace Model.MainReports.XtraReports
{
    /// <summary>
    /// A DP status; in the statement's StatusList, Metadata marks the statuses to keep.
    /// </summary>
    [Serializable]
    public class modDPStatus
    {
        public string CDPSTATUS { get; set; }
        public string CDPSTAUTSDESC { get; set; }
        public bool Metadata { get; set; }
    }
}
