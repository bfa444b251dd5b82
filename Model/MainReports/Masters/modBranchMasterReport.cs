using System;
using Model.MainReports;

namespace Model.MainReports.Masters
{
    /// <summary>
    /// A master listing request: ReportName picks the branch, family, courier or client master;
    /// BranchCode narrows it to one branch, FromClientCode/ToClientCode the clients.
    /// </summary>
    [Serializable]
    public class modBranchMasterReport : ReportBase
    {
    }
}
