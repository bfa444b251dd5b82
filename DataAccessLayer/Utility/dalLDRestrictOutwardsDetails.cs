using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer.Utility.Addon;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// Clients whose outward transfers LD restricts (LD ClientMaster.RESTRICTOUTWARD), and the DP's
    /// own restriction flag (ClientMaster.CRESTRICTOUTWARD) loaded from a file.
    /// </summary>
    public class dalLDRestrictOutwardsDetails : dalBase
    {
        public dalLDRestrictOutwardsDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The DP clients whose LD code LD (any firm) marks as restricted.
        /// </summary>
        public DataTable getOutwardDetails(string vLDConnectionString)
        {
            string[] codes = new string[0];
            if (!string.IsNullOrWhiteSpace(vLDConnectionString))
                using (NpgsqlConnection connection = new NpgsqlConnection(vLDConnectionString))
                {
                    connection.Open();
                    codes = GetDataTable(connection, null, "ClientMaster", "SELECT DISTINCT TRIM(OOWNCODE) AS OOWNCODE FROM ClientMaster WHERE RESTRICTOUTWARD = 'Y'")
                        .Rows.Cast<DataRow>().Select(r => r["OOWNCODE"].ToString()).ToArray();
                }
            return GetDataTable("ClientMaster", @"SELECT CCLIENTBOID, CCLIENTNAME, TRIM(CLDCLIENTCODE) AS CLDCLIENTCODE FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND TRIM(CLDCLIENTCODE) = ANY(@p1) ORDER BY CCLIENTBOID", CurModUser.FirmNumber, codes);
        }

        /// <summary>
        /// The file of the output folder lists the restricted clients, one BOID a line (further
        /// comma fields are ignored): they are restricted, every other client is released.
        /// </summary>
        public string saveOutwardDetails(string FileName)
        {
            string[] lines;
            string error = dalImportDrCrNote.ReadFile(CurModUser, FileName, out lines);
            if (error != null)
                return error;
            string[] boids = lines.Select(l => l.Split(',')[0].Trim()).Where(b => b.Length > 0).Distinct().ToArray();
            return InTransaction((connection, transaction) =>
            {
                DataTable known = GetDataTable(connection, transaction, "ClientMaster", "SELECT CCLIENTBOID FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = ANY(@p1)",
                    CurModUser.FirmNumber, boids);
                string missing = boids.FirstOrDefault(b => !known.Rows.Cast<DataRow>().Any(r => r["CCLIENTBOID"].ToString().Trim() == b));
                if (missing != null)
                    return string.Format("02Client {0} not found.", missing);
                ExecuteNonQuery(connection, transaction, @"UPDATE ClientMaster SET CRESTRICTOUTWARD = CASE WHEN CCLIENTBOID = ANY(@p1) THEN 'Y' ELSE 'N' END
                    WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber, boids);
                return string.Format("99Outward transfers restricted for {0} client(s).", boids.Length);
            });
        }
    }
}
