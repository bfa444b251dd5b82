using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalDebitorsAgeing : dalBase
    {
        public dalDebitorsAgeing(modUsers oUser) : base(oUser) { }

        // Per client of the branch (blank: all) with a debit balance as on the date: the balance
        // (the year's opening balance and the ledger lines from the start of the year) in three
        // ages - lines up to Days1 days old (N1), up to Days2 days old (N2), older lines and the
        // opening balance (N3) - and its free holding on the latest holding date up to the date
        // (NHOLD) with that holding's value at the latest closing rates (NVAL).
        private const string AgeingSql = @"WITH M AS (
                SELECT CACCOUNTCODE, 0 AS N1, 0 AS N2, CASE WHEN CDEBITCREDIT = 'Credit' THEN -COALESCE(NOPENING, 0) ELSE COALESCE(NOPENING, 0) END AS N3
                FROM OpeningBalance WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1
                UNION ALL
                SELECT CACCOUNTCODE, CASE WHEN CAST(@p2 AS DATE) - DLEDGERDATE <= @p4 THEN NLEDGERDEBITAMT - NLEDGERCREDITAMT ELSE 0 END,
                    CASE WHEN CAST(@p2 AS DATE) - DLEDGERDATE > @p4 AND CAST(@p2 AS DATE) - DLEDGERDATE <= @p5 THEN NLEDGERDEBITAMT - NLEDGERCREDITAMT ELSE 0 END,
                    CASE WHEN CAST(@p2 AS DATE) - DLEDGERDATE > @p5 THEN NLEDGERDEBITAMT - NLEDGERCREDITAMT ELSE 0 END
                FROM Ledger WHERE NFIRMNUMBER = @p0 AND DLEDGERDATE >= COALESCE((SELECT DSTARTDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1), MAKE_DATE(CAST(SUBSTR(@p1, 1, 4) AS INTEGER), 4, 1)) AND DLEDGERDATE <= @p2),
            B AS (SELECT CACCOUNTCODE, SUM(N1) AS N1, SUM(N2) AS N2, SUM(N3) AS N3 FROM M GROUP BY CACCOUNTCODE),
            H AS (SELECT H.CCLIENTBOID, SUM(H.NFREEBALANCE) AS NHOLD, SUM(H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0)) AS NVAL
                FROM Holding H LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= @p2
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE H.NFIRMNUMBER = @p0 AND H.DHOLDINGDATE = (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE <= @p2)
                GROUP BY H.CCLIENTBOID),
            C AS (SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CFAMILYCODE, COALESCE(C.CFREEZEACCOUNT, 'N') AS CFREEZEACCOUNT, COALESCE(C.CPOAFLAG, '') AS CPOAFLAG,
                B.N1, B.N2, B.N3, B.N1 + B.N2 + B.N3 AS NBAL, COALESCE(H.NHOLD, 0) AS NHOLD, COALESCE(H.NVAL, 0) AS NVAL
                FROM ClientMaster C JOIN B ON B.CACCOUNTCODE = C.CCLIENTBOID LEFT JOIN H ON H.CCLIENTBOID = C.CCLIENTBOID
                WHERE C.NFIRMNUMBER = @p0 AND (@p3 = '' OR C.CBRANCHCODE = @p3) AND B.N1 + B.N2 + B.N3 > 0) ";

        private const string ClientWiseSelect = @"SELECT CCLIENTBOID AS ACCOUTCODE, CCLIENTNAME AS CLIENTNAME, NBAL AS NCURRBALANCE, CFREEZEACCOUNT AS Cfreezeaccount,
            N1 AS NNETFINALDRCR1, N2 AS NNETFINALDRCR2, N3 AS NNETFINALDRCR3, NHOLD AS NHOLDING, NVAL AS NCLOSINGVALUE, CPOAFLAG AS CISPOAGIVEN FROM C";

        /// <summary>
        /// Days1 and Days2 default to 30 and 60 days.
        /// </summary>
        private object[] Values(modDebitorsAgeingParam vParam)
        {
            int days1 = vParam.Days1 > 0 ? vParam.Days1 : 30;
            int days2 = vParam.Days2 > days1 ? vParam.Days2 : Math.Max(60, days1 + 30);
            return new object[] { CurModUser.FirmNumber, CurModUser.FinancialYear, vParam.AsOnDate.Date, (vParam.BranchCode ?? string.Empty).Trim(), days1, days2 };
        }

        public DataTable getDebitorAgeingClientWise(modDebitorsAgeingParam vParam)
        {
            return GetDataTable("DebitorsAgeing", AgeingSql + ClientWiseSelect + " ORDER BY CCLIENTBOID", Values(vParam));
        }

        /// <summary>
        /// The debtors summed per family; a family is frozen or has a POA when one of its debtors
        /// has.
        /// </summary>
        public DataTable getDebitorAgeingFamilyWise(modDebitorsAgeingParam vParam)
        {
            return GetDataTable("DebitorsAgeing", AgeingSql + @"SELECT COALESCE(C.CFAMILYCODE, '') AS ACCOUTCODE, COALESCE(MAX(F.CFAMILYNAME), '') AS CLIENTNAME,
                SUM(NBAL) AS NCURRBALANCE, MAX(CFREEZEACCOUNT) AS Cfreezeaccount, SUM(N1) AS NNETFINALDRCR1, SUM(N2) AS NNETFINALDRCR2, SUM(N3) AS NNETFINALDRCR3,
                SUM(NHOLD) AS NHOLDING, SUM(NVAL) AS NCLOSINGVALUE, MAX(CPOAFLAG) AS CISPOAGIVEN
                FROM C LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE GROUP BY C.CFAMILYCODE ORDER BY 1", Values(vParam));
        }

        /// <summary>
        /// Replaces the saved client-wise ageing as on the date with the present one, in one
        /// transaction.
        /// </summary>
        public string SaveDebitorsAgeingClientWise(modDebitorsAgeingParam vParam)
        {
            object[] values = Values(vParam);
            return InTransaction((connection, transaction) =>
            {
                ExecuteNonQuery(connection, transaction, "DELETE FROM DebitorsAgeing WHERE NFIRMNUMBER = @p0 AND DASONDATE = @p2", values);
                int saved = Command(connection, transaction, @"INSERT INTO DebitorsAgeing (NFIRMNUMBER, DASONDATE, CACCOUNTCODE, CCLIENTNAME, NCURRBALANCE, CFREEZEACCOUNT,
                    NNETFINALDRCR1, NNETFINALDRCR2, NNETFINALDRCR3, NHOLDING, NCLOSINGVALUE, CISPOAGIVEN, CSAVEDBY) "
                    + AgeingSql + "SELECT @p0, CAST(@p2 AS DATE), Q.*, @p6 FROM (" + ClientWiseSelect + ") Q",
                    new object[] { values[0], values[1], values[2], values[3], values[4], values[5], CurModUser.LoginName }).ExecuteNonQuery();
                return string.Format("99Debtors ageing of {0} clients saved.", saved);
            });
        }
    }
}
