/*
 * Lists the current firm's clients with a checked power-of-attorney record created in a date
 * range, with address and branch, for activation letters.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalPoaActivation : dalBase
    {
        public dalPoaActivation(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Clients with a POA link created in the period, verified (activated) and not removed.
        /// </summary>
        public DataTable getPoaActivation(PoaActivationParam vParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date };
            // The firm test sits in the ClientMaster join because POADetails is matched by client
            // id alone. A null add/delete flag counts as 'A', so only rows marked 'D' are
            // excluded. Rows with a null CCHECKER are left out. DISTINCT keeps one row per client
            // when several POA rows qualify.
            return GetDataTable("tblPoaActivation",
                @"SELECT DISTINCT C.NFIRMNUMBER, C.CCLIENTBOID, C.CCLIENTNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                    C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, B.CBRANCHNAME
                  FROM POADetails D
                  JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = D.CCLIENTBOID
                  LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                  WHERE COALESCE(D.CADDDELFLAG, 'A') <> 'D' AND D.CCHECKER IS NOT NULL AND D.DCREATIONDATE BETWEEN @p1 AND @p2" + dalHolding.ClientFilter(vParam, values) + @"
                  ORDER BY C.CCLIENTBOID",
                values.ToArray());
        }
    }
}
