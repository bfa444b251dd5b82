/*
 * Flags clients whose transactions on a single day in the period reach a value threshold. A common
 * table expression totals each client's credit and debit quantities and value per transaction
 * date, leaving out opening-balance rows. The outer query joins client master data and the income,
 * category and occupation lookups, then applies the threshold.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalPMLAIncomeValueTran : dalBase
    {
        public dalPMLAIncomeValueTran(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Each client's transactions of a day in the period (credit and debit quantity, value at
        /// the day's closing rate) worth at least the value asked, with the client's declared
        /// income, category, occupation and age today.
        /// </summary>
        public DataTable getPMLAIncomeValueTran(modPMLAIncomeValueTranParam vParam)
        {
            // The value sums every quantity, debit or credit, each at the latest rate on or before
            // its date. For example, a credit of 100 and a debit of 40, both at 50, give 7000. The
            // threshold tests the unrounded sum, while NVAL is rounded. The inner JOIN drops
            // totals for clients missing from the master, and age is taken from today, not from
            // the transaction date.
            return GetDataTable("PMLAIncomeValueTran", @"WITH T AS (
                    SELECT T.NFIRMNUMBER, T.CCLIENTBOID, T.DTRANSACTIONDATE, SUM(CASE WHEN T.CDRCR = 'C' THEN T.NQUANTITY ELSE 0 END) AS NCREDITQTY,
                    SUM(CASE WHEN T.CDRCR = 'D' THEN T.NQUANTITY ELSE 0 END) AS NDEBITQTY, SUM(T.NQUANTITY * COALESCE(R.CLOSINGRATE, 0)) AS NVALUE
                    FROM ClientTransaction T
                    LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = T.CISINCODE AND DTRANSACTIONDATE <= T.DTRANSACTIONDATE
                        ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                    WHERE T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2 AND T.CNSDLDESCRIPTION IS DISTINCT FROM 'Opening Balance'
                    GROUP BY T.NFIRMNUMBER, T.CCLIENTBOID, T.DTRANSACTIONDATE)
                SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHCODE, C.CGROUPCODE, C.CFAMILYCODE, T.DTRANSACTIONDATE, A.CAIDESCRIPTION, K.CCATEGORYDESC,
                C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO,
                O.CCUSTOMEROCCUPATIONTYPE, C.CLIENTDOB AS DDATEOFBIRTH, CAST(DATE_PART('year', AGE(CURRENT_DATE, C.CLIENTDOB)) AS INTEGER) AS NAGENOW,
                T.NCREDITQTY, T.NDEBITQTY, ROUND(T.NVALUE) AS NVAL
                FROM T
                JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                LEFT JOIN AnnualIncome A ON A.NAICODE = C.NAICODE
                LEFT JOIN CategoryLookup K ON K.CCATEGORY = C.CCATEGORY
                LEFT JOIN CustomerOccupation O ON O.NCUSTOMEROCCUPATION = C.NCUSTOMEROCCUPATION
                WHERE T.NVALUE >= @p3
                ORDER BY T.DTRANSACTIONDATE, C.CCLIENTBOID",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date, (decimal)vParam.NVALUE);
        }
    }
}
