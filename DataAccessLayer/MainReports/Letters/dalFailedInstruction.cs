/*
 * Reads the current firm's client transactions in a date range that carry a rejection code, for
 * letters to the clients. Each row adds the client's address, branch name, ISIN company name and
 * an error description. The firm and the two dates fill @p0 to @p2, and the shared client filter
 * adds its condition after them.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalFailedInstruction : dalBase
    {
        public dalFailedInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Transactions of the period that NSDL failed or rejected (a rejection code is set), with
        /// the reason's description, ordered by client.
        /// </summary>
        public DataTable getFailedInstruction(FailedInstructionParam vParam)
        {
            // .Date drops the time part of both ends; BETWEEN includes both the first and the last
            // day.
            List<object> values = new List<object> { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date };
            // The SQL text, including the ClientFilter call, is built before values.ToArray()
            // runs, so anything ClientFilter adds to the list is passed too. A null or blank
            // rejection code fails the TRIM/COALESCE test. The error row is matched on the
            // number's text form, so 5 matches '5' but not '05'; with no match, the transaction's
            // own NSDL description is kept.
            return GetDataTable("tblFailedInstruction",
                @"SELECT T.CCLIENTBOID, C.CBRANCHCODE, B.CBRANCHNAME, C.CCLIENTNAME, T.CISINCODE, I.CCOMPANYNAME,
                    COALESCE(E.CERRORDESCRIPTION, T.CNSDLDESCRIPTION) AS CNSDLDESCRIPTION, T.COTHERSETTLENO, T.CSETTLEMENTNO, T.CREJECTIONCODE1,
                    T.DTRANSACTIONDATE, T.NQUANTITY, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                    C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, C.CCLIENTFAXNO
                  FROM ClientTransaction T
                  JOIN ClientMaster C ON C.NFIRMNUMBER = T.NFIRMNUMBER AND C.CCLIENTBOID = T.CCLIENTBOID
                  LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                  LEFT JOIN ISINMaster I ON I.CISINCODE = T.CISINCODE
                  LEFT JOIN ErrorCodeMaster E ON CAST(E.NERRORCODE AS TEXT) = T.CREJECTIONCODE1
                  WHERE T.NFIRMNUMBER = @p0 AND COALESCE(TRIM(T.CREJECTIONCODE1), '') <> '' AND T.DTRANSACTIONDATE BETWEEN @p1 AND @p2" + dalHolding.ClientFilter(vParam, values) + @"
                  ORDER BY T.CCLIENTBOID, T.DTRANSACTIONDATE, T.NNSDLDPMTRANSACTIONNO",
                values.ToArray());
        }
    }
}
