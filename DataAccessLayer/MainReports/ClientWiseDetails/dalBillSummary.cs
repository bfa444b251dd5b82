/*
 * Returns a DataSet for the client-wise bill summary. It holds either one list of billed clients,
 * or two tables of bills and monthly totals, all read from BillMaster with the same filters.
 */
using System.Data;
using Model.MainReports.ClientWiseDetails;
using Model.User;

namespace DataAccessLayer.MainReports.ClientWiseDetails
{
    public class dalBillSummary : dalBase
    {
        public dalBillSummary(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// With IsClientList the clients billed in the period; otherwise their bills (table 0) and
        /// the billed amount by month (table 1).
        /// </summary>
        public DataSet getBillSummary(BillSummaryParam vParam)
        {
            // Empty client or branch codes switch their condition off; the branch test uses
            // ClientMaster columns.
            string where = " WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR B.CCLIENTBOID >= @p3) AND (@p4 = '' OR B.CCLIENTBOID <= @p4) AND (@p5 = '' OR C.CBRANCHCODE = @p5)";
            object[] values = { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, vParam.FromClientCode ?? "", vParam.ToClientCode ?? "", vParam.BranchCode ?? "" };
            string from = " FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID";
            DataSet ds = new DataSet("BillSummary");
            if (vParam.IsClientList)
            {
                // DISTINCT leaves one row per client even when it has many bills in the period.
                ds.Tables.Add(GetDataTable("ClientList", "SELECT DISTINCT B.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHCODE" + from + where + " ORDER BY B.CCLIENTBOID", values));
                return ds;
            }
            ds.Tables.Add(GetDataTable("Bills", "SELECT B.CCLIENTBOID, B.DBILLDATE, B.NBILLNUMBER, B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE, B.NBILLAMOUNT AS NBILLTOTAL" + from + where + " ORDER BY B.CCLIENTBOID, B.DBILLDATE", values));
            // Months are grouped and sorted by their number, not the 'Mon' text, so Feb follows
            // Jan instead of coming after Apr. YR keeps the same month of two years apart.
            ds.Tables.Add(GetDataTable("Charges", "SELECT B.CCLIENTBOID, CAST(EXTRACT(YEAR FROM B.DBILLDATE) AS INTEGER) AS YR, TO_CHAR(B.DBILLDATE, 'Mon') AS MNTH, SUM(B.NBILLAMOUNT) AS NBILLTOTAL" + from + where +
                " GROUP BY B.CCLIENTBOID, EXTRACT(YEAR FROM B.DBILLDATE), EXTRACT(MONTH FROM B.DBILLDATE), TO_CHAR(B.DBILLDATE, 'Mon') ORDER BY B.CCLIENTBOID, 2, EXTRACT(MONTH FROM B.DBILLDATE)", values));
            return ds;
        }
    }
}
