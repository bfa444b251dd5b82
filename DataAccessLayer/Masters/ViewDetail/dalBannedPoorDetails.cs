/*
 * Lists every ISIN code with its banned flag in code order, reporting a missing flag as 'N'.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetail
{
    public class dalBannedPoorDetails : dalBase
    {
        public dalBannedPoorDetails(modUsers oUser) : base(oUser) { }

        public DataTable getBAnnedPoorDetails()
        {
            return GetDataTable("ISINMaster", "SELECT CISINCODE, COALESCE(CISBANNED, 'N') AS CISBANNED FROM ISINMaster ORDER BY CISINCODE");
        }
    }
}
