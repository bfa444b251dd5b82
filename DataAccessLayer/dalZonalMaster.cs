/*
 * Lists the zone master and saves one zone per call with a single PostgreSQL upsert keyed on the
 * zone code.
 */
using System.Data;
using Model.Masters;
using Model.User;

namespace DataAccessLayer
{
    public class dalZonalMaster : dalBase
    {
        public dalZonalMaster(modUsers oUser) : base(oUser) { }

        public DataTable ZonalMaster()
        {
            return GetDataTable("ZoneMaster", "SELECT CZOCODE, CZONAME, CADDRESS1, CADDRESS2, CADDRESS3, CSTATE, CCITY, CPIN FROM ZoneMaster ORDER BY CZOCODE");
        }

        /// <summary>
        /// Adds the zone, or updates it when the code exists; "99" and the message on success.
        /// </summary>
        public string ConfigZonalMaster(modZonalMaster ZonalMaster)
        {
            // A whitespace-only code or name counts as missing, and nothing is written.
            if (string.IsNullOrWhiteSpace(ZonalMaster.CZOCODE) || string.IsNullOrWhiteSpace(ZonalMaster.CZONAME))
                return "01Zone code and name are required.";
            // ON CONFLICT (CZOCODE) needs a unique constraint or index on that column. The code is
            // trimmed before binding, so " Z1 " saves or updates Z1, while the name and address
            // are stored as given. The affected-row count is not checked.
            ExecuteNonQuery(@"INSERT INTO ZoneMaster (CZOCODE, CZONAME, CADDRESS1, CADDRESS2, CADDRESS3, CSTATE, CCITY, CPIN)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)
                ON CONFLICT (CZOCODE) DO UPDATE SET CZONAME = @p1, CADDRESS1 = @p2, CADDRESS2 = @p3, CADDRESS3 = @p4, CSTATE = @p5, CCITY = @p6, CPIN = @p7",
                ZonalMaster.CZOCODE.Trim(), ZonalMaster.CZONAME, ZonalMaster.CADDRESS1, ZonalMaster.CADDRESS2, ZonalMaster.CADDRESS3,
                ZonalMaster.CSTATE, ZonalMaster.CCITY, ZonalMaster.CPIN);
            return "99Zone saved successfully.";
        }
    }
}
