/*
 * Produces cash/bank receipt, payment or journal voucher listings. The report kind in the
 * parameter picks which dalCashBankRcptPymnt query runs and which mapper turns its rows into
 * modCashBankRcptPymnt items. getCashBankReceiptPayment returns the list zipped for transfer.
 * getCashBankReceiptPaymentXtraReport returns it in a dictionary keyed for a report data source.
 * Both mappers number rows through ApplyIndex, which keeps counters in instance fields. Because of
 * this, numbering continues from where it stopped if one instance serves more than one call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Reflection;
using Model.Settings;
using Model.User;
using Model.MainReports.VoucherPrinting;
using DataAccessLayer.MainReports.VoucherPrinting;

namespace BusinessLogicLayer.MainReports.VoucherPrinting
{
    public sealed class bllCashBankRcptPymnt
    {
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// _CurrentIndex starts at 1 and _OldIndex at 0. Each new key advances both together, so
        /// the value returned for a new key equals the value later returned for its repeats.
        /// </summary>
        private int _CurrentIndex = 1;
        /// <summary>
        /// This holds the key of the previous row. It starts null, so a null key on the first row
        /// counts as a repeat and gets index 0.
        /// </summary>
        private string _OldKey;
        private int _OldIndex;

        public bllCashBankRcptPymnt(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// The report kind chooses the query. ReceiptRegister runs getCashBankReceipt,
        /// PaymentRegister runs getCashBankPayment and JournalRegister runs
        /// getCashBankJournalVoucher. Journal rows use different column names, so they go to
        /// FillCashBankJournalVoucher.
        /// </summary>
        public modZipClass getCashBankReceiptPayment(CashBankRcptPymntParam vCashBankRcptPymntParam)
        {
            List<modCashBankRcptPymnt> olModCashBankRcptPymnt = new List<modCashBankRcptPymnt>();
            string headerBankReceipt = string.Empty;

            DataTable vDataTable = null;
            if (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.ReceiptRegister)
                vDataTable = new dalCashBankRcptPymnt(CurModUser).getCashBankReceipt(vCashBankRcptPymntParam);
            else if (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.PaymentRegister)
                vDataTable = new dalCashBankRcptPymnt(CurModUser).getCashBankPayment(vCashBankRcptPymntParam);
            else if (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.JournalRegister)
                vDataTable = new dalCashBankRcptPymnt(CurModUser).getCashBankJournalVoucher(vCashBankRcptPymntParam);

            // With no rows, the message names the kind: Receipt, Payment, or Journal for anything
            // else. The list then stays the empty list created at the top and is zipped as such.
            if (vDataTable.Rows.Count > 0)
            {
                if (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.JournalRegister)
                    olModCashBankRcptPymnt = FillCashBankJournalVoucher(vDataTable);
                else
                    olModCashBankRcptPymnt = FillCashBankRcptPymnt(vDataTable);
            }
            else
                Model.ExceptionFormating.SendMessage("Cash Bank " + (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.ReceiptRegister ? "Receipt" : vCashBankRcptPymntParam.IsReceiptPayment == ReportName.PaymentRegister ? "Payment" : "Journal") + " Details Does Not Exist.");
            return bllBase.ZipWithSerialization(olModCashBankRcptPymnt);
        }

        /// <summary>
        /// This selects the query the same way as getCashBankReceiptPayment, but it returns an
        /// uncompressed dictionary whose single entry, CashBankRcptPymnt, holds the mapped list.
        /// </summary>
        public Dictionary<string, object> getCashBankReceiptPaymentXtraReport(CashBankRcptPymntParam vCashBankRcptPymntParam)
        {
            DataTable vDataTable = null;
            Dictionary<String, object> vDataSource = new Dictionary<String, object>();
            List<modCashBankRcptPymnt> olModCashBankRcptPymnt = new List<modCashBankRcptPymnt>();

            if (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.ReceiptRegister)
                vDataTable = new dalCashBankRcptPymnt(CurModUser).getCashBankReceipt(vCashBankRcptPymntParam);
            else if (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.PaymentRegister)
                vDataTable = new dalCashBankRcptPymnt(CurModUser).getCashBankPayment(vCashBankRcptPymntParam);
            else if (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.JournalRegister)
                vDataTable = new dalCashBankRcptPymnt(CurModUser).getCashBankJournalVoucher(vCashBankRcptPymntParam);

            // The table is given a fixed name before mapping. The name is set even when the table
            // has no rows.
            vDataTable.TableName = "tblCshBnkRcptPymnt";

            if (vDataTable.Rows.Count > 0)
            {
                if (vCashBankRcptPymntParam.IsReceiptPayment == ReportName.JournalRegister)
                    olModCashBankRcptPymnt = FillCashBankJournalVoucher(vDataTable);
                else
                    olModCashBankRcptPymnt = FillCashBankRcptPymnt(vDataTable);
            }
            // The null check covers the mapper's null return as well as an empty list.
            if (olModCashBankRcptPymnt == null || olModCashBankRcptPymnt.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not found");
            vDataSource.Add("CashBankRcptPymnt", olModCashBankRcptPymnt);
            return vDataSource;
        }

        /// <summary>
        /// This gives consecutive rows with the same key the same number. For the keys A, A, B, A
        /// it returns 1, 1, 2, 3, because the final A differs from the previous key B. Only
        /// adjacent repeats share a number.
        /// </summary>
        private int ApplyIndex(string currentKey)
        {
            // For a repeated key, only _OldIndex is read and no counter moves.
            if (currentKey == _OldKey) return _OldIndex;
            else
            {
                // For a new key, the key is remembered and both counters step. The value returned
                // is _CurrentIndex before its increment, which matches the new _OldIndex.
                _OldKey = currentKey;
                _OldIndex++;
                return _CurrentIndex++;
            }
        }

        /// <summary>
        /// This maps receipt and payment rows. ToList runs the query in row order, which ApplyIndex
        /// needs to group adjacent rows by voucher number.
        /// </summary>
        private List<modCashBankRcptPymnt> FillCashBankRcptPymnt(DataTable vDataTable)
        {
            List<modCashBankRcptPymnt> olModCashBankRcptPymnt = null;
            if (vDataTable.Rows.Count == 0) return null;
            olModCashBankRcptPymnt = (from dr in vDataTable.Rows.Cast<DataRow>()
                 select new modCashBankRcptPymnt
                 {
                     // Rows sharing a voucher number get one INDEX, so one voucher's debit and
                     // credit lines carry the same number. The account code comes from the ACCCODE
                     // column and the client code from CLIENTCODE.
                     INDEX = ApplyIndex(dr.GetString("CVOUCHERNUMBER")),
                     CACCCODE = dr.GetString("ACCCODE"),
                     CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                     CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                     DCASHBANKDATE = dr.GetDateTime("DCASHBANKDATE"),
                     CVOUCHERNUMBER = dr.GetString("CVOUCHERNUMBER"),
                     CCLIENTCODE = dr.GetString("CLIENTCODE"),
                     CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                     CRECEIPTCHEQUENO = dr.GetString("CRECEIPTCHEQUENO") == null ? " " : dr.GetString("CRECEIPTCHEQUENO"),
                     NDEBITAMOUNT = dr.GetDouble("NDEBITAMOUNT"),
                     NCREDITAMOUNT = dr.GetDouble("NCREDITAMOUNT"),
                     CENTRYDESCRIPTION = dr.GetString("CENTRYDESCRIPTION"),
                     CLASTMODIFIEDBY = dr.GetString("CLASTMODIFIEDBY")
                 }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // This logs the method name, the list's full type name and the count on separate
                // lines, and only for branch logins.
                string logHeading = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, olModCashBankRcptPymnt.GetType().FullName, olModCashBankRcptPymnt.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHeading);
            }
            return olModCashBankRcptPymnt;
        }

        /// <summary>
        /// Journal rows are reshaped into the same model as receipts and payments. The journal
        /// date, voucher number, debit, credit and description fill the cash/bank fields.
        /// </summary>
        private List<modCashBankRcptPymnt> FillCashBankJournalVoucher(DataTable vDataTable)
        {
            List<modCashBankRcptPymnt> olModCashBankRcptPymnt = null;

            if (vDataTable.Rows.Count == 0) return null;
            olModCashBankRcptPymnt = (from dr in vDataTable.Rows.Cast<DataRow>()
                 select new modCashBankRcptPymnt
                 {
                     // INDEX is grouped by journal voucher number. The client code and client name
                     // are filled with the account code and account name, because journal rows
                     // have no separate client columns.
                     INDEX = ApplyIndex(dr.GetString("CJOURNALVOUCHER")),
                     CACCCODE = dr.GetString("CACCOUNTCODE"),
                     CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                     CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                     DCASHBANKDATE = dr.GetDateTime("DJOURNALDATE"),
                     CVOUCHERNUMBER = dr.GetString("CJOURNALVOUCHER"),
                     CCLIENTCODE = dr.GetString("CACCOUNTCODE"),
                     CCLIENTNAME = dr.GetString("CACCOUNTNAME"),
                     CRECEIPTCHEQUENO = vDataTable.Columns.Contains("CRECEIPTCHEQUENO") ? dr.GetString("CRECEIPTCHEQUENO") == null ? "" : dr.GetString("CRECEIPTCHEQUENO") : "",
                     NDEBITAMOUNT = dr.GetDouble("NJOURNALDEBIT"),
                     NCREDITAMOUNT = dr.GetDouble("NJOURNALCREDIT"),
                     CENTRYDESCRIPTION = dr.GetString("CJOURNALDESCRIPTION"),
                     CLASTMODIFIEDBY = vDataTable.Columns.Contains("CLASTMODIFIEDBY") ? dr.GetString("CLASTMODIFIEDBY") == null ? "" : dr.GetString("CLASTMODIFIEDBY") : ""
                 }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string logHeading = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, olModCashBankRcptPymnt.GetType().FullName, olModCashBankRcptPymnt.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHeading);
            }
            return olModCashBankRcptPymnt;
        }
    }
}
