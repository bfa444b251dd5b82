/*
 * Reads and saves the firm's general ledger accounts in AccountMaster. The list attaches each
 * account's branch and group names. The save passes both an insert and an update statement, with
 * the entry code, to SaveByEntryCode. Both statements take the cash/bank flag from the chosen
 * group rather than from the caller.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer
{
    public class dalGeneralAccounts : dalBase
    {
        public dalGeneralAccounts(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// LEFT JOINs keep accounts whose branch or group code is empty or has no master row; those
        /// name columns come back null. Rows are limited to the current user's firm and sorted by
        /// account code.
        /// </summary>
        public DataTable GeneralAccounts()
        {
            return GetDataTable("AccountMaster", @"SELECT A.CACCOUNTCODE, A.CBRANCHCODE AS CBRANCH, A.CACCOUNTNAME, B.CBRANCHNAME, G.CGROUPNAME AS CACCOUNTGROUPTYPE,
                A.CDPACCOUNT, A.CGROUPCODE, A.CGSTNUMBER FROM AccountMaster A LEFT JOIN BranchMaster B ON B.CBRANCHCODE = A.CBRANCHCODE
                LEFT JOIN GroupMaster G ON G.CGROUPCODE = A.CGROUPCODE WHERE A.NFIRMNUMBER = @p0 ORDER BY A.CACCOUNTCODE", CurModUser.FirmNumber);
        }

        /// <summary>
        /// NULLIF stores an empty group or branch code as NULL. CCASHBANK is looked up again from
        /// GroupMaster on both insert and update, so it becomes NULL when the group is blank or
        /// unknown. The update matches on firm and account code, so this method cannot change an
        /// account's code.
        /// </summary>
        public string ConfigGeneralAccounts(string EntryCode, string AccountCode, string AccountName, string GroupCode, string BranchCode, string GSTNumber)
        {
            return SaveByEntryCode(EntryCode,
                @"INSERT INTO AccountMaster (NFIRMNUMBER, CACCOUNTCODE, CACCOUNTNAME, CGROUPCODE, CBRANCHCODE, CGSTNUMBER, CCASHBANK)
                  VALUES (@p0, @p1, @p2, NULLIF(@p3, ''), NULLIF(@p4, ''), @p5, (SELECT CCASHBANK FROM GroupMaster WHERE CGROUPCODE = @p3))",
                @"UPDATE AccountMaster SET CACCOUNTNAME = @p2, CGROUPCODE = NULLIF(@p3, ''), CBRANCHCODE = NULLIF(@p4, ''), CGSTNUMBER = @p5,
                  CCASHBANK = (SELECT CCASHBANK FROM GroupMaster WHERE CGROUPCODE = @p3) WHERE NFIRMNUMBER = @p0 AND CACCOUNTCODE = @p1", "Account",
                CurModUser.FirmNumber, AccountCode, AccountName, GroupCode, BranchCode, GSTNumber);
        }
    }
}
