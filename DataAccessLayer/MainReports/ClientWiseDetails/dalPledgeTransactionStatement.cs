/*
 * Produces the pledge transaction statement for a range of pledgor codes. It returns account
 * headers with their ledger balance, and pledge movements per ISIN with a running pledged
 * quantity. Both queries start with the same CTE text and share one parameter array and one open
 * connection.
 */
using System;
using System.Data;
using CYLEDOR.MainReports.ClientWiseDetails;
using Model.User;
using Npgsql;

namespace DataAccessLayer.MainReports.ClientWiseDetails
{
    public class dalPledgeTransactionStatement : dalBase
    {
        public dalPledgeTransactionStatement(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Tables[0]: the pledgors in the range that have pledge movements, with the ledger balance
        /// (BAL) as on ToDate. Tables[1]: their pledge movements per ISIN: an opening row (ORD 0)
        /// with the quantity pledged before FromDate, then each pledge (credit), closure or
        /// invocation (debit) up to ToDate, with the quantity still pledged after it in NQUANTITY.
        /// </summary>
        public DataSet getPledgeTransactionDetails(modPledgeTransactionParam vParam)
        {
            // An empty client code switches off that end of the range; dates are cut to whole
            // days.
            object[] values = { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date,
                (vParam.FromClientCode ?? string.Empty).Trim(), (vParam.ToClientCode ?? string.Empty).Trim(), CurModUser.FinancialYear };
            // M keeps instructions not marked rejected, up to ToDate, dated by execution date,
            // else transaction date, else pledge date. File types 908 and 909 add quantity, and
            // 910, 911, 916 and 917 remove it. W sums these per pledgor and ISIN in date and
            // NTRANSACTION order, so +100 then -30 runs 100, 70. S turns the last balance before
            // FromDate into an opening row, dropped when it is zero, and lists the later movements
            // with their running balance.
            const string movements = @"WITH M AS (
                    SELECT X.NFIRMNUMBER, X.CPLEDGORBOID AS CCLIENTBOID, X.CISINCODE, X.NFILETYPE, X.NTRANSACTION, X.CINSTRUCTIONREFERENCENO,
                        COALESCE(X.DEXECUTIONDATE, X.DTRANSACTIONDATE, X.DDATEOFPLEDGE) AS DTRANSACTIONDATE,
                        CASE WHEN X.NFILETYPE IN (908, 909) THEN X.NQUANTITY ELSE 0 END AS CRNQUANTITY,
                        CASE WHEN X.NFILETYPE IN (908, 909) THEN 0 ELSE X.NQUANTITY END AS DRNQUANTITY
                    FROM PledgeInstruction X
                    WHERE X.NFIRMNUMBER = @p0 AND X.NFILETYPE IN (908, 909, 910, 911, 916, 917) AND COALESCE(X.CACCEPTED_REJECTED, 'A') <> 'R' AND COALESCE(X.CSTATUS, 'A') <> 'R'
                    AND COALESCE(X.DEXECUTIONDATE, X.DTRANSACTIONDATE, X.DDATEOFPLEDGE) <= @p2
                    AND (@p3 = '' OR X.CPLEDGORBOID >= @p3) AND (@p4 = '' OR X.CPLEDGORBOID <= @p4)),
                W AS (SELECT M.*, SUM(M.CRNQUANTITY - M.DRNQUANTITY) OVER (PARTITION BY M.CCLIENTBOID, M.CISINCODE
                    ORDER BY M.DTRANSACTIONDATE, M.NTRANSACTION) AS NBALANCE FROM M),
                S AS (
                    SELECT O.NFIRMNUMBER, O.CCLIENTBOID, O.CISINCODE, 0::numeric AS ORD, NULL::smallint AS NTRANSACTIONTYPE, CAST(@p1 AS DATE) AS DTRANSACTIONDATE,
                        NULL::numeric AS NNSDLDPMTRANSACTIONNO, 'Opening Balance'::varchar AS CNSDLDESCRIPTION, 0::numeric AS CRNQUANTITY, 0::numeric AS DRNQUANTITY,
                        O.NBALANCE AS NQUANTITY, 'Opening Balance'::varchar AS CTRANTYPEDESCRIPTION
                    FROM (SELECT DISTINCT ON (CCLIENTBOID, CISINCODE) * FROM W WHERE DTRANSACTIONDATE < @p1
                        ORDER BY CCLIENTBOID, CISINCODE, DTRANSACTIONDATE DESC, NTRANSACTION DESC) O
                    WHERE O.NBALANCE <> 0
                    UNION ALL
                    SELECT NFIRMNUMBER, CCLIENTBOID, CISINCODE, 1, NFILETYPE, DTRANSACTIONDATE, NTRANSACTION::numeric,
                        'Pledge Order ' || COALESCE(CINSTRUCTIONREFERENCENO, ''), CRNQUANTITY, DRNQUANTITY, NBALANCE,
                        CASE WHEN NFILETYPE IN (908, 909) THEN 'Pledge' WHEN NFILETYPE IN (910, 911) THEN 'Pledge Closure' ELSE 'Pledge Invocation' END
                    FROM W WHERE DTRANSACTIONDATE >= @p1)";
            // Both tables are read on this one connection, which is closed when the block ends.
            DataSet ds = new DataSet();
            using (NpgsqlConnection connection = OpenConnection())
            {
                // Only pledgors with a row in S are listed. A client whose movements net to zero
                // before the period and who has none within it is left out.
                ds.Tables.Add(GetDataTable(connection, null, "clientdetails", movements + @"
                    SELECT Q.*, " + dalFinancial.BalanceSql("Q.CCLIENTBOID", "@p2", "@p0", "@p5") + @"::numeric AS BAL
                    FROM (" + dalTransactionHoldingFinance.ClientHeader + @" WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID IN (SELECT CCLIENTBOID FROM S)) Q
                    ORDER BY Q.CCLIENTBOID", values));
                // ORD 0 sorts the opening row before the period's movements of the same ISIN.
                ds.Tables.Add(GetDataTable(connection, null, "clienttransaction", movements + @"
                    SELECT S.*, I.CCOMPANYNAME FROM S LEFT JOIN ISINMaster I ON I.CISINCODE = S.CISINCODE
                    ORDER BY S.CCLIENTBOID, S.CISINCODE, S.ORD, S.DTRANSACTIONDATE, S.NNSDLDPMTRANSACTIONNO", values));
            }
            return ds;
        }
    }
}
