using System;
using System.Data;
using Model.MISReports.Register;
using Model.User;

namespace DataAccessLayer.MISReports.Register
{
    public class dalPOARegister : dalBase
    {
        public dalPOARegister(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The links of client accounts to a POA created in the period, of one POA or all, with the
        /// joint holders and the client's codes.
        /// </summary>
        public DataTable getPOARegisterDetails(modPOARegisterReportParam vParam)
        {
            return GetDataTable("POADetails", @"SELECT D.CCLIENTBOID, C.CCLIENTNAME, D.DCREATIONDATE, P.CPOANAME, D.CPOAID, D.DDEACTIVATIONDATE,
                C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, C.CBRANCHCODE, C.CFAMILYCODE, C.CGROUPCODE, C.CLDCLIENTCODE
                FROM POADetails D JOIN POAMaster P ON P.CPOAID = D.CPOAID
                JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = D.CCLIENTBOID
                WHERE D.DCREATIONDATE BETWEEN @p1 AND @p2 AND (COALESCE(TRIM(@p3), '') = '' OR D.CPOAID = TRIM(@p3))
                ORDER BY D.CPOAID, D.CCLIENTBOID, D.CHOLDERFLAG", CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date, vParam.CPOAID ?? string.Empty);
        }
    }
}
