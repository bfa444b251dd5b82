/*
 * Compares the SPICE POA flag of each DP client with the flag of its linked client in an LD firm's
 * database, and writes chosen flags back there. The read takes the user's firm's clients that
 * carry an LD code and looks each up in the map from dalClientAccountVerification.LDClients. It
 * marks a client "M" when the two flags agree. The save opens its own connection on the user's LD
 * connection string and applies every update in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer.Utility.Addon;
using Model.User;
using Model.Utility;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The SPICE POA flag of DP clients (ClientMaster.NSPICEPOAREG) against the flag of their LD
    /// client (LD ClientMaster.SPICEPOA).
    /// </summary>
    public class dalClientSpicePOAVerification : dalBase
    {
        public dalClientSpicePOAVerification(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Each DP client with an LD code; "U" when the LD firm lacks the code or its flag differs.
        /// </summary>
        public DataTable getClientSpicePOAVerification(ClientSpicePOAVerificationParam vClientSpicePOAVerificationParam)
        {
            // The trimmed firm picks the LD clients and also fills the LDFIRM column through @p1.
            string firm = (vClientSpicePOAVerificationParam.CLDFIRMNUMBER ?? string.Empty).Trim();
            Dictionary<string, DataRow> ld = dalClientAccountVerification.LDClients(CurModUser.CLDCONNECTIONSTRING, firm);
            // Clients with a blank LD code are left out. Dpspicepoa becomes 1 for any nonzero
            // NSPICEPOAREG and 0 for zero or null. The LD columns start as '' and 0 with 'U', and
            // the loop fills them.
            DataTable dt = GetDataTable("ClientMaster", @"SELECT CCLIENTBOID AS DPID, CCLIENTNAME AS CLIENTNAME, @p1 AS LDFIRM, TRIM(CLDCLIENTCODE) AS OOWNCODE,
                '' AS FIBSACCT, CASE WHEN COALESCE(NSPICEPOAREG, 0) = 0 THEN 0 ELSE 1 END AS Dpspicepoa, 0 AS Ldspicepoa, 'U' AS MATCH_UNMATCH
                FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND COALESCE(TRIM(CLDCLIENTCODE), '') <> '' ORDER BY CCLIENTBOID", CurModUser.FirmNumber, firm);
            foreach (DataRow row in dt.Rows)
            {
                DataRow client;
                // The lookup key is the trimmed LD code, and a client absent from the LD map keeps
                // 'U' and Ldspicepoa 0.
                if (!ld.TryGetValue(row["OOWNCODE"].ToString(), out client))
                    continue;
                row["FIBSACCT"] = Convert.ToString(client["FIBSACCT"]).Trim();
                // The LD value is stored as read, without turning it into 0/1, so an LD value of 2
                // against a DP value of 1 stays "U".
                row["Ldspicepoa"] = Convert.ToInt32(client["SPICEPOA"]);
                if (Convert.ToInt32(row["Ldspicepoa"]) == Convert.ToInt32(row["Dpspicepoa"]))
                    row["MATCH_UNMATCH"] = "M";
            }
            return dt;
        }

        /// <summary>
        /// Writes the chosen LD flag (NLDSPICEPOA) of each row to its LD client; all rows or none.
        /// </summary>
        public string setClientAccountVerification(List<modClientSpicePOAVerification> lstClientSpicePOAVerification)
        {
            // A null list counts as empty, and rows without an LD code are dropped silently.
            List<modClientSpicePOAVerification> rows = (lstClientSpicePOAVerification ?? new List<modClientSpicePOAVerification>())
                .Where(r => !string.IsNullOrWhiteSpace(r.CLDCLIENTCODE)).ToList();
            if (rows.Count == 0)
                return "01No client selected.";
            if (string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
                return "02The LD connection is not set.";
            // This connection comes from the user's LD connection string, so the updates reach the
            // LD database, not the DP one.
            using (NpgsqlConnection connection = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
            {
                connection.Open();
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    // Any nonzero NLDSPICEPOA is written as 1. On the first code not found, the
                    // method returns before Commit, so none of this call's updates are committed.
                    foreach (modClientSpicePOAVerification row in rows)
                        if (ExecuteNonQuery(connection, transaction, "UPDATE ClientMaster SET SPICEPOA = @p2 WHERE FIRMNUMBER = @p0 AND OOWNCODE = @p1",
                            (row.CLDFIRMNUMBER ?? string.Empty).Trim(), row.CLDCLIENTCODE.Trim(), row.NLDSPICEPOA == 0 ? 0 : 1) == 0)
                            return string.Format("03LD code {0} not found in LD firm {1}.", row.CLDCLIENTCODE.Trim(), (row.CLDFIRMNUMBER ?? string.Empty).Trim());
                    transaction.Commit();
                    // The count is the rows left after dropping those with a blank LD code.
                    return string.Format("99SPICE POA flag saved for {0} LD client(s).", rows.Count);
                }
            }
        }
    }
}
