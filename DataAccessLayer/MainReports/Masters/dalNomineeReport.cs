/*
 * Serves two reports from one method. For the NomineeRegister report it lists the current firm's
 * clients who have a nominee, within an optional client range and branch. For any other report
 * name it lists account opening balances of the user's financial year, optionally for one branch.
 * Each condition names its parameter by its index in values, so @pN always matches values[N].
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Masters;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.MainReports.Masters
{
    public class dalNomineeReport : dalBase
    {
        public dalNomineeReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// NomineeRegister: the clients with a nominee, in the client and branch range, with their
        /// three nominees. Any other ReportName: the accounts' opening balances of the financial year
        /// (DEBIT or CREDIT) in the branch.
        /// </summary>
        public DataTable getNomineeRegisterDetails(modNomineeReportParam NomineeReportParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string filter = string.Empty;
            if (!string.IsNullOrWhiteSpace(NomineeReportParam.BranchCode))
            {
                values.Add(NomineeReportParam.BranchCode.Trim());
                // After the Add, Count - 1 is the new value's index; with a branch given it is
                // @p1.
                filter += " AND B.CBRANCHCODE = @p" + (values.Count - 1);
            }
            // The branch condition is built first because both reports use it.
            if (NomineeReportParam.ReportName != ReportName.NomineeRegister)
            {
                // The year takes the next index: @p2 with a branch, @p1 without.
                values.Add(CurModUser.FinancialYear);
                // A balance marked 'Debit' fills DEBIT and leaves CREDIT null; any other mark,
                // null included, goes to CREDIT.
                return GetDataTable("OpeningBalance", @"SELECT O.CACCOUNTCODE, A.CACCOUNTNAME AS CCLIENTNAME, B.CBRANCHCODE, B.CBRANCHNAME,
                    CASE WHEN O.CDEBITCREDIT = 'Debit' THEN O.NOPENING END AS DEBIT,
                    CASE WHEN O.CDEBITCREDIT = 'Debit' THEN NULL ELSE O.NOPENING END AS CREDIT
                    FROM OpeningBalance O JOIN AccountMaster A ON A.CACCOUNTCODE = O.CACCOUNTCODE
                    JOIN BranchMaster B ON B.CBRANCHCODE = O.CBRANCHCODE
                    WHERE O.NFIRMNUMBER = @p0 AND O.CFINANCIALYEAR = @p" + (values.Count - 1) + filter +
                    " ORDER BY B.CBRANCHCODE, O.CACCOUNTCODE", values.ToArray());
            }
            // Client bounds are read only for the nominee register. For example, with a branch and
            // both bounds given they become @p2 and @p3.
            if (!string.IsNullOrWhiteSpace(NomineeReportParam.FromClientCode))
            {
                values.Add(NomineeReportParam.FromClientCode.Trim());
                filter += " AND C.CCLIENTBOID >= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(NomineeReportParam.ToClientCode))
            {
                values.Add(NomineeReportParam.ToClientCode.Trim());
                filter += " AND C.CCLIENTBOID <= @p" + (values.Count - 1);
            }
            // A client whose nominee name is null or blank after trimming is left out.
            return GetDataTable("NomineeRegister", dalClientMaster.ClientSelect + @" WHERE C.NFIRMNUMBER = @p0
                AND COALESCE(TRIM(C.CNOMINEENAME), '') <> ''" + filter + " ORDER BY C.CCLIENTBOID", values.ToArray());
        }
    }
}
