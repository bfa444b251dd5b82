using System;
using System.Data;
using Model.MISReports.ClientStatus;
using Model.User;

namespace DataAccessLayer.MISReports.ClientStatus
{
    public class dalDormantAccount : dalBase
    {
        public dalDormantAccount(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The accounts opened before the period and open at its end with no transaction in it,
        /// with the value of their holding on the company's holding date up to its end at the closing rates then.
        /// </summary>
        public DataTable getDormantAccount(DormantAccountParam vDormantAccount)
        {
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.DACCOUNTOPENINGDATE AS OPENDATE, S.CDPSTATUSDESCRIPTION,
                    B.CBRANCHNAME AS BRANCHNAME, F.CFAMILYNAME AS FAMILYNAME, COALESCE(V.NVALUE, 0) AS NVALUE
                FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                    LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
                    LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                    LEFT JOIN LATERAL (SELECT SUM(H.NFREEBALANCE * COALESCE((SELECT R.CLOSINGRATE FROM ClosingRateMaster R WHERE R.CISINCODE = H.CISINCODE
                            AND R.DTRANSACTIONDATE <= @p2 ORDER BY R.DTRANSACTIONDATE DESC LIMIT 1), 0)) AS NVALUE
                        FROM Holding H WHERE H.NFIRMNUMBER = C.NFIRMNUMBER AND H.CCLIENTBOID = C.CCLIENTBOID
                            AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0", "@p2") + @") V ON TRUE
                WHERE C.NFIRMNUMBER = @p0 AND C.DACCOUNTOPENINGDATE < @p1 AND (C.DACCOUNTCLOSUREDATE IS NULL OR C.DACCOUNTCLOSUREDATE > @p2)
                    AND NOT EXISTS (SELECT 1 FROM ClientTransaction T WHERE T.NFIRMNUMBER = C.NFIRMNUMBER AND T.CCLIENTBOID = C.CCLIENTBOID
                        AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2)
                ORDER BY C.CCLIENTBOID", CurModUser.FirmNumber, vDormantAccount.DFROMDATE.Date, vDormantAccount.DTODATE.Date);
        }
    }
}
