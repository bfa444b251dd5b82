using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer.Utility.Addon;
using Model.Settings;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The POA flag and the PAN of DP clients against their LD client of an LD firm.
    /// </summary>
    public class dalPanPOACrossVerification : dalBase
    {
        public dalPanPOACrossVerification(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The DP clients with an LD code opened in the date range, beside their LD client. For
        /// PANPOAVERIFICATION, MATCH_UNMATCH is "M" when the LD client has the DP's POA flag; for
        /// PANPOAVERIFICATION_P, when it has the DP's PAN; "U" otherwise (and for a code LD lacks).
        /// </summary>
        public DataTable getPANPOAVerificationDetails(DateTime vFromDate, DateTime vToDate, string FirmNo, ReportName reportName, string vLDConnectionString)
        {
            string firm = (FirmNo ?? string.Empty).Trim();
            Dictionary<string, DataRow> ld = dalClientAccountVerification.LDClients(vLDConnectionString, firm);
            DataTable dt = GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, COALESCE(S.CDPSTATUSDESCRIPTION, '') AS CDPSTATUSDESCRIPTION, @p3 AS FIRMNUMBER,
                TRIM(C.CLDCLIENTCODE) AS CLDCLIENTCODE, '' AS FIBSACCT, '' AS OOWNCODE, CASE WHEN C.CPOAFLAG = 'Y' THEN 'Y' ELSE 'N' END AS CPOWEROFATTORNEY,
                '' AS LDSTATUS, COALESCE(TRIM(C.CITPANNUMBER), '') AS CITPANNUMBER, '' AS PANGIR, 'U' AS MATCH_UNMATCH
                FROM ClientMaster C LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                WHERE C.NFIRMNUMBER = @p0 AND COALESCE(TRIM(C.CLDCLIENTCODE), '') <> '' AND C.DACCOUNTOPENINGDATE BETWEEN @p1 AND @p2 ORDER BY C.CCLIENTBOID",
                CurModUser.FirmNumber, vFromDate.Date, vToDate.Date, firm);
            foreach (DataRow row in dt.Rows)
            {
                DataRow client;
                if (!ld.TryGetValue(row["CLDCLIENTCODE"].ToString(), out client))
                    continue;
                row["FIBSACCT"] = Convert.ToString(client["FIBSACCT"]).Trim();
                row["OOWNCODE"] = Convert.ToString(client["OOWNCODE"]).Trim();
                row["LDSTATUS"] = Convert.ToString(client["LDSTATUS"]).Trim();
                row["PANGIR"] = Convert.ToString(client["PANGIR"]).Trim();
                bool match = reportName == ReportName.PANPOAVERIFICATION_P
                    ? string.Equals(row["PANGIR"].ToString(), row["CITPANNUMBER"].ToString(), StringComparison.OrdinalIgnoreCase)
                    : (Convert.ToString(client["POA"]).Trim() == "Y" ? "Y" : "N") == row["CPOWEROFATTORNEY"].ToString();
                row["MATCH_UNMATCH"] = match ? "M" : "U";
            }
            return dt;
        }

        /// <summary>
        /// Corrects the POA flags of the LD firm's clients from a file of the output folder, one
        /// "LD code,Y|N" a line; all lines or none.
        /// </summary>
        public string saveDetails(string ldFirmNumber, string FileName)
        {
            string[] lines;
            string error = dalImportDrCrNote.ReadFile(CurModUser, FileName, out lines);
            if (error != null)
                return error;
            if (string.IsNullOrWhiteSpace(CurModUser.CLDCONNECTIONSTRING))
                return "02The LD connection is not set.";
            string firm = (ldFirmNumber ?? string.Empty).Trim();
            using (NpgsqlConnection connection = new NpgsqlConnection(CurModUser.CLDCONNECTIONSTRING))
            {
                connection.Open();
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    int count = 0;
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].Trim().Length == 0) continue;
                        string[] f = lines[i].Split(',');
                        string flag = f.Length < 2 ? string.Empty : f[1].Trim().ToUpper();
                        if (flag != "Y" && flag != "N")
                            return string.Format("03Line {0}: expected LD code,Y or N.", i + 1);
                        if (ExecuteNonQuery(connection, transaction, "UPDATE ClientMaster SET POA = @p2 WHERE FIRMNUMBER = @p0 AND OOWNCODE = @p1", firm, f[0].Trim(), flag) == 0)
                            return string.Format("04Line {0}: LD code {1} not found in LD firm {2}.", i + 1, f[0].Trim(), firm);
                        count++;
                    }
                    transaction.Commit();
                    return string.Format("99POA updated for {0} LD client(s).", count);
                }
            }
        }
    }
}
