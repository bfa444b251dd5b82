using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Transactions.BankReconciliation;
using Model.User;

namespace DataAccessLayer.Transactions.BankReconciliation
{
    /// <summary>
    /// Matches the open bank statement lines of a bank account to its open cash/bank vouchers.
    /// </summary>
    public class dalAutoReconciliation : dalBase
    {
        public dalAutoReconciliation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Two tables: the open statement lines of the account, each with the open voucher proposed
        /// for it in CVOUCHERNUMBER (a deposit to a receipt, a withdrawal to a payment, of the same
        /// amount; recoType "C" also needs the same cheque number, a line's before the header's,
        /// any other type prefers it and then the earliest voucher), and the open vouchers (cash book: receipts as debits,
        /// payments as credits), a proposed one with CUPD "Y" and the statement line in NCOL.
        /// </summary>
        public DataSet getAutoRecoData(string accountCode, string recoType)
        {
            string account = (accountCode ?? string.Empty).Trim();
            DataSet ds = new DataSet();
            DataTable bank = GetDataTable("BankStatement", @"SELECT DTRANDATE, CCHEQUENO, CPARTICULARS, NDEBITAMOUNT, NCREDITAMOUNT, COALESCE(CVOUCHERNUMBER, '') AS CVOUCHERNUMBER,
                NENTRYNUMBER, NBANKRECO, CDEPOSITBRANCH FROM BankStatement WHERE NFIRMNUMBER = @p0 AND CBANKCODE = @p1 AND NBANKRECO = 0 ORDER BY DTRANDATE, NENTRYNUMBER",
                CurModUser.FirmNumber, account);
            DataTable book = GetDataTable("CashBankVoucher", @"SELECT H.CVOUCHERNUMBER, H.DCASHBANKDATE,
                COALESCE((SELECT D.CRECEIPTCHEQUENO FROM CashBankVoucherDetail D WHERE D.NFIRMNUMBER = H.NFIRMNUMBER AND D.CFINANCIALYEAR = H.CFINANCIALYEAR
                    AND D.CSERIESCODE = H.CSERIESCODE AND D.CVOUCHERNUMBER = H.CVOUCHERNUMBER AND D.CRECEIPTCHEQUENO <> '' ORDER BY D.NLINENO LIMIT 1), H.CCHEQUENUMBER, '') AS CCHEQUENO,
                (SELECT D.CENTRYDESCRIPTION FROM CashBankVoucherDetail D WHERE D.NFIRMNUMBER = H.NFIRMNUMBER AND D.CFINANCIALYEAR = H.CFINANCIALYEAR
                    AND D.CSERIESCODE = H.CSERIESCODE AND D.CVOUCHERNUMBER = H.CVOUCHERNUMBER ORDER BY D.NLINENO LIMIT 1) AS CENTRYDESCRIPTION,
                CASE WHEN H.CDEBITCREDIT = 'C' THEN H.NVOUCHERAMOUNT ELSE 0 END AS NCREDITAMOUNT, CASE WHEN H.CDEBITCREDIT = 'D' THEN H.NVOUCHERAMOUNT ELSE 0 END AS NDEBITAMOUNT,
                H.CBRANCHCODE, H.NBANKRECO, H.CFINANCIALYEAR, COALESCE(H.CUPD, 'N') AS CUPD, COALESCE(H.NCOL, '') AS NCOL
                FROM CashBankVoucher H WHERE H.NFIRMNUMBER = @p0 AND H.CACCOUNTCODE = @p1 AND H.NBANKRECO = 0 ORDER BY H.DCASHBANKDATE, H.CVOUCHERNUMBER",
                CurModUser.FirmNumber, account);
            List<DataRow> open = book.Rows.Cast<DataRow>().ToList();
            foreach (DataRow line in bank.Rows)
            {
                bool deposit = Convert.ToDecimal(line["NCREDITAMOUNT"]) > 0;
                decimal amount = deposit ? Convert.ToDecimal(line["NCREDITAMOUNT"]) : Convert.ToDecimal(line["NDEBITAMOUNT"]);
                string cheque = Convert.ToString(line["CCHEQUENO"]).Trim();
                DataRow match = open.Where(v => Convert.ToDecimal(v[deposit ? "NDEBITAMOUNT" : "NCREDITAMOUNT"]) == amount
                        && (recoType != "C" || (cheque != string.Empty && Convert.ToString(v["CCHEQUENO"]).Trim() == cheque)))
                    .OrderBy(v => cheque != string.Empty && Convert.ToString(v["CCHEQUENO"]).Trim() == cheque ? 0 : 1).FirstOrDefault();
                if (match == null)
                    continue;
                open.Remove(match);
                line["CVOUCHERNUMBER"] = match["CVOUCHERNUMBER"];
                match["CUPD"] = "Y";
                match["NCOL"] = Convert.ToString(line["NENTRYNUMBER"]);
            }
            ds.Tables.Add(bank);
            ds.Tables.Add(book);
            return ds;
        }

