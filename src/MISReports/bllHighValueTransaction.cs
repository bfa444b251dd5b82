/*
 * Builds the high value transaction report from the given criteria. The data-access layer returns
 * a table, FillHighValTxn maps each row to a modHighValueTransaction, and the list is serialized
 * into a modZipClass. Unlike the other reports, it sends no message when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model.MISReports;
using Serialization;
using Model.Settings;
using Model.User;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllHighValueTransaction
    {
        /// <summary>
        /// Set by the constructor. It is used for the data-access object and the branch-login
        /// check.
        /// </summary>
        private modUsers _CurrentUser_;
        public modUsers _CurrentUser
        {
            get { return _CurrentUser_; }
            set { _CurrentUser_ = value; }
        }
        public bllHighValueTransaction(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }
        public modZipClass getHighValueTxnReport(Model.MISReports.modHighValueTxnCriteria _modHighValueTxnCriteria)
        {
            List<modHighValueTransaction> _modHighValueTransaction = null;
            DataTable dT = new DataTable();
            DataAccessLayer.MISReports.dalHighValueTransaction _dalHighValueTransaction = new DataAccessLayer.MISReports.dalHighValueTransaction(_CurrentUser);
            dT = _dalHighValueTransaction.getHighValueTxnReport(_modHighValueTxnCriteria);
            // Zero rows skip the mapping entirely and leave the list null, so Serialize is handed
            // null rather than an empty list.
            if (dT.Rows.Count > 0)
                _modHighValueTransaction = FillHighValTxn(dT);
            return Server.Serialize(_modHighValueTransaction);
        }
        private List<modHighValueTransaction> FillHighValTxn(DataTable vDataTable)
        {
            List<modHighValueTransaction> _HighValTxnReport = null;
            // Guards direct calls; when called from getHighValTxnReport, the table always has rows
            // here.
            if (vDataTable.Rows.Count == 0)
                return null;
            // Execution date uses the nullable reader. Quantity and the high value amount use
            // GetNullableDouble with 2 as the second argument. NHIGHVALUE is read from the
            // HIGHVALUE column, which lacks the N prefix.
            _HighValTxnReport = (from DataRow dr in vDataTable.Rows
                                 select new modHighValueTransaction
                                 {
                                     NSERIALNO = dr.GetInt64("NSERIALNO"),
                                     CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                     CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                     DEXECUTIONDATE = dr.GetNullableDateTime("DEXECUTIONDATE"),
                                     CISINCODE = dr.GetString("CISINCODE"),
                                     CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                                     NQUANTITY = dr.GetNullableDouble("NQUANTITY", 2),
                                     CMAKER = dr.GetString("CMAKER"),
                                     CCHECKER = dr.GetString("CCHECKER"),
                                     CRECHECKER = dr.GetString("CRECHECKER"),
                                     CSTATUS = dr.GetString("CSTATUS"),
                                     NHIGHVALUE = dr.GetNullableDouble("HIGHVALUE", 2)
                                 }).ToList();
            // Branch logins get a three-line hit log: the method name, the list type and the row
            // count.
            if (_CurrentUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _HighValTxnReport.GetType().FullName, _HighValTxnReport.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, logInfo);
            }
            return _HighValTxnReport;
        }

    }
}
