using System.Collections.Generic;
using System.Data;
using Model.User;

namespace DataAccessLayer.Masters
{
    /// <summary>
    /// Unverification of client accounts: a verified account (CSTATUSFLAG 'V') goes back to the
    /// makers' state 'A' and waits for a new verification.
    /// </summary>
    public class dalBoUnVerifyDetails : dalBase
    {
        public dalBoUnVerifyDetails(modUsers oUser) : base(oUser) { }

        public DataTable GetBoUnVerify()
        {
            return GetDataTable("ClientMaster", @"SELECT CDPINTERNALREFERENCENO, CCLIENTBOID, CCLIENTNAME, CMAKER, CCHECKER FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND CSTATUSFLAG = 'V' ORDER BY CCLIENTNAME", CurModUser.FirmNumber);
        }

        /// <summary>
        /// Unverifies the accounts whose BOIDs the file (under the user's output folder) lists, one a
        /// line; all or none.
        /// </summary>
        public string GetUnVerifyResult(string vFileName)
        {
            List<string> boids;
            string error = dalBoVerifyDetails.ReadBoids(CurModUser, vFileName, out boids);
            if (error != null)
                return error;
            return InTransaction((connection, transaction) =>
            {
                foreach (string boid in boids)
                    if (GetDataTable(connection, transaction, "ClientMaster", "SELECT CCLIENTBOID FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CSTATUSFLAG = 'V' FOR UPDATE",
                        CurModUser.FirmNumber, boid).Rows.Count == 0)
                        return string.Format("03Account {0} is not verified.", boid);
                foreach (string boid in boids)
                    Command(connection, transaction, "UPDATE ClientMaster SET CSTATUSFLAG = 'A', CCHECKER = NULL WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                        new object[] { CurModUser.FirmNumber, boid }).ExecuteNonQuery();
                return string.Format("99{0} account(s) unverified.", boids.Count);
            });
        }
    }
}
