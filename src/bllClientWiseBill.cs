/*
 * Builds a client's bill breakdown for one billing period and returns it as a zipped, serialized
 * list. The data layer is asked first for the bill date and transaction start and end dates that
 * match the request. Those dates are written back onto the request object, and the same object
 * then drives the bill-line query, so the two queries must run in that order. Each bill line
 * becomes a modClientWiseBill that repeats the period dates and client fields taken from the
 * request.
 */
using DataAccessLayer;
using Model;
using Model.Settings;
using Model.User;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BusinessLogicLayer
{
    public class bllClientWiseBill
    {
        #region Public Properties

        public modUsers CurModUser { get; set; }

        #endregion Public Properties

        #region ctor

        /// <summary>
        /// The user is kept for the object's lifetime. It is handed to every data-layer object this
        /// class creates, and its branch-login flag decides whether a hit log is written.
        /// </summary>
        public bllClientWiseBill(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        #endregion ctor

        #region Public Methods

        public modZipClass getClientWiseBill(modClientWiseBill vmodClientWiseBill)
        {
            List<modClientWiseBill> lstBill = null;
            dalClientWiseBill oclsClientWiseBill = new dalClientWiseBill(this.CurModUser);
            DataTable dt = oclsClientWiseBill.getBillDate(vmodClientWiseBill);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("No Records found.");
            // Only the first row of the date lookup is read, and its three date columns are
            // converted with Convert.ToDateTime.
            DateTime BillDate = Convert.ToDateTime(dt.Rows[0]["dbilldate"]);
            DateTime StartDate = Convert.ToDateTime(dt.Rows[0]["dstarttransactiondate"]);
            DateTime EndDate = Convert.ToDateTime(dt.Rows[0]["dendtransactiondate"]);
            // The looked-up dates replace whatever the caller sent, because the request object
            // itself is passed unchanged to the data layer's getClientWiseBill next.
            vmodClientWiseBill.DBILLDATE = BillDate;
            vmodClientWiseBill.Dstarttransactiondate = StartDate;
            vmodClientWiseBill.Dendtransactiondate = EndDate;
            DataTable dtBill = oclsClientWiseBill.getClientWiseBill(vmodClientWiseBill);
            if (dtBill.Rows.Count == 0)
                ExceptionFormating.SendMessage("No Records found.");
            lstBill = (from DataRow dr in dtBill.Rows
                       select new modClientWiseBill()
                       {
                           DBILLDATE = BillDate,
                           NBILLNO = dr.GetInt32("Billno"),
                           CFEESDESCRIPTION = dr.GetString("CFEESDESCRIPTION"),
                           NFEESCODE = dr.GetInt32("NFEESCODE"),
                           NBILLVALUE = dr.GetNullableDouble("NBILLVALUE", 2),
                           NSDLCHARGE = dr.GetNullableDouble("NSDLCHARGE", 2),
                           CCLIENTBOID = vmodClientWiseBill.CCLIENTBOID,
                           DSTSRTBILLDATE = vmodClientWiseBill.DSTSRTBILLDATE,
                           CCLIENTNAME = vmodClientWiseBill.CCLIENTNAME,
                           Dstarttransactiondate = StartDate,
                           Dendtransactiondate = EndDate
                       }).ToList();

            if (lstBill.Any(x => x.NFEESCODE == 900 && (x.NBILLVALUE == null || x.NBILLVALUE == 0)))
            {
                lstBill.RemoveAll(x => x.NFEESCODE == 900 || x.NFEESCODE == 901
                || x.NFEESCODE == 902 || x.NFEESCODE == 903 || x.NFEESCODE == 904);
            }

            if (this.CurModUser.IsBranchLogin)
            {
                // The log entry has three lines: the method name, the list's type name and the
                // number of bill lines kept after filtering.
                var logData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstBill.GetType().FullName, lstBill.Count);
                bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, logData);
            }
            return (modZipClass)bllBase.ZipWithSerialization(lstBill);
        }

        #endregion Public Methods
    }
}
