/*
 * Produces the transaction breakup reports: a fee-wise summary, a per-client zoom into one fee
 * code, and a client-wise bill summary. Each method runs one data-access query and sends "Record
 * Not found" for a null or empty table. It then maps the rows to a model list, writes a branch hit
 * log for branch users and serializes the list for the caller. The fee-wise rows carry NFEESCODE
 * as a double, the same type getTransactionBreakupZoom takes as its fee-code argument.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DataAccessLayer.MISReports;
using Model;
using Model.MISReports;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MISReports
{
    public class bllTransactionBreakup
    {
        #region Local Variable

        /// <summary>
        /// User of the calling session; it builds each data-access object and decides whether a
        /// branch hit log is written.
        /// </summary>
        private modUsers _CurrUser;

        private modUsers CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }

        #endregion

        #region Constructor

        public bllTransactionBreakup(modUsers vCurrUser)
        {
            CurrUser = vCurrUser;
        }

        #endregion

        #region Execution Methods

        /// <summary>
        /// Gets TransactionBreakup
        /// </summary>
        public modZipClass getTransactionBreakup(TransactionBreakupParam vTransactionBreakupParam)
        {
            dalTransactionBreakup objDal = new dalTransactionBreakup(CurrUser);
            List<modTransactionBreakup> lstBreakup = new List<modTransactionBreakup>();
            DataTable dtBreakup = objDal.getTransactionBreakup(vTransactionBreakupParam);

            if (dtBreakup == null) ExceptionFormating.SendMessage("Record Not found");
            if (dtBreakup.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not found");

            // Each row yields one fee line: description, volume, DP charges, NSDL charges,
            // gain/loss and fee code, all read as doubles apart from the description.
            lstBreakup = dtBreakup.Rows.Cast<DataRow>().Select(dr => new modTransactionBreakup
            {
                CFEESDESCRIPTION = BLLExtension.GetString(dr, "CFEESDESCRIPTION"),
                NVOLUME = BLLExtension.GetDouble(dr, "NVOLUME"),
                NDPCHARGES = BLLExtension.GetDouble(dr, "NDPCHARGES"),
                NNSDLCAHRGES = BLLExtension.GetDouble(dr, "NNSDLCAHRGES"),
                NGAINLOSS = BLLExtension.GetDouble(dr, "NGAINLOSS"),
                NFEESCODE = BLLExtension.GetDouble(dr, "NFEESCODE")
            }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                // The log holds the method name, the list's full type name and the row count, one
                // per line.
                string vLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                            lstBreakup.GetType().FullName, lstBreakup.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vLog);
            }

            return Serialization.Server.Serialize(lstBreakup);
        }

        /// <summary>
        /// Gets TransactionBreakupZoom
        /// </summary>
        public modZipClass getTransactionBreakupZoom(TransactionBreakupParam vTransactionBreakupParam, double NFEESCODE)
        {
            dalTransactionBreakup objDal = new dalTransactionBreakup(CurrUser);
            List<modTransactionBreakup> lstBreakup = new List<modTransactionBreakup>();
            DataTable dt = objDal.getTransactionBreakupZoom(vTransactionBreakupParam, NFEESCODE);

            if (dt == null) ExceptionFormating.SendMessage("Record Not found");
            if (dt.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not found");

            // Client rows for one fee code: CCLIENTBOID fills CBOID and CNAME fills CCLIENTNAME,
            // and the bill number is read as Int64. Cnsdldescription is optional, and
            // COTHERCHARGEDESC becomes "" when the query does not return that column.
            lstBreakup = dt.Rows.Cast<DataRow>().Select(dr => new modTransactionBreakup
            {
                CBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                CCLIENTNAME = BLLExtension.GetString(dr, "CNAME"),
                NVOLUME = BLLExtension.GetDouble(dr, "NVOLUME"),
                NDPCHARGES = BLLExtension.GetDouble(dr, "NDPCHARGES"),
                NNSDLCAHRGES = BLLExtension.GetDouble(dr, "NNSDLCAHRGES"),
                NBILLNUMBER = BLLExtension.GetInt64(dr, "NBILLNUMBER"),
                COTHERCHARGEDESC = dt.Columns.Contains("Cnsdldescription") ? BLLExtension.GetString(dr, "Cnsdldescription") : ""
            }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                string vLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                            lstBreakup.GetType().FullName, lstBreakup.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vLog);
            }

            return Serialization.Server.Serialize(lstBreakup);
        }

        /// <summary>
        /// Gets GetClientWiseBillSummary
        /// </summary>
        public modZipClass getClientWiseBillSummary(modTransactionBreakup vmodTransactionBreakup)
        {
            dalTransactionBreakup objDal = new dalTransactionBreakup(CurrUser);
            List<modClientWiseBillSummary> lstSummary = new List<modClientWiseBillSummary>();
            DataTable dtSummary = objDal.getClientWiseBillSummary(vmodTransactionBreakup);

            if (dtSummary == null) ExceptionFormating.SendMessage("Record Not found");
            if (dtSummary.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not found");

            // Maps bill lines for one client, renaming columns to model fields: DTRANSACTIONDATE
            // fills DDATE, ISINNAME fills CSCRIPNAME, CFEESDESCRIPTION fills CCHARGENAME and
            // NSDLCHARGE fills NNSDLCHARGES. Quantity, value and charges are read as doubles.
            lstSummary = dtSummary.Rows.Cast<DataRow>().Select(dr => new modClientWiseBillSummary
            {
                DDATE = BLLExtension.GetDateTime(dr, "DTRANSACTIONDATE"),
                CISINCODE = BLLExtension.GetString(dr, "CISINCODE"),
                CSCRIPNAME = BLLExtension.GetString(dr, "ISINNAME"),
                CCHARGENAME = BLLExtension.GetString(dr, "CFEESDESCRIPTION"),
                CDRCR = BLLExtension.GetString(dr, "CDRCR"),
                NQUANTITY = BLLExtension.GetDouble(dr, "NQUANTITY"),
                NVALUE = BLLExtension.GetDouble(dr, "NVALUE"),
                NCHARGES = BLLExtension.GetDouble(dr, "NCHARGES"),
                NNSDLCHARGES = BLLExtension.GetDouble(dr, "NSDLCHARGE")
            }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                string vLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                            lstSummary.GetType().FullName, lstSummary.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, vLog);
            }

            return Serialization.Server.Serialize(lstSummary);
        }

        #endregion
    }
}
