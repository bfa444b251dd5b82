/*
 * Reads ISINs with their security status and that status's description, either all of them in code
 * order or the one whose code is given.
 */
using System.Data;
using Model.Masters;
using Model.User;

namespace DataAccessLayer.Masters.ViewDetail
{
    public class dalCDSLISINMasterDetails : dalBase
    {
        public dalCDSLISINMasterDetails(modUsers oUser) : base(oUser) { }

        private const string IsinSelect = @"SELECT I.CISINCODE, I.CCOMPANYNAME AS CISINNAME, I.CSECURITYSTATUS, S.CDPSTATUSDESCRIPTION AS CSECURITYSTATUSDESCRIPTION
            FROM ISINMaster I LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = I.CSECURITYSTATUS";

        public DataTable getAllCDSLIsinDetails()
        {
            return GetDataTable("ISINMaster", IsinSelect + " ORDER BY I.CISINCODE");
        }

        public DataTable getCDSLIsinDetail(modCDSLISINMaster vISIN)
        {
            // The code is trimmed and upper-cased in SQL before comparing, so padded or lower-case
            // input still matches; a null code is sent as an empty string.
            return GetDataTable("ISINMaster", IsinSelect + " WHERE I.CISINCODE = UPPER(TRIM(@p0))", vISIN.CISINCODE ?? string.Empty);
        }
    }
}
