/*
 * Reads voucher lines for printing. Receipts and payments run one shared query that differs only
 * in the debit/credit kind passed in, while journal vouchers run their own query. Each query takes
 * a date range with the time dropped and treats a blank, trimmed account or branch code as every
 * account or branch.
 */
using System;
using System.Data;
using Model.MainReports.VoucherPrinting;
using Model.User;

namespace DataAccessLayer.MainReports.VoucherPrinting
{
    public class dalCashBankRcptPymnt : dalBase
    {
        public dalCashBankRcptPymnt(modUsers oUser) : base(oUser) { }

        // The party lines of the cash/bank vouchers of one kind ('D' receipt, 'C' payment) from
        // FromDate to ToDate, of the cash or bank account and the branch (blank: all), voucher by
        // voucher.
        private const string VoucherSql = @"SELECT V.CVOUCHERNUMBER, V.CACCOUNTCODE AS ACCCODE, COALESCE(B.CACCOUNTNAME, '') AS CACCOUNTNAME, COALESCE(BR.CBRANCHNAME, '') AS CBRANCHNAME,
            V.DCASHBANKDATE, D.CACCOUNTCODE AS CLIENTCODE, COALESCE(P.CACCOUNTNAME, '') AS CCLIENTNAME, COALESCE(NULLIF(D.CRECEIPTCHEQUENO, ''), V.CCHEQUENUMBER) AS CRECEIPTCHEQUENO,
            D.NDEBITAMOUNT, D.NCREDITAMOUNT, D.CENTRYDESCRIPTION, V.CLASTMODIFIEDBY
            FROM CashBankVoucher V JOIN CashBankVoucherDetail D ON D.NFIRMNUMBER = V.NFIRMNUMBER AND D.CFINANCIALYEAR = V.CFINANCIALYEAR
                AND D.CSERIESCODE = V.CSERIESCODE AND D.CVOUCHERNUMBER = V.CVOUCHERNUMBER
            LEFT JOIN LedgerAccount B ON B.NFIRMNUMBER = V.NFIRMNUMBER AND B.CACCOUNTCODE = V.CACCOUNTCODE
            LEFT JOIN LedgerAccount P ON P.NFIRMNUMBER = D.NFIRMNUMBER AND P.CACCOUNTCODE = D.CACCOUNTCODE
            LEFT JOIN BranchMaster BR ON BR.CBRANCHCODE = V.CBRANCHCODE
            WHERE V.NFIRMNUMBER = @p0 AND V.CDEBITCREDIT = @p1 AND V.DCASHBANKDATE BETWEEN @p2 AND @p3 AND (@p4 = '' OR V.CACCOUNTCODE = @p4) AND (@p5 = '' OR V.CBRANCHCODE = @p5)
            ORDER BY V.DCASHBANKDATE, V.CSERIESCODE, LENGTH(V.CVOUCHERNUMBER), V.CVOUCHERNUMBER, D.NLINENO";

        /// <summary>
        /// Receipts are vouchers of kind 'D'. Sorting by the length of the voucher number before
        /// the number itself orders numeric strings by value, so voucher 9 comes before 10 within a
        /// date and series.
        /// </summary>
        public DataTable getCashBankReceipt(CashBankRcptPymntParam vParam)
        {
            // Each party line shows its own receipt cheque number. When that is null or empty, the
            // header's cheque number is shown instead.
            return GetDataTable("CashBankReceipt", VoucherSql, CurModUser.FirmNumber, "D", vParam.FromDate.Date, vParam.ToDate.Date,
                (vParam.CACCOUNTCODE ?? string.Empty).Trim(), (vParam.BranchCode ?? string.Empty).Trim());
        }

        public DataTable getCashBankPayment(CashBankRcptPymntParam vParam)
        {
            // This uses the same query and parameter order as receipts, with kind 'C' for
            // payments, so any change to VoucherSql alters both reports.
            return GetDataTable("CashBankPayment", VoucherSql, CurModUser.FirmNumber, "C", vParam.FromDate.Date, vParam.ToDate.Date,
                (vParam.CACCOUNTCODE ?? string.Empty).Trim(), (vParam.BranchCode ?? string.Empty).Trim());
        }

        /// <summary>
        /// The journal voucher lines from FromDate to ToDate of the branch (blank: all), voucher by
        /// voucher.
        /// </summary>
        public DataTable getCashBankJournalVoucher(CashBankRcptPymntParam vParam)
        {
            // Only the branch filter applies here; there is no account filter. Lines are ordered
            // like the vouchers above: date, series, voucher number length, number, then line
            // number.
            return GetDataTable("JournalVoucher", @"SELECT J.CJOURNALVOUCHER, J.CACCOUNTCODE, COALESCE(A.CACCOUNTNAME, '') AS CACCOUNTNAME, COALESCE(BR.CBRANCHNAME, '') AS CBRANCHNAME,
                J.DJOURNALDATE, J.NJOURNALDEBIT, J.NJOURNALCREDIT, J.CJOURNALDESCRIPTION, J.CMAKER AS CLASTMODIFIEDBY
                FROM JournalVoucher J LEFT JOIN LedgerAccount A ON A.NFIRMNUMBER = J.NFIRMNUMBER AND A.CACCOUNTCODE = J.CACCOUNTCODE
                LEFT JOIN BranchMaster BR ON BR.CBRANCHCODE = J.CBRANCHCODE
                WHERE J.NFIRMNUMBER = @p0 AND J.DJOURNALDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR J.CBRANCHCODE = @p3)
                ORDER BY J.DJOURNALDATE, J.CSERIESCODE, LENGTH(J.CJOURNALVOUCHER), J.CJOURNALVOUCHER, J.NLINENO",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, (vParam.BranchCode ?? string.Empty).Trim());
        }
    }
}
