/*
 * Compares DP clients' stored LD codes with the clients of a firm in a second PostgreSQL database,
 * reached through the user's LD connection string, and saves new codes. LDClients loads that
 * firm's clients once per call into a dictionary keyed by trimmed code. The listing marks rows
 * against that dictionary, and the save refuses codes missing from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.Addon;
using Npgsql;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// DP clients with an LD code against the clients of an LD firm (the LD database of the user's
    /// CLDCONNECTIONSTRING).
    /// </summary>
    public class dalClientAccountVerification : dalBase
    {
        public dalClientAccountVerification(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The LD clients of a firm: code → name.
        /// </summary>
        internal static Dictionary<string, DataRow> LDClients(string vLDConnectionString, string vLDFirmNumber)
        {
            // Keys ignore case, so code ab12 matches AB12. A blank connection string gives an
            // empty dictionary, which leaves every listed client U and refuses every save.
            Dictionary<string, DataRow> clients = new Dictionary<string, DataRow>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(vLDConnectionString))
                return clients;
            // This connection is opened and disposed here, apart from the base class's own, and
            // the read runs without a transaction.
            using (NpgsqlConnection connection = new NpgsqlConnection(vLDConnectionString))
            {
                connection.Open();
                foreach (DataRow row in GetDataTable(connection, null, "ClientMaster", @"SELECT OOWNCODE, FIBSACCT, PANGIR, LDSTATUS, POA, SPICEPOA, RESTRICTOUTWARD
                    FROM ClientMaster WHERE FIRMNUMBER = @p0", (vLDFirmNumber ?? string.Empty).Trim()).Rows)
                    clients[row["OOWNCODE"].ToString().Trim()] = row;
            }
            return clients;
        }

        /// <summary>
        /// Each DP client with an LD code; "M" when the firm has that code under the same name,
        /// "U" otherwise.
        /// </summary>
        public DataTable getClientAccountVerification(ClientAccountVerificationParam vClientAccountVerificationParam)
        {
            string firm = (vClientAccountVerificationParam.CLDFIRMNUMBER ?? string.Empty).Trim();
            Dictionary<string, DataRow> ld = LDClients(CurModUser.CLDCONNECTIONSTRING, firm);
            // Clients with a blank or null LD code are left out. FIBSACCT starts empty and
            // MATCH_UNMATCH starts as U until a match is found, and @p1 is echoed as LDFIRM.
            DataTable dt = GetDataTable("ClientMaster", @"SELECT CCLIENTBOID AS DPID, CCLIENTNAME AS CLIENTNAME, @p1 AS LDFIRM, TRIM(CLDCLIENTCODE) AS OOWNCODE,
                '' AS FIBSACCT, 'U' AS MATCH_UNMATCH FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND COALESCE(TRIM(CLDCLIENTCODE), '') <> '' ORDER BY CCLIENTBOID",
                CurModUser.FirmNumber, firm);
            foreach (DataRow row in dt.Rows)
            {
                DataRow client;
                if (!ld.TryGetValue(row["OOWNCODE"].ToString(), out client))
                    continue;
                row["FIBSACCT"] = Convert.ToString(client["FIBSACCT"]).Trim();
                // M needs the LD FIBSACCT to equal the DP client name, trimmed and ignoring case;
                // a code found under another name stays U but shows the LD name.
                if (string.Equals(row["FIBSACCT"].ToString(), Convert.ToString(row["CLIENTNAME"]).Trim(), StringComparison.OrdinalIgnoreCase))
                    row["MATCH_UNMATCH"] = "M";
            }
            return dt;
        }

        /// <summary>
        /// Stores the LD code of each client of Details, refused when the firm has no such code.
        /// </summary>
        public string setClientAccountVerification(ClientAccountVerificationParam vClientAccountVerificationParam)
        {
            List<modClientAccountVerification> details = (vClientAccountVerificationParam.Details ?? new List<modClientAccountVerification>())
                .Where(d => !string.IsNullOrWhiteSpace(d.CBOID)).ToList();
            if (details.Count == 0)
                return "01No client selected.";
            string firm = (vClientAccountVerificationParam.CLDFIRMNUMBER ?? string.Empty).Trim();
            Dictionary<string, DataRow> ld = LDClients(CurModUser.CLDCONNECTIONSTRING, firm);
            // Every code is checked before any update, so one unknown code stops the whole save.
            modClientAccountVerification unknown = details.FirstOrDefault(d => !ld.ContainsKey((d.CLDCLIENTCODE ?? string.Empty).Trim()));
            if (unknown != null)
                return string.Format("02LD code {0} not found in LD firm {1}.", (unknown.CLDCLIENTCODE ?? string.Empty).Trim(), firm);
            // The count is of updated rows, so a BOID not in the user's firm adds 0.
            int count = InTransaction((connection, transaction) => details.Sum(d => ExecuteNonQuery(connection, transaction,
                "UPDATE ClientMaster SET CLDCLIENTCODE = @p2, DMODIFIEDDATE = CURRENT_DATE, CMODIFIEDBY = @p3 WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                CurModUser.FirmNumber, d.CBOID.Trim(), d.CLDCLIENTCODE.Trim(), CurModUser.LoginName)));
            return string.Format("99LD code saved for {0} client(s).", count);
        }
    }
}
