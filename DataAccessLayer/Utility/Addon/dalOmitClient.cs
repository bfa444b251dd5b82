/*
 * Reads and sets three omit flags per client in ClientMaster for the user's firm. getOmitClient
 * lists every client, getClientName names the clients of an imported list, and setOmitClient
 * checks the whole list before it updates any client, in one transaction. Boids and Flag normalise
 * the list's BOIDs and flag values for these queries and updates.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility.Addon;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// The omit flags of clients (ClientMaster.COMITBILL, COMITBOHOLDINGSTATEMENT, COMITTRANSACTIONSTATEMENT).
    /// </summary>
    public class dalOmitClient : dalBase
    {
        public dalOmitClient(modUsers oUser) : base(oUser) { }

        public DataTable getOmitClient(OmitClientParam vOmitClientParam)
        {
            // Returns all clients of the firm ordered by BOID, with a null flag shown as N, the
            // same meaning Flag gives a missing value when saving.
            return GetDataTable("ClientMaster", @"SELECT CCLIENTBOID, CCLIENTNAME, COALESCE(COMITBILL, 'N') AS COMITBILL,
                COALESCE(COMITBOHOLDINGSTATEMENT, 'N') AS COMITBOHOLDINGSTATEMENT, COALESCE(COMITTRANSACTIONSTATEMENT, 'N') AS COMITTRANSACTIONSTATEMENT
                FROM ClientMaster WHERE NFIRMNUMBER = @p0 ORDER BY CCLIENTBOID", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The names of the clients of the imported list.
        /// </summary>
        public DataTable getClientName(OmitClientParam vOmitClientParam)
        {
            return GetDataTable("ClientMaster", "SELECT CCLIENTBOID, CCLIENTNAME FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = ANY(@p1) ORDER BY CCLIENTBOID",
                CurModUser.FirmNumber, Boids(vOmitClientParam));
        }

        /// <summary>
        /// Saves the flags of every client of the list ("Y" omits, anything else includes); all or none.
        /// </summary>
        public string setOmitClient(OmitClientParam vOmitClientParam)
        {
            // Entries with a blank BOID are dropped before counting, so a list holding only blank
            // BOIDs gets status 01.
            List<modOmitClient> clients = (vOmitClientParam.ImportList ?? new List<modOmitClient>()).Where(c => !string.IsNullOrWhiteSpace(c.CCLIENTBOID)).ToList();
            if (clients.Count == 0)
                return "01No client selected.";
            return InTransaction((connection, transaction) =>
            {
                DataTable known = GetDataTable(connection, transaction, "ClientMaster", "SELECT CCLIENTBOID FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = ANY(@p1)",
                    CurModUser.FirmNumber, Boids(vOmitClientParam));
                // BOIDs are trimmed on both sides of the comparison, so padding in the table or in
                // the list does not cause a miss.
                HashSet<string> boids = new HashSet<string>(known.Rows.Cast<DataRow>().Select(r => r["CCLIENTBOID"].ToString().Trim()));
                // The first list entry with no matching client stops the save before any update.
                modOmitClient missing = clients.FirstOrDefault(c => !boids.Contains(c.CCLIENTBOID.Trim()));
                if (missing != null)
                    return string.Format("02Client {0} not found.", missing.CCLIENTBOID.Trim());
                // Entries are updated in list order, so when a BOID appears twice the later
                // entry's flags are the ones kept.
                foreach (modOmitClient client in clients)
                    ExecuteNonQuery(connection, transaction, @"UPDATE ClientMaster SET COMITBILL = @p2, COMITBOHOLDINGSTATEMENT = @p3, COMITTRANSACTIONSTATEMENT = @p4,
                        DMODIFIEDDATE = CURRENT_DATE, CMODIFIEDBY = @p5 WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", CurModUser.FirmNumber, client.CCLIENTBOID.Trim(),
                        Flag(client.COMITBILL), Flag(client.COMITHOLDING), Flag(client.COMITTRANSACTION), CurModUser.LoginName);
                return string.Format("99Omit flags saved for {0} client(s).", clients.Count);
            });
        }

        private static string[] Boids(OmitClientParam vOmitClientParam)
        {
            // Trimmed, distinct, non-blank BOIDs, passed as one array to ANY(@p1).
            return (vOmitClientParam.ImportList ?? new List<modOmitClient>()).Where(c => !string.IsNullOrWhiteSpace(c.CCLIENTBOID))
                .Select(c => c.CCLIENTBOID.Trim()).Distinct().ToArray();
        }

        private static string Flag(string vValue)
        {
            // E.g. " y " gives Y, while null, blank or any other value gives N.
            return (vValue ?? string.Empty).Trim().ToUpper() == "Y" ? "Y" : "N";
        }
    }
}
