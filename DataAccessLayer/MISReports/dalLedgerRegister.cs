using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalLedgerRegister : dalBase
    {
        public dalLedgerRegister(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// One row per voucher posted from FromDate to ToDate in the branch (blank: all): its date,
        /// number, first posting time, branch and amount (the sum of its debits).
        /// </summary>
        public DataTable getLedgerRegister(LedgerRegisterParam vParam)
        {
            return GetDataTable("LedgerRegister", @"SELECT L.DLEDGERDATE, L.CLEDGERVOUCHERNUMBER, MIN(L.TLEDGERDATETIME) AS TLEDGERDATETIME,
                COALESCE(L.CBRANCHCODE, '') AS CBRANCHCODE, COALESCE(MAX(B.CBRANCHNAME), '') AS CBRANCHNAME, SUM(L.NLEDGERDEBITAMT) AS NAMOUNT
                FROM Ledger L LEFT JOIN BranchMaster B ON B.CBRANCHCODE = L.CBRANCHCODE
                WHERE L.NFIRMNUMBER = @p0 AND L.DLEDGERDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR L.CBRANCHCODE = @p3)
                GROUP BY L.DLEDGERDATE, L.CLEDGERVOUCHERNUMBER, L.CBRANCHCODE
                ORDER BY L.DLEDGERDATE, LENGTH(L.CLEDGERVOUCHERNUMBER), L.CLEDGERVOUCHERNUMBER",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, (vParam.BranchCode ?? string.Empty).Trim());
        }
    }
}
