/*
 * Lists the current firm's clients whose 18th birthday falls in the requested period and whose
 * account was opened before that birthday.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalClientMinorToMajor : dalBase
    {
        public dalClientMinorToMajor(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Clients opened as minors (before their 18th birthday) who turn 18 in the period; DMAJORDATE
        /// is that birthday.
        /// </summary>
        public DataTable getClientMinorToMajorDetails(modClientMinorToMajorparam vParam)
        {
            // DMAJORDATE is computed in the inner query so that the outer WHERE can filter on it.
            // A 29 February birth date plus 18 years gives 28 February in a non-leap year. Clients
            // without a birth date are excluded, and accounts without an opening date are kept.
            return GetDataTable("ClientMinorToMajor", @"SELECT * FROM (SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHCODE, C.CGROUPCODE, C.CFAMILYCODE,
                C.CLDCLIENTCODE, C.DACCOUNTOPENINGDATE, C.CLIENTDOB AS DDATEOFBIRTH, CAST(C.CLIENTDOB + INTERVAL '18 years' AS DATE) AS DMAJORDATE,
                C.CFATHERHUSBANDNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4, C.CCLIENTPINCODE,
                C.CCLIENTTELEPHONENO, C.CCLIENTMOBILENO
                FROM ClientMaster C WHERE C.NFIRMNUMBER = @p0 AND C.CLIENTDOB IS NOT NULL) Q
                WHERE DMAJORDATE BETWEEN @p1 AND @p2 AND (DACCOUNTOPENINGDATE IS NULL OR DACCOUNTOPENINGDATE < DMAJORDATE)
                ORDER BY DMAJORDATE, CCLIENTBOID", CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
