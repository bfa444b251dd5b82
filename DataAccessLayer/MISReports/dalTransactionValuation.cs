/*
 * Values the transactions of the user's firm over a period, per client and ISIN, in one query
 * whose trailing values fill @p0 to @p2.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalTransactionValuation : dalBase
    {
        public dalTransactionValuation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The quantity transacted by each client in each ISIN over the period, valued at the
        /// closing rate of each transaction's date; opening-balance rows are left out.
        /// </summary>
        public DataTable getTransactionValuation(TransactionValuationParam vParam)
        {
            // Each transaction row takes the latest closing rate on or before its own date, so 100
            // units on a day rated 12.50 add 1250. A row with no rate is still counted but adds 0.
            // IS DISTINCT FROM keeps rows whose description is null, which <> would drop. Names
            // use MAX because the grouping is by codes only.
            return GetDataTable("TransactionValuation", @"SELECT T.CCLIENTBOID, MAX(C.CCLIENTNAME) AS CCLIENTNAME, T.CISINCODE,
                MAX(I.CCOMPANYNAME) AS CCOMPANYNAME, SUM(T.NQUANTITY * COALESCE(R.CLOSINGRATE, 0)) AS QUANTITY_VALUE
                FROM ClientTransaction T
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = T.CISINCODE AND DTRANSACTIONDATE <= T.DTRANSACTIONDATE
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2 AND T.CNSDLDESCRIPTION IS DISTINCT FROM 'Opening Balance'
                GROUP BY T.CCLIENTBOID, T.CISINCODE ORDER BY T.CCLIENTBOID, T.CISINCODE",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
