/*
 * Builds the cash/bank register of one account for the current user's firm and financial year. A
 * single query first computes the opening balance (O) from the year's opening entry plus the
 * ledger lines from the year start up to the day before FromDate. It then lists each voucher's
 * detail lines in the period (R) and adds a running balance on top of that opening. Codes are
 * trimmed and null becomes '', which turns off the branch filter.
 */
using System;
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalCashBankRegister : dalBase
    {
        public dalCashBankRegister(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The party lines of the account's cash/bank vouchers from FromDate to ToDate in the branch
        /// (blank: all): a credited party is a receipt, a debited one a payment. OPENINGBALANCE is
        /// the account's balance before FromDate (the year's opening balance and its ledger lines
        /// from the start of the year), NBALANCE the running balance after each line (+ debit).
        /// </summary>
        public DataTable getCashBankRegister(modCashBankRegisterParam vParam)
        {
            // Opening balances stored as 'Credit' are negated, so debit is positive, matching the
            // ledger's debit less credit. The year start comes from FinancialYear, or else 1 April
            // of the first four characters of the year code. Ordering by voucher-number length
            // before the number puts '9' before '10'. ROWS UNBOUNDED PRECEDING gives lines with
            // equal sort keys separate balances. Example: an opening of 500, a receipt of 200 and
            // then a payment of 50 give balances of 700 and then 650.
            return GetDataTable("CashBankRegister", @"WITH O AS (SELECT COALESCE(SUM(NAMOUNT), 0) AS NOPENING FROM (
                    SELECT CASE WHEN CDEBITCREDIT = 'Credit' THEN -COALESCE(NOPENING, 0) ELSE COALESCE(NOPENING, 0) END AS NAMOUNT
                    FROM OpeningBalance WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1 AND CACCOUNTCODE = @p2 AND (@p5 = '' OR CBRANCHCODE = @p5)
                    UNION ALL
                    SELECT NLEDGERDEBITAMT - NLEDGERCREDITAMT FROM Ledger WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p2
                    AND DLEDGERDATE >= COALESCE((SELECT DSTARTDATE FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND CFINANCIALYEAR = @p1), MAKE_DATE(CAST(SUBSTR(@p1, 1, 4) AS INTEGER), 4, 1)) AND DLEDGERDATE < @p3 AND (@p5 = '' OR CBRANCHCODE = @p5)) Q),
                R AS (SELECT V.DCASHBANKDATE, V.CSERIESCODE, V.CVOUCHERNUMBER, D.NLINENO, COALESCE(NULLIF(D.CRECEIPTCHEQUENO, ''), V.CCHEQUENUMBER) AS CHEQUENUMBER,
                    D.CACCOUNTCODE, COALESCE(A.CACCOUNTNAME, '') AS CACCOUNTNAME, D.CENTRYDESCRIPTION, D.NCREDITAMOUNT AS RECEIPTS, D.NDEBITAMOUNT AS PAYMENTS,
                    V.NVOUCHERAMOUNT, V.CLASTMODIFIEDBY, V.CIPADDRESS
                    FROM CashBankVoucher V JOIN CashBankVoucherDetail D ON D.NFIRMNUMBER = V.NFIRMNUMBER AND D.CFINANCIALYEAR = V.CFINANCIALYEAR
                        AND D.CSERIESCODE = V.CSERIESCODE AND D.CVOUCHERNUMBER = V.CVOUCHERNUMBER
                    LEFT JOIN LedgerAccount A ON A.NFIRMNUMBER = D.NFIRMNUMBER AND A.CACCOUNTCODE = D.CACCOUNTCODE
                    WHERE V.NFIRMNUMBER = @p0 AND V.CACCOUNTCODE = @p2 AND V.DCASHBANKDATE BETWEEN @p3 AND @p4 AND (@p5 = '' OR V.CBRANCHCODE = @p5))
                SELECT R.DCASHBANKDATE, R.CVOUCHERNUMBER, R.CHEQUENUMBER, R.CACCOUNTCODE, R.CACCOUNTNAME, R.CENTRYDESCRIPTION, R.RECEIPTS, R.PAYMENTS,
                R.NVOUCHERAMOUNT, O.NOPENING AS OPENINGBALANCE, O.NOPENING + SUM(R.RECEIPTS - R.PAYMENTS) OVER (ORDER BY R.DCASHBANKDATE, R.CSERIESCODE,
                    LENGTH(R.CVOUCHERNUMBER), R.CVOUCHERNUMBER, R.NLINENO ROWS UNBOUNDED PRECEDING) AS NBALANCE, R.CLASTMODIFIEDBY, R.CIPADDRESS
                FROM R CROSS JOIN O ORDER BY R.DCASHBANKDATE, R.CSERIESCODE, LENGTH(R.CVOUCHERNUMBER), R.CVOUCHERNUMBER, R.NLINENO",
                CurModUser.FirmNumber, CurModUser.FinancialYear, (vParam.CACCOUNTCODE ?? string.Empty).Trim(), vParam.FromDate.Date, vParam.ToDate.Date,
                (vParam.BranchCode ?? string.Empty).Trim());
        }
    }
}
