/*
 * Builds the client information view and looks clients up by PAN, LD code or BOID. ClientInfo
 * opens one connection and runs one query per section against it, adding each result to a DataSet
 * in a fixed order. It stops with null when the details query finds no client, so the other
 * sections are queried only for an existing client. The demat and remat sections share one CASE
 * template for the security type. The demat column is then renamed to the DECODE text the screen
 * expects. The two lookup methods return a single table each.
 */
using System;
using System.Data;
using Model.MainReports;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    public class dalClientInformation : dalBase
    {
        public dalClientInformation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Name under which the client information screen reads the demat security type.
        /// </summary>
        private const string DematTypeColumn = "DECODE(NTYPEOFSECURITIES,1,'EQUITY',2,'DEBENTURES',3,'BONDS',4,'UNITS','OTHERS')";

        /// <summary>
        /// {0} is replaced by a numeric expression. Codes 1 to 4 give a named type, and any other
        /// value, null included, gives 'OTHERS'.
        /// </summary>
        private const string TypeOfSecurities = "CASE {0} WHEN 1 THEN 'EQUITY' WHEN 2 THEN 'DEBENTURES' WHEN 3 THEN 'BONDS' WHEN 4 THEN 'UNITS' ELSE 'OTHERS' END";

        /// <summary>
        /// Every section of one client, in this order: clientdetails, clientholding (the current
        /// holding date), clienttransaction (from DFROMDATE, with an "Opening Balance" row per ISIN
        /// that had a balance before it), clientledger (with the running balance), clientinstruction
        /// (slip books issued), clientfees (a heading row with the tariff in force, then its
        /// charges), clientdemat, clientremat. Null when the client is not found.
        /// </summary>
        public DataSet ClientInfo(modClientInformation omodClientInformation)
        {
            // The BOID is trimmed but its case is kept, so the queries match it as entered apart
            // from surrounding spaces.
            string boid = (omodClientInformation.ClientBOID ?? string.Empty).Trim();
            int firm = CurModUser.FirmNumber;
            DataSet ds = new DataSet();
            // Every section query runs on this one connection, with no transaction (null), and the
            // connection is closed when the method returns, including on the early null.
            using (NpgsqlConnection connection = OpenConnection())
            {
                // POAID is the first POA link not flagged 'D', taken in holder-flag then creation
                // order. FEESCODE is the tariff in force today with the latest start. DORMANT is
                // 'Y' only when the account opened more than 365 days ago and has had no
                // transaction within 365 days. For example, an account opened two years ago whose
                // last transaction was 400 days ago gives 'Y'. NLDBALANCE is a zero placeholder
                // filled in below.
                DataTable client = GetDataTable(connection, null, "clientdetails", @"SELECT Q.*, Q.CCLIENTSTATE AS STATE, CAST(NULL AS TEXT) AS COUNTRY,
                        Q.CLIENTDOB AS DDATEOFBIRTH, G.CGROUPNAME,
                        (SELECT D.CPOAID FROM POADetails D WHERE D.CCLIENTBOID = Q.CCLIENTBOID AND COALESCE(D.CADDDELFLAG, 'A') <> 'D'
                            ORDER BY D.CHOLDERFLAG, D.DCREATIONDATE LIMIT 1) AS POAID,
                        (SELECT F.CFEESMAINCODE FROM FeesClientDetails F WHERE F.CCLIENTBOID = Q.CCLIENTBOID AND F.DFROMDATE <= CURRENT_DATE
                            AND (F.DTODATE IS NULL OR F.DTODATE >= CURRENT_DATE) ORDER BY F.DFROMDATE DESC LIMIT 1) AS FEESCODE,
                        TO_CHAR(T.DLASTTRAN, 'DD/MM/YYYY') AS CLASTTRAN,
                        TO_CHAR(" + Transactions.dalPayInInstruction.LastBill("@p0", "@p1") + @", 'DD/MM/YYYY') AS CLASTBILL,
                        CASE WHEN Q.DACCOUNTOPENINGDATE < CURRENT_DATE - 365 AND (T.DLASTTRAN IS NULL OR T.DLASTTRAN < CURRENT_DATE - 365)
                            THEN 'Y' ELSE 'N' END AS DORMANT,
                        CAST(0 AS NUMERIC) AS NLDBALANCE,
                        " + dalFinancial.BalanceSql("@p1", "DATE 'infinity'", "@p0", "@p2") + @" AS NFINBALANCE
                    FROM (" + dalClientMaster.ClientSelect + @" WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1) Q
                    LEFT JOIN GroupMaster G ON G.CGROUPCODE = Q.CGROUPCODE
                    LEFT JOIN (SELECT MAX(DTRANSACTIONDATE) AS DLASTTRAN FROM ClientTransaction WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1) T ON TRUE",
                    firm, boid, CurModUser.FinancialYear);
                // Null rather than an empty DataSet tells the caller the BOID does not exist for
                // this firm.
                if (client.Rows.Count == 0)
                    return null;
                // The LD balance comes from a separate connection string, not this query, so it is
                // written into the placeholder column after the row is known to exist.
                client.Rows[0]["NLDBALANCE"] = new Transactions.dalClientInstruction(CurModUser).LdBalance(CurModUser.CLDCONNECTIONSTRING, boid);
                ds.Tables.Add(client);

                // Only rows at the holding date that dalHolding.CurrentDate gives are shown. The
                // rate is the latest closing rate on or before that date, and 0 when there is
                // none. VALUE is rounded to two places; for example, 150 shares at 12.345 give
                // 1851.75.
                ds.Tables.Add(GetDataTable(connection, null, "clientholding", @"SELECT H.NFIRMNUMBER, H.CCLIENTBOID, H.NBENACCOUNTTYPE, H.CISINCODE,
                        I.CCOMPANYNAME AS ISIN, H.NFREEBALANCE AS QTY, COALESCE(R.CLOSINGRATE, 0) AS RATE,
                        ROUND(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0), 2) AS VALUE, H.DHOLDINGDATE, R.DTRANSACTIONDATE AS DCLOSINGDATE,
                        C.CNOMINEENAME, C.CGUARDIANNAME
                    FROM Holding H JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                    LEFT JOIN ISINMaster I ON I.CISINCODE = H.CISINCODE
                    LEFT JOIN LATERAL (SELECT CLOSINGRATE, DTRANSACTIONDATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE
                        AND DTRANSACTIONDATE <= H.DHOLDINGDATE ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                    WHERE H.NFIRMNUMBER = @p0 AND H.CCLIENTBOID = @p1
                    AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0") + @"
                    ORDER BY H.NBENACCOUNTTYPE, I.CCOMPANYNAME", firm, boid));

                // The first branch gives one 'Opening Balance' row per ISIN with the net quantity
                // before the from-date; ISINs that net to zero are dropped by HAVING. For example,
                // credits of 500 and debits of 200 before the date give a row of 300 dated on the
                // from-date. ORD 0 sorts it ahead of that ISIN's own rows, which have ORD 1. A
                // null DFROMDATE becomes DateTime.MinValue, so there are no opening rows and every
                // transaction is listed.
                ds.Tables.Add(GetDataTable(connection, null, "clienttransaction", @"SELECT * FROM (
                        SELECT T.CCLIENTBOID, T.CISINCODE, MAX(I.CCOMPANYNAME) AS CCOMPANYNAME, 'Opening Balance' AS CNSDLDESCRIPTION,
                            CAST(NULL AS TEXT) AS CTRANTYPEDESCRIPTION, CAST(0 AS NUMERIC) AS NNSDLDPMTRANSACTIONNO, CAST(0 AS NUMERIC) AS CRNQUANTITY,
                            CAST(0 AS NUMERIC) AS DRNQUANTITY, SUM(T.CRNQUANTITY - T.DRNQUANTITY) AS NQUANTITY, CAST(0 AS NUMERIC) AS ORD,
                            CAST(NULL AS SMALLINT) AS NTRANSACTIONTYPE, CAST(@p2 AS DATE) AS DTRANSACTIONDATE
                        FROM ClientTransaction T LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                        WHERE T.NFIRMNUMBER = @p0 AND T.CCLIENTBOID = @p1 AND T.DTRANSACTIONDATE < @p2
                        GROUP BY T.CCLIENTBOID, T.CISINCODE HAVING SUM(T.CRNQUANTITY - T.DRNQUANTITY) <> 0
                        UNION ALL
                        SELECT T.CCLIENTBOID, T.CISINCODE, I.CCOMPANYNAME, T.CNSDLDESCRIPTION, Y.CTRANTYPEDESCRIPTION, T.NNSDLDPMTRANSACTIONNO,
                            T.CRNQUANTITY, T.DRNQUANTITY, T.NQUANTITY, CAST(1 AS NUMERIC), T.NTRANSACTIONTYPE, T.DTRANSACTIONDATE
                        FROM ClientTransaction T LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                        LEFT JOIN TransactionTypeMaster Y ON Y.NTRANSACTIONTYPE = T.NTRANSACTIONTYPE
                        WHERE T.NFIRMNUMBER = @p0 AND T.CCLIENTBOID = @p1 AND T.DTRANSACTIONDATE >= @p2) X
                    ORDER BY CISINCODE, ORD, DTRANSACTIONDATE, NNSDLDPMTRANSACTIONNO",
                    firm, boid, (omodClientInformation.DFROMDATE ?? DateTime.MinValue).Date));

                // NBALANCE is BalanceSql evaluated at the day before the entry's date, plus a
                // running debit-minus-credit sum that restarts for each ledger date. For example,
                // a debit of 100 then a credit of 30 on one day add 100 and then 70 to that day's
                // base.
                ds.Tables.Add(GetDataTable(connection, null, "clientledger", @"SELECT CACCOUNTCODE, DLEDGERDATE AS LDATE, CLEDGERVOUCHERNUMBER AS LVOUCHERNUMBER,
                        BCODE, CBANKCHEQUENO AS BCHEQUENO, CLEDGERNARRATION AS LNARRATION, NLEDGERDEBITAMT AS DEBIT, NLEDGERCREDITAMT AS CREDIT,
                        " + dalFinancial.BalanceSql("@p1", "G.DLEDGERDATE - 1", "@p0", "@p2") + @"
                            + SUM(NLEDGERDEBITAMT - NLEDGERCREDITAMT) OVER (PARTITION BY DLEDGERDATE ORDER BY CLEDGERVOUCHERNUMBER, NENTRYCODE) AS NBALANCE, NENTRYCODE
                    FROM Ledger G WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1 ORDER BY DLEDGERDATE, CLEDGERVOUCHERNUMBER, NENTRYCODE", firm, boid, CurModUser.FinancialYear));

                // USED counts distinct instruction serial numbers of the same slip-book tag that
                // fall within the book's start and end cheque numbers. NTOTALCHEQUES is returned
                // twice, the second time under the name NTOTALCHEQUES1.
                ds.Tables.Add(GetDataTable(connection, null, "clientinstruction", @"SELECT S.DISSUEDON, S.NBOOKNUMBER, S.NSTARTCHEQUENO, S.NTOTALCHEQUES,
                        S.NTOTALCHEQUES AS NTOTALCHEQUES1, S.CSLIPBOOKTAG, S.NSTOP,
                        (SELECT COUNT(DISTINCT I.NSERIALNO) FROM ClientInstruction I WHERE I.NFIRMNUMBER = S.NFIRMNUMBER AND I.CCLIENTBOID = S.CCLIENTBOID
                            AND I.CSLIPBOOKTAG = S.CSLIPBOOKTAG AND I.NSERIALNO BETWEEN S.NSTARTCHEQUENO AND S.NENDCHEQUENO) AS USED
                    FROM SlipBookIssue S WHERE S.NFIRMNUMBER = @p0 AND S.CCLIENTBOID = @p1 ORDER BY S.DISSUEDON, S.CSLIPBOOKTAG, S.NBOOKNUMBER", firm, boid));

                // The CTE holds at most the one tariff in force today. The heading row (NORDER 0,
                // NFEESCODE 0) is always present and reads just "Fees Code : " when there is no
                // tariff. Charges in force today follow with NORDER 1, and ORDER BY 1, 2 keeps the
                // heading first.
                ds.Tables.Add(GetDataTable(connection, null, "clientfees", @"WITH F AS (SELECT F.CFEESMAINCODE, M.CFEESMAINDESCRIPTION FROM FeesClientDetails F
                        JOIN FeesCodeMaster M ON M.CFEESMAINCODE = F.CFEESMAINCODE WHERE F.CCLIENTBOID = @p0 AND F.DFROMDATE <= CURRENT_DATE
                        AND (F.DTODATE IS NULL OR F.DTODATE >= CURRENT_DATE) ORDER BY F.DFROMDATE DESC LIMIT 1)
                    SELECT 0 AS NORDER, 0 AS NFEESCODE, 'Fees Code : ' || COALESCE((SELECT CFEESMAINCODE || ' ' || COALESCE(CFEESMAINDESCRIPTION, '') FROM F), '')
                        AS CFEESDESCRIPTION, NULL::NUMERIC AS NFIXEDAMOUNT, NULL::NUMERIC AS NMINIMUM, NULL::NUMERIC AS NMAXIMUM, NULL::NUMERIC AS NPERCENTAGE,
                        NULL::NUMERIC AS NPERCERTIFICATE, NULL::TEXT AS CCERTQTY, NULL::INTEGER AS NMULTIPLEOFF, NULL::DATE AS DCHARGESTARTDATE,
                        NULL::DATE AS DCHARGESENDDATE
                    UNION ALL
                    SELECT 1, C.NFEESCODE, C.CFEESDESCRIPTION, C.NFIXEDAMOUNT, C.NMINIMUM, C.NMAXIMUM, C.NPERCENTAGE, C.NPERCERTIFICATE, C.CCERTQTY,
                        C.NMULTIPLEOFF, C.DCHARGESTARTDATE, C.DCHARGESENDDATE
                    FROM ChargesMaster C JOIN F ON F.CFEESMAINCODE = C.CFEESMAINCODE
                    WHERE C.DCHARGESTARTDATE <= CURRENT_DATE AND (C.DCHARGESENDDATE IS NULL OR C.DCHARGESENDDATE >= CURRENT_DATE)
                    ORDER BY 1, 2", boid));

                // The demat type is stored as text. Only all-digit values are cast to integer;
                // anything else becomes NULL and so 'OTHERS'. The regex check comes before the
                // cast so that non-numeric text does not make the cast fail.
                DataTable demat = GetDataTable(connection, null, "clientdemat", string.Format(@"SELECT D.DENTRYDATE, D.CDRFNUMBER, D.CDRNNUMBER,
                        {0} AS TYPEOFSECURITIES, D.CISINCODE, I.CCOMPANYNAME AS ISINNAME, D.NTOTALQUANTITY, D.NNOOFCERTIFICATES, D.DDISPATCHDATE
                    FROM DematRequest D LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                    WHERE D.NFIRMNUMBER = @p0 AND D.CCLIENTBOID = @p1 ORDER BY D.DENTRYDATE, D.NTRANSACTION",
                    string.Format(TypeOfSecurities, "CASE WHEN D.CTYPEOFSECURITIES ~ '^[0-9]+$' THEN CAST(D.CTYPEOFSECURITIES AS INTEGER) END")), firm, boid);
                // The column is renamed after loading because the DECODE text is not a usable SQL
                // alias; the screen reads it under that name.
                demat.Columns["TYPEOFSECURITIES"].ColumnName = DematTypeColumn;
                ds.Tables.Add(demat);

                // Remat requests keep the type as a number, so NTYPEOFSECURITIES goes into the
                // template unconverted and keeps its TYPEOFSECURITIES name.
                ds.Tables.Add(GetDataTable(connection, null, "clientremat", string.Format(@"SELECT R.DENTRYDATE, R.CRRFNUMBER, R.NRRNNUMBER,
                        {0} AS TYPEOFSECURITIES, R.CISINCODE, I.CCOMPANYNAME AS ISINNAME, R.NTOTALQUANTITY, R.NNOOFCERTIFICATES, R.CTYPEOFLOT AS TYPEOFLOT
                    FROM RematRequest R LEFT JOIN ISINMaster I ON I.CISINCODE = R.CISINCODE
                    WHERE R.NFIRMNUMBER = @p0 AND R.CCLIENTBOID = @p1 ORDER BY R.DENTRYDATE, R.NTRANSACTION",
                    string.Format(TypeOfSecurities, "R.NTYPEOFSECURITIES")), firm, boid));
            }
            return ds;
        }

        /// <summary>
        /// Clients whose first holder has the PAN (flag "P") or whose LD code is the code (flag "L").
        /// </summary>
        public DataTable getBOIDByLDcodePAN(string PANorLDCode, string flag)
        {
            // Only the first letter of the flag counts, in any case; for example "pan" selects the
            // PAN column.
            string f = (flag ?? string.Empty).Trim().ToUpper();
            string column = f.StartsWith("P") ? "CITPANNUMBER" : f.StartsWith("L") ? "CLDCLIENTCODE" : null;
            // Any other flag returns an empty table with no columns, without querying.
            if (column == null)
                return new DataTable("ClientMaster");
            // Only one of two fixed column names is put into the SQL text. The comparison ignores
            // case, and the value is trimmed in SQL.
            return GetDataTable("ClientMaster", string.Format(@"SELECT CCLIENTBOID, CCLIENTNAME, CCLIENTSTATUS FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND UPPER({0}) = UPPER(TRIM(@p1)) ORDER BY CCLIENTBOID", column), CurModUser.FirmNumber, PANorLDCode ?? string.Empty);
        }

        /// <summary>
        /// Every tariff period recorded for the BOID, past ones included, in start-date order. The
        /// query has no firm condition.
        /// </summary>
        public DataTable getClientFeesCode(string BOID)
        {
            return GetDataTable("FeesClientDetails", "SELECT CFEESMAINCODE, DFROMDATE, DTODATE FROM FeesClientDetails WHERE CCLIENTBOID = TRIM(@p0) ORDER BY DFROMDATE",
                BOID ?? string.Empty);
        }
    }
}
