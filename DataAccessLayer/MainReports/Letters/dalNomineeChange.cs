/*
 * Lists the current firm's client audit rows in a modification-date range in which at least one
 * nominee field changed, for nominee change letters. Each row carries the old and new nominee
 * values and the user who made the change. It also adds the client's current address and branch
 * name.
 */
using System.Collections.Generic;
using System.Data;
using Model;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalNomineeChange : dalBase
    {
        public dalNomineeChange(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The audited modifications of the period that changed a nominee field, old and new side
        /// by side, with the client's current address.
        /// </summary>
        public DataTable getNomineeChange(NomineeChangeParam vParam)
        {
            // The firm and the day-only dates take @p0 to @p2; parameters the client filter adds
            // follow them.
            List<object> values = new List<object> { CurModUser.FirmNumber, vParam.FromDate.Date, vParam.ToDate.Date };
            // The row comparison uses IS DISTINCT FROM, so a change from null to a value, or back,
            // counts as a change. For example, old name null and new name 'X' gives true. A row
            // whose eight nominee fields all match is dropped, even if other columns changed. The
            // branch join is LEFT, so a client without a branch still appears.
            return GetDataTable("tblNomineeChange",
                @"SELECT C.NFIRMNUMBER, B.CBRANCHNAME, A.CCLIENTBOID, A.CNOMINEEMINOROLD, A.CNOMINEEMINORNEW, A.DNOMINEEMINORDOBOLD, A.DNOMINEEMINORDOBNEW,
                    A.CNOMINEENAMEOLD, A.CNOMINEENAMENEW, A.CNOMINEEADDRESS1OLD, A.CNOMINEEADDRESS1NEW, A.CNOMINEEADDRESS2OLD, A.CNOMINEEADDRESS2NEW,
                    A.CNOMINEEADDRESS3OLD, A.CNOMINEEADDRESS3NEW, A.CNOMINEEADDRESS4OLD, A.CNOMINEEADDRESS4NEW, A.CNOMINEEPINCODEOLD, A.CNOMINEEPINCODENEW,
                    A.CMODIFIEDBY, A.DMODIFIEDDATE, C.CCLIENTNAME, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                    C.CCLIENTTELEPHONENO, C.CCLIENTFAXNO, C.CCLIENTPINCODE, C.CEMAILADDRESS
                  FROM ClientMasterAudit A
                  JOIN ClientMaster C ON C.NFIRMNUMBER = A.NFIRMNUMBER AND C.CCLIENTBOID = A.CCLIENTBOID
                  LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                  WHERE A.NFIRMNUMBER = @p0 AND A.DMODIFIEDDATE BETWEEN @p1 AND @p2
                    AND (A.CNOMINEEMINOROLD, A.DNOMINEEMINORDOBOLD, A.CNOMINEENAMEOLD, A.CNOMINEEADDRESS1OLD, A.CNOMINEEADDRESS2OLD, A.CNOMINEEADDRESS3OLD,
                         A.CNOMINEEADDRESS4OLD, A.CNOMINEEPINCODEOLD)
                        IS DISTINCT FROM (A.CNOMINEEMINORNEW, A.DNOMINEEMINORDOBNEW, A.CNOMINEENAMENEW, A.CNOMINEEADDRESS1NEW, A.CNOMINEEADDRESS2NEW,
                         A.CNOMINEEADDRESS3NEW, A.CNOMINEEADDRESS4NEW, A.CNOMINEEPINCODENEW)" + dalHolding.ClientFilter(vParam, values) + @"
                  ORDER BY A.CCLIENTBOID, A.TMODIFIEDTIME",
                values.ToArray());
        }
    }
}
