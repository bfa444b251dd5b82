/*
 * Lists the narration codes with their descriptions and saves one by upserting on the code.
 */
using System.Data;
using Model.Masters.GeneralMaster;
using Model.User;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalNarrationMaster : dalBase
    {
        public dalNarrationMaster(modUsers oUser) : base(oUser) { }

        public DataTable NarrationMaster()
        {
            return GetDataTable("NarrationMaster", "SELECT CNACODE, CNADESC FROM NarrationMaster ORDER BY CNACODE");
        }

        /// <summary>
        /// Adds the narration, or edits the one of the same code.
        /// </summary>
        public string ConfigNarrationMaster(modNarrationMaster narration)
        {
            // The model's narration code and description fill CNACODE and CNADESC. The code is
            // stored trimmed and upper-cased, so ' ab' and 'AB' reach the same row.
            return SaveByEntryCode("E", null, @"INSERT INTO NarrationMaster (CNACODE, CNADESC) VALUES (UPPER(TRIM(@p0)), @p1)
                ON CONFLICT (CNACODE) DO UPDATE SET CNADESC = @p1",
                "Narration", narration.CNARRATIONCODE, narration.CNARRATIONDESC);
        }
    }
}
