/*
 * Reads the current firm's internal rejections whose execution date lies in a date range, for
 * rejection letters. Each row adds the client's address and holders, the ISIN short name and the
 * rejection reason.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalInternalRejLetter : dalBase
    {
        public dalInternalRejLetter(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Instructions the DP rejected with an execution date in the period, with the reason,
        /// ordered by client.
        /// </summary>
        public DataTable getRejectionDetails(modInternalParam vParam)
        {
            // The firm and the two day-only dates take @p0 to @p2. The client filter is built
            // after them, so any parameters it adds come later.
            List<object> values = new List<object> { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date };
            // Quantity is cast to NUMERIC so the column has one fixed type. ISIN and reason use
            // LEFT JOIN, so a rejection with an unknown code still appears with blank names. The
            // inner join drops rows whose client is missing from the firm's client master.
            return GetDataTable("tblInternalRejection",
                @"SELECT R.NSERIALNO, R.CCLIENTBOID, C.CCLIENTNAME, R.CISINCODE, I.CCOMPANYNAME, I.CISINSHORTNAME AS CISINNAME,
                    CAST(R.NQUANTITY AS NUMERIC) AS NQUANTITY, R.DEXECUTIONDATE, R.CREASONCODE, M.CREJECTIONREASON, R.CREMARKS, C.CBRANCHCODE,
                    C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CCLIENTMOBILENO,
                    C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME
                  FROM InternalRejection R
                  JOIN ClientMaster C ON C.NFIRMNUMBER = R.NFIRMNUMBER AND C.CCLIENTBOID = R.CCLIENTBOID
                  LEFT JOIN ISINMaster I ON I.CISINCODE = R.CISINCODE
                  LEFT JOIN RejectionMaster M ON M.CREJECTIONCODE = R.CREASONCODE
                  WHERE R.NFIRMNUMBER = @p0 AND R.DEXECUTIONDATE BETWEEN @p1 AND @p2" + dalHolding.ClientFilter(vParam, values) + @"
                  ORDER BY R.CCLIENTBOID, R.NSERIALNO",
                values.ToArray());
        }
    }
}
