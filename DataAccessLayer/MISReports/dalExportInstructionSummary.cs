using System;
using System.Data;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalExportInstructionSummary : dalBase
    {
        public dalExportInstructionSummary(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The instruction batches exported (ImpExpLog rows 'E' with a batch number) in the period; a
        /// run logged without its instruction type shows its file type.
        /// </summary>
        public DataTable getExportInstructionSummary(DateTime vFromDate, DateTime vToDate)
        {
            return GetDataTable("ImpExpLog", @"SELECT NBATCHNO, COALESCE(CINSTTYPENAME, CFILETYPE) AS CINSTTYPENAME, NNOOFRECORDS, CUSERNAME, DIMPEXPDATE, CIMPEXPSTATUS AS CSTATUS
                FROM ImpExpLog WHERE NFIRMNUMBER = @p0 AND CIMPEXPFILES = 'E' AND NBATCHNO IS NOT NULL AND DIMPEXPDATE BETWEEN @p1 AND @p2
                ORDER BY DIMPEXPDATE, NBATCHNO", CurModUser.FirmNumber, vFromDate.Date, vToDate.Date);
        }
    }
}
