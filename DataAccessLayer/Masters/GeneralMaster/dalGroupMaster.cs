/*
 * Lists the group master in code order and saves one group through the inherited SaveByEntryCode,
 * as a single upsert keyed on the group code, so adding and editing share one statement.
 */
using System.Data;
using Model.Masters.GeneralMaster;
using Model.User;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalGroupMaster : dalBase
    {
        public dalGroupMaster(modUsers oUser) : base(oUser) { }

        public DataTable GroupMaster()
        {
            return GetDataTable("GroupMaster", "SELECT CGROUPCODE, CGROUPNAME, CREMARKS FROM GroupMaster ORDER BY CGROUPCODE");
        }

        /// <summary>
        /// Adds the group, or edits the one of the same code.
        /// </summary>
        public string ConfigGroupMaster(modGroupMaster group)
        {
            // Only the edit-side statement is passed. ON CONFLICT also inserts codes that are new.
            // The code is trimmed and upper-cased before the conflict check, so ' ab' and 'AB'
            // reach the same row.
            return SaveByEntryCode("E", null, @"INSERT INTO GroupMaster (CGROUPCODE, CGROUPNAME, CREMARKS) VALUES (UPPER(TRIM(@p0)), @p1, @p2)
                ON CONFLICT (CGROUPCODE) DO UPDATE SET CGROUPNAME = @p1, CREMARKS = @p2",
                "Group", group.CGROUPCODE, group.CGROUPNAME, group.CREMARKS);
        }
    }
}
