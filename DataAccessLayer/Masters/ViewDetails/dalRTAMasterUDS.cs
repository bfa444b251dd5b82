using System;
using System.Collections.Generic;
using System.Data;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetails
{
    public class dalRTAMasterUDS : dalBase
    {
        public dalRTAMasterUDS(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Registrar data whose RTA code ("RTA"), ISIN ("ISIN") or DRN (anything else) starts with
        /// the code (blank = all), entered between the dates given: the RTAs, the ISINs with their
        /// RTA, or the DRNs.
        /// </summary>
        public DataTable getRTAMaster(string vCode, string vSearchFor, DateTime? FromDate, DateTime? ToDate)
        {
            string select = vSearchFor == "RTA" ? "SELECT DISTINCT U.CRTACODE, R.CRTANAME"
                : vSearchFor == "ISIN" ? "SELECT DISTINCT U.CISINCODE, U.CRTACODE, R.CRTANAME"
                : "SELECT U.CDRNCODE, U.CRTACODE, U.CISINCODE, R.CRTANAME";
            string field = vSearchFor == "RTA" ? "U.CRTACODE" : vSearchFor == "ISIN" ? "U.CISINCODE" : "U.CDRNCODE";
            List<object> values = new List<object> { (vCode ?? string.Empty).Trim() };
            string where = " WHERE UPPER(" + field + ") LIKE UPPER(@p0) || '%'";
            if (FromDate.HasValue)
            {
                values.Add(FromDate.Value.Date);
                where += " AND U.DENTRYDATE >= @p" + (values.Count - 1);
            }
            if (ToDate.HasValue)
            {
                values.Add(ToDate.Value.Date);
                where += " AND U.DENTRYDATE <= @p" + (values.Count - 1);
            }
            return GetDataTable("RTAUDSData", select + " FROM RTAUDSData U LEFT JOIN RTAMaster R ON R.CRTACODE = U.CRTACODE" + where, values.ToArray());
        }
    }
}
