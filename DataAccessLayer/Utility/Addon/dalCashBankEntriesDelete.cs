/*
 * Deletes one series' cash/bank vouchers in a date range within one transaction. The vouchers are
 * first read and row-locked, then checked for bank reconciliation and for the lock date. Only if
 * every check passes are their Ledger rows deleted, followed by the voucher rows.
 */
using System;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.Addon;

namespace DataAccessLayer.Utility.Addon
{
    public class dalCashBankEntriesDelete : dalBase
    {
        public dalCashBankEntriesDelete(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Deletes the cash/bank vouchers of series CSERIESCODE dated FromDate to ToDate in the
        /// user's year, with their lines and ledger lines. None may be reconciled with the bank
        /// statement, nor dated on or before the receipt (payment) lock date.
        /// </summary>
        public string deleteCashBankentries(modBulkCashBankEntriesDelete vmodBulkCashBankEntriesDelete)
        {
            string series = (vmodBulkCashBankEntriesDelete.CSERIESCODE ?? string.Empty).Trim();
            return InTransaction((connection, transaction) =>
            {
                // FOR UPDATE OF V locks only the voucher rows, so they cannot change between the
                // checks and the deletes. LOCKED compares each voucher's date with the receipt
                // lock date for D vouchers and with the payment lock date otherwise; a missing
                // lock row or date makes it null.
                DataTable vouchers = GetDataTable(connection, transaction, "CashBankVoucher", @"SELECT V.CVOUCHERNUMBER, V.NBANKRECO,
                    V.DCASHBANKDATE <= CASE WHEN V.CDEBITCREDIT = 'D' THEN L.DCBRECDATE ELSE L.DCBPAYDATE END AS LOCKED
                    FROM CashBankVoucher V LEFT JOIN DataLockDates L ON L.NFIRMNUMBER = V.NFIRMNUMBER
                    WHERE V.NFIRMNUMBER = @p0 AND V.CFINANCIALYEAR = @p1 AND V.CSERIESCODE = @p2 AND V.DCASHBANKDATE BETWEEN @p3 AND @p4 FOR UPDATE OF V",
                    CurModUser.FirmNumber, CurModUser.FinancialYear, series, vmodBulkCashBankEntriesDelete.FromDate.Date, vmodBulkCashBankEntriesDelete.ToDate.Date);
                if (vouchers.Rows.Count == 0)
                    return string.Format("01No cash/bank vouchers of series {0} from {1:dd/MM/yyyy} to {2:dd/MM/yyyy}.", series,
                        vmodBulkCashBankEntriesDelete.FromDate, vmodBulkCashBankEntriesDelete.ToDate);
                // Any reconciled voucher stops the whole delete, and the message gives how many
                // are reconciled.
                int reconciled = vouchers.Rows.Cast<DataRow>().Count(dr => Convert.ToInt32(dr["NBANKRECO"]) != 0);
                if (reconciled > 0)
                    return string.Format("02{0} voucher(s) are reconciled with the bank statement: unreconcile them first.", reconciled);
                // A null LOCKED is not a bool and so does not block the delete.
                if (vouchers.Rows.Cast<DataRow>().Any(dr => dr["LOCKED"] is bool && (bool)dr["LOCKED"]))
                    return "03Cash/bank entries of the period are locked.";
                // The numbers are passed as one array parameter, so ANY(@p3) matches them all in a
                // single statement.
                string[] numbers = vouchers.Rows.Cast<DataRow>().Select(dr => (string)dr["CVOUCHERNUMBER"]).ToArray();
                object[] keys = { CurModUser.FirmNumber, CurModUser.FinancialYear, series, numbers };
                Command(connection, transaction, @"DELETE FROM Ledger WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2
                    AND CLEDGERVOUCHERNUMBER = ANY(@p3)", keys).ExecuteNonQuery();
                Command(connection, transaction, @"DELETE FROM CashBankVoucher WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CSERIESCODE = @p2
                    AND CVOUCHERNUMBER = ANY(@p3)", keys).ExecuteNonQuery();
                // The count is of vouchers selected above, not of rows removed by the two
                // statements.
                return string.Format("99{0} cash/bank voucher(s) deleted.", numbers.Length);
            });
        }
    }
}
