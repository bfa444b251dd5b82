using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Model.User;

namespace DataAccessLayer.Masters.Slipbook
{
    /// <summary>
    /// Free slip books in stock and the accounts opened on a date, for issuing books in bulk.
    /// </summary>
    public class dalAutoDISIssuence : dalBase
    {
        public dalAutoDISIssuence(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The book sizes of the tag: its usual size and the sizes of its free books.
        /// </summary>
        public DataTable getLeavesDetails(string vSlipBookTag)
        {
            return GetDataTable("SlipBookTagMaster", @"SELECT NNOLEAVES FROM SlipBookTagMaster WHERE CSLIPBOOKTAG = @p1
                UNION SELECT NOOFSLIPS FROM SlipBook WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND CALLOTED = 'N'
                ORDER BY 1", CurModUser.FirmNumber, (vSlipBookTag ?? string.Empty).Trim());
        }

        /// <summary>
        /// The free books of the tag with the given number of slips, in book order.
        /// </summary>
        public DataTable getBookDetails(int vLeaves, string vSlipBookTag)
        {
            return GetDataTable("SlipBook", @"SELECT NBOOKNUMBER, NSTARTSLIPNO, NENDSLIPNO, CSERIALNOPFX, CDISFORMAT, NOOFSLIPS FROM SlipBook
                WHERE NFIRMNUMBER = @p0 AND CSLIPBOOKTAG = @p1 AND NOOFSLIPS = @p2 AND CALLOTED = 'N' ORDER BY NBOOKNUMBER",
                CurModUser.FirmNumber, (vSlipBookTag ?? string.Empty).Trim(), vLeaves);
        }

        public DataTable getNewAccountdetails(DateTime vOpeningDate)
        {
            return GetDataTable("ClientMaster", "SELECT CCLIENTBOID FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND DACCOUNTOPENINGDATE = @p1 ORDER BY CCLIENTBOID",
                CurModUser.FirmNumber, vOpeningDate.Date);
        }

        /// <summary>
        /// Accounts of the list that already hold a slip book. The list comes as quoted ids
        /// ('12','O''1'); the ids go to the query as one array value.
        /// </summary>
        public DataTable getExistingNewAccountdetails(string vAccountList)
        {
            List<string> ids = new List<string>();
            foreach (Match m in Regex.Matches(vAccountList ?? string.Empty, "'((?:[^']|'')*)'"))
                ids.Add(m.Groups[1].Value.Replace("''", "'"));
            return GetDataTable("SlipBookIssue", "SELECT DISTINCT CCLIENTBOID FROM SlipBookIssue WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = ANY(@p1)",
                CurModUser.FirmNumber, ids.ToArray());
        }
    }
}
