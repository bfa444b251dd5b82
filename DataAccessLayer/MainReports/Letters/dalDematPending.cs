/*
 * Lists the current firm's demat requests still awaiting verification, built from dalDematAccept's
 * shared request columns and its filter on the entry date.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalDematPending : dalBase
    {
        public dalDematPending(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Requests entered in the period and not yet verified, by client.
        /// </summary>
        public DataTable getDematPending(DematPendingParam vDematPendingParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            // A NULL status flag is read as 'A', so requests never given a status also count as
            // pending.
            string sql = dalDematAccept.DematColumns + " AND COALESCE(D.CSTATUSFLAG, 'A') = 'A'" + dalDematAccept.Filter(vDematPendingParam, "D.DENTRYDATE", values);
            return GetDataTable("tblDematPending", sql + " ORDER BY D.CCLIENTBOID, D.DENTRYDATE, D.CDRFNUMBER", values.ToArray());
        }
    }
}
