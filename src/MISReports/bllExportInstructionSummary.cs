/*
 * Returns the export instruction summary for a date range. The range goes unchanged to the
 * data-access layer, and rows are mapped to modExportInstructionSummary items. The list is then
 * packed by bllBase.ZipWithSerialization rather than by Server.Serialize, which the other reports
 * here call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.MISReports;
using Model.User;
using Model.Settings;

namespace BusinessLogicLayer.MISReports
{
    public class bllExportInstructionSummary
    {
        /// <summary>
        /// Holds the user passed to the constructor. The data-access object is built from it, and
        /// its IsBranchLogin and LoginName drive hit logging.
        /// </summary>
        private modUsers _CurrentUser_;
        public modUsers _CurrentUser
        {
            get
            {
                return _CurrentUser_;
            }
            set
            {
                _CurrentUser_ = value;
            }
        }

        public bllExportInstructionSummary(modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        /// <summary>
        /// Nothing here checks that vFromDate comes before vToDate; both dates are passed as given.
        /// When the table has no rows the list stays null, so ZipWithSerialization receives null on
        /// that path.
        /// </summary>
        public modZipClass getExportInstructionSummary(DateTime vFromDate, DateTime vToDate)
        {

            List<modExportInstructionSummary> _modExportInstructionSummary = null;
            DataTable dT = new DataAccessLayer.MISReports.dalExportInstructionSummary(_CurrentUser).getExportInstructionSummary(vFromDate, vToDate);
            if (dT == null)
                Model.ExceptionFormating.SendMessage("Record Not Found");
            if (dT.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                _modExportInstructionSummary = FillExportInstructionSummary(dT);

            }
            return bllBase.ZipWithSerialization(_modExportInstructionSummary);

        }
        private List<modExportInstructionSummary> FillExportInstructionSummary(DataTable vDataTable)
        {
            List<modExportInstructionSummary> _modExportInstructionSummary = null;
            if (vDataTable.Rows.Count == 0)
                return null;
            // Each row becomes one item. Batch number and record count are read as Int64, and the
            // import/export date as DateTime.
            _modExportInstructionSummary = (from DataRow dr in vDataTable.Rows
                                            select new modExportInstructionSummary
                                            {

                                                NBATCHNO = dr.GetInt64("NBATCHNO"),
                                                CINSTTYPENAME = dr.GetString("CINSTTYPENAME"),
                                                NNOOFRECORDS = dr.GetInt64("NNOOFRECORDS"),
                                                CUSERNAME = dr.GetString("CUSERNAME"),
                                                DIMPEXPDATE = dr.GetDateTime("DIMPEXPDATE"),
                                                CSTATUS = dr.GetString("CSTATUS")

                                            }).ToList();

            // Branch logins get a three-line hit-log entry: the method name, the full list type
            // name and the item count.
            if (_CurrentUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _modExportInstructionSummary.GetType().FullName, _modExportInstructionSummary.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, logInfo);
            }
            return _modExportInstructionSummary;
        }
    }
}
