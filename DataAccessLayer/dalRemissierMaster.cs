/*
 * Pages through sub-brokers and saves one sub-broker by its code.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer
{
    public class dalRemissierMaster : dalBase
    {
        public dalRemissierMaster(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Handed to GetPage together with CREMISSIERCODE and the caller's condition arguments.
        /// </summary>
        private static readonly string[] Fields = { "CREMISSIERCODE", "CREMISSIERNAME" };

        public DataTable RemissierMaster(int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue)
        {
            return GetPage("RemissierMaster", "SELECT R.* FROM RemissierMaster R", "CREMISSIERCODE", Fields, CurrentRowNo, ConditionField, ConditionString, CondotionValue);
        }

        public string SetRemissierMaster(string EntryCode, string RemissierCode, string RemissierName, string RemissierAddress1, string RemissierAddress2, string RemissierAddress3)
        {
            // EntryCode is passed to SaveByEntryCode together with both an INSERT and an UPDATE.
            // Both bind values in the same order, so @p0 is the code in each and is the UPDATE's
            // key, which the UPDATE never changes.
            return SaveByEntryCode(EntryCode,
                @"INSERT INTO RemissierMaster (CREMISSIERCODE, CREMISSIERNAME, CREMISSIERADDRESS1, CREMISSIERADDRESS2, CREMISSIERADDRESS3)
                  VALUES (@p0, @p1, @p2, @p3, @p4)",
                @"UPDATE RemissierMaster SET CREMISSIERNAME = @p1, CREMISSIERADDRESS1 = @p2, CREMISSIERADDRESS2 = @p3, CREMISSIERADDRESS3 = @p4
                  WHERE CREMISSIERCODE = @p0", "Sub-broker", RemissierCode, RemissierName, RemissierAddress1, RemissierAddress2, RemissierAddress3);
        }
    }
}
