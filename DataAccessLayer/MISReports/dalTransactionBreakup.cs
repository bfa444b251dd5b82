using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalTransactionBreakup : dalBase
    {
        public dalTransactionBreakup(modUsers oUser) : base(oUser) { }

        // The description of a fee code, from its latest tariff line.
        internal const string FeesDescription = "(SELECT DISTINCT ON (NFEESCODE) NFEESCODE, CFEESDESCRIPTION FROM ChargesMaster ORDER BY NFEESCODE, DCHARGESTARTDATE DESC)";

        /// <summary>
        /// Charge lines of the bills of the period per fee code: number of lines, DP and NSDL
        /// charges, gain or loss.
        /// </summary>
        public DataTable getTransactionBreakup(TransactionBreakupParam vParam)
        {
            return GetDataTable("TransactionBreakup", @"SELECT D.NFEESCODE, COALESCE(F.CFEESDESCRIPTION, CAST(D.NFEESCODE AS TEXT)) AS CFEESDESCRIPTION,
                COUNT(*) AS NVOLUME, SUM(D.NCHARGES) AS NDPCHARGES, SUM(D.NSDLCHARGE) AS NNSDLCAHRGES, SUM(D.NGAINLOSS) AS NGAINLOSS
                FROM BillMaster B JOIN BillDetail D ON D.NFIRMNUMBER = B.NFIRMNUMBER AND D.NBILLNUMBER = B.NBILLNUMBER
                LEFT JOIN " + FeesDescription + @" F ON F.NFEESCODE = D.NFEESCODE
                WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2
                GROUP BY D.NFEESCODE, F.CFEESDESCRIPTION ORDER BY D.NFEESCODE",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }

        /// <summary>
        /// Charge lines of one fee code in the bills of the period, per client and bill.
        /// </summary>
        public DataTable getTransactionBreakupZoom(TransactionBreakupParam vParam, double NFEESCODE)
        {
            return GetDataTable("TransactionBreakupZoom", @"SELECT B.CCLIENTBOID, C.CCLIENTNAME AS CNAME, B.NBILLNUMBER,
                COUNT(*) AS NVOLUME, SUM(D.NCHARGES) AS NDPCHARGES, SUM(D.NSDLCHARGE) AS NNSDLCAHRGES
                FROM BillMaster B JOIN BillDetail D ON D.NFIRMNUMBER = B.NFIRMNUMBER AND D.NBILLNUMBER = B.NBILLNUMBER
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
                WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2 AND D.NFEESCODE = @p3
                GROUP BY B.CCLIENTBOID, C.CCLIENTNAME, B.NBILLNUMBER ORDER BY B.CCLIENTBOID, B.NBILLNUMBER",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date, (int)NFEESCODE);
        }

        /// <summary>
        /// The charge lines of one bill (CBOID, NBILLNUMBER) with the scrip and fee names.
        /// </summary>
        public DataTable getClientWiseBillSummary(modTransactionBreakup vBill)
        {
            return GetDataTable("ClientWiseBillSummary", @"SELECT D.DTRANSACTIONDATE, D.CISINCODE, I.CCOMPANYNAME AS ISINNAME, F.CFEESDESCRIPTION, D.CDRCR,
                D.NQUANTITY, D.NVALUE, D.NCHARGES, D.NSDLCHARGE
                FROM BillDetail D LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                LEFT JOIN " + FeesDescription + @" F ON F.NFEESCODE = D.NFEESCODE
                WHERE D.NFIRMNUMBER = @p0 AND D.CCLIENTBOID = @p1 AND D.NBILLNUMBER = @p2
                ORDER BY D.DTRANSACTIONDATE, D.ROWID",
                CurModUser.FirmNumber, vBill.CBOID, vBill.NBILLNUMBER);
        }
    }
}
