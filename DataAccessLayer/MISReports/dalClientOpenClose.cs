/*
 * Counts the current firm's client accounts per branch over a period and lists the accounts behind
 * those movements. getClientOpenClose gives the summary and getClientOpenCloseZoom gives the
 * detail rows. Both take the same parameter object, and a blank branch code means every branch.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalClientOpenClose : dalBase
    {
        public dalClientOpenClose(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Per branch: the accounts open at the start of the period, opened and closed in it, and
        /// open at its end.
        /// </summary>
        public DataTable getClientOpenClose(ClientOpenCloseParam vClientOpenClose)
        {
            // FILTER tests each account against all four conditions in one pass. BEGINNING counts
            // accounts opened before the start and not closed before it. TOTAL counts accounts
            // opened by the end and not yet closed, so an account closed on the last day is absent
            // from TOTAL. For example, an account opened earlier and closed mid-period counts in
            // BEGINNING and CLOSED only. The outer query drops branches whose four counts are all
            // zero.
            return GetDataTable("ClientOpenClose", @"SELECT * FROM (SELECT C.CBRANCHCODE, B.CBRANCHNAME,
                    COUNT(*) FILTER (WHERE C.DACCOUNTOPENINGDATE < @p1 AND (C.DACCOUNTCLOSUREDATE IS NULL OR C.DACCOUNTCLOSUREDATE >= @p1)) AS BEGINNING,
                    COUNT(*) FILTER (WHERE C.DACCOUNTOPENINGDATE BETWEEN @p1 AND @p2) AS OPENED,
                    COUNT(*) FILTER (WHERE C.DACCOUNTCLOSUREDATE BETWEEN @p1 AND @p2) AS CLOSED,
                    COUNT(*) FILTER (WHERE C.DACCOUNTOPENINGDATE <= @p2 AND (C.DACCOUNTCLOSUREDATE IS NULL OR C.DACCOUNTCLOSUREDATE > @p2)) AS TOTAL
                FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                WHERE C.NFIRMNUMBER = @p0 AND (@p3 = '' OR C.CBRANCHCODE = @p3)
                GROUP BY C.CBRANCHCODE, B.CBRANCHNAME) Q
                WHERE BEGINNING + OPENED + CLOSED + TOTAL > 0 ORDER BY CBRANCHCODE",
                CurModUser.FirmNumber, vClientOpenClose.DFROMDATE.Date, vClientOpenClose.DTODATE.Date, (vClientOpenClose.CBRANCHCODE ?? string.Empty).Trim());
        }

        /// <summary>
        /// The accounts of the branch (blank: all) opened or closed in the period, with their
        /// current tariff.
        /// </summary>
        public DataTable getClientOpenCloseZoom(ClientOpenCloseParam vClientOpenClose)
        {
            // The tariff is taken from the FeesClientDetails row with the latest DFROMDATE, with
            // no date limit, and is null when the account has none. An account opened and closed
            // within the period appears once.
            return GetDataTable("ClientOpenClose", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHCODE, B.CBRANCHNAME, C.DACCOUNTOPENINGDATE, C.DACCOUNTCLOSUREDATE,
                    (SELECT F.CFEESMAINCODE FROM FeesClientDetails F WHERE F.CCLIENTBOID = C.CCLIENTBOID ORDER BY F.DFROMDATE DESC LIMIT 1) AS CFEESMAINCODE
                FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                WHERE C.NFIRMNUMBER = @p0 AND (@p3 = '' OR C.CBRANCHCODE = @p3)
                    AND (C.DACCOUNTOPENINGDATE BETWEEN @p1 AND @p2 OR C.DACCOUNTCLOSUREDATE BETWEEN @p1 AND @p2)
                ORDER BY C.CBRANCHCODE, C.CCLIENTBOID",
                CurModUser.FirmNumber, vClientOpenClose.DFROMDATE.Date, vClientOpenClose.DTODATE.Date, (vClientOpenClose.CBRANCHCODE ?? string.Empty).Trim());
        }
    }
}
