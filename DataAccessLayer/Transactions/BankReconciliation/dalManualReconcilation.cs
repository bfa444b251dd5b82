using System;
using System.Data;
using System.Globalization;
using System.IO;
using Model.Transactions.BankReconciliation;
using Model.User;

namespace DataAccessLayer.Transactions.BankReconciliation
{
    /// <summary>
    /// Clearance dates of the cash/bank vouchers of a bank account, set by hand.
    /// </summary>
    public class dalManualReconcilation : dalBase
    {
        public dalManualReconcilation(modUsers oUser) : base(oUser) { }

        public DataTable getBankDetails()
        {
            return GetDataTable("AccountMaster", "SELECT CACCOUNTNAME, CACCOUNTCODE FROM AccountMaster WHERE NFIRMNUMBER = @p0 AND CCASHBANK = 'B' ORDER BY CACCOUNTNAME",
                CurModUser.FirmNumber);
        }

        /// <summary>
        /// Three tables for the bank account (CACCOUNTCODE) up to DCASHBANKDATE (none = all): the
        /// year's opening balance; the balance as per the bank (the book balance less the receipts
        /// and plus the payments not cleared by then); the vouchers of this year and those still
        /// open, receipts in NDR and payments in NCR, with the party of the first line.
        /// </summary>
        public DataSet getRecoData(modManualReco modParam)
        {
            DateTime upTo = modParam.DCASHBANKDATE.HasValue ? modParam.DCASHBANKDATE.Value.Date : DateTime.MaxValue.Date;
            object[] args = { CurModUser.FirmNumber, CurModUser.FinancialYear, (modParam.CACCOUNTCODE ?? string.Empty).Trim(), upTo,
                upTo.Year * 10000 + upTo.Month * 100 + upTo.Day };
            DataSet ds = new DataSet();
            ds.Tables.Add(GetDataTable("Opening", "SELECT " + dalFinancial.BalanceSql("@p2", "DATE '-infinity'") + " AS NOPENING", args));
            ds.Tables.Add(GetDataTable("BankBalance", "SELECT " + dalFinancial.BalanceSql("@p2", "@p3") + @"
                - COALESCE((SELECT SUM(CASE WHEN CDEBITCREDIT = 'D' THEN NVOUCHERAMOUNT ELSE -NVOUCHERAMOUNT END) FROM CashBankVoucher
                    WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p2 AND DCASHBANKDATE <= @p3 AND (NBANKRECO = 0 OR NBANKRECO > @p4)), 0) AS NBANKBALANCE", args));
            ds.Tables.Add(GetDataTable("CashBankVoucher", @"SELECT H.DCASHBANKDATE, H.CVOUCHERNUMBER, D.CACCOUNTCODE, COALESCE(A.CACCOUNTNAME, C.CCLIENTNAME) AS CACCOUNTNAME,
                    H.CCHEQUENUMBER, D.CENTRYDESCRIPTION, CASE WHEN H.CDEBITCREDIT = 'C' THEN H.NVOUCHERAMOUNT ELSE 0 END AS NCR,
                    CASE WHEN H.CDEBITCREDIT = 'D' THEN H.NVOUCHERAMOUNT ELSE 0 END AS NDR, H.NBANKRECO, 0 AS NSELECT, COALESCE(H.CCLEARANCEDATE, '') AS CCLEARANCEDATE
                FROM CashBankVoucher H
                LEFT JOIN LATERAL (SELECT * FROM CashBankVoucherDetail D WHERE D.NFIRMNUMBER = H.NFIRMNUMBER AND D.CFINANCIALYEAR = H.CFINANCIALYEAR
                    AND D.CSERIESCODE = H.CSERIESCODE AND D.CVOUCHERNUMBER = H.CVOUCHERNUMBER ORDER BY D.NLINENO LIMIT 1) D ON TRUE
                LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = D.CACCOUNTCODE
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = H.NFIRMNUMBER AND C.CCLIENTBOID = D.CACCOUNTCODE
                WHERE H.NFIRMNUMBER = @p0 AND H.CACCOUNTCODE = @p2 AND H.DCASHBANKDATE <= @p3 AND (H.CFINANCIALYEAR = @p1 OR H.NBANKRECO = 0)
                ORDER BY H.DCASHBANKDATE, H.CVOUCHERNUMBER", args));
            return ds;
        }

        /// <summary>
        /// Reads the file (in the user's output folder) the screen wrote, one voucher a line as
        /// "voucher number,clearance date dd/MM/yyyy" (a blank date clears it again and frees the
        /// bank statement line matched to it), and sets the clearance dates in one transaction; a
        /// voucher number of several years is taken in this year first. Refused: an unknown
        /// voucher, a bad date or one before the voucher's date.
        /// </summary>
        public string saveManualReco(string FileName)
        {
            string folder = string.IsNullOrWhiteSpace(CurModUser.COUTPUTFOLDERPATH) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads") : CurModUser.COUTPUTFOLDERPATH;
            string path = Path.Combine(folder, FileName ?? string.Empty);
            if (string.IsNullOrWhiteSpace(FileName) || !File.Exists(path))
                return string.Format("02File {0} not found.", FileName);
            string[] lines = File.ReadAllLines(path);
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    int count = 0;
                    foreach (string text in lines)
                    {
                        if (string.IsNullOrWhiteSpace(text))
                            continue;
                        string[] fields = text.Split(',');
                        string voucher = fields[0].Trim();
                        string cleared = fields.Length > 1 ? fields[1].Trim() : string.Empty;
                        DateTime date = DateTime.MinValue;
                        if (cleared != string.Empty && !DateTime.TryParseExact(cleared, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                            throw new DataException(string.Format("02Clearance date {0} of voucher {1} is not a date.", cleared, voucher));
                        DataTable found = GetDataTable(connection, transaction, "CashBankVoucher", @"SELECT CTID::TEXT AS CROWID, DCASHBANKDATE, CACCOUNTCODE FROM CashBankVoucher
                            WHERE NFIRMNUMBER = @p0 AND CVOUCHERNUMBER = @p1 ORDER BY (CFINANCIALYEAR = @p2) DESC, DCASHBANKDATE DESC LIMIT 1",
                            CurModUser.FirmNumber, voucher, CurModUser.FinancialYear);
                        if (found.Rows.Count == 0)
                            throw new DataException(string.Format("02Voucher {0} not found.", voucher));
                        if (cleared != string.Empty && date < (DateTime)found.Rows[0]["DCASHBANKDATE"])
                            throw new DataException(string.Format("02Clearance date {0} of voucher {1} is before its date.", cleared, voucher));
                        Command(connection, transaction, "UPDATE CashBankVoucher SET NBANKRECO = @p1, CCLEARANCEDATE = NULLIF(@p2, '') WHERE CTID = @p0::TID",
                            new object[] { found.Rows[0]["CROWID"], cleared == string.Empty ? 0 : date.Year * 10000 + date.Month * 100 + date.Day, cleared })
                            .ExecuteNonQuery();
                        if (cleared == string.Empty)
                            Command(connection, transaction, "UPDATE BankStatement SET CVOUCHERNUMBER = NULL, NBANKRECO = 0 WHERE NFIRMNUMBER = @p0 AND CBANKCODE = @p1 AND CVOUCHERNUMBER = @p2",
                                new object[] { CurModUser.FirmNumber, found.Rows[0]["CACCOUNTCODE"], voucher }).ExecuteNonQuery();
                        count++;
                    }
                    return string.Format("99{0} vouchers reconciled.", count);
                });
            }
            catch (DataException ex)
            {
                return ex.Message;
            }
        }
    }
}
