/*
 * Lists regions with their zone name and saves a region by its code.
 */
using System.Data;
using Model.Masters;
using Model.User;

namespace DataAccessLayer
{
    public class dalRegionMaster : dalBase
    {
        public dalRegionMaster(modUsers oUser) : base(oUser) { }

        public DataTable RegionMaster()
        {
            // The left join keeps regions with no zone, whose CZONAME is then null.
            return GetDataTable("RegionMaster", @"SELECT R.CROCODE, R.CRONAME, R.CADDRESS1, R.CADDRESS2, R.CADDRESS3, R.CSTATE, R.CCITY, R.CPIN, R.CZOCODE, Z.CZONAME
                FROM RegionMaster R LEFT JOIN ZoneMaster Z ON Z.CZOCODE = R.CZOCODE ORDER BY R.CROCODE");
        }

        public string ConfigRegionMaster(modRegionMaster region)
        {
            // Entry code "E" is passed with no separate insert statement, only this upsert; an
            // existing code has every field overwritten, and an empty zone code is stored as NULL.
            return SaveByEntryCode("E", null, @"INSERT INTO RegionMaster (CROCODE, CRONAME, CADDRESS1, CADDRESS2, CADDRESS3, CSTATE, CCITY, CPIN, CZOCODE)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, NULLIF(@p8, ''))
                ON CONFLICT (CROCODE) DO UPDATE SET CRONAME = @p1, CADDRESS1 = @p2, CADDRESS2 = @p3, CADDRESS3 = @p4, CSTATE = @p5, CCITY = @p6, CPIN = @p7,
                CZOCODE = NULLIF(@p8, '')", "Region",
                region.CROCODE, region.CRONAME, region.CADDRESS1, region.CADDRESS2, region.CADDRESS3, region.CSTATE, region.CCITY, region.CPIN, region.CZOCODE);
        }
    }
}
