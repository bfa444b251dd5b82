/*
 * Reads the ISIN-wise transaction report. It first lists the ISINs traded in a period, then gives
 * a per-client statement in those ISINs. The statement reuses
 * dalTransactionHoldingFinance.Statement with a filter on ISIN. The FromClientCode and
 * ToClientCode fields carry ISIN bounds, which are upper-cased, and a blank bound is open.
 */
using System.Data;
using DataAccessLayer.MainReports.ClientWiseDetails;
using Model.MainReports.IsinWiseDetails;
using Model.User;

namespace DataAccessLayer.MainReports.IsinWiseDetails
{
    public class dalIsinWiseTransaction : dalBase
    {
        public dalIsinWiseTransaction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The ISINs FromClientCode to ToClientCode (the ISIN range; blank: open) with transactions
        /// from FromDate to ToDate.
        /// </summary>
        public DataTable getIsinForTransaction(IsinWiseParam vIsinWiseParam)
        {
            // Only ISINs with a transaction between FromDate and ToDate are listed, so an ISIN
            // held from earlier with no trade in the period is left out here.
            return GetDataTable("IsinForTransaction", @"SELECT T.CISINCODE, MAX(I.CCOMPANYNAME) AS CCOMPANYNAME
                FROM ClientTransaction T LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                WHERE T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR T.CISINCODE >= @p3) AND (@p4 = '' OR T.CISINCODE <= @p4)
                GROUP BY T.CISINCODE ORDER BY T.CISINCODE",
                CurModUser.FirmNumber, vIsinWiseParam.FromDate, vIsinWiseParam.ToDate, (vIsinWiseParam.FromClientCode ?? string.Empty).Trim().ToUpper(),
                (vIsinWiseParam.ToClientCode ?? string.Empty).Trim().ToUpper());
        }

        /// <summary>
        /// The statement from FromDate to ToDate of every client in the ISINs FromClientCode to
        /// ToClientCode: an opening row, then each transaction with the balance after it.
        /// </summary>
        public DataTable getIsinWiseTransaction(IsinWiseParam vIsinWiseParam)
        {
            // Statement expects firm, FromDate and ToDate at @p0 to @p2, so the ISIN bounds take
            // @p3 and @p4. A client whose balance before FromDate is non-zero gets an opening row
            // even with no trade in the period. Example: 50 held and nothing traded gives one
            // Opening Balance row of 50. Sorting by ORD puts that row first. The inner join drops
            // BOIDs missing from ClientMaster.
            return GetDataTable("IsinWiseTransaction", @"SELECT S.NTRANSACTIONTYPE, S.CCLIENTBOID, C.CCLIENTNAME, S.DTRANSACTIONDATE, S.NNSDLDPMTRANSACTIONNO, S.CNSDLDESCRIPTION,
                    S.CRNQUANTITY AS CREDITQTY, S.DRNQUANTITY AS DEBITQTY, S.NQUANTITY AS BALANCE, B.CBRANCHNAME, F.CFAMILYNAME, C.CBRANCHCODE, C.CFAMILYCODE,
                    S.CISINCODE, S.CCOMPANYNAME, S.CTRANTYPEDESCRIPTION, C.CLDCLIENTCODE
                FROM (" + dalTransactionHoldingFinance.Statement("(@p3 = '' OR T.CISINCODE >= @p3) AND (@p4 = '' OR T.CISINCODE <= @p4)") + @") S
                JOIN ClientMaster C ON C.NFIRMNUMBER = S.NFIRMNUMBER AND C.CCLIENTBOID = S.CCLIENTBOID
                LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
                ORDER BY S.CCLIENTBOID, S.CISINCODE, S.ORD, S.DTRANSACTIONDATE, S.NNSDLDPMTRANSACTIONNO",
                CurModUser.FirmNumber, vIsinWiseParam.FromDate, vIsinWiseParam.ToDate, (vIsinWiseParam.FromClientCode ?? string.Empty).Trim().ToUpper(),
                (vIsinWiseParam.ToClientCode ?? string.Empty).Trim().ToUpper());
        }
    }
}
