/*
 * Reads the current firm's rejected remat requests and their clients' addresses. It reuses the
 * column list and date filter of dalDematAccept and the address query of dalDematRejection.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalRematRejection : dalBase
    {
        public dalRematRejection(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Remat requests rejected in the period (by the checker or the registrar), by client.
        /// </summary>
        public DataTable getRematRejectionDetails(RematRejectionParam vRematRejectionParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            // A request counts if its status is 'R' or any quantity was rejected. The date tested
            // is the rejection date, or the entry date when the rejection date is null.
            string sql = dalDematAccept.RematColumns + " AND (D.CSTATUSFLAG = 'R' OR COALESCE(D.NREJECTEDQUANTITY, 0) > 0)"
                + dalDematAccept.Filter(vRematRejectionParam, "COALESCE(D.DREJECTIONDATE, D.DENTRYDATE)", values);
            return GetDataTable("tblRematRejection", sql + " ORDER BY D.CCLIENTBOID, D.DENTRYDATE, D.CRRFNUMBER", values.ToArray());
        }

        /// <summary>
        /// As dalDematRejection.getClientAddressDetails.
        /// </summary>
        public DataTable getClientAddressDetails(string vCondition)
        {
            // The SQL is AddressSql, then vCondition exactly as given, then a closing bracket; the
            // firm number is the only parameter.
            return GetDataTable("ClientMaster", dalDematRejection.AddressSql + vCondition + ")", CurModUser.FirmNumber);
        }
    }
}
