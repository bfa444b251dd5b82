/*
 * Posts interest on clients' balances as journal vouchers. The interest rows for the period from
 * dalInterestCalculation.getInterestDetails are summed per client. Then, in one transaction, the
 * series is locked and checked and numbers one two-line voucher per client, debiting the client
 * and crediting the chosen account. The shared helpers of dalImportDrCrNote do the locking,
 * checks, numbering and posting, and the posted vouchers are listed in a CSV file written within
 * the same transaction. voucherDetails and accountDetails supply the series and account choices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DataAccessLayer.MainReports.ClientWiseDetails;
using Model.MainReports.ClientWiseDetails;
using Model.User;
using Model.Utility.Addon;
using Npgsql;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// Interest on clients' debit balances posted as journal vouchers (client debited, the interest
    /// account credited), one voucher a client, with the list of posted vouchers written to a file
    /// in the user's output folder.
    /// </summary>
    public class dalInterestCalculationJV : dalBase
    {
        public dalInterestCalculationJV(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// "99~file name" on success; the file holds one line a voucher:
        /// account,name,jvDate,voucherNo,interest,narration.
        /// </summary>
        public string saveInterestCalculation(modInterestCalculationJV vParam)
        {
            string account = (vParam.CACCOUNTCODE ?? string.Empty).Trim();
            // Interest details are fetched before the transaction starts, from the period and rate
            // only.
            DataTable days = new dalInterestCalculation(CurModUser).getInterestDetails(new modInterestCalculationParam
            { FromDate = vParam.DFROMDATE, ToDate = vParam.DTODATE, InterestRate = vParam.NINTERESTRATE });
            // Rows are grouped by account, with name and branch from each group's first row and
            // the amount as the rounded sum; e.g. 12.345 and 0.004 sum to 12.349 and post as
            // 12.35. Totals of zero or less are dropped, and the rest go in account order.
            var interest = days.Rows.Cast<DataRow>()
                .GroupBy(dr => Convert.ToString(dr["CACCOUNTCODE"]))
                .Select(g => new { Account = g.Key, Name = Convert.ToString(g.First()["CCLIENTNAME"]), Branch = g.First()["CBRANCHCODE"] as string,
                    Amount = Math.Round(g.Sum(dr => Convert.ToDecimal(dr["NINTAMOUNT"])), 2) })
                .Where(x => x.Amount > 0).OrderBy(x => x.Account).ToList();
            if (interest.Count == 0)
                return "05No interest to post for the period.";
            // Commas in a given narration become spaces so it stays one field in the CSV file.
            string narration = string.IsNullOrWhiteSpace(vParam.CNARRATION)
                ? string.Format("Interest from {0:dd/MM/yyyy} to {1:dd/MM/yyyy}", vParam.DFROMDATE, vParam.DTODATE) : vParam.CNARRATION.Trim().Replace(",", " ");
            // The file name carries the login and the time to the millisecond, so repeated runs
            // write separate files.
            string fileName = string.Format("InterestJV_{0}_{1:yyyyMMddHHmmssfff}.csv", CurModUser.LoginName, DateTime.Now);
            StringBuilder file = new StringBuilder();
            string status = InTransaction((connection, transaction) =>
            {
                string tag;
                int lastNo;
                string error = dalImportDrCrNote.LockSeries(connection, transaction, CurModUser, vParam.CSERIESCODE, out tag, out lastNo);
                if (error != null)
                    return error;
                // Only a series whose tag is exactly JV is accepted.
                if (tag != "JV")
                    return string.Format("02Voucher series {0} is not a JV series.", vParam.CSERIESCODE);
                if (!dalImportDrCrNote.AccountExists(connection, transaction, CurModUser, account))
                    return string.Format("03Account {0} not found.", account);
                DateTime start, end;
                DateTime? locked;
                dalImportDrCrNote.YearAndLock(connection, transaction, CurModUser, "DJVDATE", out start, out end, out locked);
                error = dalImportDrCrNote.CheckLine(connection, transaction, CurModUser, 1, vParam.DJVDATE.Date, account, start, end, locked);
                if (error != null)
                    return error;
                foreach (var x in interest)
                {
                    lastNo++;
                    string voucher = dalImportDrCrNote.VoucherNumber(tag, vParam.CSERIESCODE, lastNo);
                    // A branch given in the request overrides each client's own branch.
                    string branch = string.IsNullOrWhiteSpace(vParam.CBRANCHCODE) ? x.Branch : vParam.CBRANCHCODE.Trim();
                    // The client line is the debit and the interest account line the credit, so
                    // each voucher balances.
                    dalImportDrCrNote.PostJournalLine(connection, transaction, CurModUser, vParam.CSERIESCODE.Trim(), voucher, 1, vParam.DJVDATE.Date, branch, x.Account, x.Amount, 0, narration);
                    dalImportDrCrNote.PostJournalLine(connection, transaction, CurModUser, vParam.CSERIESCODE.Trim(), voucher, 2, vParam.DJVDATE.Date, branch, account, 0, x.Amount, narration);
                    file.Append(string.Format("{0},{1},{2:dd/MM/yyyy},{3},{4:0.00},{5}", x.Account, (x.Name ?? string.Empty).Replace(",", " "), vParam.DJVDATE, voucher, x.Amount, narration)).Append(Environment.NewLine);
                }
                dalImportDrCrNote.SaveSeries(connection, transaction, CurModUser, vParam.CSERIESCODE, lastNo);
                // CreateDirectory does nothing when the folder already exists; the file is written
                // before the transaction call returns.
                Directory.CreateDirectory(CurModUser.COUTPUTFOLDERPATH);
                File.WriteAllText(Path.Combine(CurModUser.COUTPUTFOLDERPATH, fileName), file.ToString());
                // Success returns 99, a tilde and the bare file name, not the full path.
                return "99~" + fileName;
            });
            return status;
        }

        /// <summary>
        /// The voucher series of the user's year with their last number.
        /// </summary>
        public DataTable voucherDetails()
        {
            return GetDataTable("VoucherSeries", "SELECT CSERIESTAG, CSERIESCODE, NLASTSERIESNO FROM VoucherSeries WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 ORDER BY CSERIESCODE",
                CurModUser.FirmNumber, CurModUser.FinancialYear);
        }

        /// <summary>
        /// The ledger accounts (not clients) the interest can be credited to.
        /// </summary>
        public DataTable accountDetails()
        {
            // Only AccountMaster is read, so clients are not offered here, although AccountExists
            // would accept a client BOID.
            return GetDataTable("AccountMaster", "SELECT CACCOUNTCODE, CACCOUNTNAME FROM AccountMaster WHERE NFIRMNUMBER = @p0 ORDER BY CACCOUNTNAME", CurModUser.FirmNumber);
        }
    }
}
