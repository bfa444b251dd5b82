/*
 * Loads slip reconciliation detail rows for a parameter set through dalSlipReconciliationDetail
 * and maps each DataRow to a modSlipReconciliationDetail. It returns the list compressed by
 * bllBase.ZipWithSerialization. getSlipReconciliationDetails is the entry point and
 * FillSlipReconciliationDetail does the mapping. The user given to the constructor is passed to
 * the data layer, and it also decides whether a branch hit log entry is written after mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Reflection;
using Model.MainReports.SlipReconciliation;
using Model.Settings;
using Model.User;
using DataAccessLayer.MainReports.SlipReconciliation;

namespace BusinessLogicLayer.MainReports.SlipReconciliation
{
    public sealed class bllSlipReconciliationDetail
    {
        public modUsers CurModUser { get; set; }

        public bllSlipReconciliationDetail(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Only the else branch calls the mapper, so the list variable is assigned only when the
        /// data layer returns at least one row.
        /// </summary>
        public modZipClass getSlipReconciliationDetails(SlipReconciliationDetailParam vSlipReconciliationDetailParam)
        {
            List<modSlipReconciliationDetail> olModSlipReconciliationDetail = null;

            var vDataTable = new dalSlipReconciliationDetail(CurModUser).getSlipReconciliationDetails(vSlipReconciliationDetailParam);
            // A null table and an empty table both raise the same not-found message through
            // ExceptionFormating.SendMessage.
            if (vDataTable == null) Model.ExceptionFormating.SendMessage("Details for Slip Reconciliation Details not found");
            if (vDataTable.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Details for Slip Reconciliation Details not found");
            else
            {
                olModSlipReconciliationDetail = FillSlipReconciliationDetail(vDataTable);
            }
            return bllBase.ZipWithSerialization(olModSlipReconciliationDetail);
        }

        private List<modSlipReconciliationDetail> FillSlipReconciliationDetail(DataTable vDataTable)
        {
            List<modSlipReconciliationDetail> olModSlipReconciliationDetail = null;

            if (vDataTable.Rows.Count == 0) return null;
            olModSlipReconciliationDetail = (from dr in vDataTable.Rows.Cast<DataRow>()
                 select new modSlipReconciliationDetail
                {
                    // Some column names differ from the property names. ISSUEDTO, ASONVAL,
                    // TODAYVAL and ISINNAME feed CISSUEDTO, NASONVAL, NTODAYVAL and CISINNAME, so
                    // a column renamed in the query must be renamed here too.
                    CDATE = dr.GetString("CDATE"),
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                    CTYPE = dr.GetString("CTYPE"),
                    NSERIALNO = dr.GetInt64("NSERIALNO"),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CLIENTNAME = dr.GetString("CLIENTNAME"),
                    CISSUEDTO = dr.GetString("ISSUEDTO"),
                    NQTY = dr.GetDouble("NQTY"),
                    NASONVAL = dr.GetDouble("ASONVAL"),
                    NTODAYVAL = dr.GetDouble("TODAYVAL"),
                    CISINCODE = dr.GetString("CISINCODE"),
                    CISINNAME = dr.GetString("ISINNAME"),
                }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // The heading has three lines: the method name, the list's full type name and the
                // row count. For example, a 25-row table logs FillSlipReconciliationDetail, the
                // List type name, then 25.
                string logHeading = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, olModSlipReconciliationDetail.GetType().FullName, olModSlipReconciliationDetail.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHeading);
            }

            return olModSlipReconciliationDetail;
        }
    }
}
