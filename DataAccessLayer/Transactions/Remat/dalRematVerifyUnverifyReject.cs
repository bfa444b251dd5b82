using System;
using System.Data;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.Transactions.Remat
{
    /// <summary>
    /// Remat requests (RematRequest) by status; CREQUESTTYPE names the form a request came from.
    /// </summary>
    public class dalRematVerifyUnverifyReject : dalBase
    {
        public dalRematVerifyUnverifyReject(modUsers oUser) : base(oUser) { }

        internal const string RematSql = @"SELECT X.CRRFNUMBER, X.CRRFNUMBER AS NSERIALNO, COALESCE(X.NRRNNUMBER, 0) AS NRRNNUMBER, X.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME,
                X.DENTRYDATE, X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, X.NTOTALQUANTITY AS NQUANTITY,
                COALESCE(X.NNOOFCERTIFICATES, 0) AS NNOOFCERTIFICATES, COALESCE(CAST(X.NTYPEOFSECURITIES AS TEXT), '') AS CTYPEOFSECURITIES,
                COALESCE(X.CTYPEOFLOT, '') AS CTYPEOFLOT, X.CMAKER, X.CCHECKER, X.NTRANSACTION, 1 AS NSUBTRANSACTION
            FROM RematRequest X
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            WHERE X.NFIRMNUMBER = @p0 AND ";

        /// <summary>
        /// The requests of the form in the status, entered on the date when one is given.
        /// </summary>
        public DataTable getRematApprovalDetails(string vDpStatus, DateTime? vEntryDate, FormType vReport)
        {
            return GetDataTable("RematRequest", RematSql + @"COALESCE(X.CSTATUSFLAG, 'A') = @p1 AND COALESCE(X.CREQUESTTYPE, '') = @p2
                AND (CAST(@p3 AS DATE) IS NULL OR X.DENTRYDATE = @p3) ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, vDpStatus ?? string.Empty, vReport.ToString(), vEntryDate.HasValue ? (object)vEntryDate.Value.Date : DBNull.Value);
        }
    }
}
