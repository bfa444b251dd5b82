/*
 * Handles the checker side of FreezeUnfreeze: listing entries and moving selected ones between
 * status 'A' and 'V'. The save runs inside one transaction through InTransaction. It first reads
 * and locks every selected row, checking its status and maker. Updates start only after every row
 * has passed, so a failing row returns its message before any update has been issued.
 */
using System.Collections.Generic;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Checker side of FreezeUnfreeze: entries to verify ('A') or to unverify ('V').
    /// </summary>
    public class dalFreezeUnfreezeVerify : dalBase
    {
        public dalFreezeUnfreezeVerify(modUsers oUser) : base(oUser) { }

        public DataTable getFreezeUnfreezeVerifyDetails(modFreezeUnfreezeParam vmodFreezeUnfreezeParam)
        {
            // ISVERIFY true lists the pending rows ('A') to verify. False lists the verified rows
            // ('V') to unverify.
            return GetDataTable("FreezeUnfreeze", dalFreezeUnFreezeInst.Columns + " WHERE F.NFIRMNUMBER = @p0 AND F.CSTATUSFLAG = @p1 ORDER BY F.NTRANSACTION",
                CurModUser.FirmNumber, vmodFreezeUnfreezeParam.ISVERIFY ? "A" : "V");
        }

        /// <summary>
        /// Verifies (ISVERIFY) or unverifies the listed entries by CROWID in one transaction; a maker
        /// cannot verify his own entry.
        /// </summary>
        public string SaveFreezeUnFreezeVerifyUnverifyDetails(List<modFreezeUnFreeze> vList, modFreezeUnfreezeParam vmodFreezeUnfreezeParam)
        {
            if (vList == null || vList.Count == 0) return "01No record selected.";
            bool verify = vmodFreezeUnfreezeParam.ISVERIFY;
            return InTransaction((connection, transaction) =>
            {
                List<long> keys = new List<long>();
                foreach (modFreezeUnFreeze item in vList)
                {
                    long ntransaction;
                    // The key is read from CROWID, which holds the transaction number as text.
                    // When CROWID is empty or not a number, NTRANSACTION is used instead. For
                    // example, CROWID "1234" gives key 1234.
                    if (!long.TryParse((item.CROWID ?? string.Empty).Trim(), out ntransaction)) ntransaction = item.NTRANSACTION;
                    keys.Add(ntransaction);
                    // FOR UPDATE holds the row lock until the transaction ends. This stops another
                    // checker from changing the status between this check and the update below.
                    DataTable row = GetDataTable(connection, transaction, "FreezeUnfreeze",
                        "SELECT CMAKER, CSTATUSFLAG FROM FreezeUnfreeze WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1 FOR UPDATE", CurModUser.FirmNumber, ntransaction);
                    if (row.Rows.Count == 0 || row.Rows[0]["CSTATUSFLAG"].ToString() != (verify ? "A" : "V"))
                        return "02Record " + ntransaction + (verify ? " is not pending verification." : " is not verified.");
                    // The maker check applies only to verifying and ignores case. A maker may
                    // unverify his own entry.
                    if (verify && string.Equals(row.Rows[0]["CMAKER"].ToString(), CurModUser.LoginName, System.StringComparison.OrdinalIgnoreCase))
                        return "03Maker cannot verify his own entry.";
                }
                foreach (long ntransaction in keys)
                {
                    // Verifying sets 'V' and records the checker. Unverifying returns the row to
                    // 'A' and clears CCHECKER to null, which makes it editable again by
                    // SaveFreezeDetails.
                    using (var command = Command(connection, transaction,
                        "UPDATE FreezeUnfreeze SET CSTATUSFLAG = @p2, CCHECKER = @p3 WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1",
                        new object[] { CurModUser.FirmNumber, ntransaction, verify ? "V" : "A", verify ? CurModUser.LoginName : null }))
                        command.ExecuteNonQuery();
                }
                return verify ? "99Records verified successfully." : "99Records unverified successfully.";
            });
        }
    }
}
