/*
 * Picks clients of the current firm with status '01' and no ClientTransaction row in the period.
 * It reports their status, branch and family names and a whole-number valuation of their free
 * balance.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalDormantLetter : dalBase
    {
        public dalDormantLetter(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Active accounts opened before ToDate with no depository transaction between FromDate and
        /// ToDate, with the value of their holding on the company's holding date up to ToDate at the last closing rates.
        /// </summary>
        public DataTable getDormantLetter(DormantLetterParam vParam)
        {
            // The query reads the firm as @p0 and the period as @p1 and @p2, and
            // dalHolding.ClientFilter appends after them.
            List<object> values = new List<object> { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date };
            // NVALUE multiplies each holding row's free balance by the ISIN's latest closing rate
            // on or before ToDate, or by 0 when there is none. Only rows on the holding date that
            // dalHolding.CurrentDate picks for the firm up to ToDate are summed. The sum is then
            // rounded to an integer, and a client with no such rows gets 0. A NULL opening date is
            // replaced by FromDate, so the client stays in whenever FromDate is not after ToDate.
            return GetDataTable("tblDormantLetter",
                @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, S.CDPSTATUSDESCRIPTION, B.CBRANCHNAME, F.CFAMILYNAME,
                    CAST(ROUND(COALESCE((SELECT SUM(H.NFREEBALANCE * COALESCE((SELECT R.CLOSINGRATE FROM ClosingRateMaster R
                                              WHERE R.CISINCODE = H.CISINCODE AND R.DTRANSACTIONDATE <= @p2 ORDER BY R.DTRANSACTIONDATE DESC LIMIT 1), 0))
                                         FROM Holding H WHERE H.NFIRMNUMBER = C.NFIRMNUMBER AND H.CCLIENTBOID = C.CCLIENTBOID
                                           AND H.DHOLDINGDATE = " + dalHolding.CurrentDate("@p0", "@p2") + @"), 0)) AS INTEGER) AS NVALUE,
                    C.DACCOUNTOPENINGDATE AS DOPENDATE, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                    C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO
                  FROM ClientMaster C
                  LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                  LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                  LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
                  WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTSTATUS = '01' AND COALESCE(C.DACCOUNTOPENINGDATE, @p1) <= @p2
                    AND NOT EXISTS (SELECT 1 FROM ClientTransaction T WHERE T.NFIRMNUMBER = C.NFIRMNUMBER AND T.CCLIENTBOID = C.CCLIENTBOID
                                      AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2)" + dalHolding.ClientFilter(vParam, values) + @"
                  ORDER BY C.CCLIENTBOID",
                values.ToArray());
        }
    }
}
