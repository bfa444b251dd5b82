/*
 * Produces the file import/export report. The criteria object goes to the data-access layer, each
 * returned row is mapped inline into a modFileImportExport, and the list is serialized into a
 * modZipClass. There is no separate fill method, so the branch hit log records this public
 * method's own name.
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
    public class bllFileImportExportReport
    {
        /// <summary>
        /// Set by the constructor. It is read for the data-access call and for the branch-login
        /// log.
        /// </summary>
        private modUsers currUser_;

        public modUsers CurrUser
        {
            get { return currUser_; }
            set { currUser_ = value; }
        }
        public bllFileImportExportReport(modUsers vCurrUser)
        {
            CurrUser = vCurrUser;
        }

        public modZipClass getFileImportExportReportDetails(modFileImportExportReport vParam)
        {
            DataAccessLayer.MISReports.dalFileImportExportReport _dalFileImportExportReport = new DataAccessLayer.MISReports.dalFileImportExportReport(CurrUser);
            DataTable dT = _dalFileImportExportReport.getFileImportReportData(vParam);
            
            // Empty results go through SendException here, while the exceptional, export summary
            // and ledger reports use SendMessage for the same case.
            if (dT == null)
                Model.ExceptionFormating.SendException("Record Not found");
            if (dT.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Record Not found");
            // Record count is read as Int32 here, whereas the export summary reads a column of the
            // same name as Int64. The file date-time and the start and end times stay strings
            // because they are read with GetString.
            List<modFileImportExport> _modFileImportExport = (from DataRow dr in dT.Rows
                                                              select new modFileImportExport
                                                              {
                                                                  DIMPEXPDATE = dr.GetDateTime("DIMPEXPDATE"),
                                                                  CIMPEXPFILES = dr.GetString("CIMPEXPFILES"),
                                                                  CFILENAME = dr.GetString("CFILENAME"),
                                                                  CSTATUS = dr.GetString("CSTATUS"),
                                                                  CFILEDATETINE = dr.GetString("CFILEDATETINE"),
                                                                  CUSERNAME = dr.GetString("CUSERNAME"),
                                                                  CTIMPEXPSTARTTIME = dr.GetString("CTIMPEXPSTARTTIME"),
                                                                  CTIMPEXPENDTIME = dr.GetString("CTIMPEXPENDTIME"),
                                                                  NNOOFRECORDS = dr.GetInt32("NNOOFRECORDS"),
                                                                  CSUCCESSFAILURESTATUS=dr.GetString("CSUCCESSFAILURESTATUS")
                                                              }).ToList();
            // Example entry for a branch login: getFileImportExportReportDetails, the List type
            // name and 40, each on its own line.
            if (CurrUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _modFileImportExport.GetType().FullName, _modFileImportExport.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(CurrUser.LoginName, logInfo);
            }
            return Server.Serialize(_modFileImportExport);

        }
    }
}
