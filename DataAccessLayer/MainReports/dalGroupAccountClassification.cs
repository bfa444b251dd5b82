using System;
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalGroupAccountClassification : dalBase
    {
        public dalGroupAccountClassification(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Per account of the group (blank: every group) with lines from FromDate to ToDate in the
        /// branch (blank: all): the debits, the credits and their net on its side.
        /// </summary>
        public DataTable getGroupAccountClassification(GroupAccountClassificationParam vParam)
        {
            return GetDataTable("GroupAccountClassification", @"WITH S AS (
                    SELECT A.CACCOUNTCODE, A.CACCOUNTNAME, SUM(L.NLEDGERDEBITAMT) AS NDR, SUM(L.NLEDGERCREDITAMT) AS NCR
                    FROM LedgerAccount A JOIN Ledger L ON L.NFIRMNUMBER = A.NFIRMNUMBER AND L.CACCOUNTCODE = A.CACCOUNTCODE
                    WHERE A.NFIRMNUMBER = @p0 AND (@p1 = '' OR A.CGROUPCODE = @p1) AND L.DLEDGERDATE BETWEEN @p2 AND @p3 AND (@p4 = '' OR L.CBRANCHCODE = @p4)
                    GROUP BY A.CACCOUNTCODE, A.CACCOUNTNAME)
                SELECT CACCOUNTCODE, CACCOUNTNAME, NDR AS NDRAMOUNT, NCR AS NCRAMOUNT, GREATEST(NCR - NDR, 0) AS NNETTOTALCR, GREATEST(NDR - NCR, 0) AS NNETTOTALDR
                FROM S ORDER BY CACCOUNTCODE",
                CurModUser.FirmNumber, (vParam.CGROUPCODE ?? string.Empty).Trim(), vParam.FromDate.Date, vParam.ToDate.Date, (vParam.BranchCode ?? string.Empty).Trim());
        }
    }
}
