/*
 * Lists one firm's import and export log runs in the period, oldest first. Each run is labelled as
 * Export or Import, and its file date and time are joined into one text column.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalFileImportExportReport : dalBase
    {
        public dalFileImportExportReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The import and export runs of the period, oldest first.
        /// </summary>
        public DataTable getFileImportReportData(modFileImportExportReport vParam)
        {
            // A CIMPEXPFILES other than 'E', including null, shows as Import. When the file date
            // or time is missing, TRIM removes the spare space and leaves the other part; with
            // both missing the column is empty.
            return GetDataTable("ImpExpLog", @"SELECT DIMPEXPDATE, CASE CIMPEXPFILES WHEN 'E' THEN 'Export' ELSE 'Import' END AS CIMPEXPFILES, CFILENAME,
                    CIMPEXPSTATUS AS CSTATUS, TRIM(COALESCE(TO_CHAR(DFILEDATE, 'DD/MM/YYYY'), '') || ' ' || COALESCE(TFILETIME, '')) AS CFILEDATETINE, CUSERNAME,
                    TIMPEXPSTARTTIME AS CTIMPEXPSTARTTIME, TIMPEXPENDTIME AS CTIMPEXPENDTIME, NNOOFRECORDS, CSUCCESSFAILURESTATUS
                FROM ImpExpLog WHERE NFIRMNUMBER = @p0 AND DIMPEXPDATE BETWEEN @p1 AND @p2 ORDER BY DIMPEXPDATE, NLOGID",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
