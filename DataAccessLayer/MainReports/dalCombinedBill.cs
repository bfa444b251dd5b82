/*
 * Assembles a combined-bill DataSet of five tables, filled in order over one connection. Four
 * queries are prefixed with LastBill, so they all work from the same latest-bill row per client
 * and its period start and end dates. Report notes are read by firm only. Shared SQL fragments
 * from dalHolding, dalFinancial, dalClientMaster and dalGlobalBill are spliced into the query
 * text.
 */
using System.Data;
using Model.MainReports;
using Model.User;
using Npgsql;

namespace DataAccessLayer.MainReports
{
    public class dalCombinedBill : dalBase
    {
        public dalCombinedBill(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The latest bill of each client of the firm.
        /// </summary>
        private const string LastBill = @"WITH LB AS (SELECT DISTINCT ON (CCLIENTBOID) * FROM BillMaster WHERE NFIRMNUMBER = @p0
            ORDER BY CCLIENTBOID, DBILLDATE DESC, NBILLNUMBER DESC) ";

        /// <summary>
        /// Combined bill pack of every client's latest bill: clientdetails (with OPENING, the balance
        /// on the day before the bill period), billdetails (the charge lines per fee code and the bill's GST), transactionstatement (holding on the period end and the period's transactions
        /// with their charges), financialdetails (ledger lines of the period) and reportnotes.
        /// </summary>
        public DataSet getCombinedBillRecord(modCombinedBillParam vCombinedBillParam)
        {
            DataSet ds = new DataSet();
            object firm = CurModUser.FirmNumber;
            using (NpgsqlConnection connection = OpenConnection())
            {
                // LastBill uses DISTINCT ON with its ORDER BY to keep the first row per client:
                // the latest bill date, with ties going to the highest bill number. OPENING is the
                // balance on the day before the bill period, since subtracting 1 from a date gives
                // the previous day. Only this query receives the financial year, as @p1.
                ds.Tables.Add(GetDataTable(connection, null, "clientdetails", LastBill + "SELECT " + dalHolding.ClientColumns + @", C.CCLIENTFAXNO,
                        " + dalFinancial.BalanceSql("LB.CCLIENTBOID", "LB.DSTARTTRANSACTIONDATE - 1") + @" AS OPENING
                    FROM LB JOIN (" + dalClientMaster.ClientSelect + @") C ON C.NFIRMNUMBER = LB.NFIRMNUMBER AND C.CCLIENTBOID = LB.CCLIENTBOID
                    ORDER BY C.CCLIENTBOID", firm, CurModUser.FinancialYear));
                // LastBill ends inside its WITH list, so ", F AS (" adds a second CTE. F sums
                // charges per client and fee code and carries the bill's four GST parts added
                // together. Fee codes with no description read "Charges " plus the code, for
                // example "Charges 3". The GST row takes the largest int as its order so it sorts
                // after every fee line, and it appears only when the tax is non-zero.
                ds.Tables.Add(GetDataTable(connection, null, "billdetails", LastBill + @", F AS (
                        SELECT LB.CCLIENTBOID, D.NFEESCODE AS NORDER, COALESCE(" + dalGlobalBill.FeeDescription("D.NFEESCODE") + @", 'Charges ' || D.NFEESCODE) AS CFEESDESCRIPTION,
                            SUM(D.NCHARGES) AS TOTAL, LB.NCGSTVALUE + LB.NSGSTVALUE + LB.NUGSTVALUE + LB.NIGSTVALUE AS TAX, LB.CGSTNUMBER, LB.CCLBRSERVICESTATE
                        FROM LB JOIN BillDetail D ON D.NFIRMNUMBER = LB.NFIRMNUMBER AND D.NBILLNUMBER = LB.NBILLNUMBER
                        GROUP BY LB.CCLIENTBOID, D.NFEESCODE, LB.CGSTNUMBER, LB.CCLBRSERVICESTATE, LB.NCGSTVALUE, LB.NSGSTVALUE, LB.NUGSTVALUE, LB.NIGSTVALUE)
                    SELECT CCLIENTBOID, CFEESDESCRIPTION, TOTAL, CGSTNUMBER, CCLBRSERVICESTATE FROM (
                        SELECT CCLIENTBOID, NORDER, CFEESDESCRIPTION, TOTAL, CGSTNUMBER, CCLBRSERVICESTATE FROM F
                        UNION ALL
                        SELECT CCLIENTBOID, 2147483647, 'GST', MAX(TAX), MAX(CGSTNUMBER), MAX(CCLBRSERVICESTATE) FROM F GROUP BY CCLIENTBOID HAVING MAX(TAX) <> 0) X
                    ORDER BY CCLIENTBOID, NORDER", firm));
                // Balance rows take the holding on the date dalHolding.CurrentDate gives for the
                // bill end date. They split the free balance into five columns by beneficiary
                // account type code and value it at the last closing rate on or before that date.
                // Transaction rows put credit less debit quantity in FREE and sum this bill's
                // charges for the transaction number, or 0 when there are none. Ordering on NORDER
                // lists each ISIN's transactions (0) before its balance row (1).
                ds.Tables.Add(GetDataTable(connection, null, "transactionstatement", LastBill + @"SELECT CCLIENTBOID, ISIN, PARTICULARS, TRANSNO, TRANDATE,
                        FREE, DEMAT, REMAT, PLEDGE, TAXSAV, CLRATE, CHARGES FROM (
                        SELECT LB.CCLIENTBOID, H.CISINCODE AS ISIN, 'Balance : ' || COALESCE(I.CCOMPANYNAME, H.CISINCODE) AS PARTICULARS, CAST(0 AS BIGINT) AS TRANSNO,
                            H.DHOLDINGDATE AS TRANDATE,
                            SUM(CASE WHEN H.NBENACCOUNTTYPE = 11 THEN H.NFREEBALANCE ELSE 0 END) AS FREE,
                            SUM(CASE WHEN H.NBENACCOUNTTYPE = 12 THEN H.NFREEBALANCE ELSE 0 END) AS DEMAT,
                            SUM(CASE WHEN H.NBENACCOUNTTYPE = 13 THEN H.NFREEBALANCE ELSE 0 END) AS REMAT,
                            SUM(CASE WHEN H.NBENACCOUNTTYPE = 14 THEN H.NFREEBALANCE ELSE 0 END) AS PLEDGE,
                            SUM(CASE WHEN H.NBENACCOUNTTYPE = 15 THEN H.NFREEBALANCE ELSE 0 END) AS TAXSAV,
                            COALESCE((SELECT R.CLOSINGRATE FROM ClosingRateMaster R WHERE R.CISINCODE = H.CISINCODE AND R.DTRANSACTIONDATE <= H.DHOLDINGDATE
                                ORDER BY R.DTRANSACTIONDATE DESC LIMIT 1), 0) AS CLRATE,
                            CAST(0 AS NUMERIC) AS CHARGES, 1 AS NORDER
                        FROM LB JOIN Holding H ON H.NFIRMNUMBER = LB.NFIRMNUMBER AND H.CCLIENTBOID = LB.CCLIENTBOID
                            AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("LB.NFIRMNUMBER", "LB.DENDTRANSACTIONDATE") + @"
                        LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                        GROUP BY LB.CCLIENTBOID, H.CISINCODE, I.CCOMPANYNAME, H.DHOLDINGDATE
                        UNION ALL
                        SELECT LB.CCLIENTBOID, T.CISINCODE, T.CNSDLDESCRIPTION, CAST(T.NNSDLDPMTRANSACTIONNO AS BIGINT), T.DTRANSACTIONDATE,
                            T.CRNQUANTITY - T.DRNQUANTITY, 0, 0, 0, 0, T.NRATEAPPLIED,
                            COALESCE((SELECT SUM(D.NCHARGES) FROM BillDetail D WHERE D.NFIRMNUMBER = LB.NFIRMNUMBER AND D.NBILLNUMBER = LB.NBILLNUMBER
                                AND D.NNSDLDPMTRANSACTIONNO = T.NNSDLDPMTRANSACTIONNO), 0), 0
                        FROM LB JOIN ClientTransaction T ON T.NFIRMNUMBER = LB.NFIRMNUMBER AND T.CCLIENTBOID = LB.CCLIENTBOID
                            AND T.DTRANSACTIONDATE BETWEEN LB.DSTARTTRANSACTIONDATE AND LB.DENDTRANSACTIONDATE) X
                    ORDER BY CCLIENTBOID, ISIN, NORDER, TRANDATE, TRANSNO", firm));
                // These are ledger lines whose account code is the client id, within the bill
                // period, in voucher and entry order.
                ds.Tables.Add(GetDataTable(connection, null, "financialdetails", LastBill + @"SELECT L.CACCOUNTCODE, L.DLEDGERDATE, L.CLEDGERNARRATION,
                        L.CLEDGERDEBITCREDIT, L.NLEDGERDEBITAMT, L.NLEDGERCREDITAMT
                    FROM LB JOIN Ledger L ON L.NFIRMNUMBER = LB.NFIRMNUMBER AND L.CACCOUNTCODE = LB.CCLIENTBOID
                        AND L.DLEDGERDATE BETWEEN LB.DSTARTTRANSACTIONDATE AND LB.DENDTRANSACTIONDATE
                    ORDER BY L.CACCOUNTCODE, L.DLEDGERDATE, L.CLEDGERVOUCHERNUMBER, L.NENTRYCODE", firm));
                // The quoted aliases keep these two column names uppercase, because PostgreSQL
                // folds the unquoted ones to lowercase.
                ds.Tables.Add(GetDataTable(connection, null, "reportnotes", @"SELECT NFIRMNUMBER AS ""NFIRMNUMBER"", NCODE AS ""NCODE"",
                        CNOTE1, CNOTE2, CNOTE3, CNOTE4, CNOTE5 FROM ReportNotes WHERE NFIRMNUMBER = @p0 ORDER BY NCODE", firm));
            }
            return ds;
        }
    }
}
