/*
 * Builds the cheque book summary report for the current user. getChequeBookSummary and
 * getChequeBookSummaryXtraReport each fetch the same DataTable from dalChequeBookSummary, and each
 * passes a non-empty table to FillChequeBookSummary. FillChequeBookSummary maps the rows to
 * modChequeBookSummary sorted by inward date and writes a branch hit log for branch logins. The
 * first method zips the list with bllBase.ZipWithSerialization, while the second returns the list
 * itself. CurModUser is the only shared state, so it must be set before either call.
 */
using DataAccessLayer.MainReports.Masters.Chequebook;
using Model.MainReports.Masters.Chequebook;
using Model.Settings;
using Model.User;
using Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Model;

namespace BusinessLogicLayer.MainReports.Masters.Chequebook
{
    public sealed class bllChequeBookSummary
    {
        /// <summary>
        /// Passed to the data layer, and read for IsBranchLogin and LoginName when
        /// FillChequeBookSummary logs.
        /// </summary>
        public modUsers CurModUser { get; set; }

        public bllChequeBookSummary(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getChequeBookSummary(ChequeBookSummaryParam vChequeBookSummaryParam)
        {
            // Starts as an empty list, so when no rows come back and the message call returns, an
            // empty list rather than null is zipped.
            List<modChequeBookSummary> lstPrintRequisition = new List<modChequeBookSummary>();
            DataTable tblChequeBookSummary = new dalChequeBookSummary(CurModUser).getChequeBookSummary(vChequeBookSummaryParam);
            tblChequeBookSummary.TableName = "tblChqBkSmry";
            if (tblChequeBookSummary.Rows.Count > 0)
            {
                lstPrintRequisition = FillChequeBookSummary(tblChequeBookSummary);
            }
            if (tblChequeBookSummary != null && tblChequeBookSummary.Rows.Count == 0)
                ExceptionFormating.SendMessage("Cheque Book Summary Details Does Not Exist.");
            return bllBase.ZipWithSerialization(lstPrintRequisition);
        }

        public List<modChequeBookSummary> getChequeBookSummaryXtraReport(ChequeBookSummaryParam vChequeBookSummaryParam)
        {
            DataTable tblChequeBookSummary = new dalChequeBookSummary(CurModUser).getChequeBookSummary(vChequeBookSummaryParam);
            tblChequeBookSummary.TableName = "tblChqBkSmry";
            // Stays null on the no-row path, so callers of this variant can get null instead of an
            // empty list.
            List<modChequeBookSummary> lstPrintRequisition = null;
            if (tblChequeBookSummary == null || tblChequeBookSummary.Rows.Count == 0) ExceptionFormating.SendMessage("Record not found");
            else
            {
                lstPrintRequisition = FillChequeBookSummary(tblChequeBookSummary);
            }
            return lstPrintRequisition;
        }

        private List<modChequeBookSummary> FillChequeBookSummary(DataTable vDataTable)
        {
            List<modChequeBookSummary> lstPrintRequisition = null;
            // An empty table yields null, not an empty list; both public callers check for rows
            // first.
            if (vDataTable.Rows.Count == 0) return null;
            {
                // Rows are mapped first and then sorted by DINWARDDATE, and OrderBy keeps rows
                // with equal dates in table order. CDISFORMAT maps "N" to "Old" and any other
                // value, empty included, to "New".
                lstPrintRequisition = (from dr in vDataTable.Rows.Cast<DataRow>()
                                       select new modChequeBookSummary
                                       {
                                           CBOOKTYPE = dr.GetString("BOOKTYPE"),
                                           DINWARDDATE = dr.GetDateTime("DINWARDDATE"),
                                           NNOOFBOOKS = dr.GetInt32("NOOFBOOKS"),
                                           NNOOFSLIPSPERBOOK = dr.GetInt32("NNOOFSLIPSPERBOOK"),
                                           COPERATOR = dr.GetString("COPERATOR"),
                                           CDISFORMAT = dr.GetString("cdisformat") == "N" ? "Old" : "New",
                                           CSERIALNOPFX = dr.GetString("cserialnopfx")
                                       }).OrderBy(x => x.DINWARDDATE).ToList<modChequeBookSummary>();
                // The log entry has three lines: the name of this method (FillChequeBookSummary),
                // the list's full type name and the row count, for example 12.
                var strLogData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstPrintRequisition.GetType().FullName, lstPrintRequisition.Count);
                // Only branch logins write the hit log; other users get the same list with no log
                // entry.
                if (CurModUser.IsBranchLogin)
                {
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLogData);
                }
                return lstPrintRequisition;
            }
        }
    }
}
