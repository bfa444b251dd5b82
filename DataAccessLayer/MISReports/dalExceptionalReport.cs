/*
 * Finds the clients behind one exception type by filling a shared client query template. Its first
 * slot picks the extra-detail column, the second an optional join and the third the WHERE
 * condition. The three missing-contact types differ only in the field tested. The debit type joins
 * per-account ledger sums up to the as-on date, and an unknown type gets a condition matching
 * nothing.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalExceptionalReport : dalBase
    {
        public dalExceptionalReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// {1} follows the status join so that a join clause can be inserted there. {2} is appended
        /// after the firm test with AND, so it must always be a complete condition.
        /// </summary>
        private const string Client = @"SELECT C.CCLIENTBOID, C.CCLIENTNAME AS CLIENTNAME, B.CBRANCHNAME AS BRANCHNAME, F.CFAMILYNAME AS FAMILYNAME,
                S.CDPSTATUSDESCRIPTION, {0} AS EXTRADETAILS, C.CBRANCHCODE, C.CFAMILYCODE, C.CGROUPCODE, C.CLDCLIENTCODE
                FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
                LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS {1}
                WHERE C.NFIRMNUMBER = @p0 AND {2} ORDER BY C.CCLIENTBOID";

        /// <summary>
        /// The clients of the exception asked: active accounts without PAN, e-mail or mobile (extra
        /// detail: the opening date), or accounts whose ledger balance up to the date is a debit
        /// (extra detail: the balance). Any other exception finds no client.
        /// </summary>
        public DataTable getExceptionalReport(modExceptionalCriteria vCriteria)
        {
            // Ends with AND so a missing-field test can follow it directly. Only the three
            // missing-field cases use it, so debit balances also include accounts in these
            // statuses.
            string active = "C.CCLIENTSTATUS NOT IN ('04', '05', '10') AND ";
            string sql;
            // Null becomes empty, and the text is trimmed and upper-cased, so ' noPan ' matches
            // NOPAN.
            switch ((vCriteria.CEXCEPTIONTYPE ?? string.Empty).Trim().ToUpper())
            {
                // COALESCE and TRIM make null, empty and blank-only values all count as missing.
                case "NOPAN": sql = string.Format(Client, "C.DACCOUNTOPENINGDATE", "", active + "COALESCE(TRIM(C.CITPANNUMBER), '') = ''"); break;
                case "NOEMAIL": sql = string.Format(Client, "C.DACCOUNTOPENINGDATE", "", active + "COALESCE(TRIM(C.CEMAILADDRESS), '') = ''"); break;
                case "NOMOBILE": sql = string.Format(Client, "C.DACCOUNTOPENINGDATE", "", active + "COALESCE(TRIM(C.CCLIENTMOBILENO), '') = ''"); break;
                case "DEBITBALANCE":
                    // The ledger sum reuses @p0 and @p1. The inner JOIN drops clients without
                    // ledger rows, and only a positive sum is treated as a debit.
                    sql = string.Format(Client, "L.NBALANCE", @"JOIN (SELECT CACCOUNTCODE, SUM(NAMOUNT) AS NBALANCE FROM Ledger
                        WHERE NFIRMNUMBER = @p0 AND DLEDGERDATE <= @p1 GROUP BY CACCOUNTCODE) L ON L.CACCOUNTCODE = C.CCLIENTBOID", "L.NBALANCE > 0");
                    break;
                default: sql = string.Format(Client, "C.DACCOUNTOPENINGDATE", "", "FALSE"); break;
            }
            // The as-on date is passed as @p1 even when only the debit query refers to it.
            return GetDataTable("ExceptionalReport", sql, CurModUser.FirmNumber, vCriteria.DASONDATE.Date);
        }
    }
}
