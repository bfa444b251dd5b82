/*
 * Lists the bills dated in a period and recharges them all in one transaction, recording each
 * bill's amount before and after. The two public methods share the Bills FROM/WHERE text, so both
 * cover the same bills: those of the user's firm whose bill date falls in the inclusive period.
 */
using System;
using System.Data;
using Model.Transactions.BillDataGeneration;
using Model.User;

namespace DataAccessLayer.Transactions.BillDataGeneration
{
    public class dalReBillGeneration : dalBase
    {
        public dalReBillGeneration(modUsers oUser) : base(oUser) { }

        private const string Bills = @"FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
            WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2";

        /// <summary>
        /// The bills dated in the period.
        /// </summary>
        public DataTable GetReBillGenerationDetails(ReBillPreparationParam vParam)
        {
            return GetDataTable("BillMaster", @"SELECT B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE, B.CCLIENTBOID, C.CCLIENTNAME, B.NBILLNUMBER,
                B.NBILLAMOUNT, B.CSTATUS " + Bills + " ORDER BY B.NBILLNUMBER", CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date);
        }

        /// <summary>
        /// Charges every bill dated in the period again (current tariffs, closing rates and manual
        /// rates), keeps the old and new amounts and their difference on the bill, and returns
        /// them.
        /// </summary>
        public DataTable SetReBillGenerationDetails(ReBillPreparationParam vParam)
        {
            int firm = CurModUser.FirmNumber;
            return InTransaction((cn, tx) =>
            {
                // The old amount is read before ChargeBill, which the following UPDATE treats as
                // having rewritten NBILLAMOUNT.
                DataTable bills = GetDataTable(cn, tx, "BillMaster", "SELECT B.NBILLNUMBER, B.NBILLAMOUNT " + Bills, firm, vParam.FromDate.Date, vParam.ToDate.Date);
                foreach (DataRow bill in bills.Rows)
                {
                    long billNo = Convert.ToInt64(bill[0]);
                    dalBillPrepartion.ChargeBill(cn, tx, firm, billNo);
                    // @p2 is the pre-charge amount. For example, an old amount of 120 charged to
                    // 150 stores NOLDAMOUNT 120, NNEWAMOUNT 150 and NDIFF 30.
                    ExecuteNonQuery(cn, tx, @"UPDATE BillMaster SET NOLDAMOUNT = @p2, NNEWAMOUNT = NBILLAMOUNT, NDIFF = NBILLAMOUNT - @p2
                        WHERE NFIRMNUMBER = @p0 AND NBILLNUMBER = @p1", firm, billNo, bill[1]);
                }
                // The bills are read again inside the transaction, so the rows returned show the
                // new amounts and differences.
                return GetDataTable(cn, tx, "BillMaster", @"SELECT B.DSTARTTRANSACTIONDATE AS STARTDATE, B.DENDTRANSACTIONDATE AS ENDDATE, B.CCLIENTBOID AS BOID,
                    C.CCLIENTNAME AS CLIENTNAME, B.NBILLNUMBER AS BILLNO, B.NOLDAMOUNT AS OLDAMOUNT, B.NNEWAMOUNT AS NEWAMOUNT, B.NDIFF AS DIFFERENCE,
                    B.CSTATUS AS STATUS " + Bills + " ORDER BY B.NBILLNUMBER", firm, vParam.FromDate.Date, vParam.ToDate.Date);
            });
        }
    }
}
