/*
 * Lists IPO allotments from the firm's depository transactions. It first finds the ISINs allotted
 * in a period, then, for one chosen ISIN, each client's allotment rows. Both queries select by the
 * transaction type IPOAllotment and take the period bounds as inclusive.
 */
using System.Data;
using Model.MainReports.IsinWiseDetails;
using Model.User;

namespace DataAccessLayer.MainReports.IsinWiseDetails
{
    public class dalIPOAllotmentDetails : dalBase
    {
        public dalIPOAllotmentDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Transaction type of IPO allotment credits (TransactionTypeMaster).
        /// </summary>
        public const int IPOAllotment = 9;

        /// <summary>
        /// The ISINs allotted from FromDate to ToDate, with the first allotment date.
        /// </summary>
        public DataTable dalgetISINIPOAllotmentDetails(modIPOAllotmentDetailsParam modParam)
        {
            // One row per ISIN. MAX only carries the company name through the grouping. MIN gives
            // the first allotment inside the period, not any earlier one.
            return GetDataTable("IPOAllotmentISIN", @"SELECT T.CISINCODE, MAX(I.CCOMPANYNAME) AS CISINNAME, MIN(T.DTRANSACTIONDATE) AS DTRANSACTIONDATE
                FROM ClientTransaction T LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                WHERE T.NFIRMNUMBER = @p0 AND T.NTRANSACTIONTYPE = @p1 AND T.DTRANSACTIONDATE BETWEEN @p2 AND @p3
                GROUP BY T.CISINCODE ORDER BY T.CISINCODE",
                CurModUser.FirmNumber, IPOAllotment, modParam.FromDate, modParam.ToDate);
        }

        /// <summary>
        /// The allotments of the ISIN CISINCODE from FromDate to ToDate, in BOID order.
        /// </summary>
        public DataTable dalgetIPOAllotmentDetails(modIPOAllotmentDetailsParam modParam)
        {
            // The quantity is the credit column. The inner join drops transactions whose BOID has
            // no ClientMaster row for the firm. The ISIN is trimmed and upper-cased before the
            // comparison.
            return GetDataTable("IPOAllotment", @"SELECT T.CCLIENTBOID, C.CCLIENTNAME, T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO, T.CRNQUANTITY AS NQUANTITY,
                    C.CBRANCHCODE, B.CBRANCHNAME, C.CLDCLIENTCODE
                FROM ClientTransaction T
                JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                WHERE T.NFIRMNUMBER = @p0 AND T.NTRANSACTIONTYPE = @p1 AND T.CISINCODE = @p2 AND T.DTRANSACTIONDATE BETWEEN @p3 AND @p4
                ORDER BY T.CCLIENTBOID, T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO",
                CurModUser.FirmNumber, IPOAllotment, (modParam.CISINCODE ?? string.Empty).Trim().ToUpper(), modParam.FromDate, modParam.ToDate);
        }
    }
}
