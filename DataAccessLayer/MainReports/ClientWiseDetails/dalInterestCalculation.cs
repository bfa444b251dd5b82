using System.Data;
using Model.MainReports.ClientWiseDetails;
using Model.User;

namespace DataAccessLayer.MainReports.ClientWiseDetails
{
    public class dalInterestCalculation : dalBase
    {
        public dalInterestCalculation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// One row per client and ledger date of the period (the from-date's row opens with the
        /// balance brought into the period): opening, the day's debits and credits,
        /// the closing balance (debit positive) and the interest on a debit balance for the days
        /// it stands (to the next ledger date or the end of the period), at the given rate or else
        /// the client's rate a year.
        /// </summary>
        public DataTable getInterestDetails(modInterestCalculationParam vParam)
        {
            return GetDataTable("InterestCalculation",
                "WITH D AS (SELECT L.CACCOUNTCODE, GREATEST(L.DLEDGERDATE, CAST(@p1 AS DATE)) AS DLEDGERDATE, SUM(CASE WHEN L.DLEDGERDATE >= @p1 THEN L.NLEDGERDEBITAMT ELSE 0 END) AS NDEBITAMT, " +
                " SUM(CASE WHEN L.DLEDGERDATE >= @p1 THEN L.NLEDGERCREDITAMT ELSE 0 END) AS NCREDITAMT, SUM(CASE WHEN L.DLEDGERDATE < @p1 THEN L.NLEDGERDEBITAMT - L.NLEDGERCREDITAMT ELSE 0 END) AS NBROUGHT " +
                " FROM Ledger L JOIN ClientMaster C ON C.NFIRMNUMBER = L.NFIRMNUMBER AND C.CCLIENTBOID = L.CACCOUNTCODE " +
                " WHERE L.NFIRMNUMBER = @p0 AND L.DLEDGERDATE <= CAST(@p2 AS DATE) AND (@p3 = '' OR L.CACCOUNTCODE >= @p3) AND (@p4 = '' OR L.CACCOUNTCODE <= @p4) GROUP BY L.CACCOUNTCODE, GREATEST(L.DLEDGERDATE, CAST(@p1 AS DATE))), " +
                "R AS (SELECT D.*, SUM(NBROUGHT + NDEBITAMT - NCREDITAMT) OVER (PARTITION BY CACCOUNTCODE ORDER BY DLEDGERDATE) AS NBALANCE, " +
                " LEAD(DLEDGERDATE) OVER (PARTITION BY CACCOUNTCODE ORDER BY DLEDGERDATE) AS DNEXTDATE FROM D) " +
                "SELECT R.CACCOUNTCODE, C.CCLIENTNAME, C.CBRANCHCODE, C.CFAMILYCODE, R.DLEDGERDATE, R.NBALANCE - R.NDEBITAMT + R.NCREDITAMT AS NOPENING, R.NDEBITAMT, R.NCREDITAMT, R.NBALANCE, " +
                " ROUND(CASE WHEN R.NBALANCE > 0 THEN R.NBALANCE * (CASE WHEN @p5 > 0 THEN @p5 ELSE COALESCE(C.NRATEOFINTEREST, 0) END) / 36500 " +
                "  * (LEAST(COALESCE(R.DNEXTDATE, CAST(@p2 AS DATE) + 1), CAST(@p2 AS DATE) + 1) - R.DLEDGERDATE) ELSE 0 END, 2) AS NINTAMOUNT " +
                "FROM R JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = R.CACCOUNTCODE WHERE R.DLEDGERDATE >= @p1 ORDER BY R.CACCOUNTCODE, R.DLEDGERDATE",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, vParam.FromClientCode ?? "", vParam.ToClientCode ?? "", (decimal)vParam.InterestRate);
        }
    }
}
