/*
 * Lists the current firm's slips stopped in a date range, with reason and operator, optionally
 * limited to a client range and a branch. It also shows the format of the issued book that holds
 * the first stopped slip.
 */
using System.Data;
using Model.MainReports.Masters.Chequebook;
using Model.User;

namespace DataAccessLayer.MainReports.Masters.Chequebook
{
    public class dalStopCheque : dalBase
    {
        public dalStopCheque(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The slips stopped from FromDate to ToDate, of the clients FromClientCode to ToClientCode
        /// of BranchCode (blank: all), with the reason and the format of the book holding them.
        /// </summary>
        public DataTable getStopChequeDetails(StopChequeParam vParam)
        {
            // The name comes from ClientMaster, else from POAMaster, else ''. The issued book is
            // matched by client, tag and prefix, with the start slip inside its range. A null
            // prefix never matches, so the format then defaults to 'Y'. Reasons are read only for
            // type 'DS' with file type 0. An empty bound switches off its test; a branch filter
            // drops stops whose id is not in ClientMaster.
            return GetDataTable("StopSlip", @"SELECT COALESCE(T.CSLIPBOOK, S.CSLIPBOOKTAG) AS BOOKTYPE, S.DSTOPDATE, S.CCLIENTBOID,
                COALESCE(C.CCLIENTNAME, P.CPOANAME, '') AS CCLIENTNAME, S.NSTARTCHEQUENO, S.NENDCHEQUENO, S.CREMARKS, S.COPERATOR,
                COALESCE(I.CDISFORMAT, 'Y') AS CDISFORMAT, S.NOOFCHEQUES AS NoofCheques, S.CSERIALNOPFX, S.CDISSTATUS,
                R.CREASONDESCRIPTION, S.CSTATUS, S.NDISINSTRUCTIONID
                FROM StopSlip S LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = S.CSLIPBOOKTAG
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = S.NFIRMNUMBER AND C.CCLIENTBOID = S.CCLIENTBOID
                LEFT JOIN POAMaster P ON P.CPOAID = S.CCLIENTBOID
                LEFT JOIN SlipBookIssue I ON I.NFIRMNUMBER = S.NFIRMNUMBER AND I.CCLIENTBOID = S.CCLIENTBOID AND I.CSLIPBOOKTAG = S.CSLIPBOOKTAG
                    AND I.CSERIALNOPFX = S.CSERIALNOPFX AND S.NSTARTCHEQUENO BETWEEN I.NSTARTCHEQUENO AND I.NENDCHEQUENO
                LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'DS' AND R.NFILETYPE = 0 AND R.NREASONCODE = S.NREASONCODE
                WHERE S.NFIRMNUMBER = @p0 AND S.DSTOPDATE BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)
                AND (@p3 = '' OR S.CCLIENTBOID >= @p3) AND (@p4 = '' OR S.CCLIENTBOID <= @p4) AND (@p5 = '' OR C.CBRANCHCODE = @p5)
                ORDER BY S.DSTOPDATE, S.CCLIENTBOID, S.NSTARTCHEQUENO",
                CurModUser.FirmNumber, vParam.FromDate, vParam.ToDate, (vParam.FromClientCode ?? string.Empty).Trim(),
                (vParam.ToClientCode ?? string.Empty).Trim(), (vParam.BranchCode ?? string.Empty).Trim());
        }
    }
}
