/*
 * Supplies the account-closure letter: the DP status list, the distinct closure dates for a
 * picker, and the closed clients that match optional filters. The filter method builds its WHERE
 * clause and its parameter list side by side, adding a condition only when that input is given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalAccountClosure : dalBase
    {
        public dalAccountClosure(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The DP status master.
        /// </summary>
        public DataTable getDPStatus()
        {
            // Reads the whole DP status master, not limited to the firm, ordered by status code.
            return GetDataTable("DPStatus", "SELECT CDPSTATUS, CDPSTATUSDESCRIPTION FROM ClientStatusMaster ORDER BY CDPSTATUS");
        }

        /// <summary>
        /// The account-closure dates of the firm's clients, latest first.
        /// </summary>
        public DataTable getAccountClosureDetails()
        {
            // DISTINCT with the descending sort gives each closure date once, latest first.
            // Clients with no closure date are left out.
            return GetDataTable("AccountDate", @"SELECT DISTINCT DACCOUNTCLOSUREDATE AS AccountDate FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND DACCOUNTCLOSUREDATE IS NOT NULL ORDER BY 1 DESC", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The clients with a closure date in the period (and the DP status CDPSTATUS when given) in
        /// the client and branch range.
        /// </summary>
        public DataTable getAccountClosureDetails(AccountClosureParam vAccountClosureParam)
        {
            // The firm is always @p0. Each later value takes the placeholder @p plus its index in
            // this list, so the SQL number always matches the value's place in the array whatever
            // options are skipped. Example: with only ToDate and BranchCode given, ToDate is @p1
            // and BranchCode is @p2.
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string filter = "C.NFIRMNUMBER = @p0 AND C.DACCOUNTCLOSUREDATE IS NOT NULL";
            // A null or whitespace status adds no condition. Otherwise the trimmed status must
            // match CCLIENTSTATUS exactly.
            if (!string.IsNullOrWhiteSpace(vAccountClosureParam.CDPSTATUS))
            {
                values.Add(vAccountClosureParam.CDPSTATUS.Trim());
                filter += " AND C.CCLIENTSTATUS = @p" + (values.Count - 1);
            }
            // DateTime.MinValue means no bound. .Date drops the time part, so the bound compares
            // by calendar day.
            if (vAccountClosureParam.FromDate != DateTime.MinValue)
            {
                values.Add(vAccountClosureParam.FromDate.Date);
                filter += " AND C.DACCOUNTCLOSUREDATE >= @p" + (values.Count - 1);
            }
            if (vAccountClosureParam.ToDate != DateTime.MinValue)
            {
                values.Add(vAccountClosureParam.ToDate.Date);
                filter += " AND C.DACCOUNTCLOSUREDATE <= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vAccountClosureParam.FromClientCode))
            {
                values.Add(vAccountClosureParam.FromClientCode.Trim());
                filter += " AND C.CCLIENTBOID >= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vAccountClosureParam.ToClientCode))
            {
                values.Add(vAccountClosureParam.ToClientCode.Trim());
                filter += " AND C.CCLIENTBOID <= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vAccountClosureParam.BranchCode))
            {
                values.Add(vAccountClosureParam.BranchCode.Trim());
                filter += " AND C.CBRANCHCODE = @p" + (values.Count - 1);
            }
            // The filter refers to alias C, so dalClientMaster.ClientSelect must read ClientMaster
            // as C. Its text is followed directly by WHERE.
            return GetDataTable("tblClientDetails", dalClientMaster.ClientSelect + " WHERE " + filter + " ORDER BY C.CCLIENTBOID", values.ToArray());
        }
    }
}
