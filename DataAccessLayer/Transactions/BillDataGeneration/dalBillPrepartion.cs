using System;
using System.Data;
using System.Globalization;
using Model.Transactions.BillDataGeneration;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions.BillDataGeneration
{
    /// <summary>
    /// Bill run for a period: one bill per client with a fee scheme, one BillDetail line per debit
    /// transaction and charge line of the scheme (fee codes below 900), per additional charge and per
    /// AMC line of the scheme (fee codes 900 to 904); the bill total is the charges plus CGST/SGST of
    /// the default state on the taxable charges.
    /// </summary>
    public class dalBillPrepartion : dalBase
    {
        public dalBillPrepartion(modUsers oUser) : base(oUser) { }

        public DataTable GetLastBillDate()
        {
            return GetDataTable("BillDate", "SELECT MAX(DBILLDATE) FROM BillMaster WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The lock value of the bill date; a date without a BillControl row is open (1).
        /// </summary>
        public DataTable GetCheckLockedBillDate(DateTime vBillDate)
        {
            return GetDataTable("BillControl", @"SELECT COALESCE((SELECT NLOCKED FROM BillControl WHERE NFIRMNUMBER = @p0 AND DBILLDATE = @p1), 1)",
                CurModUser.FirmNumber, vBillDate.Date);
        }

        public DataTable GetCheckExistingBill(DateTime vBillDate)
        {
            return GetDataTable("BillMaster", "SELECT COUNT(*) FROM BillMaster WHERE NFIRMNUMBER = @p0 AND DBILLDATE = @p1", CurModUser.FirmNumber, vBillDate.Date);
        }

        /// <summary>
        /// Generates the bills dated ToDate for FromDate..ToDate, replacing those of the same bill
        /// date; refused when the date is locked or the period overlaps a bill of another date.
        /// </summary>
        public DataTable GetBillPreparationDetails(BillPreparationParam vParam, out string vReturnMessage)
        {
            DateTime from = vParam.FromDate.Date, to = vParam.ToDate.Date;
            int firm = CurModUser.FirmNumber;
            if (from > to)
            {
                vReturnMessage = "01From date is after the bill date.";
                return new DataTable("BillMaster");
            }
            if (Convert.ToInt64(GetCheckLockedBillDate(to).Rows[0][0]) <= 0)
            {
                vReturnMessage = "02Bill Generation for this Date is Locked by System Administrator";
                return new DataTable("BillMaster");
            }
            if (Convert.ToInt64(ExecuteScalar(@"SELECT COUNT(*) FROM BillMaster WHERE NFIRMNUMBER = @p0 AND DBILLDATE <> @p1
                AND DSTARTTRANSACTIONDATE <= @p2 AND DENDTRANSACTIONDATE >= @p3", firm, to, to, from)) > 0)
            {
                vReturnMessage = "03Period already billed.";
                return new DataTable("BillMaster");
            }
            int bills = InTransaction((cn, tx) =>
            {
                ExecuteNonQuery(cn, tx, "DELETE FROM BillMaster WHERE NFIRMNUMBER = @p0 AND DBILLDATE = @p1", firm, to);
                return GenerateBills(cn, tx, firm, from, to);
            });
            vReturnMessage = string.Format("99{0} Bill(s) generated.", bills);
            return BillList(firm, to);
        }

        /// <summary>
        /// Bills dated ToDate, numbered after the last bill, for each client with a fee scheme in
        /// the period: the charges of its debit transactions, additional charges and AMC lines not yet
        /// on a bill; a client charged nothing gets no bill. An AMC line of the tariff in force on
        /// ToDate is charged on the holding value of the company's last holding date up to ToDate (the
        /// client's specific charge, else the BSDA slab of a BSDA tariff for fee 900, else the line's charge);
        /// none when the company excludes AMC, the client closed (unless the company charges closed
        /// clients) or, with the tariff's holding check, holds nothing.
        /// </summary>
        internal static int GenerateBills(NpgsqlConnection cn, NpgsqlTransaction tx, int firm, DateTime from, DateTime to)
        {
            DataTable clients = GetDataTable(cn, tx, "Clients", @"SELECT DISTINCT F.CCLIENTBOID FROM FeesClientDetails F
                JOIN ClientMaster C ON C.CCLIENTBOID = F.CCLIENTBOID AND C.NFIRMNUMBER = @p0
                WHERE F.DFROMDATE <= @p2 AND (F.DTODATE IS NULL OR F.DTODATE >= @p1) AND COALESCE(C.COMITBILL, 'N') <> 'Y'
                ORDER BY F.CCLIENTBOID", firm, from, to);
            long billNo = Convert.ToInt64(GetDataTable(cn, tx, "x", "SELECT COALESCE(MAX(NBILLNUMBER), 0) FROM BillMaster WHERE NFIRMNUMBER = @p0", firm).Rows[0][0]);
            int count = 0;
            foreach (DataRow client in clients.Rows)
            {
                string boid = client[0].ToString();
                billNo++;
                ExecuteNonQuery(cn, tx, @"INSERT INTO BillMaster (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE, NGSTINVOICENUMBER, CSTATUS)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p3, @p1, 'A')", firm, billNo, boid, to, from);
                ExecuteNonQuery(cn, tx, @"INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NNSDLDPMTRANSACTIONNO, CISINCODE, CDRCR,
                        NQUANTITY, NVALUE, NFEESCODE, NCHARGES, NRATEAPPLIED, CCLRATE, NMANUALRATE)
                    SELECT @p0, @p1, T.CCLIENTBOID, T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO, T.CISINCODE, T.CDRCR, T.NQUANTITY,
                        ROUND(T.NQUANTITY * COALESCE(R.CLOSINGRATE, 0), 2), M.NFEESCODE,
                        ROUND(" + Charge("T.NQUANTITY * COALESCE(R.CLOSINGRATE, 0)") + @", 2),
                        COALESCE(M.NPERCENTAGE, 0), COALESCE(R.CLOSINGRATE, 0), -1
                    FROM ClientTransaction T
                    JOIN FeesClientDetails F ON F.CCLIENTBOID = T.CCLIENTBOID AND F.DFROMDATE <= T.DTRANSACTIONDATE AND (F.DTODATE IS NULL OR F.DTODATE >= T.DTRANSACTIONDATE)
                    JOIN ChargesMaster M ON M.CFEESMAINCODE = F.CFEESMAINCODE AND M.NFEESCODE < 900 AND M.DCHARGESTARTDATE <= T.DTRANSACTIONDATE
                        AND (M.DCHARGESENDDATE IS NULL OR M.DCHARGESENDDATE >= T.DTRANSACTIONDATE)
                    LEFT JOIN ClosingRateMaster R ON R.CISINCODE = T.CISINCODE AND R.DTRANSACTIONDATE = T.DTRANSACTIONDATE
                    WHERE T.NFIRMNUMBER = @p0 AND T.CCLIENTBOID = @p2 AND T.CDRCR = 'D' AND T.DTRANSACTIONDATE BETWEEN @p3 AND @p4
                        AND NOT EXISTS (SELECT 1 FROM BillDetail X WHERE X.NFIRMNUMBER = T.NFIRMNUMBER AND X.CCLIENTBOID = T.CCLIENTBOID AND X.NNSDLDPMTRANSACTIONNO = T.NNSDLDPMTRANSACTIONNO)
                    ORDER BY T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO, M.NFEESCODE", firm, billNo, boid, from, to);
                ExecuteNonQuery(cn, tx, @"INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NFEESCODE, NCHARGES, NMANUALRATE)
                    SELECT @p0, @p1, A.CCLIENTBOID, A.DTRANSACTIONDATE, A.NFEESCODE, A.NMANUALRATE, A.NMANUALRATE FROM AdditionalCharges A
                    WHERE A.NFIRMNUMBER = @p0 AND A.CCLIENTBOID = @p2 AND A.CDELETED <> 'Y' AND A.DTRANSACTIONDATE BETWEEN @p3 AND @p4
                    AND NOT EXISTS (SELECT 1 FROM BillDetail X WHERE X.NFIRMNUMBER = A.NFIRMNUMBER AND X.CCLIENTBOID = A.CCLIENTBOID AND X.NNSDLDPMTRANSACTIONNO IS NULL
                        AND X.DTRANSACTIONDATE = A.DTRANSACTIONDATE AND X.NFEESCODE = A.NFEESCODE)", firm, billNo, boid, from, to);
                ExecuteNonQuery(cn, tx, @"INSERT INTO BillDetail (NFIRMNUMBER, NBILLNUMBER, CCLIENTBOID, DTRANSACTIONDATE, NVALUE, NFEESCODE, NCHARGES, NRATEAPPLIED, NMANUALRATE)
                    SELECT @p0, @p1, C.CCLIENTBOID, @p4, V.NVALUE, M.NFEESCODE, ROUND(COALESCE(S.NCHARGES, Z.NCHARGES, " + Charge("V.NVALUE") + @"), 2),
                        COALESCE(M.NPERCENTAGE, 0), -1
                    FROM ClientMaster C LEFT JOIN CompanyParameter P ON P.NFIRMNUMBER = C.NFIRMNUMBER
                    JOIN FeesClientDetails F ON F.CCLIENTBOID = C.CCLIENTBOID AND F.DFROMDATE <= @p4 AND (F.DTODATE IS NULL OR F.DTODATE >= @p4)
                    JOIN FeesCodeMaster K ON K.CFEESMAINCODE = F.CFEESMAINCODE
                    JOIN ChargesMaster M ON M.CFEESMAINCODE = F.CFEESMAINCODE AND M.NFEESCODE BETWEEN 900 AND 904 AND M.DCHARGESTARTDATE <= @p4
                        AND (M.DCHARGESENDDATE IS NULL OR M.DCHARGESENDDATE >= @p4)
                    CROSS JOIN LATERAL (SELECT COUNT(*) AS NHELD, COALESCE(SUM(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0)), 0) AS NVALUE FROM Holding H
                        LEFT JOIN ClosingRateMaster R ON R.CISINCODE = H.CISINCODE AND R.DTRANSACTIONDATE = H.DHOLDINGDATE
                        WHERE H.NFIRMNUMBER = C.NFIRMNUMBER AND H.CCLIENTBOID = C.CCLIENTBOID AND H.NFREEBALANCE > 0
                            AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0", "@p4") + @") V
                    LEFT JOIN LATERAL (SELECT B.NCHARGES FROM BSDAMaster B WHERE K.CSELECT = '1' AND M.NFEESCODE = 900 AND B.CFEESMAINCODE = K.CFEESMAINCODE
                        AND CEIL(V.NVALUE) BETWEEN B.NHOLDINGVALUATIONFROM AND B.NHOLDINGVALUATIONTO AND B.DCHARGESTARTDATE <= @p4
                        AND (B.DCHARGEENDDATE IS NULL OR B.DCHARGEENDDATE >= @p4) ORDER BY B.DCHARGESTARTDATE DESC LIMIT 1) Z ON TRUE
                    LEFT JOIN LATERAL (SELECT S.NCHARGES FROM ClientSpecificCharges S WHERE S.CFEESMAINCODE = M.CFEESMAINCODE AND S.NFEESCODE = M.NFEESCODE
                        AND S.CCLIENTBOID = C.CCLIENTBOID AND COALESCE(S.DCHARGESTARTDATE, @p4) <= @p4 AND COALESCE(S.DCHARGEENDDATE, @p4) >= @p4
                        ORDER BY S.DCHARGESTARTDATE DESC LIMIT 1) S ON TRUE
                    WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p2 AND COALESCE(P.CEXCLUDEAMC, 'N') <> 'Y' AND (COALESCE(K.CHOLDINGCHECK, 'N') <> 'Y' OR V.NHELD > 0)
                        AND (C.DACCOUNTCLOSUREDATE IS NULL OR C.DACCOUNTCLOSUREDATE > @p4 OR P.CCHARGEAMCFORCLOSEDCLIENT = 'Y')
                        AND NOT EXISTS (SELECT 1 FROM BillDetail X WHERE X.NFIRMNUMBER = C.NFIRMNUMBER AND X.CCLIENTBOID = C.CCLIENTBOID AND X.NNSDLDPMTRANSACTIONNO IS NULL
                            AND X.NFEESCODE = M.NFEESCODE AND X.DTRANSACTIONDATE BETWEEN @p3 AND @p4)
                    ORDER BY M.NFEESCODE", firm, billNo, boid, from, to);
                TotalBill(cn, tx, firm, billNo);
                if (ExecuteNonQuery(cn, tx, "DELETE FROM BillMaster WHERE NFIRMNUMBER = @p0 AND NBILLNUMBER = @p1 AND NBILLAMOUNT = 0", firm, billNo) > 0)
                    billNo--;
                else
                    count++;
            }
            return count;
        }

        /// <summary>
        /// The charge of charge line M on a value: its fixed amount, else its percentage of the
        /// value within its minimum and maximum (no maximum when 0).
        /// </summary>
        internal static string Charge(string value)
        {
            return @"CASE WHEN COALESCE(M.NFIXEDAMOUNT, 0) > 0 THEN M.NFIXEDAMOUNT ELSE LEAST(GREATEST(" + value + @" * COALESCE(M.NPERCENTAGE, 0) / 100,
                COALESCE(M.NMINIMUM, 0)), CASE WHEN COALESCE(M.NMAXIMUM, 0) > 0 THEN M.NMAXIMUM ELSE 'Infinity'::NUMERIC END) END";
        }

        /// <summary>
        /// The bills of the bill date ToDate, without generating them.
        /// </summary>
        public DataTable GetObligationBillDetails(BillPreparationParam vParam, out string vReturnMessage)
        {
            vReturnMessage = "99";
            return BillList(CurModUser.FirmNumber, vParam.ToDate.Date);
        }

        private DataTable BillList(int firm, DateTime billDate)
        {
            return GetDataTable("BillMaster", @"SELECT B.DSTARTTRANSACTIONDATE AS FromDate, B.DENDTRANSACTIONDATE AS ToDate, B.CCLIENTBOID AS BoId,
                C.CCLIENTNAME AS ClientName, CAST(B.NBILLNUMBER AS TEXT) AS BillNo, B.NBILLAMOUNT AS BillAmount, B.CSTATUS AS Status
                FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
                WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE = @p1 ORDER BY B.NBILLNUMBER", firm, billDate);
        }

        /// <summary>
        /// CAPPLYSERVICETAX per fee code: 'N' (untaxed) when any charge line of the code says so.
        /// </summary>
        internal const string FeeTax = "(SELECT NFEESCODE, MIN(CAPPLYSERVICETAX) AS CAPPLYSERVICETAX FROM ChargesMaster GROUP BY NFEESCODE)";

        /// <summary>
        /// Totals a bill from its lines: taxable and non-taxable charges (a line's fee code taxed
        /// when its charge line says so, additional charges taxed), CGST/SGST at the default
        /// state's rates with its GSTIN and name as the place of service, and the bill amount.
        /// </summary>
        internal static void TotalBill(NpgsqlConnection cn, NpgsqlTransaction tx, int firm, long billNo)
        {
            ExecuteNonQuery(cn, tx, @"UPDATE BillMaster B SET NTAXABLEAMT = S.TAXABLE, NNONTAXABLEAMT = S.NONTAXABLE, CGSTNUMBER = G.GSTIN, CCLBRSERVICESTATE = G.STATE,
                    NCGSTPERCENT = G.CGST, NSGSTPERCENT = G.SGST, NCGSTVALUE = ROUND(S.TAXABLE * G.CGST / 100, 2), NSGSTVALUE = ROUND(S.TAXABLE * G.SGST / 100, 2),
                    NBILLAMOUNT = S.TAXABLE + S.NONTAXABLE + ROUND(S.TAXABLE * G.CGST / 100, 2) + ROUND(S.TAXABLE * G.SGST / 100, 2)
                FROM (SELECT COALESCE(SUM(CASE WHEN T.CAPPLYSERVICETAX = 'N' THEN 0 ELSE D.NCHARGES END), 0) AS TAXABLE,
                             COALESCE(SUM(CASE WHEN T.CAPPLYSERVICETAX = 'N' THEN D.NCHARGES ELSE 0 END), 0) AS NONTAXABLE
                      FROM BillDetail D LEFT JOIN " + FeeTax + @" T ON T.NFEESCODE = D.NFEESCODE
                      WHERE D.NFIRMNUMBER = @p0 AND D.NBILLNUMBER = @p1) S,
                     (SELECT COALESCE(MAX(NCGSTPERCENT), 0) AS CGST, COALESCE(MAX(NSGSTPERCENT), 0) AS SGST, COALESCE(MAX(CGSTNUMBER), '') AS GSTIN,
                        COALESCE(MAX(CSTATENAME), '') AS STATE FROM StateMaster WHERE CSETASDEFAULT = 'Y') G
                WHERE B.NFIRMNUMBER = @p0 AND B.NBILLNUMBER = @p1", firm, billNo);
        }

        /// <summary>
        /// Charges the lines of a bill again from the closing rates and the client's tariff; a
        /// line with a manual rate (not -1) is charged that rate. Then totals the bill.
        /// </summary>
        internal static void ChargeBill(NpgsqlConnection cn, NpgsqlTransaction tx, int firm, long billNo)
        {
            ExecuteNonQuery(cn, tx, @"UPDATE BillDetail D SET CCLRATE = COALESCE(R.CLOSINGRATE, 0), NVALUE = ROUND(D.NQUANTITY * COALESCE(R.CLOSINGRATE, 0), 2)
                FROM BillDetail X LEFT JOIN ClosingRateMaster R ON R.CISINCODE = X.CISINCODE AND R.DTRANSACTIONDATE = X.DTRANSACTIONDATE
                WHERE X.ROWID = D.ROWID AND D.NFIRMNUMBER = @p0 AND D.NBILLNUMBER = @p1 AND D.NNSDLDPMTRANSACTIONNO IS NOT NULL", firm, billNo);
            ExecuteNonQuery(cn, tx, @"UPDATE BillDetail D SET NRATEAPPLIED = COALESCE(M.NPERCENTAGE, 0),
                    NCHARGES = ROUND(" + Charge("D.NVALUE") + @", 2)
                FROM FeesClientDetails F JOIN ChargesMaster M ON M.CFEESMAINCODE = F.CFEESMAINCODE
                WHERE F.CCLIENTBOID = D.CCLIENTBOID AND F.DFROMDATE <= D.DTRANSACTIONDATE AND (F.DTODATE IS NULL OR F.DTODATE >= D.DTRANSACTIONDATE)
                    AND M.NFEESCODE = D.NFEESCODE AND M.DCHARGESTARTDATE <= D.DTRANSACTIONDATE AND (M.DCHARGESENDDATE IS NULL OR M.DCHARGESENDDATE >= D.DTRANSACTIONDATE)
                    AND D.NFIRMNUMBER = @p0 AND D.NBILLNUMBER = @p1 AND D.NNSDLDPMTRANSACTIONNO IS NOT NULL AND D.NMANUALRATE = -1", firm, billNo);
            ExecuteNonQuery(cn, tx, "UPDATE BillDetail SET NCHARGES = NMANUALRATE WHERE NFIRMNUMBER = @p0 AND NBILLNUMBER = @p1 AND NMANUALRATE <> -1", firm, billNo);
            TotalBill(cn, tx, firm, billNo);
        }

        /// <summary>
        /// A day of the range with no transaction: the day as dd/MM/yyyy, Y/N holiday and the
        /// holiday's description; no row when the day has transactions.
        /// </summary>
        public DataTable GetMissingTranDates(DateTime vDate)
        {
            return GetDataTable("MissingTranDate", @"SELECT TO_CHAR(@p1::DATE, 'DD/MM/YYYY'), CASE WHEN H.DHOLIDAYDATE IS NULL THEN 'N' ELSE 'Y' END,
                COALESCE(H.CHOLIDAYDESCRIPTION, CASE WHEN EXTRACT(ISODOW FROM @p1::DATE) >= 6 THEN 'Weekend' ELSE '' END)
                FROM (SELECT 1) X LEFT JOIN HolidayMaster H ON H.DHOLIDAYDATE = @p1
                WHERE NOT EXISTS (SELECT 1 FROM ClientTransaction WHERE NFIRMNUMBER = @p0 AND DTRANSACTIONDATE = @p1)", CurModUser.FirmNumber, vDate.Date);
        }

        /// <summary>
        /// ISINs traded or held in the period without a closing rate for that date.
        /// </summary>
        public DataTable GetMissingClosingRate(DateTime vFromDate, DateTime vToDate)
        {
            return GetDataTable("MissingClosingRate", @"SELECT DISTINCT Q.DTRANSACTIONDATE, Q.CISINCODE, 0::NUMERIC AS CLOSINGRATE FROM (
                    SELECT DTRANSACTIONDATE, CISINCODE FROM ClientTransaction WHERE NFIRMNUMBER = @p0 AND DTRANSACTIONDATE BETWEEN @p1 AND @p2
                    UNION SELECT DHOLDINGDATE, CISINCODE FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE BETWEEN @p1 AND @p2) Q
                WHERE NOT EXISTS (SELECT 1 FROM ClosingRateMaster R WHERE R.CISINCODE = Q.CISINCODE AND R.DTRANSACTIONDATE = Q.DTRANSACTIONDATE)
                ORDER BY 1, 2", CurModUser.FirmNumber, vFromDate.Date, vToDate.Date);
        }

        /// <summary>
        /// Loads closing rates from a file in the user's output folder: one
        /// "dd/MM/yyyy,ISIN,rate" line each; a rate already there is replaced.
        /// </summary>
        public string SetMissingClosingRate(string vFileName)
        {
            string[] lines;
            string missing = DataAccessLayer.Utility.Addon.dalImportDrCrNote.ReadFile(CurModUser, vFileName, out lines);
            if (missing != null)
                return missing;
            try
            {
                int count = InTransaction((cn, tx) =>
                {
                    int n = 0;
                    foreach (string line in lines)
                    {
                        if (line.Trim().Length == 0) continue;
                        string[] f = line.Split(',');
                        ExecuteNonQuery(cn, tx, @"INSERT INTO ClosingRateMaster (CISINCODE, DTRANSACTIONDATE, CLOSINGRATE) VALUES (@p0, @p1, @p2)
                            ON CONFLICT (CISINCODE, DTRANSACTIONDATE) DO UPDATE SET CLOSINGRATE = EXCLUDED.CLOSINGRATE",
                            f[1].Trim(), DateTime.ParseExact(f[0].Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture),
                            decimal.Parse(f[2].Trim(), CultureInfo.InvariantCulture));
                        n++;
                    }
                    return n;
                });
                return string.Format("99{0} Closing Rate(s) saved.", count);
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
            {
                return "02Invalid file: " + ex.Message;
            }
        }
    }
}
