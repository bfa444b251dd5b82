using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalActivateSpeed : dalBase
    {
        public dalActivateSpeed(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Clients whose SPEED-e access was activated in the period.
        /// </summary>
        public DataTable getActivateSpeed(ActivateSpeedParam vParam)
        {
            return GetDataTable("tblActivateSpeed",
                @"SELECT C.NFIRMNUMBER, C.CCLIENTBOID, C.CCLIENTNAME, B.CBRANCHNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                    C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, C.CCLIENTFAXNO, C.CSPEEDEPASSUSER, C.CSPEEDESCUSER, C.DSPEEDEACTDATE, C.CEMAILADDRESS
                  FROM ClientMaster C
                  LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                  WHERE C.NFIRMNUMBER = @p0 AND C.DSPEEDEACTDATE BETWEEN @p1 AND @p2
                    AND (@p3::text IS NULL OR C.CCLIENTBOID >= @p3) AND (@p4::text IS NULL OR C.CCLIENTBOID <= @p4)
                    AND (@p5::text IS NULL OR C.CBRANCHCODE = @p5)
                  ORDER BY C.CCLIENTBOID",
                CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date, Blank(vParam.FromClientCode), Blank(vParam.ToClientCode), Blank(vParam.BranchCode));
        }

        private static string Blank(string vValue)
        {
            return string.IsNullOrWhiteSpace(vValue) ? null : vValue.Trim();
        }
    }
}
