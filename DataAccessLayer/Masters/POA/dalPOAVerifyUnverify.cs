/*
 * Checker side of POA link changes. One query lists the changes awaiting a checker, or the
 * verified ones, for the firm's clients. A save sets or clears the checker on one link inside a
 * transaction. It then recomputes the client's POA flag from its verified additions, on the same
 * transaction, so the flag reflects only checked links.
 */
using System.Data;
using Model.Masters.POA;
using Model.Settings;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters.POA
{
    public class dalPOAVerifyUnverify : dalBase
    {
        public dalPOAVerifyUnverify(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Verify: the POA link changes of the company's clients that wait for a checker. UnVerify:
        /// the verified ones.
        /// </summary>
        public DataTable getVerifyUnverifyRecords(ApproveType vApproveType)
        {
            // One of two fixed conditions is appended, chosen by the enum, and any value other
            // than Verify lists verified rows. The inner join on ClientMaster limits rows to the
            // user's firm.
            return GetDataTable("POAdetails", @"SELECT D.CCLIENTBOID, C.CCLIENTNAME, D.CHOLDERFLAG AS HOLDERFLAG, D.CADDDELFLAG AS ADDDELFLAG,
                COALESCE(D.CPOATYPE, P.CPOAIDTYPE) AS POATYPE, D.CPOAID, P.CPOANAME, D.CMAKER, C.CSECONDHOLDERNAME AS CSECONDHOLDER,
                C.CTHIRDHOLDERNAME AS CTHIRDHOLDER, D.CCHECKER
                FROM POADetails D JOIN POAMaster P ON P.CPOAID = D.CPOAID
                JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = D.CCLIENTBOID
                WHERE " + (vApproveType == ApproveType.Verify ? "D.CMAKER IS NOT NULL AND D.CCHECKER IS NULL" : "D.CCHECKER IS NOT NULL") + @"
                ORDER BY D.CCLIENTBOID, D.CHOLDERFLAG, D.CPOAID", CurModUser.FirmNumber);
        }

        /// <summary>
        /// A change listed without a checker is verified by the user (who must not be its maker); one
        /// listed with its checker is unverified. The client's POA flag follows its verified links.
        /// </summary>
        public string SavePOAVerifyUnverify(modPOAVerify vPOAVerify)
        {
            string boid = (vPOAVerify.CBOID ?? string.Empty).Trim();
            string holder = (vPOAVerify.CHOLDER ?? string.Empty).Trim().ToUpper();
            string poaId = (vPOAVerify.CPOAID ?? string.Empty).Trim();
            // A blank checker on the submitted row means verify. Any checker value means unverify.
            bool verify = string.IsNullOrWhiteSpace(vPOAVerify.CCHECKER);
            return InTransaction((connection, transaction) =>
            {
                // FOR UPDATE locks the link row until the transaction ends. Two checkers acting on
                // the same link take turns, and the second sees the first's result.
                DataTable link = GetDataTable(connection, transaction, "POADetails",
                    "SELECT CMAKER, CCHECKER FROM POADetails WHERE CCLIENTBOID = @p0 AND CHOLDERFLAG = @p1 AND CPOAID = @p2 FOR UPDATE", boid, holder, poaId);
                if (link.Rows.Count == 0)
                    return "01POA change not found.";
                // A link counts as verified when its stored checker is not null.
                bool verified = link.Rows[0]["CCHECKER"] != System.DBNull.Value;
                if (verify && verified)
                    return "02The POA change is already verified.";
                // Maker and checker must differ. The comparison is exact on the login name.
                if (verify && System.Convert.ToString(link.Rows[0]["CMAKER"]) == CurModUser.LoginName)
                    return "03The maker of a change cannot verify it.";
                // Unverify only needs the link to be verified at the moment.
                if (!verify && !verified)
                    return "04The POA change is not verified.";
                // Unverify stores null, which returns the change to the verify list.
                Command(connection, transaction, "UPDATE POADetails SET CCHECKER = @p3 WHERE CCLIENTBOID = @p0 AND CHOLDERFLAG = @p1 AND CPOAID = @p2",
                    new object[] { boid, holder, poaId, verify ? CurModUser.LoginName : null }).ExecuteNonQuery();
                // Runs on the same connection and transaction as the checker update, so the flag
                // sees that update.
                SetPOAFlag(connection, transaction, CurModUser.FirmNumber, boid);
                return verify ? "99POA change verified successfully." : "99POA change unverified successfully.";
            });
        }

        /// <summary>
        /// The client's POA flag follows its verified links.
        /// </summary>
        internal static void SetPOAFlag(NpgsqlConnection connection, NpgsqlTransaction transaction, int vFirmNumber, string vBoid)
        {
            // Y when at least one link of the BOID is an addition with a checker. Pending
            // additions and verified removals don't count. For example, a verified A link plus a
            // verified D link gives Y, while a single unverified A link gives N.
            Command(connection, transaction, @"UPDATE ClientMaster C SET CPOAFLAG = CASE WHEN EXISTS (SELECT 1 FROM POADetails D WHERE D.CCLIENTBOID = C.CCLIENTBOID
                AND D.CADDDELFLAG = 'A' AND D.CCHECKER IS NOT NULL) THEN 'Y' ELSE 'N' END WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1",
                new object[] { vFirmNumber, vBoid }).ExecuteNonQuery();
        }
    }
}
