/*
 * Reads clients of the current user's firm for signature scanning: those whose holders still lack
 * a scanned signature, and a single client looked up by BOID or DP reference for a rescan.
 */
using System.Data;
using Model.User;

namespace DataAccessLayer.Masters.SetupAcccounts.BoAccounts
{
    public class dalBoSignatureScan : dalBase
    {
        public dalBoSignatureScan(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Clients with a holder whose signature is not scanned yet; ISSCANNED "Y" when the first
        /// holder's is.
        /// </summary>
        public DataTable getPendingSigntureClients()
        {
            // The VALUES list pairs holder flags with names, and the first holder gets the
            // constant 'X' so it always counts. The second and third holders count only when their
            // name is not blank. A client is listed when any counted holder has no
            // CustomerSignMaster row with its flag.
            return GetDataTable("ClientMaster", @"SELECT C.CDPINTERNALREFERENCENO, C.CCLIENTBOID, C.CCLIENTNAME, COALESCE(NULLIF(TRIM(C.CPOAFLAG), ''), 'N') AS CPOAFLAG,
                CASE WHEN EXISTS (SELECT 1 FROM CustomerSignMaster S WHERE S.CCLIENTBOID = C.CCLIENTBOID AND S.CHOLDERFLAG = 'F') THEN 'Y' ELSE 'N' END AS ISSCANNED
                FROM ClientMaster C WHERE C.NFIRMNUMBER = @p0 AND EXISTS (SELECT 1 FROM (VALUES ('F', 'X'), ('S', C.CSECONDHOLDERNAME), ('T', C.CTHIRDHOLDERNAME)) H (CHOLDERFLAG, CNAME)
                    WHERE TRIM(COALESCE(H.CNAME, '')) <> '' AND NOT EXISTS (SELECT 1 FROM CustomerSignMaster S WHERE S.CCLIENTBOID = C.CCLIENTBOID AND S.CHOLDERFLAG = H.CHOLDERFLAG))
                ORDER BY C.CCLIENTBOID", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The client of the BOID or DP internal reference number.
        /// </summary>
        public DataTable getReScanClientDetails(string vClientID)
        {
            // The trimmed value is compared with both the BOID and the DP reference, and null
            // becomes ''.
            return GetDataTable("ClientMaster", @"SELECT CCLIENTBOID, CCLIENTNAME, CDPINTERNALREFERENCENO FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND (CCLIENTBOID = TRIM(@p1) OR CDPINTERNALREFERENCENO = TRIM(@p1)) ORDER BY CCLIENTBOID", CurModUser.FirmNumber, vClientID ?? string.Empty);
        }
    }
}
