/*
 * Pages through branches with the name of each branch's region, and saves a branch by its code.
 * Saving inserts a new branch or overwrites every other column of an existing one.
 */
using System.Data;
using Model.Masters;
using Model.User;

namespace DataAccessLayer
{
    public class dalBranchMaster : dalBase
    {
        public dalBranchMaster(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Columns handed to GetPage together with the caller's condition field, operator and
        /// value. CBRANCHCODE is passed to it separately.
        /// </summary>
        private static readonly string[] Fields = { "CBRANCHCODE", "CBRANCHNAME", "CBRANCHCITY", "CBRANCHSTATE", "CROCODE", "CRONAME", "CBRANCHSTATUS" };

        public DataTable BranchMaster(int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue)
        {
            // The LEFT JOIN keeps branches that have no region code or whose region is missing
            // from RegionMaster; for those, CRONAME is null.
            return GetPage("BranchMaster", @"SELECT B.*, R.CRONAME FROM BranchMaster B LEFT JOIN RegionMaster R ON R.CROCODE = B.CROCODE",
                "CBRANCHCODE", Fields, CurrentRowNo, ConditionField, ConditionString, CondotionValue);
        }

        public string ConfigBranchMaster(modBranch branch)
        {
            // The arguments after the SQL bind to @p0..@p19 in the order listed. On a duplicate
            // CBRANCHCODE, every other column is replaced, blanks included. NULLIF turns an empty
            // region code into NULL, so a branch can be saved without a region.
            return SaveByEntryCode("E", null, @"INSERT INTO BranchMaster (CBRANCHCODE, CBRANCHNAME, CBRANCHADDRESS1, CBRANCHADDRESS2, CBRANCHADDRESS3, CBRANCHCITY,
                CBRANCHSTATE, CBRANCHCOUNTRY, CBRANCHZIP, CBRANCHPHONE1, CBRANCHFAX, CBRANCHEMAIL, CROCODE, DACTIVATEDATE, DDEACTIVATEDATE, CREMARKS,
                CBRANCHSTATUS, CCONTACTPERSON, CDESIGNATION, CPERSONTRAINEDIN)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, NULLIF(@p12, ''), @p13, @p14, @p15, @p16, @p17, @p18, @p19)
                ON CONFLICT (CBRANCHCODE) DO UPDATE SET CBRANCHNAME = @p1, CBRANCHADDRESS1 = @p2, CBRANCHADDRESS2 = @p3, CBRANCHADDRESS3 = @p4,
                CBRANCHCITY = @p5, CBRANCHSTATE = @p6, CBRANCHCOUNTRY = @p7, CBRANCHZIP = @p8, CBRANCHPHONE1 = @p9, CBRANCHFAX = @p10, CBRANCHEMAIL = @p11,
                CROCODE = NULLIF(@p12, ''), DACTIVATEDATE = @p13, DDEACTIVATEDATE = @p14, CREMARKS = @p15, CBRANCHSTATUS = @p16, CCONTACTPERSON = @p17,
                CDESIGNATION = @p18, CPERSONTRAINEDIN = @p19", "Branch",
                branch.CBRANCHCODE, branch.CBRANCHNAME, branch.CBRANCHADDRESS1, branch.CBRANCHADDRESS2, branch.CBRANCHADDRESS3, branch.CBRANCHCITY,
                branch.CBRANCHSTATE, branch.CBRANCHCOUNTRY, branch.CBRANCHZIP, branch.CBRANCHPHONE1, branch.CBRANCHFAX, branch.CBRANCHEMAIL, branch.CROCODE,
                branch.DACTIVATEDATE, branch.DDEACTIVATEDATE, branch.CREMARKS, branch.CBRANCHSTATUS, branch.CCONTACTPERSON, branch.CDESIGNATION, branch.CPERSONTRAINEDIN);
        }
    }
}
