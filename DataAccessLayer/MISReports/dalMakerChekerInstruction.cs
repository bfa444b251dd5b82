/*
 * Answers the maker-checker report in one of five row shapes, chosen first by report name and then
 * by the instruction type text. Every query shares one parameter array of firm, period bounds and
 * trimmed type, so each placeholder means the same in every branch. Accounts are filtered on
 * opening date, instructions on issue date, and slip books on issue or stop date.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalMakerChekerInstruction : dalBase
    {
        public dalMakerChekerInstruction(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The book type label is the slip book from the tag master, or the raw tag when the tag
        /// has no master row.
        /// </summary>
        private const string BookType = "COALESCE(T.CSLIPBOOK, I.CSLIPBOOKTAG)";

        /// <summary>
        /// Who made and checked what in the period, in the row shape the report asks: accounts
        /// opened, instructions per book type, slip books issued, slips stopped, or the
        /// instructions (of one slip-book tag, or all) with their value at the closing rate.
        /// </summary>
        public DataTable getMakerChekerReportDetails(modMakerChekerReportParam vParam)
        {
            // A null type becomes empty. Element 3 is both the branch selector and @p3, which only
            // the default query reads.
            object[] values = { CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date, (vParam.CINSTRUCTIONTYPE ?? string.Empty).Trim() };
            // Checked before the switch, so for account opening the instruction type is ignored.
            if (vParam.ReportName == Model.Settings.ReportName.AccountOpening)
                return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CCLIENTNAME, C.CDPINTERNALREFERENCENO, C.CBRANCHCODE, C.CFAMILYCODE,
                    C.DACCOUNTOPENINGDATE, S.CDPSTATUSDESCRIPTION, C.CMAKER, C.CCHECKER
                    FROM ClientMaster C LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                    WHERE C.NFIRMNUMBER = @p0 AND C.DACCOUNTOPENINGDATE BETWEEN @p1 AND @p2 ORDER BY C.DACCOUNTOPENINGDATE, C.CCLIENTBOID", values);
            // Matching is exact and case-sensitive after trimming. Any other text, including
            // empty, falls to the detailed instruction listing, where @p3 filters by slip-book
            // tag.
            switch (values[3].ToString())
            {
                case "AllInstructionSummary":
                    // GROUP BY 1 groups by the book type expression. MIN and MAX are taken on the
                    // numeric serial before the cast to text, so they follow number order, not
                    // text order.
                    return GetDataTable("ClientInstruction", "SELECT " + BookType + @" AS TP, CAST(COUNT(*) AS INTEGER) AS TOTAL, SUM(I.NQUANTITY) AS QUANTITY,
                        CAST(MIN(I.NSERIALNO) AS TEXT) AS MINNSERIALNO, CAST(MAX(I.NSERIALNO) AS TEXT) AS MAXNSERIALNO
                        FROM ClientInstruction I LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                        WHERE I.NFIRMNUMBER = @p0 AND I.DDATEOFISSUE BETWEEN @p1 AND @p2 GROUP BY 1 ORDER BY 1", values);
                case "DISIssue":
                    // Each cheque number prefers the text column and falls back to the numeric one
                    // shown as text.
                    return GetDataTable("SlipBookIssue", @"SELECT S.DISSUEDON, COALESCE(S.CSTARTCHEQUENO, CAST(S.NSTARTCHEQUENO AS TEXT)) AS CSTARTCHEQUENO,
                        COALESCE(S.CENDCHEQUENO, CAST(S.NENDCHEQUENO AS TEXT)) AS CENDCHEQUENO, S.CCLIENTBOID, C.CCLIENTNAME, S.NBOOKNUMBER,
                        S.COPERATOR AS MAKER, S.CCHECKER AS CHECKER, S.CSLIPBOOKTAG
                        FROM SlipBookIssue S LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = S.NFIRMNUMBER AND C.CCLIENTBOID = S.CCLIENTBOID
                        WHERE S.NFIRMNUMBER = @p0 AND S.DISSUEDON BETWEEN @p1 AND @p2 ORDER BY S.DISSUEDON, S.CSLIPBOOKTAG, S.NBOOKNUMBER", values);
                case "DISStop":
                    // Uses the same cheque-number fallback as the slip-book issue query, and
                    // orders by the numeric start number.
                    return GetDataTable("StopSlip", @"SELECT S.DSTOPDATE, COALESCE(S.CSTARTCHEQUENO, CAST(S.NSTARTCHEQUENO AS TEXT)) AS CSTARTCHEQUENO,
                        COALESCE(S.CENDCHEQUENO, CAST(S.NENDCHEQUENO AS TEXT)) AS CENDCHEQUENO, S.CCLIENTBOID, C.CCLIENTNAME,
                        S.COPERATOR AS MAKER, S.CSLIPBOOKTAG
                        FROM StopSlip S LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = S.NFIRMNUMBER AND C.CCLIENTBOID = S.CCLIENTBOID
                        WHERE S.NFIRMNUMBER = @p0 AND S.DSTOPDATE BETWEEN @p1 AND @p2 ORDER BY S.DSTOPDATE, S.CCLIENTBOID, S.NSTARTCHEQUENO", values);
                // Reached for an empty type or any text not matched above, listing individual
                // instructions.
                default:
                    // An empty @p3 lists all tags. The rate is the latest on or before the
                    // execution date, or the issue date when there is no execution date, and a
                    // missing quantity or rate gives 0. For example, 150 at 12.345 gives 1851.75.
                    return GetDataTable("ClientInstruction", @"SELECT I.DDATEOFISSUE, TRIM(I.CSERIALNOPFX) || CAST(I.NSERIALNO AS TEXT) AS CSERIALNO, I.CCLIENTBOID,
                        I.CISINCODE, I.NQUANTITY AS QUANTITY, I.CSLIPBOOKTAG AS CLRT, C.CCLIENTNAME, S.CCOMPANYNAME AS CISINNAME,
                        ROUND(COALESCE(I.NQUANTITY, 0) * COALESCE(R.CLOSINGRATE, 0), 2) AS NVALUE, I.CMAKER AS MAKER, I.CCHECKER AS CHECKER, I.CRECHECKER
                        FROM ClientInstruction I
                        LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                        LEFT JOIN ISINMaster S ON S.CISINCODE = I.CISINCODE
                        LEFT JOIN LATERAL (SELECT CLOSINGRATE FROM ClosingRateMaster WHERE CISINCODE = I.CISINCODE
                            AND DTRANSACTIONDATE <= COALESCE(I.DEXECUTIONDATE, I.DDATEOFISSUE) ORDER BY DTRANSACTIONDATE DESC LIMIT 1) R ON TRUE
                        WHERE I.NFIRMNUMBER = @p0 AND I.DDATEOFISSUE BETWEEN @p1 AND @p2 AND (@p3 = '' OR I.CSLIPBOOKTAG = @p3)
                        ORDER BY I.DDATEOFISSUE, I.CSLIPBOOKTAG, I.NSERIALNO, I.NTRANSACTION, I.NSUBTRANSACTION", values);
            }
        }
    }
}
