/*
 * Builds the cheque book daily slip usage report from the DataTable returned by dalDailySlipUsage,
 * mapping each row to modDailySlipUsage through FillDailySlipUsage. getDailySlipUsageDetails zips
 * the mapped result with bllBase.ZipWithSerialization. getDailySlipUsageXtraReport returns the
 * list directly, or null when there are no rows. FillDailySlipUsage also writes a branch hit log
 * for branch logins, so CurModUser must be set before either public method runs.
 */
using DataAccessLayer.MainReports.Masters.Chequebook;
using Model.MainReports.Masters.Chequebook;
using Model.Settings;
using Model.User;
using Serialization;
using Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BusinessLogicLayer.MainReports.Masters.Chequebook
{
    public sealed class bllDailySlipUsage
    {
        public modUsers CurModUser { get; set; }

        // constructor
        public bllDailySlipUsage(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// get Chequebook Usage daily slip Details
        /// </summary>
        /// <param name="vDailySlipUsageParam"></param>
        /// <returns></returns>
        public modZipClass getDailySlipUsageDetails(DailySlipUsageParam vDailySlipUsageParam)
        {
            // call data access method to get data
            DataTable tblDailySlipUsage = null;
            tblDailySlipUsage = new dalDailySlipUsage(CurModUser).getDailySlipUsageDetails(vDailySlipUsageParam);
            tblDailySlipUsage.TableName = "tblDlyUsg";
            // This path handles an empty result differently from the XtraReport variant: it calls
            // SendException. If that call returns, FillDailySlipUsage receives the empty table and
            // yields null, and that null is what gets zipped.
            if (tblDailySlipUsage == null || tblDailySlipUsage.Rows.Count == 0)
                ExceptionFormating.SendException("Cheque Book Daily Usage Slips Details Not Found.");
            // serialize and compress the data with zipstream
            return bllBase.ZipWithSerialization(FillDailySlipUsage(tblDailySlipUsage));
        }

        /// <summary>
        /// get Chequebook Usage daily slip Details for Xtra Reports
        /// </summary>
        /// <param name="vDailySlipUsageParam"></param>
        /// <returns></returns>
        public List<modDailySlipUsage> getDailySlipUsageXtraReport(DailySlipUsageParam vDailySlipUsageParam)
        {
            // call data access method to get data
            DataTable tblDailySlipUsage = new dalDailySlipUsage(CurModUser).getDailySlipUsageDetails(vDailySlipUsageParam);
            tblDailySlipUsage.TableName = "tblDlyUsg";
            // Stays null when the table has no rows, so the caller sees null rather than an empty
            // list.
            List<modDailySlipUsage> lstDailySlipUsage = null;
            if (tblDailySlipUsage == null || tblDailySlipUsage.Rows.Count == 0)  ExceptionFormating.SendMessage("Record not found");
            else lstDailySlipUsage = FillDailySlipUsage(tblDailySlipUsage);
            return lstDailySlipUsage;
        }

        /// <summary>
        /// fill model from datatable
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
        private List<modDailySlipUsage> FillDailySlipUsage(DataTable vDataTable)
        {
            List<modDailySlipUsage> lstDailySlipUsage = null;
            // An empty table gives null. getDailySlipUsageDetails can reach this with zero rows;
            // the XtraReport method cannot.
            if (vDataTable.Rows.Count == 0) return null;
            {
                // Rows keep table order with no sorting. CDISFORMAT maps "N" to "Old" and every
                // other value, empty included, to "New".
                lstDailySlipUsage = (from dr in vDataTable.Rows.Cast<DataRow>()
                                     select new modDailySlipUsage
                                     {
                                         NFILETYPE = dr.GetInt64("NFILETYPE"),
                                         CDESCRIPTION = dr.GetString("CDESCRIPTION"),
                                         NSERIALNO = dr.GetInt64("NSERIALNO"),
                                         CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                         CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                         CSERIALNOPFX = dr.GetString("cserialnopfx"),
                                         CDISFORMAT = dr.GetString("cdisformat") == "N" ? "Old" : "New"
                                     }).ToList<modDailySlipUsage>();

                // The log entry has three lines: the method name FillDailySlipUsage, the list's
                // full type name and the row count.
                string strLogData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstDailySlipUsage.GetType().FullName, lstDailySlipUsage.Count);
                // Only branch logins write the hit log.
                if (CurModUser.IsBranchLogin)
                {
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLogData);
                }
                return lstDailySlipUsage;

            }

        }

    }



}
