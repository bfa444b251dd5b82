/*
 * Reads the GST bills of the user's firm for the tax payable report. A single query joins each
 * bill to its client's row and returns the bill's tax base, rates and per-tax amounts.
 */
using System.Data;
using Model.MainReports;
using Model.User;

namespace DataAccessLayer.MainReports
{
    public class dalGSTTaxPayable : dalBase
    {
        public dalGSTTaxPayable(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The GST invoices (bills) whose period lies within the dates, with the client's GST
        /// number, branch and PAN.
        /// </summary>
        public DataTable getGSTTaxPayableDetails(modGSTTaxPayableParam vParam)
        {
            // A bill is kept only when its whole period lies inside the dates: it must start on or
            // after DFROMDATE and end on or before DTODATE, so a bill that straddles either date
            // is left out. The LEFT JOIN keeps a bill that has no client row, with null client
            // columns.
            return GetDataTable("GSTTaxPayable", @"SELECT B.CCLIENTBOID, C.CCLIENTNAME, B.CGSTNUMBER, B.CCLBRSERVICESTATE, CAST(B.NGSTINVOICENUMBER AS TEXT) AS NGSTINVOICENUMBER,
                C.CCLIENTGSTNO, B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE, B.NTAXABLEAMT, B.NNONTAXABLEAMT, B.NBILLAMOUNT AS NBILLVALUE,
                B.NCGSTPERCENT, B.NSGSTPERCENT, B.NUGSTPERCENT, B.NIGSTPERCENT, B.NCGSTVALUE, B.NSGSTVALUE, B.NIGSTVALUE, B.NUGSTVALUE,
                B.CCORPERSERVICESTATE, C.CBRANCHCODE, C.CITPANNUMBER
                FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
                WHERE B.NFIRMNUMBER = @p0 AND B.DSTARTTRANSACTIONDATE >= @p1 AND B.DENDTRANSACTIONDATE <= @p2
                ORDER BY B.NGSTINVOICENUMBER, B.NBILLNUMBER",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
