/*
 * Reads the lists for the branch master report: branches, families with their branch name,
 * couriers and clients. A blank or null branch code, trimmed by Branch, turns the branch filter
 * off. Only the client list is limited to the current user's firm and takes an optional BOID
 * range; branches, families and couriers are read for every firm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Masters;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalBranchMasterReport : dalBase
    {
        public dalBranchMasterReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The branches, or the one branch BranchCode.
        /// </summary>
        public DataTable getBranchDetails(modBranchMasterReport vmodBranchMasterReport)
        {
            // COALESCE(@p0, '') = '' lets the one parameter act both as the switch and as the
            // value: 'B01' returns that branch only, while '' returns every branch.
            return GetDataTable("BranchMaster", @"SELECT * FROM BranchMaster
                WHERE COALESCE(@p0, '') = '' OR CBRANCHCODE = @p0 ORDER BY CBRANCHCODE", Branch(vmodBranchMasterReport));
        }

        /// <summary>
        /// The families (groups) with their branch, of all branches or of BranchCode.
        /// </summary>
        public DataTable getFamilyDetails(modBranchMasterReport vmodBranchMasterReport)
        {
            return GetDataTable("FamilyMaster", @"SELECT F.CFAMILYCODE, F.CFAMILYNAME, F.CBRANCHCODE, B.CBRANCHNAME, F.CADDRESS1, F.CADDRESS2,
                F.CADDRESS3, F.CCITY, F.CSTATE, F.CCOUNTRY
                FROM FamilyMaster F LEFT JOIN BranchMaster B ON B.CBRANCHCODE = F.CBRANCHCODE
                WHERE COALESCE(@p0, '') = '' OR F.CBRANCHCODE = @p0 ORDER BY F.CFAMILYCODE", Branch(vmodBranchMasterReport));
        }

        /// <summary>
        /// The couriers.
        /// </summary>
        public DataTable getCourierDetails(modBranchMasterReport vmodBranchMasterReport)
        {
            // The parameter is not read, so every courier is returned whatever branch is chosen.
            return GetDataTable("CourierMaster", "SELECT * FROM CourierMaster ORDER BY CCOURIERCODE");
        }

        /// <summary>
        /// The firm's clients of the client range and branch, with the descriptions of their codes,
        /// in BOID order.
        /// </summary>
        public DataTable getClientDetails(modBranchMasterReport vmodBranchMasterReport)
        {
            // The shared client SELECT from dalClientMaster supplies the columns and joins, and
            // this WHERE adds the firm, the branch and an inclusive BOID range. Either end of the
            // range may be blank: from '' to '120' gives every BOID up to '120' by text
            // comparison.
            return GetDataTable("ClientMaster", dalClientMaster.ClientSelect + @" WHERE C.NFIRMNUMBER = @p0
                AND (COALESCE(@p1, '') = '' OR C.CBRANCHCODE = @p1)
                AND (COALESCE(@p2, '') = '' OR C.CCLIENTBOID >= @p2)
                AND (COALESCE(@p3, '') = '' OR C.CCLIENTBOID <= @p3) ORDER BY C.CCLIENTBOID",
                CurModUser.FirmNumber, Branch(vmodBranchMasterReport),
                (vmodBranchMasterReport.FromClientCode ?? string.Empty).Trim(), (vmodBranchMasterReport.ToClientCode ?? string.Empty).Trim());
        }

        /// <summary>
        /// Maps null to '' and trims the code, so ' 01 ' and '01' filter alike and null means all
        /// branches.
        /// </summary>
        private static string Branch(modBranchMasterReport vmodBranchMasterReport)
        {
            return (vmodBranchMasterReport.BranchCode ?? string.Empty).Trim();
        }
    }
}
