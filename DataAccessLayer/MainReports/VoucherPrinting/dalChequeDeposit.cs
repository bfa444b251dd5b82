/*
 * Lists the cheques received into bank accounts for a deposit slip, one row per receipt line, with
 * the voucher total alongside.
 */
using System;
using System.Data;
using Model.MainReports.VoucherPrinting;
using Model.User;

namespace DataAccessLayer.MainReports.VoucherPrinting
{
    public class dalChequeDeposit : dalBase
    {
        public dalChequeDeposit(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The cheques received (receipt lines with a cheque number) from FromDate to ToDate into
        /// the bank account (blank: every bank account) of the branch (blank: all), bank account by
        /// bank account.
        /// </summary>
        public DataTable getChequeDeposit(ChequeDepositParam vParam)
        {
            // The inner join on CCASHBANK = 'B' drops cash accounts. A line qualifies only when
            // its credit is positive and a cheque number exists after falling back from the line's
            // number to the header's. The bank name falls back to the bank code, then ''.
            // NVOUCHERAMOUNT repeats on every line of a voucher, so summing that column across
            // rows counts each voucher once per line.
            return GetDataTable("ChequeDeposit", @"SELECT V.CACCOUNTCODE, V.DCASHBANKDATE, V.CVOUCHERNUMBER, COALESCE(A.CACCOUNTNAME, '') AS CACCOUNTNAME, COALESCE(NULLIF(D.CBANKNAME, ''), D.CBANKCODE, '') AS CBANKNAME,
                COALESCE(NULLIF(D.CRECEIPTCHEQUENO, ''), V.CCHEQUENUMBER) AS CCHEQUENUMBER, D.NCREDITAMOUNT, V.NVOUCHERAMOUNT, D.CENTRYDESCRIPTION
                FROM CashBankVoucher V JOIN CashBankVoucherDetail D ON D.NFIRMNUMBER = V.NFIRMNUMBER AND D.CFINANCIALYEAR = V.CFINANCIALYEAR
                    AND D.CSERIESCODE = V.CSERIESCODE AND D.CVOUCHERNUMBER = V.CVOUCHERNUMBER
                JOIN AccountMaster A ON A.CACCOUNTCODE = V.CACCOUNTCODE AND A.CCASHBANK = 'B'
                WHERE V.NFIRMNUMBER = @p0 AND V.CDEBITCREDIT = 'D' AND D.NCREDITAMOUNT > 0 AND COALESCE(NULLIF(D.CRECEIPTCHEQUENO, ''), V.CCHEQUENUMBER, '') <> ''
                AND V.DCASHBANKDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR V.CACCOUNTCODE = @p3) AND (@p4 = '' OR V.CBRANCHCODE = @p4)
                ORDER BY V.CACCOUNTCODE, V.DCASHBANKDATE, V.CSERIESCODE, LENGTH(V.CVOUCHERNUMBER), V.CVOUCHERNUMBER, D.NLINENO",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, (vParam.CACCOUNTCODE ?? string.Empty).Trim(), (vParam.BranchCode ?? string.Empty).Trim());
        }
    }
}
