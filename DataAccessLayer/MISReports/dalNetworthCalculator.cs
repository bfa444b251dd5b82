using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalNetworthCalculator : dalBase
    {
        public dalNetworthCalculator(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The value of all holdings as on the latest holding date on or before AsONDate, and its
        /// parts held by clearing members (client status 6), by promoters of the ISIN and by banks
        /// (client status 10). VALUEOFHOLDINGS leaves out the clearing members; NETWORTHPER is it
        /// as a percentage of the company's net worth, PROMOTERSANDBANKSEXCPER the same with
        /// promoters and banks also left out (0 without a net worth).
        /// </summary>
        public DataTable getNetworthCalculator(NetworthCalculatorparam vParam)
        {
            return GetDataTable("NetworthCalculator", @"WITH V AS (
                    SELECT H.NFREEBALANCE * COALESCE(R.CLOSINGRATE, 0) AS NVALUE, COALESCE(C.NCUSTOMERSTATUSCODE, 0) AS NSTATUS,
                    EXISTS (SELECT 1 FROM PromoterDefinition P WHERE P.CCLIENTBOID = H.CCLIENTBOID AND P.CISINCODE = H.CISINCODE) AS BPROMOTER
                    FROM Holding H
                    LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = H.CCLIENTBOID
                    LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = H.CISINCODE AND DTRANSACTIONDATE <= @p1
                        ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                    WHERE H.NFIRMNUMBER = @p0 AND H.DHOLDINGDATE = (SELECT MAX(DHOLDINGDATE) FROM Holding WHERE NFIRMNUMBER = @p0 AND DHOLDINGDATE <= @p1)),
                T AS (SELECT COALESCE(SUM(CASE WHEN NSTATUS = 6 THEN NVALUE END), 0) AS CLEARINGMEMBERVALUE,
                    COALESCE(SUM(CASE WHEN NSTATUS <> 6 AND BPROMOTER THEN NVALUE END), 0) AS PROMOTERSMEMBERVALUE,
                    COALESCE(SUM(CASE WHEN NSTATUS = 10 AND NOT BPROMOTER THEN NVALUE END), 0) AS BANKSMEMBERVALUE,
                    COALESCE(SUM(NVALUE), 0) AS ALLMEMBERVALUE FROM V HAVING COUNT(*) > 0)
                SELECT CLEARINGMEMBERVALUE, PROMOTERSMEMBERVALUE, BANKSMEMBERVALUE, ALLMEMBERVALUE, ALLMEMBERVALUE - CLEARINGMEMBERVALUE AS VALUEOFHOLDINGS,
                COALESCE((ALLMEMBERVALUE - CLEARINGMEMBERVALUE) * 100 / NULLIF(@p2, 0), 0) AS NETWORTHPER,
                COALESCE((ALLMEMBERVALUE - CLEARINGMEMBERVALUE - PROMOTERSMEMBERVALUE - BANKSMEMBERVALUE) * 100 / NULLIF(@p2, 0), 0) AS PROMOTERSANDBANKSEXCPER
                FROM T",
                CurModUser.FirmNumber, vParam.AsONDate.Date, (decimal)vParam.NetworthofCompany);
        }
    }
}
