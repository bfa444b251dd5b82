/*
 * Reads the client audit table for the change-of-address letter and holds AuditFilter, which the
 * bank-change report also uses. getChangeOfAddressDetails puts the firm in values as @p0 and has
 * AuditFilter append its conditions and values. It then keeps only audit rows whose address lines
 * or pincode changed, joined to the client's current name and branch code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalChangeOfAddress : dalBase
    {
        public dalChangeOfAddress(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The address changes (old and new address) recorded in the period, in the client and
        /// branch range.
        /// </summary>
        public DataTable getChangeOfAddressDetails(ChangeOfAddressParam vChangeOfAddressParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string filter = AuditFilter(vChangeOfAddressParam, values);
            // A NULL address line that gets a value counts as a change under IS DISTINCT FROM,
            // while one that stays NULL does not.
            return GetDataTable("tblChangeOfAddress", @"SELECT A.CCLIENTBOID, C.CCLIENTNAME AS CCLIENTNAMENEW,
                A.CCLIENTTELEPHONENONEW, A.CCLIENTADDRESS1OLD, A.CCLIENTADDRESS2OLD, A.CCLIENTADDRESS3OLD, A.CCLIENTADDRESS4OLD,
                A.CCLIENTPINCODEOLD, A.CCLIENTADDRESS1NEW, A.CCLIENTADDRESS2NEW, A.CCLIENTADDRESS3NEW, A.CCLIENTADDRESS4NEW,
                A.CCLIENTPINCODENEW, A.CEMAILADDRESSNEW, A.NFIRMNUMBER, C.CBRANCHCODE
                FROM ClientMasterAudit A
                JOIN ClientMaster C ON C.NFIRMNUMBER = A.NFIRMNUMBER AND C.CCLIENTBOID = A.CCLIENTBOID
                WHERE (A.CCLIENTADDRESS1OLD, A.CCLIENTADDRESS2OLD, A.CCLIENTADDRESS3OLD, A.CCLIENTADDRESS4OLD, A.CCLIENTPINCODEOLD)
                    IS DISTINCT FROM (A.CCLIENTADDRESS1NEW, A.CCLIENTADDRESS2NEW, A.CCLIENTADDRESS3NEW, A.CCLIENTADDRESS4NEW, A.CCLIENTPINCODENEW)
                AND " + filter + " ORDER BY A.CCLIENTBOID, A.NAUDITID", values.ToArray());
        }

        /// <summary>
        /// The audit rows (A) of the firm (@p0, already in values) changed in the period, of clients
        /// (C) in the client and branch range.
        /// </summary>
        internal static string AuditFilter(ReportBase vParam, List<object> values)
        {
            // The firm must already sit at index 0 of values. Each later condition adds its value
            // first and then names it @p(Count-1), so the number always matches the value's index.
            // With the firm, both dates and a FromClientCode, these are @p1, @p2 and @p3.
            string filter = "A.NFIRMNUMBER = @p0";
            // DateTime.MinValue leaves that side of the period open. A given date is cut to
            // midnight with .Date.
            if (vParam.FromDate != DateTime.MinValue)
            {
                values.Add(vParam.FromDate.Date);
                filter += " AND A.DMODIFIEDDATE >= @p" + (values.Count - 1);
            }
            if (vParam.ToDate != DateTime.MinValue)
            {
                values.Add(vParam.ToDate.Date);
                filter += " AND A.DMODIFIEDDATE <= @p" + (values.Count - 1);
            }
            // Blank or whitespace codes add no condition. Given codes are trimmed and compared as
            // text, so the range is lexical and inclusive at both ends.
            if (!string.IsNullOrWhiteSpace(vParam.FromClientCode))
            {
                values.Add(vParam.FromClientCode.Trim());
                filter += " AND A.CCLIENTBOID >= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vParam.ToClientCode))
            {
                values.Add(vParam.ToClientCode.Trim());
                filter += " AND A.CCLIENTBOID <= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vParam.BranchCode))
            {
                values.Add(vParam.BranchCode.Trim());
                // This condition names C, so any caller's query must alias ClientMaster as C and
                // the audit table as A.
                filter += " AND C.CBRANCHCODE = @p" + (values.Count - 1);
            }
            return filter;
        }
    }
}
