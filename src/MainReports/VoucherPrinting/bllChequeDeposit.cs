/*
 * Retrieves cheque deposit rows from dalChequeDeposit and maps them to modChequeDeposit items.
 * Rows are numbered per run of the same account code. getChequeDeposit returns the list zipped.
 * getChequeDepositXtraReport returns it in a dictionary under ChequeDeposit for a report data
 * source. The numbering counters are instance fields, so their values carry over between calls on
 * the same instance.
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
    public sealed class bllChequeDeposit
    {
        public modUsers CurModUser { get; set; }
        /// <summary>
        /// _CurrentIndex starts at 1 and _OldIndex at 0. Both step together on each new key, so a
        /// key's first index equals the index later returned for its adjacent repeats.
        /// </summary>
        private int _CurrentIndex = 1;
        private string _OldKey;
        private int _OldIndex;

        public bllChequeDeposit(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// When the table has no rows, the not-found message is sent and the empty list created at
        /// the start is what gets zipped.
        /// </summary>
        public modZipClass getChequeDeposit(ChequeDepositParam vChequeDepositParam)
        {
            List<modChequeDeposit> olModChequeDeposit = new List<modChequeDeposit>();
            string headerBankReceipt = string.Empty;

            DataTable vDataTable = null;

            vDataTable = new dalChequeDeposit(CurModUser).getChequeDeposit(vChequeDepositParam);

            if (vDataTable.Rows.Count > 0)
                olModChequeDeposit = FillChequeDeposit(vDataTable);
            else
                Model.ExceptionFormating.SendMessage("Cheque Deposit Details Does Not Exist.");
            return bllBase.ZipWithSerialization(olModChequeDeposit);
        }

        /// <summary>
        /// The table is named tblChqDep before the row check. The result dictionary always holds a
        /// single ChequeDeposit entry, which is empty when no rows were mapped.
        /// </summary>
        public Dictionary<string, object> getChequeDepositXtraReport(ChequeDepositParam vChequeDepositParam)
        {
            DataTable vDataTable = null;
            Dictionary<String, object> vDataSource = new Dictionary<String, object>();
            List<modChequeDeposit> olModChequeDeposit = new List<modChequeDeposit>();

            vDataTable = new dalChequeDeposit(CurModUser).getChequeDeposit(vChequeDepositParam);

            vDataTable.TableName = "tblChqDep";

            if (vDataTable.Rows.Count > 0)
                olModChequeDeposit = FillChequeDeposit(vDataTable);
            if (olModChequeDeposit == null || olModChequeDeposit.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not found");
            vDataSource.Add("ChequeDeposit", olModChequeDeposit);
            return vDataSource;
        }

        /// <summary>
        /// Only adjacent equal keys share a number. Account codes X, X, Y, X give 1, 1, 2, 3.
        /// </summary>
        private int ApplyIndex(string currentKey)
        {
            if (currentKey == _OldKey) return _OldIndex;
            else
            {
                _OldKey = currentKey;
                _OldIndex++;
                return _CurrentIndex++;
            }
        }

        private List<modChequeDeposit> FillChequeDeposit(DataTable vDataTable)
        {
            List<modChequeDeposit> olModChequeDeposit = null;

            if (vDataTable.Rows.Count == 0) return null;
            olModChequeDeposit = (from dr in vDataTable.Rows.Cast<DataRow>()
                 select new modChequeDeposit
                 {
                     // The index is keyed on the account code, so consecutive deposits to one
                     // account share a number. The deposit date is read as nullable and both
                     // amounts are read as doubles.
                     INDEX = ApplyIndex(dr.GetString("CACCOUNTCODE")),
                     DCASHBANKDATE = dr.GetNullableDateTime("DCASHBANKDATE"),
                     CVOUCHERNUMBER = dr.GetString("CVOUCHERNUMBER"),
                     CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                     CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                     CBANKNAME = dr.GetString("CBANKNAME"),
                     CCHEQUENUMBER = dr.GetString("CCHEQUENUMBER"),
                     NCREDITAMOUNT = dr.GetDouble("NCREDITAMOUNT"),
                     NVOUCHERAMOUNT = dr.GetDouble("NVOUCHERAMOUNT"),
                     CENTRYDESCRIPTION = dr.GetString("CENTRYDESCRIPTION")
                 }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // For branch logins, this logs the method name, the list's full type name and the
                // count on three lines.
                string logHeading = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, olModChequeDeposit.GetType().FullName, olModChequeDeposit.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHeading);
            }
            return olModChequeDeposit;
        }
    }
}
