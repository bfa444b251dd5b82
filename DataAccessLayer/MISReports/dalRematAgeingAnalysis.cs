/*
 * Builds the remat ageing query from the remat column list and period filter of dalDematAccept,
 * then wraps it in the demat ageing SQL template and returns one DataTable.
 */
using System.Collections.Generic;
using System.Data;
using DataAccessLayer.MainReports.Letters;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalRematAgeingAnalysis : dalBase
    {
        public dalRematAgeingAnalysis(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The remat requests entered in the period, oldest first.
        /// </summary>
        public DataTable getRematAgeingDetails(modRematAgeingAnalysisParam vmodRemat)
        {
            // The firm number goes first so it binds as @p0; the list is then passed to Filter
            // with the entry-date column.
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string sql = dalDematAccept.RematColumns + dalDematAccept.Filter(vmodRemat, "D.DENTRYDATE", values);
            return GetDataTable("RematAgeing", string.Format(dalDematAgeingAnalysis.AgeingSql, sql), values.ToArray());
        }
    }
}
