/*
 * Lists the slip books issued to the current firm's clients in a date range, with tag code and
 * dispatch details. The list can be limited to a client range and a branch.
 */
using System;
using System.Data;
using Model.MainReports.Masters.Chequebook;
using Model.User;

namespace DataAccessLayer.MainReports.Masters.Chequebook
{
    public class dalChequeIssueInfo : dalBase
    {
        public dalChequeIssueInfo(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The books issued from FromDate to ToDate to the clients FromClientCode to ToClientCode of
        /// BranchCode (blank: all), by client (the numbering key), with their dispatch.
        /// </summary>
        public DataTable getChequeIssueInfoDetails(ChequeIssueInfoParam vParam)
        {
            // Each optional bound comes in trimmed, with null turned into ''. A test like @p3 = ''
            // OR ... switches that bound off, so three '' values read every client and branch.
            // Client bounds are inclusive string comparisons. With a branch given, issues whose
            // client is missing from ClientMaster drop out, because C.CBRANCHCODE is then null.
            // The tag code falls back to the issue's own code, then to ''.
            return GetDataTable("SlipBookIssue", @"SELECT S.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, COALESCE(C.CBRANCHCODE, '') AS CBRANCHCODE,
                S.NBOOKNUMBER, to_char(S.DISSUEDON, 'DD/MM/YYYY') AS DISSUEDON, S.NSTARTCHEQUENO, S.NENDCHEQUENO, CAST(S.NTOTALCHEQUES AS BIGINT) AS NTOTALCHEQUES,
                S.CSLIPBOOKTAG, COALESCE(T.CSLIPBOOKTAGCODE, S.CSLIPBOOKCODE, '') AS CSLIPBOOKTAGCODE, S.CSERIALNOPFX, S.CDISFORMAT, S.CSTATUS,
                S.NDISINSTRUCTIONID, COALESCE(D.CDESPATCHDESC, '') AS CDESPATCHDESC, S.CCOURIERNAME, S.DDESPATCHDATE, S.CREFERENCE, S.COPERATOR, S.CCHECKER
                FROM SlipBookIssue S LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = S.NFIRMNUMBER AND C.CCLIENTBOID = S.CCLIENTBOID
                LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = S.CSLIPBOOKTAG LEFT JOIN DispatchMaster D ON D.NDISPATCHCODE = S.NDESPATCHCODE
                WHERE S.NFIRMNUMBER = @p0 AND S.DISSUEDON BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)
                AND (@p3 = '' OR S.CCLIENTBOID >= @p3) AND (@p4 = '' OR S.CCLIENTBOID <= @p4) AND (@p5 = '' OR C.CBRANCHCODE = @p5)
                ORDER BY S.CCLIENTBOID, S.DISSUEDON, S.CSLIPBOOKTAG, S.NBOOKNUMBER",
                CurModUser.FirmNumber, vParam.FromDate, vParam.ToDate, (vParam.FromClientCode ?? string.Empty).Trim(),
                (vParam.ToClientCode ?? string.Empty).Trim(), (vParam.BranchCode ?? string.Empty).Trim());
        }
    }
}
