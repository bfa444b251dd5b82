using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalBSDAReport : dalBase
    {
        public dalBSDAReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Every active client (of the branch asked, or all) with the value of its holdings as on
        /// the latest holding date on or before the date asked, split into debt and other
        /// securities (ISINMaster.CDEBTSECURITY "Y"), and its BSDA flag.
        /// </summary>
        public DataTable BSDAReportCode(BSDAReportParam vParam)
        {
            return GetDataTable("BSDAReport", @"WITH V AS (
                    SELECT H.CCLIENTBOID, SUM(CASE WHEN I.CDEBTSECURITY = 'Y' THEN 0 ELSE H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0) END) AS NNONDEBT,
                    SUM(CASE WHEN I.CDEBTSECURITY = 'Y' THEN H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0) ELSE 0 END) AS NDEBT
                    FROM Holding H
                    LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                    LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= @p1
                        ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                    WHERE H.NFIRMNUMBER = @p0 AND H.DHOLDINGDATE = (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE <= @p1)
                    GROUP BY H.CCLIENTBOID)
                SELECT C.CCLIENTBOID, C.CCLIENTNAME, ROUND(COALESCE(V.NNONDEBT, 0) + COALESCE(V.NDEBT, 0), 2) AS NVALUATION, C.CBRANCHCODE, C.CGROUPCODE,
                C.CFAMILYCODE, ROUND(COALESCE(V.NNONDEBT, 0), 2) AS NNONDEBTSECURITIESVALUATION, ROUND(COALESCE(V.NDEBT, 0), 2) AS NDEBTSECURITIESVALUATION,
                C.CBSDA AS CBSDAFLAG
                FROM ClientMaster C LEFT JOIN V ON V.CCLIENTBOID = C.CCLIENTBOID
                WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTSTATUS = '01' AND (@p2 = '' OR C.CBRANCHCODE = @p2)
                ORDER BY C.CCLIENTBOID",
                CurModUser.FirmNumber, vParam.DHOLDINGDATE.Date, (vParam.CBRANCHCODE ?? string.Empty).Trim());
        }
    }
}
