/*
 * Reads the current firm's clients whose SPEED-e activation date lies in the report period and
 * returns their branch name and contact details, ordered by client code.
 */
using System.Collections.Generic;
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
            // The query reads these three entries as @p0 to @p2, so they must stay first and in
            // this order. dalHolding.ClientFilter then appends its conditions to the same list.
            // BETWEEN keeps both end dates.
            List<object> values = new List<object> { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date };
            return GetDataTable("tblActivateSpeed",
                @"SELECT C.NFIRMNUMBER, C.CCLIENTBOID, C.CCLIENTNAME, B.CBRANCHNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                    C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, C.CCLIENTFAXNO, C.CSPEEDEPASSUSER, C.CSPEEDESCUSER, C.DSPEEDEACTDATE, C.CEMAILADDRESS
                  FROM ClientMaster C
                  LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                  WHERE C.NFIRMNUMBER = @p0 AND C.DSPEEDEACTDATE BETWEEN @p1 AND @p2" + dalHolding.ClientFilter(vParam, values) + @"
                  ORDER BY C.CCLIENTBOID",
                values.ToArray());
        }
    }
}
