/*
 * Lists the clients of the firm that have a change in their audit trail within a date range,
 * optionally only changes to one category of columns.
 */
using System;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.AuditTrail;

namespace DataAccessLayer.Utility.Audit_Trails
{
    public class dalDetailReport : dalBase
    {
        public dalDetailReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The clients changed in the period in the option's category (blank or unknown: any
        /// change).
        /// </summary>
        public DataTable getDetailReportDetails(modDetailReportparam vmodDetailReportparam)
        {
            string[] columns;
            // A known option adds the category test of dalDetailReportZoom: "Client Name" gives
            // ((A.CCLIENTNAMEOLD) IS DISTINCT FROM (A.CCLIENTNAMENEW)). A null or unknown option
            // accepts any audit row.
            string filter = vmodDetailReportparam.COPTION != null && dalDetailReportZoom.Options.TryGetValue(vmodDetailReportparam.COPTION, out columns)
                ? " AND " + dalDetailReportZoom.Changed(columns) : string.Empty;
            // EXISTS returns each client once, however many audit rows match. Both dates are
            // passed at midnight.
            return GetDataTable("ClientMaster", string.Format(@"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CDPINTERNALREFERENCENO, S.CDPSTATUSDESCRIPTION
                FROM ClientMaster C LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                WHERE C.NFIRMNUMBER = @p0 AND EXISTS (SELECT 1 FROM ClientMasterAudit A WHERE A.NFIRMNUMBER = C.NFIRMNUMBER AND A.CCLIENTBOID = C.CCLIENTBOID
                    AND A.DMODIFIEDDATE BETWEEN @p1 AND @p2{0})
                ORDER BY C.CCLIENTBOID", filter), CurModUser.FirmNumber, vmodDetailReportparam.DFROMDATE.Date, vmodDetailReportparam.DTODATE.Date);
        }
    }
}
