using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// Verification of newly entered client accounts: CSTATUSFLAG 'A' entered by the maker, 'V'
    /// verified by a checker (CCHECKER).
    /// </summary>
    public class dalBoVerifyDetails : dalBase
    {
        public dalBoVerifyDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Accounts awaiting verification; a selection other than blank or "All" is a branch code.
        /// </summary>
        public DataTable GetBoVerify(string vSelection)
        {
            string branch = (vSelection ?? string.Empty).Trim();
            if (branch.Equals("All", StringComparison.OrdinalIgnoreCase))
                branch = string.Empty;
            return GetDataTable("ClientMaster", @"SELECT CDPINTERNALREFERENCENO, CCLIENTBOID, CCLIENTNAME, CMAKER FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND CSTATUSFLAG = 'A' AND (@p1 = '' OR CBRANCHCODE = @p1) ORDER BY CCLIENTNAME", CurModUser.FirmNumber, branch);
        }

        /// <summary>
        /// The account's main details, one labelled column each.
        /// </summary>
        public DataTable GetClientOtherDetails(string vInternalRefNo)
        {
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID AS ""BO ID"", C.CCLIENTNAME AS ""Client Name"", C.CITPANNUMBER AS ""PAN"",
                TO_CHAR(C.CLIENTDOB, 'DD/MM/YYYY') AS ""Date of Birth"", C.CFATHERHUSBANDNAME AS ""Father/Husband Name"",
                CONCAT_WS(' ', C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4) AS ""Address"", C.CCLIENTPINCODE AS ""Pin Code"",
                C.CCLIENTMOBILENO AS ""Mobile No"", C.CEMAILADDRESS AS ""Email"", C.CSECONDHOLDERNAME AS ""Second Holder"", C.CTHIRDHOLDERNAME AS ""Third Holder"",
                C.CBANKACCOUNTNUMBER AS ""Bank Account No"", C.CBANKNAME AS ""Bank Name"", C.CIFSCCODE AS ""IFSC Code"", C.CNOMINEENAME AS ""Nominee"",
                B.CBRANCHNAME AS ""Branch"", TO_CHAR(C.DACCOUNTOPENINGDATE, 'DD/MM/YYYY') AS ""Account Opening Date"", C.CMAKER AS ""Entered By""
                FROM ClientMaster C LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                WHERE C.NFIRMNUMBER = @p0 AND C.CDPINTERNALREFERENCENO = @p1", CurModUser.FirmNumber, vInternalRefNo);
        }

        /// <summary>
        /// Verifies the accounts whose BOIDs the file (under the user's output folder) lists, one a
        /// line (further comma-separated fields are ignored); all or none, and never by their maker.
        /// </summary>
        public string GetVerifyResult(string vFileName)
        {
            List<string> boids;
            string error = ReadBoids(CurModUser, vFileName, out boids);
            if (error != null)
                return error;
            return InTransaction((connection, transaction) =>
            {
                foreach (string boid in boids)
                {
                    DataTable client = GetDataTable(connection, transaction, "ClientMaster",
                        "SELECT CMAKER FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CSTATUSFLAG = 'A' FOR UPDATE", CurModUser.FirmNumber, boid);
                    if (client.Rows.Count == 0)
                        return string.Format("03Account {0} is not awaiting verification.", boid);
                    if (string.Equals(Convert.ToString(client.Rows[0]["CMAKER"]), CurModUser.LoginName, StringComparison.OrdinalIgnoreCase))
                        return string.Format("04Account {0} was entered by you; another user must verify it.", boid);
                }
                foreach (string boid in boids)
                    Command(connection, transaction, "UPDATE ClientMaster SET CSTATUSFLAG = 'V', CCHECKER = @p2 WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                        new object[] { CurModUser.FirmNumber, boid, CurModUser.LoginName }).ExecuteNonQuery();
                return string.Format("99{0} account(s) verified.", boids.Count);
            });
        }

        /// <summary>
        /// The BOIDs a verify or unverify file lists, or the error status.
        /// </summary>
        internal static string ReadBoids(modUsers oUser, string vFileName, out List<string> boids)
        {
            boids = null;
            string[] lines;
            string missing = Utility.Addon.dalImportDrCrNote.ReadFile(oUser, vFileName, out lines);
            if (missing != null)
                return missing;
            boids = lines.Select(l => l.Split(',')[0].Trim()).Where(b => b.Length > 0).Distinct().ToList();
            return boids.Count == 0 ? string.Format("02No account in {0}.", vFileName) : null;
        }
    }
}
