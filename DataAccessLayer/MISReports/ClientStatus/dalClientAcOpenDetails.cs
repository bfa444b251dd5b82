/*
 * Lists a firm's accounts whose opening or closure date falls in an inclusive date range. Branch,
 * family, DP status, customer status and sub-status texts are joined in, along with the latest fee
 * code.
 */
using System;
using System.Data;
using Model.MISReports.ClientStatus;
using Model.User;

namespace DataAccessLayer.MISReports.ClientStatus
{
    public class dalClientAcOpenDetails : dalBase
    {
        public dalClientAcOpenDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The accounts opened (ReportName ClientAccountOpenDetails) or else closed in the period.
        /// </summary>
        public DataTable getClientAcOpenDetails(ClientAcOpenDetilsParam vClientAcOpenDetilsParam)
        {
            // Any other report name filters on the closure date. The column comes from one of two
            // fixed strings and serves both the WHERE and the ORDER BY.
            string dateColumn = vClientAcOpenDetilsParam.ReportName == Model.Settings.ReportName.ClientAccountOpenDetails ? "C.DACCOUNTOPENINGDATE" : "C.DACCOUNTCLOSUREDATE";
            // Only the opening date is selected, even in closure mode. The fee code is taken from
            // the tariff row with the latest DFROMDATE, and is null when there is none. Both range
            // ends are truncated to dates and included.
            return GetDataTable("ClientMaster", string.Format(@"SELECT C.CCLIENTBOID, C.CDPINTERNALREFERENCENO, C.CCLIENTNAME, C.DACCOUNTOPENINGDATE, B.CBRANCHNAME,
                    F.CFAMILYNAME, CS.CCUSTOMERSTATUS, SS.CCUSTOMERSTATUS AS CUSTOMERSUBSTATUS, C.CITPANNUMBER, C.CLDCLIENTCODE, C.CEMAILADDRESS,
                    S.CDPSTATUSDESCRIPTION,
                    (SELECT FC.CFEESMAINCODE FROM FeesClientDetails FC WHERE FC.CCLIENTBOID = C.CCLIENTBOID ORDER BY FC.DFROMDATE DESC LIMIT 1) AS CFEESMAINCODE
                FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                    LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
                    LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                    LEFT JOIN CustomerStatusMaster CS ON CS.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE
                    LEFT JOIN CustSubStatus SS ON SS.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE AND SS.NCUSTOMERSUBSTATUSCODE = C.NCUSTOMERSUBSTATUSCODE
                WHERE C.NFIRMNUMBER = @p0 AND {0} BETWEEN @p1 AND @p2 ORDER BY {0}, C.CCLIENTBOID", dateColumn),
                CurModUser.FirmNumber, vClientAcOpenDetilsParam.DFROMDATE.Date, vClientAcOpenDetilsParam.DTODATE.Date);
        }
    }
}
