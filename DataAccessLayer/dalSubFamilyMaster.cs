/*
 * Reads and saves sub-family master rows. SubFamilyMaster lists each sub-family with its family's
 * name. ConfigSubFamilyMaster gives SaveByEntryCode the EntryCode, an INSERT and an UPDATE
 * statement, and one shared list of values.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer
{
    public class dalSubFamilyMaster : dalBase
    {
        public dalSubFamilyMaster(modUsers oUser) : base(oUser) { }

        public DataTable SubFamilyMaster()
        {
            // The LEFT JOIN keeps a sub-family whose family code has no FamilyMaster row; its
            // CFAMILYNAME then comes back null.
            return GetDataTable("SubFamilyMaster", @"SELECT S.CSUBFAMILYCODE, S.CSUBFAMILYNAME, S.CFAMILYCODE, F.CFAMILYNAME, S.CADDRESS1, S.CADDRESS2, S.CADDRESS3,
                S.CCOUNTRY, S.CSTATE, S.CCITY, S.CPIN FROM SubFamilyMaster S LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = S.CFAMILYCODE ORDER BY S.CSUBFAMILYCODE");
        }

        public string ConfigSubFamilyMaster(string EntryCode, string SubFamilyCode, string SubFamilyName, string FamilyCode, string SubFamilyAddress1,
            string SubFamilyAddress2, string SubFamilyAddress3, string SubFamilyCity, string SubFamilyState, string SubFamilyCountry, string SubFamilyPinCode)
        {
            // Both statements bind the same ten values by position, from @p0 (code) to @p9 (PIN).
            // The UPDATE keys on @p0. The arguments below must keep city, state and country as
            // @p6, @p7 and @p8, which is not the column order of the list query.
            return SaveByEntryCode(EntryCode,
                @"INSERT INTO SubFamilyMaster (CSUBFAMILYCODE, CSUBFAMILYNAME, CFAMILYCODE, CADDRESS1, CADDRESS2, CADDRESS3, CCITY, CSTATE, CCOUNTRY, CPIN)
                  VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                @"UPDATE SubFamilyMaster SET CSUBFAMILYNAME = @p1, CFAMILYCODE = @p2, CADDRESS1 = @p3, CADDRESS2 = @p4, CADDRESS3 = @p5, CCITY = @p6,
                  CSTATE = @p7, CCOUNTRY = @p8, CPIN = @p9 WHERE CSUBFAMILYCODE = @p0", "Sub-family",
                SubFamilyCode, SubFamilyName, FamilyCode, SubFamilyAddress1, SubFamilyAddress2, SubFamilyAddress3, SubFamilyCity, SubFamilyState,
                SubFamilyCountry, SubFamilyPinCode);
        }
    }
}
