/*
 * Reports the dormant accounts of the user's firm with one query. The values after the SQL fill
 * @p0, @p1 and onward, in order.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalDormantAccountReport : dalBase
    {
        public dalDormantAccountReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Per open account as on the date: its last transaction date (the opening date when it has
        /// none), the days since, and whether they reach the dormancy days.
        /// </summary>
        public DataTable getDormantAccountReport(DormantAccountParamReport vParam)
        {
            // @p3 is the flag, trimmed and upper-cased. Only 'Y' keeps just the dormant rows; null
            // or any other value returns every row. Transactions after the as-on date are ignored.
            // Accounts drop out if they were closed by that date, opened after it, or have neither
            // a transaction nor an opening date. Date subtraction gives whole days: a last
            // transaction on 1 January and an as-on date of 31 March in a non-leap year gives 89,
            // so with 90 dormancy days CDORMANT is 'N'.
            return GetDataTable("DormantAccountReport", @"SELECT * FROM (SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHCODE, Q.DTRANBEFORE,
                CAST(@p1 AS DATE) AS DCURRENTPERIOD, CAST(@p1 AS DATE) - Q.DTRANBEFORE AS NDAYS, @p2 AS NDORMANTDAYS,
                CASE WHEN CAST(@p1 AS DATE) - Q.DTRANBEFORE >= @p2 THEN 'Y' ELSE 'N' END AS CDORMANT
                FROM ClientMaster C
                CROSS JOIN LATERAL (SELECT COALESCE((SELECT MAX(T.DTRANSACTIONDATE) FROM ClientTransaction T WHERE T.NFIRMNUMBER = C.NFIRMNUMBER
                    AND T.CCLIENTBOID = C.CCLIENTBOID AND T.DTRANSACTIONDATE <= @p1), C.DACCOUNTOPENINGDATE) AS DTRANBEFORE) Q
                WHERE C.NFIRMNUMBER = @p0 AND (C.DACCOUNTCLOSUREDATE IS NULL OR C.DACCOUNTCLOSUREDATE > @p1) AND Q.DTRANBEFORE IS NOT NULL
                    AND COALESCE(C.DACCOUNTOPENINGDATE, Q.DTRANBEFORE) <= @p1) R
                WHERE @p3 <> 'Y' OR CDORMANT = 'Y' ORDER BY CCLIENTBOID",
                CurModUser.FirmNumber, vParam.DASONDATE.Date, vParam.NDORMANTDAYS, (vParam.CDORMANTONLY ?? string.Empty).Trim().ToUpper());
        }
    }
}
