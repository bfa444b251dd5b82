/*
 * Reads a depository client's bills for the billing screens. getBillDate lists the client's bills
 * of one bill date with their transaction periods. getClientWiseBill totals the fee lines of the
 * bills that match a bill date and a transaction period, which are the three dates getBillDate
 * returns. Both queries are limited to the current user's firm.
 */
using System.Data;
using Model;
using Model.User;

namespace DataAccessLayer
{
    public class dalClientWiseBill : dalBase
    {
        public dalClientWiseBill(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The client's bill of the chosen bill date with its transaction range.
        /// </summary>
        public DataTable getBillDate(modClientWiseBill vmodClientWiseBill)
        {
            // Dates go through .Date so that a time part on the model cannot stop an exact date
            // match. Rows come back in bill-number order.
            return GetDataTable("BillDate", @"SELECT DBILLDATE, DSTARTTRANSACTIONDATE, DENDTRANSACTIONDATE FROM BillMaster
                WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND DBILLDATE = @p2 ORDER BY NBILLNUMBER",
                CurModUser.FirmNumber, vmodClientWiseBill.CCLIENTBOID, vmodClientWiseBill.DSTSRTBILLDATE.Date);
        }

        /// <summary>
        /// One line per fee code of the client's bill: charged and depository amounts.
        /// </summary>
        public DataTable getClientWiseBill(modClientWiseBill vmodClientWiseBill)
        {
            // Grouping by bill and fee code sums each fee's lines: two fee-5 lines charging 10 and
            // 15 give one row with NBILLVALUE 25. A fee code with no description shows ''.
            return GetDataTable("ClientWiseBill", @"SELECT B.NBILLNUMBER AS BILLNO, D.NFEESCODE,
                    COALESCE(" + MainReports.dalGlobalBill.FeeDescription("D.NFEESCODE") + @", '') AS CFEESDESCRIPTION,
                    SUM(D.NCHARGES) AS NBILLVALUE, SUM(D.NSDLCHARGE) AS NSDLCHARGE
                FROM BillMaster B JOIN BillDetail D ON D.NFIRMNUMBER = B.NFIRMNUMBER AND D.NBILLNUMBER = B.NBILLNUMBER
                WHERE B.NFIRMNUMBER = @p0 AND B.CCLIENTBOID = @p1 AND B.DBILLDATE = @p2
                    AND B.DSTARTTRANSACTIONDATE = @p3 AND B.DENDTRANSACTIONDATE = @p4
                GROUP BY B.NBILLNUMBER, D.NFEESCODE ORDER BY B.NBILLNUMBER, D.NFEESCODE",
                CurModUser.FirmNumber, vmodClientWiseBill.CCLIENTBOID, vmodClientWiseBill.DBILLDATE.Date,
                vmodClientWiseBill.Dstarttransactiondate.Date, vmodClientWiseBill.Dendtransactiondate.Date);
        }
    }
}
