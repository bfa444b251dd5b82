/*
 * Works out a balance for every client of the current firm with dalFinancial.BalanceSql, keyed by
 * the account code, the date (@p1), the firm (@p0) and the financial year (@p2). It keeps rows
 * whose BAL is above zero, joins client and branch details and narrows the result with
 * dalHolding.ClientFilter.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalDebitIntimation : dalBase
    {
        public dalDebitIntimation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The client accounts whose balance (debit - credit, the year's opening included) as on
        /// ToDate is a due, with the balance as BAL.
        /// </summary>
        public DataTable getDebitIntimation(DebitIntimationParam vParam)
        {
            // This order fixes @p0 to @p2 as the query uses them, and anything ClientFilter adds
            // comes after them.
            List<object> values = new List<object> { CurModUser.FirmNumber, vParam.ToDate.Date, CurModUser.FinancialYear };
            return GetDataTable("tblDebitIntimation",
                @"SELECT L.CACCOUNTCODE, C.CCLIENTNAME, B.CBRANCHNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                    C.CCLIENTTELEPHONENO, C.CCLIENTFAXNO, C.CCLIENTPINCODE, L.BAL,
                    TO_CHAR(C.DACCOUNTOPENINGDATE, 'DD/MM/YYYY') AS DACCOUNTOPENINGDATE, C.CEMAILADDRESS, C.CLIENTDOB AS DDATEOFBIRTH, C.CITPANNUMBER
                  FROM (SELECT M.CCLIENTBOID AS CACCOUNTCODE, " + dalFinancial.BalanceSql("M.CCLIENTBOID", "@p1", "@p0", "@p2") + @" AS BAL FROM ClientMaster M
                        WHERE M.NFIRMNUMBER = @p0) L
                  JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = L.CACCOUNTCODE
                  LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                  WHERE L.BAL > 0" + dalHolding.ClientFilter(vParam, values) + @"
                  ORDER BY L.CACCOUNTCODE",
                values.ToArray());
        }
    }
}
