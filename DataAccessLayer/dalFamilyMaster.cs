/*
 * Pages through families with their branch names, and saves a family with a single
 * insert-or-update statement.
 */
using System.Data;
using Model.Masters;
using Model.User;

namespace DataAccessLayer
{
    public class dalFamilyMaster : dalBase
    {
        public dalFamilyMaster(modUsers oUser) : base(oUser) { }

        private static readonly string[] Fields = { "CFAMILYCODE", "CFAMILYNAME", "CBRANCHCODE", "CBRANCHNAME", "CCITY", "CSTATE" };

        public DataTable FamilyMaster(int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue)
        {
            // The inner join to BranchMaster drops any family whose branch code has no branch row.
            // Paging is keyed on CFAMILYCODE, with Fields passed alongside the condition
            // arguments.
            return GetPage("FamilyMaster", @"SELECT F.*, B.CBRANCHNAME FROM FamilyMaster F JOIN BranchMaster B ON B.CBRANCHCODE = F.CBRANCHCODE",
                "CFAMILYCODE", Fields, CurrentRowNo, ConditionField, ConditionString, CondotionValue);
        }

        public string ConfigFamilyMaster(modFamilyMaster family)
        {
            // SaveByEntryCode gets "E" and no separate update statement. ON CONFLICT on
            // CFAMILYCODE updates an existing family in place, so saving code F1 twice leaves one
            // row holding the second call's values. The fourteen values bind to @p0..@p13 in
            // column order.
            return SaveByEntryCode("E", null, @"INSERT INTO FamilyMaster (CFAMILYCODE, CFAMILYNAME, CBRANCHCODE, CADDRESS1, CADDRESS2, CADDRESS3, CCOUNTRY, CSTATE,
                CCITY, CPIN, DACTIVATEDATE, DDEACTIVATEDATE, CCONTACTPERSON, CDESIGNATION)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)
                ON CONFLICT (CFAMILYCODE) DO UPDATE SET CFAMILYNAME = @p1, CBRANCHCODE = @p2, CADDRESS1 = @p3, CADDRESS2 = @p4, CADDRESS3 = @p5,
                CCOUNTRY = @p6, CSTATE = @p7, CCITY = @p8, CPIN = @p9, DACTIVATEDATE = @p10, DDEACTIVATEDATE = @p11, CCONTACTPERSON = @p12, CDESIGNATION = @p13",
                "Family", family.CFAMILYCODE, family.CFAMILYNAME, family.CBRANCHCODE, family.CADDRESS1, family.CADDRESS2, family.CADDRESS3, family.CCOUNTRY,
                family.CSTATE, family.CCITY, family.CPIN, family.DACTIVATEDATE, family.DDEACTIVATEDATE, family.CCONTACTPERSON, family.CDESIGNATION);
        }
    }
}
