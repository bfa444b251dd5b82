/*
 * Lists the current firm's clients whose minor nominee reaches 18 in the requested period. It
 * returns the client's codes, the minor's birth date, and the contact details of all three
 * nominees and the guardian.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalClientNomineeMinortoMajor : dalBase
    {
        public dalClientNomineeMinortoMajor(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Clients whose minor (first) nominee turns 18 in the period, with the three nominees and
        /// the guardian.
        /// </summary>
        public DataTable getClientNomineeMinorToMajorDetails(modClientNomineeMinorToMajorparam vParam)
        {
            // The inner query computes DMAJORDATE so that the outer WHERE can use it, and it
            // considers only rows with DNOMINEEMINORDOB set. No account-opening date is checked,
            // so an account opened after the nominee turned 18 is still listed if that birthday
            // lies in the period. A 29 February birth date reaches 18 on 28 February in non-leap
            // years.
            return GetDataTable("ClientNomineeMinortoMajor", @"SELECT * FROM (SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CBRANCHCODE, C.CGROUPCODE,
                C.CFAMILYCODE, C.CLDCLIENTCODE, C.DACCOUNTOPENINGDATE, C.DNOMINEEMINORDOB, CAST(C.DNOMINEEMINORDOB + INTERVAL '18 years' AS DATE) AS DMAJORDATE,
                C.CNOMINEENAME, C.CNOMINEEADDRESS1, C.CNOMINEEADDRESS2, C.CNOMINEEADDRESS3, C.CNOMINEEADDRESS4, C.CNOMINEEPINCODE,
                C.C1STNOMINEENTELNO, C.N1STNOMINEENMOBILENO, C.C2NDNOMINEENAME, C.C2NDNOMINEEADDRESS1, C.C2NDNOMINEEADDRESS2,
                C.C2NDNOMINEEADDRESS3, C.C2NDNOMINEEADDRESS4, C.C2NDNOMINEEPINCODE, C.C2NDNOMINEENTELNO, C.N2NDNOMINEENMOBILENO,
                C.C3RDNOMINEENAME, C.C3RDNOMINEEADDRESS1, C.C3RDNOMINEEADDRESS2, C.C3RDNOMINEEADDRESS3, C.C3RDNOMINEEADDRESS4,
                C.C3RDNOMINEEPINCODE, C.C3RDNOMINEENTELNO, C.N3RDNOMINEENMOBILENO, C.CGUARDIANNAME
                FROM ClientMaster C WHERE C.NFIRMNUMBER = @p0 AND C.DNOMINEEMINORDOB IS NOT NULL) Q
                WHERE DMAJORDATE BETWEEN @p1 AND @p2 ORDER BY DMAJORDATE, CCLIENTBOID", CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
