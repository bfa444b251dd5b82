/*
 * Works out what each client of the current firm would be charged for a period before any bill
 * exists. A shared SQL prefix, Lines, builds the charge lines as the CTEs L, G, X and O. Three
 * queries then append a final SELECT to it: totals per client, the lines of one client, and the
 * lines with address, balance and payments. Every query binds firm, from date and to date as @p0
 * to @p2, and any further value as @p3.
 */
using System;
using System.Data;
using Model.Transactions.BillDataGeneration;
using Model.User;

namespace DataAccessLayer.MainReports.ClientWiseDetails
{
    /// <summary>
    /// The obligation of a period before billing: the charges the bill run would make (each debit
    /// transaction charged by the client's tariff, as the bill run does, and the additional
    /// charges) with CGST/SGST of the default state on the taxable ones.
    /// </summary>
    public class dalObligationBill : dalBase
    {
        public dalObligationBill(modUsers oUser) : base(oUser) { }

        // Charge lines of the period (@p0 firm, @p1 from, @p2 to) with their taxes and line total.
        private static readonly string Lines = @"WITH L AS (
                SELECT T.CCLIENTBOID, T.DTRANSACTIONDATE, CAST(T.NNSDLDPMTRANSACTIONNO AS TEXT) AS NNSDLDPMTRANSACTIONNO, T.CISINCODE, T.NQUANTITY,
                    COALESCE(R.CLOSINGRATE, 0) AS NRATE, T.CMARKETCODE, T.CSETTLEMENTNO, COALESCE(M.CNEWFEESDESCRIPTION, M.CFEESDESCRIPTION) AS CNEWFEESDESCRIPTION,
                    ROUND(" + Transactions.BillDataGeneration.dalBillPrepartion.Charge("T.NQUANTITY * COALESCE(R.CLOSINGRATE, 0)") + @", 2) AS NMARKETCHARGES,
                    CAST(0 AS NUMERIC) AS NADDITIONALCHARGES, CASE WHEN M.CAPPLYSERVICETAX = 'N' THEN 0 ELSE 1 END AS NTAXED
                FROM ClientTransaction T
                JOIN FeesClientDetails F ON F.CCLIENTBOID = T.CCLIENTBOID AND F.DFROMDATE <= T.DTRANSACTIONDATE AND (F.DTODATE IS NULL OR F.DTODATE >= T.DTRANSACTIONDATE)
                JOIN ChargesMaster M ON M.CFEESMAINCODE = F.CFEESMAINCODE AND M.NFEESCODE < 900 AND M.DCHARGESTARTDATE <= T.DTRANSACTIONDATE
                    AND (M.DCHARGESENDDATE IS NULL OR M.DCHARGESENDDATE >= T.DTRANSACTIONDATE)
                LEFT JOIN ClosingRateMaster R ON R.CISINCODE = T.CISINCODE AND R.DTRANSACTIONDATE = T.DTRANSACTIONDATE
                WHERE T.NFIRMNUMBER = @p0 AND T.CDRCR = 'D' AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2
                UNION ALL
                SELECT A.CCLIENTBOID, A.DTRANSACTIONDATE, NULL, NULL, 0, 0, NULL, NULL, COALESCE(A.CNSDLDESCRIPTION, 'Additional charges'), 0, A.NMANUALRATE, 1
                FROM AdditionalCharges A WHERE A.NFIRMNUMBER = @p0 AND A.CDELETED <> 'Y' AND A.DTRANSACTIONDATE BETWEEN @p1 AND @p2),
            G AS (SELECT COALESCE(MAX(NCGSTPERCENT), 0) AS CGST, COALESCE(MAX(NSGSTPERCENT), 0) AS SGST FROM StateMaster WHERE CSETASDEFAULT = 'Y'),
            X AS (SELECT L.*, ROUND((L.NMARKETCHARGES + L.NADDITIONALCHARGES) * L.NTAXED * G.CGST / 100, 2) AS NCGSTVALUE,
                    ROUND((L.NMARKETCHARGES + L.NADDITIONALCHARGES) * L.NTAXED * G.SGST / 100, 2) AS NSGSTVALUE, CAST(0 AS NUMERIC) AS NUGSTVALUE, CAST(0 AS NUMERIC) AS NIGSTVALUE,
                    CAST(0 AS NUMERIC) AS NSERVICETAX, CAST(0 AS NUMERIC) AS NSWACHABHARATCESS, CAST(0 AS NUMERIC) AS NKRISHIKALYANCESS FROM L, G),
            O AS (SELECT X.*, X.NMARKETCHARGES + X.NADDITIONALCHARGES + X.NCGSTVALUE + X.NSGSTVALUE AS NOBLIGATEDBILL FROM X WHERE X.CCLIENTBOID IN
                (SELECT CCLIENTBOID FROM ClientMaster WHERE NFIRMNUMBER = @p0)) ";

