/*
 * Reports a firm's instructions executed in the period whose value reaches a threshold. The value
 * uses the latest closing rate on or before the execution date. The outer query filters on
 * HIGHVALUE because the alias cannot be used in the inner WHERE.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalHighValueTransaction : dalBase
    {
        public dalHighValueTransaction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Instructions executed in the period whose quantity, at the closing rate of the execution
        /// date, is worth at least the value asked.
        /// </summary>
        public DataTable getHighValueTxnReport(modHighValueTxnCriteria vCriteria)
        {
            // An ISIN with no rate on or before the date is valued at 0, so it appears only for a
            // threshold of 0 or less. For example, 500 at a rate of 120 gives 60000 and is kept
            // for a threshold of 60000.
            return GetDataTable("ClientInstruction", @"SELECT * FROM (SELECT I.NSERIALNO, I.CCLIENTBOID, C.CCLIENTNAME, I.DEXECUTIONDATE, I.CISINCODE,
                S.CCOMPANYNAME, I.NQUANTITY, I.CMAKER, I.CCHECKER, I.CRECHECKER, I.CSTATUS, I.NQUANTITY * COALESCE(R.CLOSINGRATE, 0) AS HIGHVALUE
                FROM ClientInstruction I
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN ISINMaster S ON S.CISINCODE = I.CISINCODE
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = I.CISINCODE AND DTRANSACTIONDATE <= I.DEXECUTIONDATE
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE I.NFIRMNUMBER = @p0 AND I.DEXECUTIONDATE BETWEEN @p1 AND @p2) Q
                WHERE HIGHVALUE >= @p3 ORDER BY DEXECUTIONDATE, NSERIALNO",
                CurModUser.FirmNumber, vCriteria.DFROMDATE.Date, vCriteria.DTODATE.Date, (decimal)vCriteria.NVALUE);
        }
    }
}
