/*
 * Reads the user's firm's journal vouchers: the lines of a date range, and the voucher numbers
 * that getJournalRegister's voucher filter matches against.
 */
using System;
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalJournalRegister : dalBase
    {
        public dalJournalRegister(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Journal lines from FromDate to ToDate of the branch and voucher (blank: all), in voucher
        /// and line order.
        /// </summary>
        public DataTable getJournalRegister(modJournalRegisterCriteria vCriteria)
        {
            // Within a series, vouchers sort by the length of the number and then its text, so '9'
            // comes before '10' even though '10' is smaller as plain text. Lines keep NLINENO
            // order. The LEFT JOIN keeps a line whose account has no LedgerAccount row, with a
            // blank name.
            return GetDataTable("JournalRegister", @"SELECT J.DJOURNALDATE, J.CJOURNALVOUCHER, J.CACCOUNTCODE, COALESCE(A.CACCOUNTNAME, '') AS CACCOUNTNAME,
                J.CJOURNALDEBITCREDIT, J.NJOURNALDEBIT, J.NJOURNALCREDIT, J.CJOURNALDESCRIPTION, J.CMAKER, J.CIPADDRESS
                FROM JournalVoucher J LEFT JOIN LedgerAccount A ON A.NFIRMNUMBER = J.NFIRMNUMBER AND A.CACCOUNTCODE = J.CACCOUNTCODE
                WHERE J.NFIRMNUMBER = @p0 AND J.DJOURNALDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR J.CBRANCHCODE = @p3) AND (@p4 = '' OR J.CJOURNALVOUCHER = @p4)
                ORDER BY J.DJOURNALDATE, J.CSERIESCODE, LENGTH(J.CJOURNALVOUCHER), J.CJOURNALVOUCHER, J.NLINENO",
                CurModUser.FirmNumber, vCriteria.FromDate.Date, vCriteria.ToDate.Date, (vCriteria.BranchCode ?? string.Empty).Trim(), (vCriteria.JVCode ?? string.Empty).Trim());
        }

        /// <summary>
        /// The journal voucher numbers of the user's financial year.
        /// </summary>
        public DataTable getJournalCodes()
        {
            // GROUP BY gives one row per series and number however many lines the voucher has, so
            // a number used in two series appears twice.
            return GetDataTable("JournalCodes", @"SELECT CJOURNALVOUCHER AS JVNumber FROM JournalVoucher WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1
                GROUP BY CSERIESCODE, CJOURNALVOUCHER ORDER BY CSERIESCODE, LENGTH(CJOURNALVOUCHER), CJOURNALVOUCHER",
                CurModUser.FirmNumber, CurModUser.FinancialYear);
        }
    }
}
