/*
 * Reads client transaction data from ClientTransaction for the logged-in user's firm: the distinct
 * dates that have activity, a two-table statement DataSet with running balances per ISIN, and the
 * filtered client pick-list. The client filter text comes from dalHolding.ClientFilter. That
 * method receives the same value list that is later bound as @p0, @p1 and so on, so the SQL and
 * its arguments are built together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    public class dalTransaction : dalBase
    {
        public dalTransaction(modUsers oUser) : base(oUser) { }

        public DataTable GetTransactionDate(DateTime StartDate, DateTime EndDate)
        {
            // BETWEEN includes both ends, and .Date drops any time of day, so a transaction on
            // EndDate itself is counted.
            return GetDataTable("ClientTransaction", @"SELECT DISTINCT DTRANSACTIONDATE AS TransactionDate FROM ClientTransaction
                WHERE NFIRMNUMBER = @p0 AND DTRANSACTIONDATE BETWEEN @p1 AND @p2 ORDER BY TransactionDate", CurModUser.FirmNumber, StartDate.Date, EndDate.Date);
        }

        /// <summary>
        /// The transaction statement of the clients asked from FromDate to ToDate (open when not
        /// given): "clientdetails" (the clients with lines, their ledger balance on ToDate as BAL)
        /// and "clienttransaction": per client and ISIN an "Opening Balance" line (ORD 0) with the
        /// balance before FromDate where there is one, then the transactions (ORD 1) with the
        /// balance after each in NQUANTITY; quantities
        /// come without trailing zeros, so a nil one reads "0" as the statement expects.
        /// </summary>
        public DataSet GetTransactionRecords(TransactionReportParam transactionReportParam)
        {
            // An unset ToDate becomes the latest possible date, so the range is open at the end.
            // An unset FromDate is DateTime.MinValue, which already opens the range at the start.
            DateTime toDate = transactionReportParam.ToDate == default(DateTime) ? DateTime.MaxValue.Date : transactionReportParam.ToDate.Date;
            // The SQL below uses @p0 for the firm, @p1 for from, @p2 for to and @p3 for the
            // financial year. These four values must stay first and in this order before
            // ClientFilter is given the list.
            List<object> values = new List<object> { CurModUser.FirmNumber, transactionReportParam.FromDate.Date, toDate, CurModUser.FinancialYear };
            string filter = dalHolding.ClientFilter(transactionReportParam, values);
            // O sums credits minus debits per client and ISIN before FromDate, and P holds the
            // lines in range. The second SELECT adds each line's change to that opening as a
            // running SUM ordered by date and DP transaction number. For example, an opening of 70
            // followed by +10 and then -25 gives 80 and then 55. A pair with no earlier lines has
            // no O row and starts from 0. An opening of exactly 0 prints no Opening Balance line.
            // The filter goes into both O and P, so both halves cover the same clients.
            string lines = @"WITH O AS (SELECT T.CCLIENTBOID, T.CISINCODE, SUM(T.CRNQUANTITY - T.DRNQUANTITY) AS NOPENING
                    FROM ClientTransaction T JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                    WHERE T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE < @p1" + filter + @" GROUP BY T.CCLIENTBOID, T.CISINCODE),
                P AS (SELECT T.*, C.CCLIENTNAME FROM ClientTransaction T JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                    WHERE T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2" + filter + @")
                SELECT O.CCLIENTBOID, C.CCLIENTNAME, O.CISINCODE, COALESCE(I.CCOMPANYNAME, O.CISINCODE) AS CCOMPANYNAME,
                    'Opening Balance' AS CNSDLDESCRIPTION, CAST(NULL AS TEXT) AS CTRANTYPEDESCRIPTION, CAST(0 AS SMALLINT) AS NTRANSACTIONTYPE,
                    CAST(@p1 AS DATE) AS DTRANSACTIONDATE, CAST(0 AS NUMERIC) AS NNSDLDPMTRANSACTIONNO, CAST(0 AS NUMERIC) AS CRNQUANTITY,
                    CAST(0 AS NUMERIC) AS DRNQUANTITY, TRIM_SCALE(O.NOPENING) AS NQUANTITY, CAST(0 AS NUMERIC) AS ORD
                FROM O JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = O.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = O.CISINCODE
                WHERE O.NOPENING <> 0
                UNION ALL
                SELECT P.CCLIENTBOID, P.CCLIENTNAME, P.CISINCODE, COALESCE(I.CCOMPANYNAME, P.CISINCODE),
                    COALESCE(P.CNSDLDESCRIPTION, Y.CNSDLDESCRIPTION, ''), Y.CTRANTYPEDESCRIPTION, COALESCE(P.NTRANSACTIONTYPE, 0),
                    P.DTRANSACTIONDATE, P.NNSDLDPMTRANSACTIONNO, TRIM_SCALE(P.CRNQUANTITY), TRIM_SCALE(P.DRNQUANTITY),
                    TRIM_SCALE(COALESCE(O.NOPENING, 0) + SUM(P.CRNQUANTITY - P.DRNQUANTITY) OVER (PARTITION BY P.CCLIENTBOID, P.CISINCODE
                        ORDER BY P.DTRANSACTIONDATE, P.NNSDLDPMTRANSACTIONNO)), CAST(1 AS NUMERIC)
                FROM P LEFT JOIN O ON O.CCLIENTBOID = P.CCLIENTBOID AND O.CISINCODE = P.CISINCODE
                LEFT JOIN ISINMaster I ON I.CISINCODE = P.CISINCODE
                LEFT JOIN TransactionTypeMaster Y ON Y.NTRANSACTIONTYPE = P.NTRANSACTIONTYPE";
            object[] args = values.ToArray();
            DataSet ds = new DataSet();
            // Both tables are read over this one connection, which the using block disposes after
            // the second query.
            using (NpgsqlConnection connection = OpenConnection())
            {
                // The IN subquery embeds the whole lines query again, so only clients with an
                // opening line or a line in range appear. BAL is built by dalFinancial.BalanceSql
                // with @p2 (ToDate) and @p3 (the year).
                ds.Tables.Add(GetDataTable(connection, null, "clientdetails", "SELECT " + dalHolding.ClientColumns + @",
                        " + dalFinancial.BalanceSql("C.CCLIENTBOID", "@p2", "@p0", "@p3") + @" AS BAL
                    FROM (" + dalClientMaster.ClientSelect + @") C
                    WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID IN (SELECT X.CCLIENTBOID FROM (" + lines + @") X) ORDER BY C.CCLIENTBOID", args));
                // ORD 0 puts each pair's opening line before its ORD 1 lines. Those lines then
                // follow date and DP transaction number, the same order the running balance was
                // summed in.
                ds.Tables.Add(GetDataTable(connection, null, "clienttransaction", "SELECT * FROM (" + lines + @") X
                    ORDER BY CCLIENTBOID, CISINCODE, ORD, DTRANSACTIONDATE, NNSDLDPMTRANSACTIONNO", args));
            }
            return ds;
        }

        /// <summary>
        /// The pick-list of the clients in the range asked.
        /// </summary>
        public DataTable getSingleClientRecords(TransactionReportParam transactionReportParam)
        {
            // Only the firm is bound ahead of the filter and no dates are used. Every client
            // matching the filter is listed, whether or not it has transactions.
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string filter = dalHolding.ClientFilter(transactionReportParam, values);
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHNAME, C.CFAMILYNAME, C.CBRANCHCODE, C.CFAMILYCODE, C.CLDCLIENTCODE
                FROM (" + dalClientMaster.ClientSelect + ") C WHERE C.NFIRMNUMBER = @p0" + filter + " ORDER BY C.CCLIENTBOID", values.ToArray());
        }
    }
}
