/*
 * Builds the data for the global bill print and for the statement of charges of the user's firm.
 * getGlobalBillRecords reads the pack of bills already saved. getSatementofChargeRecords first
 * runs the bill preparation inside a transaction, reads the pack of only the bills that run added,
 * and then rolls the run back. Both go through BillPack, which puts one shared set of SQL common
 * table expressions in front of nine of its ten queries, so those tables of the DataSet describe
 * the same set of bills. getGlobalBillDate lists the distinct bill dates in a range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports;
using Model.User;
using DataAccessLayer.Transactions.BillDataGeneration;
using Npgsql;

namespace DataAccessLayer.MainReports
{
    public class dalGlobalBill : dalBase
    {
        public dalGlobalBill(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// DISTINCT collapses the many bills of one date into one row. The range is inclusive at
        /// both ends because both bounds are cut to the day with .Date.
        /// </summary>
        public DataTable getGlobalBillDate(DateTime StartDate, DateTime EndDate)
        {
            return GetDataTable("billdate", @"SELECT DISTINCT DBILLDATE AS BILLDATE FROM BillMaster
                WHERE NFIRMNUMBER = @p0 AND DBILLDATE BETWEEN @p1 AND @p2 ORDER BY BILLDATE", CurModUser.FirmNumber, StartDate.Date, EndDate.Date);
        }

        public DataSet getGlobalBillRecords(GlobalBillReportParam globalBillReportParam)
        {
            using (NpgsqlConnection connection = OpenConnection())
                return BillPack(globalBillReportParam, connection, null, 0);
        }

        /// <summary>
        /// The statement of charges of the period: the charges not yet billed, worked out by a bill
        /// run dated ToDate that is rolled back once the pack over its bills is read.
        /// </summary>
        public DataSet getSatementofChargeRecords(GlobalBillReportParam globalBillReportParam)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlTransaction transaction = connection.BeginTransaction())
            {
                // The highest bill number is read before the run, in the same transaction, and
                // COALESCE gives 0 when the firm has no bills. BillPack then keeps only bills
                // numbered above this value, which leaves out the bills that were already saved in
                // the dates.
                long lastBill = Convert.ToInt64(GetDataTable(connection, transaction, "x", "SELECT COALESCE(MAX(NBILLNUMBER), 0) FROM BillMaster WHERE NFIRMNUMBER = @p0",
                    CurModUser.FirmNumber).Rows[0][0]);
                // The run writes through this same connection and transaction, so the pack queries
                // below can see its rows even though nothing is committed.
                dalBillPrepartion.GenerateBills(connection, transaction, CurModUser.FirmNumber, globalBillReportParam.FromDate.Date, globalBillReportParam.ToDate.Date);
                // Must come before the rollback, because the generated bills are gone once it is
                // rolled back.
                DataSet ds = BillPack(globalBillReportParam, connection, transaction, lastBill);
                // Undoes the bill run, so the statement leaves no bills behind; the DataSet
                // already holds its rows in memory. If an exception occurs before this line, the
                // transaction is left uncommitted and the using block disposes of it.
                transaction.Rollback();
                return ds;
            }
        }

        /// <summary>
        /// The description of a fee code (the SQL expression given) across all tariffs, null when
        /// no charge line has the code.
        /// </summary>
        internal static string FeeDescription(string feeCode)
        {
            // feeCode is pasted into the SQL as an expression, usually a column of the outer
            // query, so the subquery is correlated to each row. MIN picks a single description
            // when tariffs word the same code differently. It yields null when no row matches, and
            // the callers replace that null with COALESCE.
            return "(SELECT MIN(M.CFEESDESCRIPTION) FROM ChargesMaster M WHERE M.NFEESCODE = " + feeCode + ")";
        }

        /// <summary>
        /// The bill pack of the bills dated FromDate to ToDate of the client range: GB the bills,
        /// BL their charge lines per fee code with the GST of each taxed line at the bill's rates,
        /// rounded so that the lines add up to the bill's GST, BT a bill's total (the prepared
        /// amount); only the bills numbered after afterBill.
        /// </summary>
        private DataSet BillPack(GlobalBillReportParam param, NpgsqlConnection connection, NpgsqlTransaction transaction, long afterBill)
        {
            // The values fill @p0 firm, @p1 from date, @p2 to date and @p3 afterBill. The list is
            // handed to dalHolding.ClientFilter while the SQL is built, so any values it adds come
            // after these four and before the financial year added below.
            List<object> values = new List<object> { CurModUser.FirmNumber, param.FromDate.Date, param.ToDate.Date, afterBill };
            // GB holds the pack's bills; the inner join to ClientMaster drops any bill without a
            // client row. BF sums each bill's charges per fee code. A line counts as taxable
            // unless its fee code's tax flag is 'N'; because of the LEFT JOIN, a fee code with no
            // tax row has a null flag and is therefore taxable. BC adds a running total of taxable
            // amounts in fee-code order within each bill. Fee codes are unique per bill after the
            // grouping, so no two lines share a running total. BT carries each bill's total.
            string bills = @"WITH GB AS (SELECT B.* FROM BillMaster B JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
                    WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2 AND B.NBILLNUMBER > @p3" + dalHolding.ClientFilter(param, values) + @"),
                BF AS (SELECT GB.NFIRMNUMBER, GB.NBILLNUMBER, GB.CCLIENTBOID, D.NFEESCODE, SUM(D.NCHARGES) AS NBILLVALUE,
                        SUM(CASE WHEN T.CAPPLYSERVICETAX = 'N' THEN 0 ELSE D.NCHARGES END) AS TAXABLE, GB.NCGSTPERCENT, GB.NSGSTPERCENT, GB.NUGSTPERCENT, GB.NIGSTPERCENT
                    FROM GB JOIN BillDetail D ON D.NFIRMNUMBER = GB.NFIRMNUMBER AND D.NBILLNUMBER = GB.NBILLNUMBER
                    LEFT JOIN " + dalBillPrepartion.FeeTax + @" T ON T.NFEESCODE = D.NFEESCODE
                    GROUP BY GB.NFIRMNUMBER, GB.NBILLNUMBER, GB.CCLIENTBOID, D.NFEESCODE, GB.NCGSTPERCENT, GB.NSGSTPERCENT, GB.NUGSTPERCENT, GB.NIGSTPERCENT),
                BC AS (SELECT BF.*, SUM(TAXABLE) OVER (PARTITION BY NFIRMNUMBER, NBILLNUMBER ORDER BY NFEESCODE) AS UPTO FROM BF),
                BL AS (SELECT NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, NFEESCODE, NBILLVALUE,
                        ROUND(UPTO * NCGSTPERCENT / 100, 2) - ROUND((UPTO - TAXABLE) * NCGSTPERCENT / 100, 2) AS NCGSTVALUE,
                        ROUND(UPTO * NSGSTPERCENT / 100, 2) - ROUND((UPTO - TAXABLE) * NSGSTPERCENT / 100, 2) AS NSGSTVALUE,
                        ROUND(UPTO * NUGSTPERCENT / 100, 2) - ROUND((UPTO - TAXABLE) * NUGSTPERCENT / 100, 2) AS NUGSTVALUE,
                        ROUND(UPTO * NIGSTPERCENT / 100, 2) - ROUND((UPTO - TAXABLE) * NIGSTPERCENT / 100, 2) AS NIGSTVALUE FROM BC),
                BT AS (SELECT NFIRMNUMBER, NBILLNUMBER, NBILLAMOUNT AS TOTAL FROM GB) ";
            // The financial year goes last, so its placeholder is @p(count-1). The opening-balance
            // query reaches it through v.Length - 1 because the number of client-filter values
            // ahead of it can vary.
            values.Add(CurModUser.FinancialYear);
            // One array serves all nine pack queries, so each placeholder means the same thing in
            // all of them.
            object[] v = values.ToArray();
            DataSet ds = new DataSet();
            // Gives one row per bill, with its client's columns and its period as DD/MM/YYYY text.
            // A bill whose client is missing from ClientSelect drops out of this table.
            ds.Tables.Add(GetDataTable(connection, transaction, "clientdetails", bills + "SELECT " + dalHolding.ClientColumns + @", C.CCLIENTFAXNO, C.CCLIENTGSTNO,
                    TO_CHAR(GB.DSTARTTRANSACTIONDATE, 'DD/MM/YYYY') AS DSTARTDATE, TO_CHAR(GB.DENDTRANSACTIONDATE, 'DD/MM/YYYY') AS DENDDATE
                FROM GB JOIN (" + dalClientMaster.ClientSelect + @") C ON C.NFIRMNUMBER = GB.NFIRMNUMBER AND C.CCLIENTBOID = GB.CCLIENTBOID
                ORDER BY C.CCLIENTBOID, GB.DBILLDATE, GB.NBILLNUMBER", v));
            // Each line's tax is the rounded tax on the running taxable total minus the rounded
            // tax on the total before it. For example, two lines of 10.05 at 9% give 0.90 and then
            // 1.81 - 0.90 = 0.91. The sum is 1.81, which is the rounded tax on 20.10, whereas
            // rounding each line alone would give 1.80. A fee code with no description shows as
            // 'Charges ' followed by the code.
            ds.Tables.Add(GetDataTable(connection, transaction, "billdetails", bills + @"SELECT BL.CCLIENTBOID, BL.NFEESCODE,
                    COALESCE(" + FeeDescription("BL.NFEESCODE") + @", 'Charges ' || BL.NFEESCODE) AS CFEESDESCRIPTION,
                    BL.NBILLVALUE, CAST(GB.NBILLNUMBER AS VARCHAR) AS NBILLNUMBER, GB.DBILLDATE, GB.DSTARTTRANSACTIONDATE, GB.DENDTRANSACTIONDATE, BL.NFEESCODE AS NORDER,
                    COALESCE(GB.CGSTNUMBER, '') AS CGSTNUMBER, COALESCE(GB.CCORPERSERVICESTATE, '') AS CCORPERSERVICESTATE,
                    COALESCE((SELECT MIN(S.CGSTSTATECODE) FROM StateMaster S WHERE S.CSTATENAME = GB.CCORPERSERVICESTATE), '') AS CGSTSTATECODE,
                    COALESCE(GB.CCLBRSERVICESTATE, '') AS CCLBRSERVICESTATE,
                    BL.NCGSTVALUE, GB.NCGSTPERCENT, BL.NSGSTVALUE, GB.NSGSTPERCENT, BL.NUGSTVALUE, GB.NUGSTPERCENT, BL.NIGSTVALUE, GB.NIGSTPERCENT
                FROM BL JOIN GB ON GB.NFIRMNUMBER = BL.NFIRMNUMBER AND GB.NBILLNUMBER = BL.NBILLNUMBER
                ORDER BY BL.CCLIENTBOID, GB.NBILLNUMBER, BL.NFEESCODE", v));
            // OPENING is the client's balance up to the day before the bill's period starts.
            // PREVBILL sums totals of the client's bills dated from the period start to this
            // bill's date. Since BT holds only the bills of GB, only this pack's bills count,
            // including this bill when its date lies in the range. PREVRCPT sums the client's
            // ledger credits over the same window.
            ds.Tables.Add(GetDataTable(connection, transaction, "accountinginformation", bills + @"SELECT GB.DBILLDATE, GB.CCLIENTBOID,
                    " + dalFinancial.BalanceSql("GB.CCLIENTBOID", "GB.DSTARTTRANSACTIONDATE - 1", "@p0", "@p" + (v.Length - 1)) + @" AS OPENING,
                    COALESCE((SELECT SUM(T.TOTAL) FROM BillMaster P JOIN BT T ON T.NFIRMNUMBER = P.NFIRMNUMBER AND T.NBILLNUMBER = P.NBILLNUMBER
                        WHERE P.NFIRMNUMBER = GB.NFIRMNUMBER AND P.CCLIENTBOID = GB.CCLIENTBOID
                        AND P.DBILLDATE BETWEEN GB.DSTARTTRANSACTIONDATE AND GB.DBILLDATE), 0) AS PREVBILL,
                    COALESCE((SELECT SUM(L.NLEDGERCREDITAMT) FROM Ledger L WHERE L.NFIRMNUMBER = GB.NFIRMNUMBER
                        AND L.CACCOUNTCODE = GB.CCLIENTBOID AND L.DLEDGERDATE BETWEEN GB.DSTARTTRANSACTIONDATE AND GB.DBILLDATE), 0) AS PREVRCPT,
                    COALESCE(BT.TOTAL, 0) AS CURBILLAMT
                FROM GB LEFT JOIN BT ON BT.NFIRMNUMBER = GB.NFIRMNUMBER AND BT.NBILLNUMBER = GB.NBILLNUMBER
                ORDER BY GB.CCLIENTBOID, GB.DBILLDATE", v));
            // Gives one row per bill of the pack, with the bill number as text and its total.
            ds.Tables.Add(GetDataTable(connection, transaction, "billsummary", bills + @"SELECT GB.NFIRMNUMBER, GB.CCLIENTBOID, CAST(GB.NBILLNUMBER AS VARCHAR) AS NBILLNUMBER,
                    GB.DBILLDATE, GB.DSTARTTRANSACTIONDATE, GB.DENDTRANSACTIONDATE, COALESCE(BT.TOTAL, 0) AS NBILLVALUE
                FROM GB LEFT JOIN BT ON BT.NFIRMNUMBER = GB.NFIRMNUMBER AND BT.NBILLNUMBER = GB.NBILLNUMBER
                ORDER BY GB.CCLIENTBOID, GB.DBILLDATE", v));
            // Holdings are taken on the date given by CurrentDate for each bill's period end, so a
            // client with two bills in the pack gets its holdings once per bill. The rate is the
            // last closing rate on or before the holding date, or 0 when there is none. For
            // example, 150 units at 12.345 are valued at 1851.75. Account type 11 shows a blank
            // holding description.
            ds.Tables.Add(GetDataTable(connection, transaction, "holdingstatement", bills + @"SELECT H.CCLIENTBOID, H.CISINCODE, H.NFREEBALANCE AS QTY,
                    COALESCE(I.CCOMPANYNAME, H.CISINCODE) AS ISIN, CASE WHEN H.NBENACCOUNTTYPE = 11 THEN '' ELSE CAST(H.NBENACCOUNTTYPE AS VARCHAR) END AS HOLDINGDES,
                    R.RATE, ROUND(H.NFREEBALANCE * R.RATE, 2) AS VALUE
                FROM GB JOIN Holding H ON H.NFIRMNUMBER = GB.NFIRMNUMBER AND H.CCLIENTBOID = GB.CCLIENTBOID
                    AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("GB.NFIRMNUMBER", "GB.DENDTRANSACTIONDATE") + @"
                LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                CROSS JOIN LATERAL (SELECT COALESCE((SELECT C.CLOSINGRATE FROM ClosingRateMaster C WHERE C.CISINCODE = H.CISINCODE
                    AND C.DTRANSACTIONDATE <= H.DHOLDINGDATE ORDER BY C.DTRANSACTIONDATE DESC LIMIT 1), 0) AS RATE) R
                ORDER BY H.CCLIENTBOID, ISIN", v));
            // Gives the client's ledger lines within each bill's period, in date and then voucher
            // text order. The period start is also returned as YYYY-MM-DD text.
            ds.Tables.Add(GetDataTable(connection, transaction, "financialstatement", bills + @"SELECT L.NFIRMNUMBER, L.CACCOUNTCODE, L.DLEDGERDATE AS LDATE,
                    COALESCE(L.CBANKCHEQUENO, '') AS CBANKCHEQUENO, L.CLEDGERVOUCHERNUMBER AS LVOUCHERNUMBER, COALESCE(L.CLEDGERNARRATION, '') AS LNARRATION,
                    L.NLEDGERDEBITAMT AS DEBIT, L.NLEDGERCREDITAMT AS CREDIT, TO_CHAR(GB.DSTARTTRANSACTIONDATE, 'YYYY-MM-DD') AS DFINSTARTDATE
                FROM GB JOIN Ledger L ON L.NFIRMNUMBER = GB.NFIRMNUMBER AND L.CACCOUNTCODE = GB.CCLIENTBOID
                    AND L.DLEDGERDATE BETWEEN GB.DSTARTTRANSACTIONDATE AND GB.DENDTRANSACTIONDATE
                ORDER BY L.CACCOUNTCODE, L.DLEDGERDATE, L.CLEDGERVOUCHERNUMBER", v));
            // Gives one row per charge line of the pack's bills. A missing ISIN shows as a filler
            // of X's. The description is the matching client transaction's text, then the fee
            // description, then blank. The market rate is the last closing rate on or before the
            // transaction date, or 0 when there is none.
            ds.Tables.Add(GetDataTable(connection, transaction, "transactionstatementcharged", bills + @"SELECT D.NFIRMNUMBER, D.CCLIENTBOID, D.DTRANSACTIONDATE,
                    COALESCE(D.CISINCODE, 'XXXXXXXXXXXX') AS CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME,
                    CAST(COALESCE(D.NNSDLDPMTRANSACTIONNO, 0) AS VARCHAR) AS NNSDLDPMTRANSACTIONNO, D.NQUANTITY, COALESCE(T.NTRANSACTIONTYPE, 0) AS NTRANSACTIONTYPE,
                    COALESCE(T.CNSDLDESCRIPTION, " + FeeDescription("D.NFEESCODE") + @", '') AS CNSDLDESCRIPTION,
                    D.NRATEAPPLIED, COALESCE((SELECT R.CLOSINGRATE FROM ClosingRateMaster R WHERE R.CISINCODE = D.CISINCODE
                        AND R.DTRANSACTIONDATE <= D.DTRANSACTIONDATE ORDER BY R.DTRANSACTIONDATE DESC LIMIT 1), 0) AS MARKETRATE, D.NCHARGES AS VALUE
                FROM GB JOIN BillDetail D ON D.NFIRMNUMBER = GB.NFIRMNUMBER AND D.NBILLNUMBER = GB.NBILLNUMBER
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                LEFT JOIN ClientTransaction T ON T.NFIRMNUMBER = D.NFIRMNUMBER AND T.CCLIENTBOID = D.CCLIENTBOID AND T.NNSDLDPMTRANSACTIONNO = D.NNSDLDPMTRANSACTIONNO
                ORDER BY D.CCLIENTBOID, D.DTRANSACTIONDATE, D.ROWID", v));
            // Unlike the charged statement, this takes every client transaction in each bill's
            // period, whether charged or not. ORD is a fixed 1 on these rows.
            ds.Tables.Add(GetDataTable(connection, transaction, "transactionstatementall", bills + @"SELECT T.CCLIENTBOID, C.CCLIENTNAME, COALESCE(T.NTRANSACTIONTYPE, 0) AS NTRANSACTIONTYPE,
                    COALESCE(Y.CTRANTYPEDESCRIPTION, '') AS CTRANTYPEDESCRIPTION, T.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME,
                    CAST(T.NNSDLDPMTRANSACTIONNO AS VARCHAR) AS NNSDLDPMTRANSACTIONNO, T.DTRANSACTIONDATE, T.NFIRMNUMBER, COALESCE(T.CNSDLDESCRIPTION, '') AS CNSDLDESCRIPTION,
                    T.CRNQUANTITY, T.DRNQUANTITY, T.NQUANTITY, 1 AS ORD, T.NRATEAPPLIED,
                    COALESCE((SELECT R.CLOSINGRATE FROM ClosingRateMaster R WHERE R.CISINCODE = T.CISINCODE
                        AND R.DTRANSACTIONDATE <= T.DTRANSACTIONDATE ORDER BY R.DTRANSACTIONDATE DESC LIMIT 1), 0) AS MARKETRATE
                FROM GB JOIN ClientTransaction T ON T.NFIRMNUMBER = GB.NFIRMNUMBER AND T.CCLIENTBOID = GB.CCLIENTBOID
                    AND T.DTRANSACTIONDATE BETWEEN GB.DSTARTTRANSACTIONDATE AND GB.DENDTRANSACTIONDATE
                JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                LEFT JOIN TransactionTypeMaster Y ON Y.NTRANSACTIONTYPE = T.NTRANSACTIONTYPE
                LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                ORDER BY T.CCLIENTBOID, T.CISINCODE, T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO", v));
            // Gives the nonzero charges of fee codes 900 to 904, shaped like the rows above: the
            // charge sits in NRATEAPPLIED, and the quantities and market rate are 0. The
            // description falls back to 'AMC'.
            ds.Tables.Add(GetDataTable(connection, transaction, "transactionstatementall_1", bills + @"SELECT D.CCLIENTBOID, D.NFIRMNUMBER, 0 AS NTRANSACTIONTYPE,
                    COALESCE(" + FeeDescription("D.NFEESCODE") + @", 'AMC') AS CTRANTYPEDESCRIPTION,
                    '0' AS NNSDLDPMTRANSACTIONNO, COALESCE(" + FeeDescription("D.NFEESCODE") + @", 'AMC') AS CNSDLDESCRIPTION,
                    0 AS CRNQUANTITY, D.NCHARGES AS NRATEAPPLIED, 0 AS DRNQUANTITY, 0 AS MARKETRATE
                FROM GB JOIN BillDetail D ON D.NFIRMNUMBER = GB.NFIRMNUMBER AND D.NBILLNUMBER = GB.NBILLNUMBER
                WHERE D.NFEESCODE BETWEEN 900 AND 904 AND D.NCHARGES <> 0
                ORDER BY D.CCLIENTBOID, D.NFEESCODE", v));
            // This query is not prefixed with the pack's SQL and gets only the firm, so every note
            // of the firm is returned. The quoted aliases keep those two column names in upper
            // case, while PostgreSQL folds the unquoted aliases to lower case.
            ds.Tables.Add(GetDataTable(connection, transaction, "reportnotes", @"SELECT NFIRMNUMBER AS ""NFIRMNUMBER"", NCODE AS ""NCODE"",
                    COALESCE(CNOTE1, '') AS CNOTE1, COALESCE(CNOTE2, '') AS CNOTE2, COALESCE(CNOTE3, '') AS CNOTE3, COALESCE(CNOTE4, '') AS CNOTE4, COALESCE(CNOTE5, '') AS CNOTE5
                FROM ReportNotes WHERE NFIRMNUMBER = @p0 ORDER BY NCODE", CurModUser.FirmNumber));
            return ds;
        }
    }
}