        /// <summary>
        /// Sums the charge lines per client; NROUNDEDBILLAMT rounds that total to whole units, so
        /// 123.456 gives 123.
        /// </summary>
        public DataTable getObligationBillDetails(BillPreparationParam vParam)
        {
            // In the prefix, each debit transaction is joined to the client's tariff on its date
            // and to every ChargesMaster line of that tariff below fee code 900 in force then, so
            // one transaction can yield several lines. Its value is quantity times that day's
            // closing rate, or 0 without a rate. Undeleted additional charges become lines with
            // their manual amount and are always taxed. CGST and SGST use the largest
            // default-state percentages, or 0 if there are none, rounded to 2 places per line:
            // 1,000 at 9% each gives an obligation of 1,180.
            return GetDataTable("ObligationBill", Lines + @"SELECT O.CCLIENTBOID, C.CCLIENTNAME, C.CLDCLIENTCODE, SUM(O.NOBLIGATEDBILL) AS NOBLIGATEDBILL,
                    ROUND(SUM(O.NOBLIGATEDBILL), 0) AS NROUNDEDBILLAMT
                FROM O JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = O.CCLIENTBOID
                GROUP BY O.CCLIENTBOID, C.CCLIENTNAME, C.CLDCLIENTCODE ORDER BY O.CCLIENTBOID",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date);
        }

        public DataTable getObligationBillDetailsZoom(BillPreparationParam vParam, string BoID)
        {
            // BoID is trimmed and bound as @p3, and null becomes empty. Transaction numbers were
            // cast to text in the prefix, so within a date they sort as text, and
            // additional-charge lines, which have none, come last.
            return GetDataTable("ObligationBillZoom", Lines + @"SELECT O.CISINCODE, I.CCOMPANYNAME, O.DTRANSACTIONDATE, O.NOBLIGATEDBILL, O.NSERVICETAX, O.NSWACHABHARATCESS,
                    O.NKRISHIKALYANCESS, O.NCGSTVALUE, O.NSGSTVALUE, O.NUGSTVALUE, O.NIGSTVALUE, O.CNEWFEESDESCRIPTION
                FROM O LEFT JOIN ISINMaster I ON I.CISINCODE = O.CISINCODE WHERE O.CCLIENTBOID = @p3
                ORDER BY O.DTRANSACTIONDATE, O.NNSDLDPMTRANSACTIONNO",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, (BoID ?? string.Empty).Trim());
        }

        /// <summary>
        /// The charge lines with the client's address, the balance on the day before the period and
        /// the payments (credits) received in it.
        /// </summary>
        public DataTable getObligationReport(BillPreparationParam vParam)
        {
            // The previous balance is taken from dalFinancial.BalanceSql for the client as on the
            // day before FromDate, with the firm and the user's financial year (@p3). Payments are
            // the sum of ledger credits dated in the period, or 0 when there are none. Both values
            // repeat on every charge line of the client. The market type uses MIN, so several
            // descriptions for one code still give one value.
            return GetDataTable("ObligationReport", Lines + @"SELECT O.CCLIENTBOID, C.CCLIENTNAME, O.DTRANSACTIONDATE, O.NNSDLDPMTRANSACTIONNO, O.CISINCODE, I.CCOMPANYNAME AS CISINNAME,
                    (SELECT MIN(MT.CMARKETTYPEDESC) FROM MarketTypeMaster MT WHERE MT.CMARKETCODE = O.CMARKETCODE) AS CMARKETTYPEDESC, O.CSETTLEMENTNO,
                    O.NQUANTITY, O.NRATE, O.NMARKETCHARGES, O.NADDITIONALCHARGES, O.NSERVICETAX, O.NSWACHABHARATCESS, O.NKRISHIKALYANCESS,
                    C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO,
                    C.CBRANCHCODE, C.CFAMILYCODE, C.CGROUPCODE, C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME,
                    " + dalFinancial.BalanceSql("C.CCLIENTBOID", "CAST(@p1 AS DATE) - 1", "@p0", "@p3") + @" AS NPREVIOUSBALANCE,
                    CAST(0 AS NUMERIC) AS NOTHERADJUSTMENTS,
                    COALESCE((SELECT SUM(NLEDGERCREDITAMT) FROM Ledger WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = O.CCLIENTBOID AND DLEDGERDATE BETWEEN @p1 AND @p2), 0) AS NPAYMENTRECEIVED,
                    O.NCGSTVALUE, O.NSGSTVALUE, O.NUGSTVALUE, O.NIGSTVALUE
                FROM O JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = O.CCLIENTBOID LEFT JOIN ISINMaster I ON I.CISINCODE = O.CISINCODE
                ORDER BY O.CCLIENTBOID, O.DTRANSACTIONDATE, O.NNSDLDPMTRANSACTIONNO",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, CurModUser.FinancialYear);
        }
    }
}
