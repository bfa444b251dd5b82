/*
 * Lists one firm's digital instruction import log entries whose import date falls in the requested
 * period, ordered by import date and then import id.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalDigitalInstructionsImportDetails : dalBase
    {
        public dalDigitalInstructionsImportDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The digital instruction files imported in the period.
        /// </summary>
        public DataTable getDigitalInstructionsImportDetails(modDigitalInstructionsImportDetails vParam)
        {
            // Only the date part of each bound is passed, and BETWEEN keeps both ends of the
            // period.
            return GetDataTable("DigitalImportLog", @"SELECT DIMPORTDATE, CFILETYPE, CIMPORTFILENAME, CSIGNFILENAME, COPERATOR, CSTATUS
                FROM DigitalImportLog WHERE NFIRMNUMBER = @p0 AND DIMPORTDATE BETWEEN @p1 AND @p2 ORDER BY DIMPORTDATE, NIMPORTID",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
