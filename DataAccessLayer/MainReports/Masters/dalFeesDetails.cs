using System.Data;
using Model.MainReports.Masters;
using Model.User;

namespace DataAccessLayer.MainReports.Masters
{
    public class dalFeesDetails : dalBase
    {
        public dalFeesDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Tariff assignments of the firm's clients, each with its period (dtodate null while current).
        /// </summary>
        public DataTable getFeesDetails(modFeesCodeReportParam vmodFeesCodeReport)
        {
            return GetDataTable("FeesDetails", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHCODE, C.CFAMILYCODE, F.CFEESMAINCODE,
                F.DFROMDATE, F.DTODATE, C.CLDCLIENTCODE
                FROM FeesClientDetails F JOIN ClientMaster C ON C.CCLIENTBOID = F.CCLIENTBOID
                WHERE C.NFIRMNUMBER = @p0 ORDER BY C.CCLIENTBOID, F.DFROMDATE", CurModUser.FirmNumber);
        }
    }
}
