/*
 * Builds the audit-trail summary for a client and the old/new value pairs for one changed row,
 * then returns them in serialized form. Both methods create a dalSummaryReport with the current
 * user, map its tables into model lists, log a hit entry for branch logins and serialize the
 * result. getClientInfo packs two lists and the caller's parameter object into a ListContainer and
 * zips it. getRowDetails returns a single serialized list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer;
using System.Data;
using DataAccessLayer.Utility.Audit_Trails;
using Model.Utility.AuditTrail;
using Model;
using System.Xml.Serialization;
using Model.Utility;
using Model.Settings;

namespace BusinessLogicLayer.Utility.Audit_Trails
{
   public class bllSummaryReport
    {
        private Model.User.modUsers _CurrentUser;

        public Model.User.modUsers curModUser
        {
            get
            {
                return _CurrentUser;
            }
            set
            {
                _CurrentUser = value;
            }
        }
        public bllSummaryReport(Model.User.modUsers oUser)
        {
            this.curModUser = oUser;
        }
        /// <summary>
        /// Table 0 carries the client summary rows, and the table named "New" carries the
        /// description/old/new rows. The DataTableCollection string indexer returns null when no
        /// table has that name, and the null check below covers that.
        /// </summary>
        public Model.Settings.modZipClass getClientInfo(modSummaryReportparam vmodSummaryReportparam)
        {
            DataSet ds = new dalSummaryReport(curModUser).getClientInfo(vmodSummaryReportparam);
            if (ds == null || ds.Tables.Count == 0)
                Model.ExceptionFormating.SendException("Summary Report Client Details Not Found");
            DataTable dtResult = ds.Tables[0];
            DataTable dtOldNewResult = ds.Tables["New"];
            Model.ListContainer ld = new Model.ListContainer();

            List<modSummaryReport> _objSummaryReport = new List<modSummaryReport>();
            List<modOldNewSummaryReport> _objOldNewSummaryReport = new List<modOldNewSummaryReport>();
            Model.Utility.AuditTrail.modSummaryReportparam _objSummaryReportparam = new Model.Utility.AuditTrail.modSummaryReportparam();
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                // DatetimeChanges takes Dmodifieddate through GetString, so the date reaches the
                // model as text.
                _objSummaryReport = dtResult.Rows.Cast<DataRow>().Select(
                   dr => new modSummaryReport
                         {
                             CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                             CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                             CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                             CCLIENTSTATUS = dr.GetString("CCLIENTSTATUS"),
                             DatetimeChanges = dr.GetString("Dmodifieddate"),
                             CMODIFIEDBY = dr.GetString("CMODIFIEDBY"),
                         }
                ).ToList();
            }
            if (dtOldNewResult != null && dtOldNewResult.Rows.Count > 0)
            {
                // CombinedValue joins the new and old values with '$', new first. NewValue "B" and
                // OldValue "A" give "B$A".
                _objOldNewSummaryReport = dtOldNewResult.Rows.Cast<DataRow>().Select(
                  dr => new modOldNewSummaryReport
                        {
                            Description = dr.GetString("Description"),
                            NewValue = dr.GetString("NewValue"),
                            OldValue = dr.GetString("OldValue"),
                            CombinedValue = dr.GetString("NewValue") + '$' + dr.GetString("OldValue"),
                        }
               ).ToList();
            }
            // The freshly created parameter instance is replaced here. The caller's own object is
            // what goes into the container.
            _objSummaryReportparam = vmodSummaryReportparam; 
            // The container is filled in a fixed order: summary list, old/new list, then the
            // parameters. Any reader that takes items by position depends on this order.
            ld.Add(_objSummaryReport);
            ld.Add(_objOldNewSummaryReport);
            ld.Add(_objSummaryReportparam);
            // Either table may exist with no rows. The not-found message is sent only when both
            // lists end up empty.
            if (_objSummaryReport.Count == 0 && _objOldNewSummaryReport.Count == 0)
                Model.ExceptionFormating.SendException("Summary Report Client Details Not Found");
            if (curModUser.IsBranchLogin)
            {
                // The first part ends with a newline, so the second starts on its own line. That
                // gives six lines: method name, list type and count for each of the two lists.
                string logMessage = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objSummaryReport.GetType().FullName, _objSummaryReport.Count);
                logMessage += string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objOldNewSummaryReport.GetType().FullName, _objOldNewSummaryReport.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessage);
            }
            // Unlike getRowDetails, the whole container goes through ZipWithSerialization.
            return bllBase.ZipWithSerialization(ld);
        }

        /// <summary>
        /// ClientCode, ModifiedDate, TableName and Columns are passed unchanged to the data layer.
        /// This method only maps the rows that come back.
        /// </summary>
        public Model.Settings.modZipClass getRowDetails(string ClientCode, string ModifiedDate, string TableName, string Columns)
        {

            DataTable dt = new dalSummaryReport(curModUser).getRowDetails(ClientCode, ModifiedDate, TableName, Columns);
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Summary Report Client Details Not Found");
            List<modOldNewSummaryReport> _objOldNewSummaryReport = new List<modOldNewSummaryReport>();

            // Guards the mapping with its own check rather than relying on the one above.
            if (dt != null && dt.Rows.Count > 0)
            {
                _objOldNewSummaryReport = dt.Rows.Cast<DataRow>().Select(
                    dr => new modOldNewSummaryReport
                    {
                        Description = dr.GetString("Description"),
                        NewValue = dr.GetString("NewValue"),
                        OldValue = dr.GetString("OldValue"),
                        CombinedValue = dr.GetString("NewValue") + '$' + dr.GetString("OldValue"),
                    }
               ).ToList();
            }
            if (curModUser.IsBranchLogin)
            {
                string logMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _objOldNewSummaryReport.GetType().FullName, _objOldNewSummaryReport.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, logMessage);
            }
            // Serialized directly, with no container and no zip step.
            return Serialization.Server.Serialize(_objOldNewSummaryReport);
        }

     
    }
}
