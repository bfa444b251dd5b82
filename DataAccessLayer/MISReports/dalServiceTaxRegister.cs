/*
 * Reads the current firm's bills from BillMaster whose start and end transaction dates both lie
 * inside a date range. It returns them either totalled per billing period or listed bill by bill
 * with the client's name. Both queries share one WHERE clause and the same three parameters.
 */
using System;
using System.Data;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalServiceTaxRegister : dalBase
    {
        public dalServiceTaxRegister(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Bills whose period lies within the dates: "S" one row per billing period with the
        /// totals, "D" one row per bill.
        /// </summary>
        public DataTable getServiceTaxRegister(DateTime vFromDate, DateTime vToDate, string vIsSummaryDetailRegister)
        {
            // A bill counts only if its whole period lies inside the range. A bill running from
            // the 25th to the 5th of the next month is left out of a range from the 1st to the
            // 30th, because it starts before the from-date. Dates are bound with the time part cut
            // off.
            const string where = " WHERE B.NFIRMNUMBER = @p0 AND B.DSTARTTRANSACTIONDATE >= @p1 AND B.DENDTRANSACTIONDATE <= @p2";
            // Any value other than "S", null included, falls through to the bill-by-bill listing.
            if (vIsSummaryDetailRegister == "S")
                return GetDataTable("ServiceTaxRegister", @"SELECT B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE, SUM(B.NBILLAMOUNT) AS BILLAMT,
                    SUM(B.NTAXABLEAMT) AS TAXABLE, SUM(B.NNONTAXABLEAMT) AS WITHOUTTAXABLE, SUM(B.SERVICETAX) AS SERVICETAX,
                    SUM(B.EDUCATIONSERVICETAX) AS SERVICETAXII, SUM(B.PRISERVICETAX) AS SERVICETAXIII, SUM(B.SWACHABHARATCESS) AS SWACHABHARATCESS,
                    SUM(B.KRISHIKALYANCESS) AS KRISHIKALYANCESS, SUM(B.NCGSTVALUE) AS CGSTVALUE, SUM(B.NSGSTVALUE) AS SGSTVALUE,
                    SUM(B.NUGSTVALUE) AS UGSTVALUE, SUM(B.NIGSTVALUE) AS IGSTVALUE
                    FROM BillMaster B" + where + " GROUP BY B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE ORDER BY 1, 2",
                    CurModUser.FirmNumber, vFromDate.Date, vToDate.Date);
            // The LEFT JOIN keeps bills whose client is missing from ClientMaster; those rows show
            // a null name.
            return GetDataTable("ServiceTaxRegister", @"SELECT B.CCLIENTBOID, C.CCLIENTNAME, B.DSTARTTRANSACTIONDATE, B.DENDTRANSACTIONDATE, B.NBILLNUMBER,
                B.NTAXABLEAMT AS TAXABLE, B.NNONTAXABLEAMT AS WITHOUTTAXABLE, B.NBILLAMOUNT AS AMT, B.SERVICETAX, B.EDUCATIONSERVICETAX AS SERVICETAXII,
                B.PRISERVICETAX AS SERVICETAXIII, B.SWACHABHARATCESS, B.KRISHIKALYANCESS, B.NCGSTVALUE AS CGSTVALUE, B.NSGSTVALUE AS SGSTVALUE,
                B.NUGSTVALUE AS UGSTVALUE, B.NIGSTVALUE AS IGSTVALUE
                FROM BillMaster B LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID" + where +
                " ORDER BY B.DSTARTTRANSACTIONDATE, B.NBILLNUMBER",
                CurModUser.FirmNumber, vFromDate.Date, vToDate.Date);
        }
    }
}
