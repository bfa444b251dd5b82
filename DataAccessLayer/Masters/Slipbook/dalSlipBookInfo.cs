/*
 * Answers the slip-book enquiry from SlipBookIssue, StopSlip and the instruction tables. Values
 * builds one parameter array shared by all three queries, so each reads the same @p positions:
 * firm, book type, prefix, slip range and book number. The book type is resolved through
 * SlipBookTagMaster, except for pledges. Issues and stops are matched by overlap with the slip
 * range, and instructions by serial number inside it.
 */
using System.Data;
using Model.Masters.Slipbook;
using Model.User;

namespace DataAccessLayer.Masters.Slipbook
{
    /// <summary>
    /// The slip-book enquiry: issued books of a book type (CSLIPBOOK, as SlipBookTagMaster names
    /// it), found by book number or by slip range, their stopped slips and the instructions that
    /// used their slips. One slip given is a range of one; none gives every slip.
    /// </summary>
    public class dalSlipBookInfo : dalBase
    {
        public dalSlipBookInfo(modUsers oUser) : base(oUser) { }

        private object[] Values(modSlipBookInfo info)
        {
            // With no end slip, @p4 falls back to the start slip and then to long.MaxValue, and
            // @p3 falls back to 0; start 120 alone gives 120 to 120. A missing book number becomes
            // 0, which getSlipBookDetails reads as none.
            return new object[] { CurModUser.FirmNumber, info.CSLIPBOOK ?? "", (info.CSERIALNOPFX ?? "").Trim(), info.NSTARTSLIP ?? 0, info.NENDSLIP ?? info.NSTARTSLIP ?? long.MaxValue, info.NBOOKNO ?? 0 };
        }

