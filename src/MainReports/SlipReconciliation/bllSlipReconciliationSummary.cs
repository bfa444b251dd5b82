/*
 * Builds the slip reconciliation summary from dalSlipReconciliationSummary's table and maps each
 * row to a modSlipReconciliationSummary. The rows are ordered by issue date, and the list is
 * returned compressed by bllBase.ZipWithSerialization. getSlipReconciliationSummarys fetches the
 * rows and calls FillSlipReconciliationSummary only when rows exist. The mapper writes a branch
 * hit log entry when the constructor's user is a branch login.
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
    public sealed class bllSlipReconciliationSummary
    {
        public modUsers CurModUser { get; set; }

        public bllSlipReconciliationSummary(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getSlipReconciliationSummarys(SlipReconciliationSummaryParam vSlipReconciliationSummaryParam)
        {
            List<modSlipReconciliationSummary> olModSlipReconciliationSummary = null;

            var vDataTable = new dalSlipReconciliationSummary(CurModUser).getSlipReconciliationSummarys(vSlipReconciliationSummaryParam);
            // A missing table and an empty table give the same not-found message. The list stays
            // unassigned unless the else branch runs.
            if (vDataTable == null) Model.ExceptionFormating.SendMessage("Details for Slip Reconciliation Summary not found");
            if (vDataTable.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Details for Slip Reconciliation Summary not found");
            else
            {
                olModSlipReconciliationSummary = FillSlipReconciliationSummary(vDataTable);
            }
            return bllBase.ZipWithSerialization(olModSlipReconciliationSummary);
        }

        private List<modSlipReconciliationSummary> FillSlipReconciliationSummary(DataTable vDataTable)
        {
            List<modSlipReconciliationSummary> olModSlipReconciliationSummary = null;

            if (vDataTable.Rows.Count == 0) return null;
            // The result is ordered by DDATEOFISSUE after mapping, so the query's own row order is
            // not kept. Nullable dates with no value sort before every real date. OrderBy is
            // stable, so rows with the same issue date keep their table order.
            olModSlipReconciliationSummary = (from dr in vDataTable.Rows.Cast<DataRow>()
                 select new modSlipReconciliationSummary
                 {
                     // The three date columns are read as nullable, so a database null becomes a
                     // DateTime? with no value. The counts NTOTAL, NRECODONE and NRECOPENDING are
                     // read as doubles.
                     DDATEOFISSUE = dr.GetNullableDateTime("DDATEOFISSUE"),
                     CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                     DEXECUTIONDATE = dr.GetNullableDateTime("DEXECUTIONDATE"),
                     CFILETYPE = dr.GetString("CFILETYPE"),
                     CENTRYMETHOD = dr.GetString("CENTRYMETHOD"),
                     NTOTAL = dr.GetDouble("NTOTAL"),
                     NRECODONE = dr.GetDouble("NRECODONE"),
                     NRECOPENDING = dr.GetDouble("NRECOPENDING"),
                     CRECONCILEDBY = dr.GetString("CRECONCILEDBY"),
                     DRECONCILEDON = dr.GetNullableDateTime("DRECONCILEDON"),
                  }).OrderBy(x=>x.DDATEOFISSUE).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // The log heading is the method name, the list's full type name and the row count,
                // each on its own line.
                string logHeading = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, olModSlipReconciliationSummary.GetType().FullName, olModSlipReconciliationSummary.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHeading);
            }
            return olModSlipReconciliationSummary;
        }
    }
}
