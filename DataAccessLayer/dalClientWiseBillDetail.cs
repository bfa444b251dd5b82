/*
 * Lists the individual transaction lines behind one fee code of one bill, filtered by firm, bill
 * number, client BOID and fee code.
 */
using System.Data;
using Model;
using Model.User;

namespace DataAccessLayer
{
    public class dalClientWiseBillDetail : dalBase
    {
        public dalClientWiseBillDetail(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The transaction lines of one fee code of a client's bill.
        /// </summary>
        public DataTable getClientWiseBillDetail(modClientWiseBillDetail vmodClientWiseBillDetail)
        {
            // The LEFT JOIN keeps lines whose ISIN has no ISINMaster row, and their ISINNAME is
            // then ''. Ordering by D.ROWID after the transaction date gives lines of the same day
            // a fixed order. NBILLNO is cast to long before it is bound.
            return GetDataTable("ClientWiseBillDetail", @"SELECT D.DTRANSACTIONDATE, B.DBILLDATE, COALESCE(D.CISINCODE, '') AS CISINCODE,
                    COALESCE(I.CCOMPANYNAME, '') AS ISINNAME,
                    COALESCE(" + MainReports.dalGlobalBill.FeeDescription("D.NFEESCODE") + @", '') AS CFEESDESCRIPTION,
                    COALESCE(D.CDRCR, '') AS CDRCR, D.NQUANTITY, D.NVALUE, D.NCHARGES, D.NSDLCHARGE
                FROM BillMaster B JOIN BillDetail D ON D.NFIRMNUMBER = B.NFIRMNUMBER AND D.NBILLNUMBER = B.NBILLNUMBER
                    LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                WHERE B.NFIRMNUMBER = @p0 AND B.NBILLNUMBER = @p1 AND B.CCLIENTBOID = @p2 AND D.NFEESCODE = @p3
                ORDER BY D.DTRANSACTIONDATE, D.ROWID",
                CurModUser.FirmNumber, (long)vmodClientWiseBillDetail.NBILLNO, vmodClientWiseBillDetail.CBOID, vmodClientWiseBillDetail.NFEESCODE);
        }
    }
}
