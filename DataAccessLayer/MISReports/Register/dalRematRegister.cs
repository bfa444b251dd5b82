/*
 * Lists the remat requests by pairing dalDematAccept's shared remat columns and date filter on the
 * entry date with one growing parameter list, then sorting by entry date, client and request
 * number.
 */
using System.Collections.Generic;
using System.Data;
using DataAccessLayer.MainReports.Letters;
using Model.MISReports.Register;
using Model.User;

namespace DataAccessLayer.MISReports.Register
{
    public class dalRematRegister : dalBase
    {
        public dalRematRegister(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The remat requests entered in the period, valued at the ISIN's last closing rate.
        /// </summary>
        public DataTable getRematRegisterDetails(modRematRegisterParam vmodRematRegisterParam)
        {
            // The firm number goes first so it binds as @p0; Filter receives this same list, so
            // any values it adds follow in order.
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string sql = dalDematAccept.RematColumns + dalDematAccept.Filter(vmodRematRegisterParam, "D.DENTRYDATE", values);
            // The ORDER BY is appended only after the filter.
            return GetDataTable("RematRegister", sql + " ORDER BY D.DENTRYDATE, D.CCLIENTBOID, D.CRRFNUMBER", values.ToArray());
        }
    }
}