        /// <summary>
        /// Reconciles each statement line given with a voucher number, in one transaction: the
        /// line and the voucher both get the line's date as clearance date (NBANKRECO yyyymmdd),
        /// the voucher CUPD "Y" and the line's number in NCOL. Refused: a line or voucher that is
        /// not open, or whose amount or side differs.
        /// </summary>
        public string SaveAutoReco(modAutoReconciliation modparam)
        {
            string account = (modparam.CACCOUNTCODE ?? string.Empty).Trim();
            List<modBankStatementAutoReco> lines = (modparam.BANKSTATEMENT ?? new List<modBankStatementAutoReco>())
                .Where(l => !string.IsNullOrWhiteSpace(l.CVOUCHERNUMBER)).ToList();
            if (lines.Count == 0)
                return "02No statement line is matched to a voucher.";
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    foreach (modBankStatementAutoReco line in lines)
                    {
                        DataTable statement = GetDataTable(connection, transaction, "BankStatement", @"SELECT DTRANDATE, NCREDITAMOUNT, NDEBITAMOUNT FROM BankStatement
                            WHERE NFIRMNUMBER = @p0 AND CBANKCODE = @p1 AND NENTRYNUMBER = @p2 AND NBANKRECO = 0 FOR UPDATE", CurModUser.FirmNumber, account, line.NENTRYNUMBER);
                        if (statement.Rows.Count == 0)
                            throw new DataException(string.Format("02Statement line {0} is not open.", line.NENTRYNUMBER));
                        DataRow row = statement.Rows[0];
                        bool deposit = Convert.ToDecimal(row["NCREDITAMOUNT"]) > 0;
                        decimal amount = deposit ? Convert.ToDecimal(row["NCREDITAMOUNT"]) : Convert.ToDecimal(row["NDEBITAMOUNT"]);
                        DateTime date = (DateTime)row["DTRANDATE"];
                        int reco = date.Year * 10000 + date.Month * 100 + date.Day;
                        if (Command(connection, transaction, @"UPDATE CashBankVoucher SET NBANKRECO = @p3, CCLEARANCEDATE = @p4, CUPD = 'Y', NCOL = @p5
                            WHERE CTID = (SELECT CTID FROM CashBankVoucher WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1 AND CVOUCHERNUMBER = @p2 AND NBANKRECO = 0
                                AND CDEBITCREDIT = @p6 AND NVOUCHERAMOUNT = @p7 ORDER BY DCASHBANKDATE DESC LIMIT 1)",
                            new object[] { CurModUser.FirmNumber, account, line.CVOUCHERNUMBER.Trim(), reco, date.ToString("dd/MM/yyyy"), line.NENTRYNUMBER.ToString(),
                                deposit ? "D" : "C", amount }).ExecuteNonQuery() == 0)
                            throw new DataException(string.Format("02Voucher {0} is not an open {1} of {2:0.00} on this account.", line.CVOUCHERNUMBER.Trim(),
                                deposit ? "receipt" : "payment", amount));
                        Command(connection, transaction, @"UPDATE BankStatement SET CVOUCHERNUMBER = @p3, NBANKRECO = @p4 WHERE NFIRMNUMBER = @p0 AND CBANKCODE = @p1
                            AND NENTRYNUMBER = @p2", new object[] { CurModUser.FirmNumber, account, line.NENTRYNUMBER, line.CVOUCHERNUMBER.Trim(), reco }).ExecuteNonQuery();
                    }
                    return string.Format("99{0} statement lines reconciled.", lines.Count);
                });
            }
            catch (DataException ex)
            {
                return ex.Message;
            }
        }
    }
}
