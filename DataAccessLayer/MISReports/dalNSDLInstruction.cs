/*
 * Lists a firm's depository transactions for the period with client and ISIN names, counterparty
 * and debit/credit flag. Each transaction's market value uses the latest closing rate on or before
 * its date.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalNSDLInstruction : dalBase
    {
        public dalNSDLInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The depository transactions of the period, each valued at the closing rate of its date;
        /// opening-balance rows are left out.
        /// </summary>
        public DataTable getNSDLImplementation(modNSDLImplementationParam vParam)
        {
            // IS DISTINCT FROM keeps rows with a null description, which a plain <> would drop.
            // Only the exact text 'Opening Balance' is excluded. The LATERAL subquery yields at
            // most one rate per row, and with LEFT JOIN a missing rate gives a value of 0 instead
            // of dropping the row.
            return GetDataTable("ClientTransaction", @"SELECT CAST(T.NSERIALNO AS TEXT) AS CSERIALNO, T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO,
                T.CISINCODE, I.CCOMPANYNAME AS CISINNAME, T.CCLIENTBOID, C.CCLIENTNAME, T.CCOUNTERCODE AS TRANSFEREDTO, T.CDRCR, T.NQUANTITY,
                T.NQUANTITY * COALESCE(R.CLOSINGRATE, 0) AS MARKETVALUE, T.CMARKETCODE, T.CSETTLEMENTNO, T.CCMBPID
                FROM ClientTransaction T
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = T.CISINCODE AND DTRANSACTIONDATE <= T.DTRANSACTIONDATE
                    ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                WHERE T.NFIRMNUMBER = @p0 AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2 AND T.CNSDLDESCRIPTION IS DISTINCT FROM 'Opening Balance'
                ORDER BY T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO",
                CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
