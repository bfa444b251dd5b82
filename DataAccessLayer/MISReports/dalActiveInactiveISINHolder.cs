using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalActiveInactiveISINHolder : dalBase
    {
        public dalActiveInactiveISINHolder(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Each client's free and ledger balance in each ISIN as on the latest holding date on or
        /// before the date asked, with the ISIN's closing rate and status; CSTATUS "A" keeps the
        /// active ISINs, "I" the others.
        /// </summary>
        public DataTable getActiveInActiveISINHolderDetails(modActiceInactiveISINHolder vParam)
        {
            return GetDataTable("ActiveInactiveISINHolder", @"SELECT H.CCLIENTBOID, C.CCLIENTNAME, H.CISINCODE, I.CCOMPANYNAME AS CISINNAME,
                S.CDPSTATUSDESCRIPTION, SUM(H.NFREEBALANCE) AS NFREEBALANCE, COALESCE(R.CLOSINGRATE, 0) AS NMARKETRATE, SUM(H.NLEDBALANCE) AS NLEDBALANCE
                FROM Holding H
                JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = I.CSECURITYSTATUS
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= @p1
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE H.NFIRMNUMBER = @p0 AND H.NFREEBALANCE <> 0 AND H.DHOLDINGDATE = (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE <= @p1)
                AND (@p2 = 'A' AND COALESCE(I.CSECURITYSTATUS, '01') = '01' OR @p2 = 'I' AND COALESCE(I.CSECURITYSTATUS, '01') <> '01' OR @p2 NOT IN ('A', 'I'))
                GROUP BY H.CCLIENTBOID, C.CCLIENTNAME, H.CISINCODE, I.CCOMPANYNAME, S.CDPSTATUSDESCRIPTION, R.CLOSINGRATE
                ORDER BY H.CISINCODE, H.CCLIENTBOID",
                CurModUser.FirmNumber, vParam.DHOLDINGDATE.Date, (vParam.CSTATUS ?? string.Empty).Trim().ToUpper());
        }
    }
}
