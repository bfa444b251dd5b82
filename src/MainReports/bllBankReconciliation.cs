/*
 * Serves two bank reconciliation lookups: a list of bank and cash accounts, and the detail data
 * for one reconciliation. Each method gets raw tables from dalBankReconciliation, built with the
 * current user, and maps the rows into model lists. It packs those lists into a ListContainer and
 * returns them through Server.Serialize. The stored user is shared state: it is passed to the data
 * layer, and when IsBranchLogin is set it supplies the login name for a hit log entry. That entry
 * records the method name, the list type and the row count.
 */
using DataAccessLayer.MainReports;
using Model;
using Model.Helper;
using Model.MainReports;
using Model.Settings;
using Model.User;
using Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BusinessLogicLayer.MainReports
{
    public class bllBankReconciliation : bllBase
    {
        /// <summary>
        /// Set by the constructor; every data call and every branch-log decision in this class
        /// reads it through CurModUser.
        /// </summary>
        private modUsers _CurModUser;
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllBankReconciliation(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        public modZipClass getBankCashAccName()
        {
            ListContainer vResult = new ListContainer();
            dalBankReconciliation demodBankReconciliation = new dalBankReconciliation(this.CurModUser);
            DataTable dtReport = demodBankReconciliation.getBankCashAccName();
            // A null or row-less table is reported as not found through
            // ExceptionFormating.SendException.
            if (dtReport == null || dtReport.Rows.Count == 0)
                ExceptionFormating.SendException("Client Query Record Not Found");

            List<FillAllComboBox> listAccNameCode = new List<FillAllComboBox>();
            // The account code goes into DISPLAYMEMBER and the account name into
            // StringValueMember.
            listAccNameCode = dtReport.Rows.Cast<DataRow>().Select(dr => new FillAllComboBox()
            {
                DISPLAYMEMBER = dr.GetString("Caccountcode"),
                StringValueMember = dr.GetString("Caccountname")
            }).ToList();

            vResult.Add(listAccNameCode);

            if (CurModUser.IsBranchLogin)
            {
                // The log text puts the method name, the list's full type name and its count on
                // separate lines; for 12 accounts the last line reads 12.
                var sCaseName = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, listAccNameCode.GetType().FullName, listAccNameCode.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sCaseName);
            }
            return Server.Serialize(vResult);
        }

        public modZipClass getBankRecoDetails(modBankReconciliationparam vmodBankReconciliationparam)
        {
            // The tables of the returned DataSet are read by position, indexes 0 to 4. Tables 0
            // and 1 are mapped the same way, and both produce PaymentNotCleared rows.
            DataSet ds = new dalBankReconciliation(this.CurModUser).getBankRecoDetails(vmodBankReconciliationparam);
            if (ds == null || ds.Tables.Count == 0)
                ExceptionFormating.SendException("Bank Reconciliation Details Not Found");

            DataTable dt = ds.Tables[0];
            DataTable dt2 = ds.Tables[1];
            DataTable dt3 = ds.Tables[2];
            DataTable dt4 = ds.Tables[3];
            DataTable dt5 = ds.Tables[4];

            ListContainer vResult = new ListContainer();
            List<PaymentNotCleared> listVoucherLogicForCrDr = new List<PaymentNotCleared>();
            List<PaymentNotCleared> listVoucherLogicForCrDr1 = new List<PaymentNotCleared>();
            List<DirectBankDeposits> listDirectBank = new List<DirectBankDeposits>();
            List<DirectBankPayments> listDirectPayments = new List<DirectBankPayments>();
            List<modBankReconciliation> listOpening = new List<modBankReconciliation>();

            // Each table is mapped only when it is present and has rows. Otherwise its list stays
            // empty rather than null, which the Count checks and the serialization below depend
            // on.
            if (dt != null && dt.Rows.Count > 0)
            {
                listVoucherLogicForCrDr = dt.Rows.Cast<DataRow>().Select(dr => new PaymentNotCleared()
                {
                    DVOUCHERDATE = dr.GetDateTime("DVOUCHERDATE"),
                    CVOUCHERNO = dr.GetString("CVOUCHERNO"),
                    CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                    CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                    CCHEQUENO = dr.GetString("CCHEQUENO"),
                    CNARRATION = dr.GetString("CNARRATION"),
                    NVOUCHERAMT = dr.GetNullableDouble("NVOUCHERAMT"),
                    CDRCR = dr.GetString("CDRCR"),
                    CACCOUNTCODE1 = dr.GetString("CACCOUNTCODE1"),
                    CRECEIPTPAYMENT = dr.GetString("CRECEIPTPAYMENT"),
                }).ToList();
            }

            if (dt2 != null && dt2.Rows.Count > 0)
            {
                listVoucherLogicForCrDr1 = dt2.Rows.Cast<DataRow>().Select(dr => new PaymentNotCleared()
                {
                    DVOUCHERDATE = dr.GetDateTime("DVOUCHERDATE"),
                    CVOUCHERNO = dr.GetString("CVOUCHERNO"),
                    CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                    CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                    CCHEQUENO = dr.GetString("CCHEQUENO"),
                    CNARRATION = dr.GetString("CNARRATION"),
                    NVOUCHERAMT = dr.GetNullableDouble("NVOUCHERAMT"),
                    CDRCR = dr.GetString("CDRCR"),
                    CACCOUNTCODE1 = dr.GetString("CACCOUNTCODE1"),
                    CRECEIPTPAYMENT = dr.GetString("CRECEIPTPAYMENT"),
                }).ToList();
            }

            if (dt3 != null && dt3.Rows.Count > 0)
            {
                listDirectBank = dt3.Rows.Cast<DataRow>().Select(dr => new DirectBankDeposits()
                {
                    DTRANDATE = dr.GetDateTime("DTRANDATE"),
                    CVOUCHERNUMBER = dr.GetString("CVOUCHERNUMBER"),
                    CCHEQUENO = dr.GetString("CCHEQUENO"),
                    CPARTICULARS = dr.GetString("CPARTICULARS"),
                    NCREDITAMOUNT = dr.GetNullableDouble("NCREDITAMOUNT"),
                }).ToList();
            }

            if (dt4 != null && dt4.Rows.Count > 0)
            {
                listDirectPayments = dt4.Rows.Cast<DataRow>().Select(dr => new DirectBankPayments()
                {
                    DTRANDATE = dr.GetDateTime("DTRANDATE"),
                    CVOUCHERNUMBER = dr.GetString("CVOUCHERNUMBER"),
                    CCHEQUENO = dr.GetString("CCHEQUENO"),
                    CPARTICULARS = dr.GetString("CPARTICULARS"),
                    NDEBITAMOUNT = dr.GetNullableDouble("NDEBITAMOUNT"),
                }).ToList();
            }

            if (dt5 != null && dt5.Rows.Count > 0)
            {
                // NCLOSINGBALANCE is stored as its absolute value, and its sign moves into
                // ClosingCrDr: positive gives Dr, while zero or negative gives Cr, so -250 becomes
                // 250 Cr. BkCrDr is Dr only for a positive bank balance; a null or non-positive
                // balance gives Cr, and NBANKBALANCE keeps its sign.
                listOpening = dt5.Rows.Cast<DataRow>().Select(dr => new modBankReconciliation()
                {
                    NCLOSINGBALANCE = Math.Abs(dr.GetDouble("NCLOSINGBALANCE")),
                    NBANKBALANCE = dr.GetNullableDouble("NBANKBALANCE"),
                    ClosingCrDr = dr.GetDouble("NCLOSINGBALANCE") > 0 ? dr.GetDouble("NCLOSINGBALANCE") > 0 ? "Dr" : "Cr" : "Cr",
                    BkCrDr = dr.GetNullableDouble("NBANKBALANCE") > 0 && dr.GetNullableDouble("NBANKBALANCE") != null ? "Dr" : "Cr"

                }).ToList();
            }

            // The opening-balance list is left out of this check, so a result with only opening
            // rows is still reported as not found.
            if (listVoucherLogicForCrDr.Count == 0 && listVoucherLogicForCrDr1.Count == 0 && listDirectBank.Count == 0 && listDirectPayments.Count == 0)
                ExceptionFormating.SendException("Bank Reconciliation Details Not Found");

            // The second table's list is added before the first table's list. The order of these
            // Add calls fixes each list's position in the serialized container.
            vResult.Add(listVoucherLogicForCrDr1);
            vResult.Add(listVoucherLogicForCrDr);
            vResult.Add(listDirectBank);
            vResult.Add(listDirectPayments);
            vResult.Add(listOpening);

            if (CurModUser.IsBranchLogin)
            {
                // Builds one log block per list, in the same order as the container. Each block
                // holds the method name, the type name and the count on separate lines.
                var sCaseName = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, listVoucherLogicForCrDr1.GetType().FullName, listVoucherLogicForCrDr1.Count)
                + string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, listVoucherLogicForCrDr.GetType().FullName, listVoucherLogicForCrDr.Count)
                + string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, listDirectBank.GetType().FullName, listDirectBank.Count)
                + string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, listDirectPayments.GetType().FullName, listDirectPayments.Count)
                + string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, listOpening.GetType().FullName, listOpening.Count);

                bllHelper.WriteBranchHitLog(CurModUser.LoginName, sCaseName);
            }

            return Server.Serialize(vResult);
        }

    }
}
