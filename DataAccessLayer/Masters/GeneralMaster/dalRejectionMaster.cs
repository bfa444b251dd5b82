/*
 * Lists rejection codes with their reasons in code order and saves one as an upsert keyed on the
 * code.
 */
using System.Data;
using Model.Masters.GeneralMaster;
using Model.User;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalRejectionMaster : dalBase
    {
        public dalRejectionMaster(modUsers oUser) : base(oUser) { }

        public DataTable GetRejectionMaster()
        {
            return GetDataTable("RejectionMaster", "SELECT CREJECTIONCODE, CREJECTIONREASON FROM RejectionMaster ORDER BY CREJECTIONCODE");
        }

        /// <summary>
        /// Adds the rejection code, or edits the reason of the one of the same code.
        /// </summary>
        public string ConfigRejectionMaster(modRejectionDetails rejection)
        {
            // The code is trimmed and upper-cased before the insert and the conflict check. Saving
            // an existing code replaces its reason instead of adding a second row.
            return SaveByEntryCode("E", null, @"INSERT INTO RejectionMaster (CREJECTIONCODE, CREJECTIONREASON) VALUES (UPPER(TRIM(@p0)), @p1)
                ON CONFLICT (CREJECTIONCODE) DO UPDATE SET CREJECTIONREASON = @p1",
                "Rejection code", rejection.CREJECTIONCODE, rejection.CREJECTIONREASON);
        }
    }
}
