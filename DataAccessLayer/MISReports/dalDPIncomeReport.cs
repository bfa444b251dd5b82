using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalDPIncomeReport : dalBase
    {
        public dalDPIncomeReport(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Charge lines of the bills of the period per charge head (fee description): accounts
        /// billed, amount billed, lines charged and their transaction value.
        /// </summary>
        public DataTable getDPIncomeReport(modDPIncomeReportCriteria vCriteria)
        {
            return GetDataTable("DPIncomeReport", @"SELECT COALESCE(F.CFEESDESCRIPTION, CAST(D.NFEESCODE AS TEXT)) AS CCHARGESHEADER,
                CAST(COUNT(DISTINCT D.CCLIENTBOID) AS NUMERIC) AS NNOOFACCOUNTS, SUM(D.NCHARGES) AS NBILLEDAMOUNT,
                CAST(COUNT(*) AS NUMERIC) AS NNOOFSLIPSREQUESTS, SUM(D.NVALUE) AS NTRANSACTIONVALUE
                FROM BillMaster B JOIN BillDetail D ON D.NFIRMNUMBER = B.NFIRMNUMBER AND D.NBILLNUMBER = B.NBILLNUMBER
                LEFT JOIN " + dalTransactionBreakup.FeesDescription + @" F ON F.NFEESCODE = D.NFEESCODE
                WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2
                GROUP BY 1 ORDER BY 1",
                CurModUser.FirmNumber, vCriteria.DFROMDATE.Date, vCriteria.DTODATE.Date);
        }
    }
}
