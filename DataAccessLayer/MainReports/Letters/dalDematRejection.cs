using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalDematRejection : dalBase
    {
        public dalDematRejection(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Requests rejected in the period (by the checker or, in part or whole, by the
        /// registrar), by client.
        /// </summary>
        public DataTable getDematRejection(DematRejectionParam vDematRejectionParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string sql = dalDematAccept.DematColumns + " AND (D.CSTATUSFLAG = 'R' OR COALESCE(D.NREJECTEDQUANTITY, 0) > 0)"
                + dalDematAccept.Filter(vDematRejectionParam, "COALESCE(D.DREJECTIONDATE, D.DENTRYDATE)", values);
            return GetDataTable("tblDematRejection", sql + " ORDER BY D.CCLIENTBOID, D.DENTRYDATE, D.CDRFNUMBER", values.ToArray());
        }

        /// <summary>
        /// The addresses of the clients the condition names; the condition is the text src/
        /// builds (CCLIENTBOID = '...' OR ...), its quotes doubled there.
        /// </summary>
        public DataTable getClientAddressDetails(string vCondition)
        {
            return GetDataTable("ClientMaster", AddressSql + vCondition + ")", CurModUser.FirmNumber);
        }

        internal const string AddressSql = @"SELECT CCLIENTBOID AS BOID, CCLIENTADDRESS1, CCLIENTADDRESS2, CCLIENTADDRESS3, CCLIENTADDRESS4, CCLIENTPINCODE
            FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND (";
    }
}
