using System;
using System.Data;
using Model.User;
using Model.Utility;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// Moves clients to another branch and family.
    /// </summary>
    public class dalBranchFamilyChange : dalBase
    {
        public dalBranchFamilyChange(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The one client of BOID, or (BOID blank) the clients opened in the date range.
        /// </summary>
        public DataTable getBranchFamilyChangeList(DateTime vStartDate, DateTime vEndDate, string BOID)
        {
            return GetDataTable("ClientMaster", @"SELECT CCLIENTBOID, CCLIENTNAME, CBRANCHCODE, CFAMILYCODE FROM ClientMaster WHERE NFIRMNUMBER = @p0
                AND (CASE WHEN @p3 = '' THEN DACCOUNTOPENINGDATE BETWEEN @p1 AND @p2 ELSE CCLIENTBOID = @p3 END) ORDER BY CCLIENTBOID",
                CurModUser.FirmNumber, vStartDate.Date, vEndDate.Date, (BOID ?? string.Empty).Trim());
        }

        /// <summary>
        /// Moves one client of the file (the action of the screen is not used). "96" on success;
        /// "94,BOID,branch,family,reason" when refused: an unknown client, a client no longer in
        /// the old branch and family of the file, an unknown branch, or a family not of that branch.
        /// </summary>
        public string SetBranchFamily(modBranchFamilyChange vmodBranchFamilyChange, string cAction)
        {
            string boid = (vmodBranchFamilyChange.CCLIENTCODE ?? string.Empty).Trim();
            string branch = (vmodBranchFamilyChange.CNEWBRANCHCODE ?? string.Empty).Trim(), family = (vmodBranchFamilyChange.CNEWFAMILYCODE ?? string.Empty).Trim();
            Func<string, string> refused = reason => string.Format("94,{0},{1},{2},{3}", boid, branch, family, reason);
            return InTransaction((connection, transaction) =>
            {
                DataTable client = GetDataTable(connection, transaction, "ClientMaster", @"SELECT COALESCE(CBRANCHCODE, '') AS CBRANCHCODE, COALESCE(CFAMILYCODE, '') AS CFAMILYCODE
                    FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 FOR UPDATE", CurModUser.FirmNumber, boid);
                if (client.Rows.Count == 0)
                    return refused("Client not found");
                if (client.Rows[0]["CBRANCHCODE"].ToString().Trim() != (vmodBranchFamilyChange.COLDBRANCHCODE ?? string.Empty).Trim()
                    || client.Rows[0]["CFAMILYCODE"].ToString().Trim() != (vmodBranchFamilyChange.COLDFAMILYCODE ?? string.Empty).Trim())
                    return refused("Old branch or family does not match");
                if (GetDataTable(connection, transaction, "BranchMaster", "SELECT 1 FROM BranchMaster WHERE CBRANCHCODE = @p0", branch).Rows.Count == 0)
                    return refused("Branch not found");
                if (GetDataTable(connection, transaction, "FamilyMaster", "SELECT 1 FROM FamilyMaster WHERE CFAMILYCODE = @p0 AND CBRANCHCODE = @p1", family, branch).Rows.Count == 0)
                    return refused("Family not found in the branch");
                ExecuteNonQuery(connection, transaction, @"UPDATE ClientMaster SET CBRANCHCODE = @p2, CFAMILYCODE = @p3, DMODIFIEDDATE = CURRENT_DATE, CMODIFIEDBY = @p4
                    WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", CurModUser.FirmNumber, boid, branch, family, CurModUser.LoginName);
                return "96Branch and family changed.";
            });
        }
    }
}
