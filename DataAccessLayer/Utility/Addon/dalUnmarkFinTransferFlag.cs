/*
 * Reads and clears the financial transfer mark of a firm's clients. getUnmarkFinTransferFlag lists
 * the marked clients of the current user's firm, optionally narrowed to a branch and a family.
 * setUnmarkFinTransferFlag sets the mark back to 'N' for the BOIDs of a list and stamps the date
 * and the user's login. Both methods limit every row to CurModUser.FirmNumber.
 */
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.Addon;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// The clients marked for the financial transfer to LD (ClientMaster.CFINANCETRANSFER 'Y').
    /// </summary>
    public class dalUnmarkFinTransferFlag : dalBase
    {
        public dalUnmarkFinTransferFlag(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The marked clients of the branch and family (blank = all).
        /// </summary>
        public DataTable getUnmarkFinTransferFlag(UnmarkFinTransferFlagParam vUnmarkFinTransferFlagParam)
        {
            // A null or blank branch or family becomes '', which makes that condition true for
            // every client. TRANSFER is always 1 here, since only 'Y' rows pass the filter.
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CLDCLIENTCODE, B.CBRANCHNAME AS BRANCHNAME, F.CFAMILYNAME AS FAMILYNAME,
                CASE WHEN C.CFINANCETRANSFER = 'Y' THEN 1 ELSE 0 END AS TRANSFER
                FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
                WHERE C.NFIRMNUMBER = @p0 AND C.CFINANCETRANSFER = 'Y' AND (@p1 = '' OR C.CBRANCHCODE = @p1) AND (@p2 = '' OR C.CFAMILYCODE = @p2)
                ORDER BY C.CCLIENTBOID", CurModUser.FirmNumber, (vUnmarkFinTransferFlagParam.CBRANCHCODE ?? string.Empty).Trim(),
                (vUnmarkFinTransferFlagParam.CFAMILYCODE ?? string.Empty).Trim());
        }

        /// <summary>
        /// Unmarks the clients of UnmarkList.
        /// </summary>
        public string setUnmarkFinTransferFlag(UnmarkFinTransferFlagParam vUnmarkFinTransferFlagParam)
        {
            // A null list counts as empty, and each BOID is trimmed, blanks dropped and duplicates
            // removed: [" 12 ", "12", ""] gives ["12"].
            string[] boids = (vUnmarkFinTransferFlagParam.UnmarkList ?? Enumerable.Empty<modUnmarkFinTransferFlag>().ToList())
                .Select(c => (c.CCLIENTBOID ?? string.Empty).Trim()).Where(b => b.Length > 0).Distinct().ToArray();
            // The reply starts with a two-digit code: 01 or 02 when nothing changed, 99 on
            // success.
            if (boids.Length == 0)
                return "01No client selected.";
            // The 'Y' condition keeps clients that are already unmarked out of the update, so
            // count is the number of clients actually changed. The array is matched through
            // ANY(@p1).
            int count = ExecuteNonQuery(@"UPDATE ClientMaster SET CFINANCETRANSFER = 'N', DMODIFIEDDATE = CURRENT_DATE, CMODIFIEDBY = @p2
                WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = ANY(@p1) AND CFINANCETRANSFER = 'Y'", CurModUser.FirmNumber, boids, CurModUser.LoginName);
            if (count == 0)
                return "02None of the selected clients is marked for the financial transfer.";
            return string.Format("99Financial transfer flag removed from {0} client(s).", count);
        }
    }
}
