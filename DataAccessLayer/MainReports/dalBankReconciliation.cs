/*
 * Supplies data for a bank reconciliation: the account choices, then a DataSet of five tables
 * filled over one shared connection. Both uncleared-voucher tables come from one SQL template,
 * formatted with a kind code. Both unmatched-statement tables come from another template,
 * formatted with an amount column.
 */
using System;
using System.Data;
using Model.MainReports;
using Model.User;
using Npgsql;

namespace DataAccessLayer.MainReports
{
    public class dalBankReconciliation : dalBase
    {
        public dalBankReconciliation(modUsers oUser) : base(oUser) { }

        public DataTable getBankCashAccName()
        {
            return GetDataTable("AccountMaster", @"SELECT CACCOUNTCODE, CACCOUNTNAME FROM AccountMaster WHERE NFIRMNUMBER = @p0 AND CCASHBANK IN ('B', 'C')
                ORDER BY CACCOUNTCODE", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The reconciliation of the account on the date, five tables: payments (0) and receipts
        /// (1) dated up to then and not cleared by then (CACCOUNTCODE the party of the first line,
        /// CACCOUNTCODE1 the account), statement deposits (2) and withdrawals (3) matched to no
        /// voucher, and the book balance this year with the statement balance (4).
        /// </summary>
        public DataSet getBankRecoDetails(modBankReconciliationparam vmodBankReconciliationparam)
        {
            // An unset date means today. The date also goes in as @p4, a number built as
            // year*10000 + month*100 + day, so day 5 of month 3 in year Y gives Y*10000 + 305.
            // That number is what NBANKRECO is compared with.
            DateTime asOn = vmodBankReconciliationparam.DASONDATE == default(DateTime) ? DateTime.Today : vmodBankReconciliationparam.DASONDATE.Date;
            object[] args = { CurModUser.FirmNumber, CurModUser.FinancialYear, (vmodBankReconciliationparam.CACCOUNTCODE ?? string.Empty).Trim(), asOn,
                asOn.Year * 10000 + asOn.Month * 100 + asOn.Day };
            // A voucher is uncleared when NBANKRECO is 0 or a number after the as-on date. The
            // lateral join takes only the lowest-numbered detail line, keeping one row per
            // voucher. The party name comes from the account master, or from the client master
            // when the code is a client id.
            string uncleared = @"SELECT H.DCASHBANKDATE AS DVOUCHERDATE, H.CVOUCHERNUMBER AS CVOUCHERNO, D.CACCOUNTCODE, COALESCE(A.CACCOUNTNAME, C.CCLIENTNAME) AS CACCOUNTNAME,
                    H.CCHEQUENUMBER AS CCHEQUENO, D.CENTRYDESCRIPTION AS CNARRATION, H.NVOUCHERAMOUNT AS NVOUCHERAMT, H.CDEBITCREDIT AS CDRCR,
                    H.CACCOUNTCODE AS CACCOUNTCODE1, H.CRECEIPTPAYMENT
                FROM CashBankVoucher H
                LEFT JOIN LATERAL (SELECT * FROM CashBankVoucherDetail D WHERE D.NFIRMNUMBER = H.NFIRMNUMBER AND D.CFINANCIALYEAR = H.CFINANCIALYEAR
                    AND D.CSERIESCODE = H.CSERIESCODE AND D.CVOUCHERNUMBER = H.CVOUCHERNUMBER ORDER BY D.NLINENO LIMIT 1) D ON TRUE
                LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = D.CACCOUNTCODE
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = D.CACCOUNTCODE
                WHERE H.NFIRMNUMBER = @p0 AND H.CACCOUNTCODE = @p2 AND H.DCASHBANKDATE <= @p3 AND (H.NBANKRECO = 0 OR H.NBANKRECO > @p4)
                    AND H.CDEBITCREDIT = '{0}' ORDER BY H.DCASHBANKDATE, H.CVOUCHERNUMBER";
            // {0} is the amount column, used both as an output column and in the positive-amount
            // test. A statement line counts when it is unreconciled or has no voucher number.
            string direct = @"SELECT DTRANDATE, COALESCE(CVOUCHERNUMBER, '') AS CVOUCHERNUMBER, CCHEQUENO, CPARTICULARS, {0} FROM BankStatement
                WHERE NFIRMNUMBER = @p0 AND CBANKCODE = @p2 AND DTRANDATE <= @p3 AND {0} > 0 AND (NBANKRECO = 0 OR COALESCE(CVOUCHERNUMBER, '') = '')
                ORDER BY DTRANDATE, NENTRYNUMBER";
            DataSet ds = new DataSet();
            using (NpgsqlConnection connection = OpenConnection())
            {
                ds.Tables.Add(GetDataTable(connection, null, "PaymentNotCleared", string.Format(uncleared, "C"), args));
                ds.Tables.Add(GetDataTable(connection, null, "ReceiptNotCleared", string.Format(uncleared, "D"), args));
                ds.Tables.Add(GetDataTable(connection, null, "DirectBankDeposits", string.Format(direct, "NCREDITAMOUNT"), args));
                ds.Tables.Add(GetDataTable(connection, null, "DirectBankPayments", string.Format(direct, "NDEBITAMOUNT"), args));
                // NBANKBALANCE is statement credits less debits up to the date, and it is null
                // when there are no such lines. The tables are added in this order, which fixes
                // their indexes 0 to 4.
                ds.Tables.Add(GetDataTable(connection, null, "Balance", "SELECT " + dalFinancial.BalanceSql("@p2", "@p3") + @" AS NCLOSINGBALANCE,
                    (SELECT SUM(NCREDITAMOUNT - NDEBITAMOUNT) FROM BankStatement WHERE NFIRMNUMBER = @p0 AND CBANKCODE = @p2 AND DTRANDATE <= @p3) AS NBANKBALANCE", args));
            }
            return ds;
        }
    }
}