        public DataTable getSlipBookDetails(modSlipBookInfo info)
        {
            // A null or zero book number compares false, so the slip range is used; with a book
            // number, the prefix and range are ignored. The range test is an overlap: an issue of
            // 101 to 125 is found for slips 120 to 130, since 101 <= 130 and 125 >= 120.
            string filter = info.NBOOKNO > 0 ? "I.NBOOKNUMBER = @p5"
                : "I.CSERIALNOPFX = @p2 AND I.NSTARTCHEQUENO <= @p4 AND I.NENDCHEQUENO >= @p3";
            // The left joins let the account be a client or a POA, with the client name taking
            // precedence.
            return GetDataTable("SlipBookIssue", @"SELECT I.NBOOKNUMBER AS NBOOKNO, I.DISSUEDON AS DISSUEDATE, I.CSTARTCHEQUENO AS CSTARTSLIPNO,
                I.CENDCHEQUENO AS CENDSLIPNO, I.NSTARTCHEQUENO AS NSTARTSLIP, I.NENDCHEQUENO AS NENDSLIP, I.NTOTALCHEQUES AS NOOFSLIP, I.COPERATOR AS CUSRID,
                I.CCLIENTBOID, COALESCE(C.CCLIENTNAME, P.CPOANAME) AS CLIENTNAME, I.DDESPATCHDATE, D.CDESPATCHDESC, I.CREFERENCE, I.CSERIALNOPFX
                FROM SlipBookIssue I JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN POAMaster P ON P.CPOAID = I.CCLIENTBOID
                LEFT JOIN DispatchMaster D ON D.NDISPATCHCODE = I.NDESPATCHCODE
                WHERE I.NFIRMNUMBER = @p0 AND T.CSLIPBOOK = @p1 AND " + filter + " ORDER BY I.NBOOKNUMBER", Values(info));
        }

        public DataTable getStoppedSlipBookDetails(modSlipBookInfo info)
        {
            // This query always filters by prefix and slip range, even when a book number is
            // given; any status other than 'Stopped', null included, shows as 'No'.
            return GetDataTable("StopSlip", @"SELECT S.CSTARTCHEQUENO AS CSTARTSLIPNO, S.CENDCHEQUENO AS CENDSLIPNO, S.DSTOPDATE AS DDATE,
                CASE WHEN S.CDISSTATUS = 'Stopped' THEN 'Yes' ELSE 'No' END AS CYES_NO, S.COPERATOR AS CUSRID, S.CREMARKS
                FROM StopSlip S JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = S.CSLIPBOOKTAG
                WHERE S.NFIRMNUMBER = @p0 AND T.CSLIPBOOK = @p1 AND S.CSERIALNOPFX = @p2
                AND S.NSTARTCHEQUENO <= @p4 AND S.NENDCHEQUENO >= @p3
                ORDER BY S.NSTARTCHEQUENO", Values(info));
        }

        /// <summary>
        /// The instructions on the slips of the range for the book type: pledges from
        /// PledgeInstruction, the others from ClientInstruction by the type's tag; inter-depository
        /// lines (925) of combined books count as inter depository, not as combined.
        /// </summary>
        public DataTable getBookTypeDetails(modSlipBookInfo info)
        {
            // BETWEEN includes both ends of the range.
            const string range = " AND X.NSERIALNO BETWEEN @p3 AND @p4";
            // The pledge query filters only by firm and serial range, without prefix or tag.
            if (info.CSLIPBOOK == "Pledge Instructions")
                return GetDataTable("PledgeInstruction", @"SELECT X.NSERIALNO, X.DTRANSACTIONDATE, X.DDATEOFPLEDGE, X.CISINCODE, M.CCOMPANYNAME AS CISINNAME,
                    X.NQUANTITY, X.DPLEDGERELEASEDATE, X.CAGREEMENTNO, X.CPLEDGEEDPID, X.CPLEDGEECLIENTID, X.CBOINSTRUCTIONREF, X.CMAKER, X.CCHECKER,
                    X.CRECHECKER, X.DINSTDATETIME, X.CSTATUS
                    FROM PledgeInstruction X LEFT JOIN ISINMaster M ON M.CISINCODE = X.CISINCODE
                    WHERE X.NFIRMNUMBER = @p0" + range + " ORDER BY X.NSERIALNO, X.NSUBTRANSACTION", Values(info));
            string type;
            switch (info.CSLIPBOOK)
            {
                case "Inter Depository":
                    type = "X.CSLIPBOOKTAG IN ('N', 'LN') AND X.NFILETYPE = 925";
                    break;
                case "Client Combined Instruction":
                    // IS DISTINCT FROM keeps LN lines with a null file type, which a plain <>
                    // would drop.
                    type = "X.CSLIPBOOKTAG = 'LN' AND X.NFILETYPE IS DISTINCT FROM 925";
                    break;
                default:
                    // The subquery must find at most one tag for the type; finding none gives NULL
                    // and so no rows.
                    type = "X.CSLIPBOOKTAG = (SELECT CSLIPBOOKTAG FROM SlipBookTagMaster WHERE CSLIPBOOK = @p1)";
                    break;
            }
            // CCBMPID is returned under both CCBMPID and CMBPID; the reason is null where
            // ReasonMaster has no matching transfer reason.
            return GetDataTable("ClientInstruction", @"SELECT X.NSERIALNO, X.DDATEOFISSUE, X.DEXECUTIONDATE, X.CISINCODE, M.CCOMPANYNAME AS CISINNAME, X.NQUANTITY,
                X.CMARKETCODE, X.CSETTLEMENTNO, X.COTHERDPID, X.COTHERCLIENTBOID, X.CTARGETCLIENTID, X.CCBMPID, X.CCBMPID AS CMBPID, X.COTHERMARKETCODE,
                X.COTHERSETTLEMENTNO, X.CFROMMARKETCODE, X.CFROMSETTLEMENTNO, X.CTOMARKETCODE, X.CTOSETTLEMENTNO, X.CINTERNO, X.CBOINSTRUCTIONREF,
                X.CMAKER, X.CCHECKER, X.CRECHECKER, X.DINSTDATETIME, X.CSTATUS, X.NCONSIDERATION, R.CREASONDESCRIPTION AS CTRANSFERREASON
                FROM ClientInstruction X LEFT JOIN ISINMaster M ON M.CISINCODE = X.CISINCODE
                LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'T' AND R.NFILETYPE = X.NFILETYPE AND R.NREASONCODE = X.NTRANSFERREASONCODE
                WHERE X.NFIRMNUMBER = @p0 AND X.CSERIALNOPFX = @p2 AND " + type + range + " ORDER BY X.NSERIALNO, X.NSUBTRANSACTION", Values(info));
        }
    }
}
