/*
 * Builds the data for the per-client report. For a range of client BOIDs it reads four things: the
 * client headings, their holdings as on the end date, a depository statement per ISIN with running
 * quantities, and a financial ledger with running amounts. It returns them as four tables of one
 * DataSet. The statement SQL comes from a static builder that takes a filter on the transaction
 * alias T, and the ISIN-wise transaction report reuses it. The holdings come from
 * dalHoldingStatment.HoldingOn. All four queries share one parameter array and run on one open
 * connection.
 */
using System.Data;
using DataAccessLayer.MainReports.HoldingStatment;
using Model.MainReports.XtraReports;
using Model.User;
using Npgsql;

namespace DataAccessLayer.MainReports.ClientWiseDetails
{
    /// <summary>
    /// ClientHeader and Statement are internal so other report classes can splice them into their
    /// own SQL, as dalIsinWiseTransaction does with Statement.
    /// </summary>
    public class dalTransactionHoldingFinance : dalBase
    {
        /// <summary>
        /// The user passed in supplies CurModUser, whose FirmNumber and FinancialYear become
        /// parameters of the queries below.
        /// </summary>
        public dalTransactionHoldingFinance(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The heading of a client statement (C client, with the texts of its codes; NFIRMNUMBER smallint).
        /// </summary>
        internal const string ClientHeader = @"SELECT C.NFIRMNUMBER::smallint AS NFIRMNUMBER, C.CCLIENTBOID, C.CCLIENTSTATUS, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3,
                C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, C.CCLIENTNAME, B.CBRANCHNAME, F.CFAMILYNAME, C.CBRANCHCODE, C.CFAMILYCODE,
                T.CCUSTOMERSTATUS, U.CCUSTOMERSTATUS AS CUSTOMERSUBSTATUS, S.CDPSTATUSDESCRIPTION, C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME,
                K.CCUSTOMERCATEGORY, C.CEMAILADDRESS, C.CLDCLIENTCODE, C.CLIENTDOB AS DDATEOFBIRTH, C.CITPANNUMBER, C.CCLIENTMOBILENO
            FROM ClientMaster C
            LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
            LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
            LEFT JOIN CustomerStatusMaster T ON T.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE
            LEFT JOIN CustSubStatus U ON U.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE AND U.NCUSTOMERSUBSTATUSCODE = C.NCUSTOMERSUBSTATUSCODE
            LEFT JOIN CustomerCategory K ON K.NCUSTOMERCATEGORYCODE = C.NCUSTOMERCATEGORYCODE
            LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS";

        /// <summary>
        /// The depository statement of the company @p0 from @p1 to @p2 of the transactions matching
        /// the filter (on T): per client and ISIN an opening row (ORD 0, the balance brought
        /// forward in NQUANTITY) where that balance is not zero, then each transaction (ORD 1) with
        /// the balance after it in NQUANTITY.
        /// </summary>
        internal static string Statement(string filter)
        {
            // W gives every matching transaction up to @p2, including those before @p1, a running
            // sum of credit minus debit per client and ISIN, ordered by date and then transaction
            // number. Because of this the balances carry history from before the period. The
            // opening row takes NBALANCE from the last W row before @p1, which DISTINCT ON picks
            // through the descending sort. Example: a credit of 100 before @p1 and a debit of 30
            // inside the period give an opening row of 100 and a transaction row of 70. The filter
            // sits inside W, so it must use alias T, and its parameters must come after @p0 to @p2
            // in the caller's array.
            return string.Format(@"WITH W AS (
                    SELECT T.*, SUM(T.CRNQUANTITY - T.DRNQUANTITY) OVER (PARTITION BY T.CCLIENTBOID, T.CISINCODE ORDER BY T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO) AS NBALANCE
                    FROM ClientTransaction T WHERE T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE <= @p2 AND {0}),
                S AS (
                    SELECT O.NFIRMNUMBER, O.CCLIENTBOID, O.CISINCODE, 0::numeric AS ORD, NULL::smallint AS NTRANSACTIONTYPE, CAST(@p1 AS DATE) AS DTRANSACTIONDATE,
                        0::numeric AS NNSDLDPMTRANSACTIONNO, 'Opening Balance'::varchar AS CNSDLDESCRIPTION, 0::numeric AS CRNQUANTITY, 0::numeric AS DRNQUANTITY, O.NBALANCE AS NQUANTITY
                    FROM (SELECT DISTINCT ON (CCLIENTBOID, CISINCODE) * FROM W WHERE DTRANSACTIONDATE < @p1
                        ORDER BY CCLIENTBOID, CISINCODE, DTRANSACTIONDATE DESC, NNSDLDPMTRANSACTIONNO DESC) O
                    WHERE O.NBALANCE <> 0
                    UNION ALL
                    SELECT NFIRMNUMBER, CCLIENTBOID, CISINCODE, 1, NTRANSACTIONTYPE, DTRANSACTIONDATE, NNSDLDPMTRANSACTIONNO, CNSDLDESCRIPTION, CRNQUANTITY, DRNQUANTITY, NBALANCE
                    FROM W WHERE DTRANSACTIONDATE >= @p1)
                SELECT S.*, I.CCOMPANYNAME, CASE WHEN S.ORD = 0 THEN 'Opening Balance' ELSE Y.CTRANTYPEDESCRIPTION END AS CTRANTYPEDESCRIPTION
                FROM S LEFT JOIN ISINMaster I ON I.CISINCODE = S.CISINCODE
                LEFT JOIN TransactionTypeMaster Y ON Y.NTRANSACTIONTYPE = S.NTRANSACTIONTYPE", filter);
        }

        /// <summary>
        /// Reads the whole DP status master, not limited to the firm, ordered by status code.
        /// </summary>
        public DataTable getDPStatus()
        {
            return GetDataTable("ClientStatusMaster", "SELECT CDPSTATUS, CDPSTATUSDESCRIPTION FROM ClientStatusMaster ORDER BY CDPSTATUS");
        }

        /// <summary>
        /// For the clients FromClientCode to ToClientCode (blank: open): their headings, holdings as
        /// on ToDate, depository statement and ledger (opening row, then each line with the running
        /// balance as text, "Dr" when the client owes) from FromDate to ToDate.
        /// </summary>
        public DataSet getClientwiseHTFDetails(modTransactionHoldingFinanceParam modParam)
        {
            // {0} is filled with the BOID column of each query's own alias. An empty @p3 or @p4
            // leaves that end of the range open. The bounds compare as strings, so the range is
            // lexical.
            const string clients = "(@p3 = '' OR {0} >= @p3) AND (@p4 = '' OR {0} <= @p4)";
            // The order fixes the placeholders: @p0 firm, @p1 FromDate, @p2 ToDate, @p3 and @p4
            // the trimmed client bounds (null read as empty), @p5 the financial year. Every query
            // gets the same array, and only the ledger uses @p5.
            object[] values = { CurModUser.FirmNumber, modParam.FromDate, modParam.ToDate, (modParam.FromClientCode ?? string.Empty).Trim(),
                (modParam.ToClientCode ?? string.Empty).Trim(), CurModUser.FinancialYear };
            DataSet ds = new DataSet();
            // All four queries run on this one connection, which is disposed when the block ends
            // and before the DataSet is returned.
            using (NpgsqlConnection connection = OpenConnection())
            {
                ds.Tables.Add(GetDataTable(connection, null, "clientdetails", ClientHeader + " WHERE C.NFIRMNUMBER = @p0 AND " +
                    string.Format(clients, "C.CCLIENTBOID") + " ORDER BY C.CCLIENTBOID", values));
                // Holdings are taken as on ToDate (@p2). HoldingOn already drops zero balances and
                // values each row at the last closing rate up to that date.
                ds.Tables.Add(GetDataTable(connection, null, "clientholding", @"SELECT H.NBENACCOUNTTYPE, H.CISINCODE, I.CCOMPANYNAME AS ISIN, H.HOLDINGDES,
                        H.NFREEBALANCE AS QTY, H.CLOSINGRATE AS RATE, H.HOLDINGVALUE AS VALUE, H.CCLIENTBOID
                    FROM " + dalHoldingStatment.HoldingOn("@p0", "@p2") + @" H LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                    WHERE " + string.Format(clients, "H.CCLIENTBOID") + " ORDER BY H.CCLIENTBOID, H.NBENACCOUNTTYPE, H.CISINCODE", values));
                // The outer ORDER BY on ORD puts each client and ISIN's opening row (ORD 0) before
                // its transactions (ORD 1).
                ds.Tables.Add(GetDataTable(connection, null, "clienttransaction", "SELECT * FROM (" + Statement(string.Format(clients, "T.CCLIENTBOID")) +
                    ") S ORDER BY S.CCLIENTBOID, S.CISINCODE, S.ORD, S.DTRANSACTIONDATE, S.NNSDLDPMTRANSACTIONNO", values));
                // O holds, for each account in the client range that has ledger rows up to ToDate
                // or an opening balance for year @p5, the balance that dalFinancial.BalanceSql
                // builds up to the day before FromDate. W adds the period's running debit minus
                // credit to it. A positive running value is printed with "Dr" and a negative one
                // with "Cr". Example: an opening of -500 fills CREDIT with 500 and reads "500.00
                // Cr"; a later debit of 800 reads "300.00 Dr". Accounts that are not clients take
                // their name from AccountMaster.
                ds.Tables.Add(GetDataTable(connection, null, "clientledger", @"WITH O AS (
                        SELECT K.NFIRMNUMBER, K.CACCOUNTCODE, " + dalFinancial.BalanceSql("K.CACCOUNTCODE", "CAST(@p1 AS DATE) - 1", "@p0", "@p5") + @" AS NRUNNING
                        FROM (SELECT NFIRMNUMBER, CACCOUNTCODE FROM Ledger WHERE DLEDGERDATE <= @p2
                            UNION SELECT NFIRMNUMBER, CACCOUNTCODE FROM OpeningBalance WHERE CFINANCIALYEAR = @p5) K
                        WHERE K.NFIRMNUMBER = @p0 AND " + string.Format(clients, "K.CACCOUNTCODE") + @"),
                    W AS (
                        SELECT L.*, O.NRUNNING + SUM(L.NLEDGERDEBITAMT - L.NLEDGERCREDITAMT) OVER (PARTITION BY L.CACCOUNTCODE
                            ORDER BY L.DLEDGERDATE, L.CLEDGERVOUCHERNUMBER, L.NENTRYCODE) AS NRUNNING
                        FROM Ledger L JOIN O ON O.NFIRMNUMBER = L.NFIRMNUMBER AND O.CACCOUNTCODE = L.CACCOUNTCODE WHERE L.DLEDGERDATE BETWEEN @p1 AND @p2),
                    S AS (
                        SELECT O.NFIRMNUMBER, O.CACCOUNTCODE, CAST(@p1 AS DATE) AS LDATE, ''::varchar AS LVOUCHERNUMBER, 'Opening Balance'::varchar AS LNARRATION,
                            GREATEST(O.NRUNNING, 0) AS DEBIT, GREATEST(-O.NRUNNING, 0) AS CREDIT, O.NRUNNING, NULL::varchar AS BCODE, NULL::varchar AS BCHEQUENO,
                            0 AS NENTRYCODE, 0 AS ORD
                        FROM O
                        WHERE O.NRUNNING <> 0
                        UNION ALL
                        SELECT NFIRMNUMBER, CACCOUNTCODE, DLEDGERDATE, CLEDGERVOUCHERNUMBER, CLEDGERNARRATION, NLEDGERDEBITAMT, NLEDGERCREDITAMT, NRUNNING,
                            BCODE, CBANKCHEQUENO, NENTRYCODE, 1
                        FROM W)
                    SELECT S.CACCOUNTCODE, COALESCE(C.CCLIENTNAME, A.CACCOUNTNAME) AS CACCOUNTNAME, S.LDATE, S.LVOUCHERNUMBER, S.LNARRATION, S.DEBIT, S.CREDIT,
                        TO_CHAR(ABS(S.NRUNNING), 'FM999999999990.00') || CASE WHEN S.NRUNNING > 0 THEN ' Dr' WHEN S.NRUNNING < 0 THEN ' Cr' ELSE '' END AS NBALANCE,
                        S.BCODE, S.BCHEQUENO, S.NFIRMNUMBER, S.NENTRYCODE
                    FROM S
                    LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = S.NFIRMNUMBER AND C.CCLIENTBOID = S.CACCOUNTCODE
                    LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = S.CACCOUNTCODE
                    ORDER BY S.CACCOUNTCODE, S.ORD, S.LDATE, S.LVOUCHERNUMBER, S.NENTRYCODE", values));
            }
            // The tables come back in the order clientdetails, clientholding, clienttransaction,
            // clientledger.
            return ds;
        }
    }
}
