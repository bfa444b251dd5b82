/*
 * Summarizes the current firm's client instructions executed in a period per book type, and lists
 * the lines of one book type. The shared Executed text holds the FROM clause, the slip-book join
 * and the filter. The summary appends it unchanged, while the zoom splices extra joins in front of
 * its WHERE. Both therefore cover the same set of instructions.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalDPPerformance : dalBase
    {
        public dalDPPerformance(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// A null CSTATUS counts as not rejected, and only 'R' is left out. The text starts with a
        /// space and contains " WHERE" once, which the zoom's Replace depends on.
        /// </summary>
        private const string Executed = @" FROM ClientInstruction I LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                WHERE I.NFIRMNUMBER = @p0 AND I.DEXECUTIONDATE BETWEEN @p1 AND @p2 AND COALESCE(I.CSTATUS, 'A') <> 'R'";

        /// <summary>
        /// Per book type, the accounts, instruction lines and slips executed in the period (rejected
        /// instructions left out).
        /// </summary>
        public DataTable getDPPerformance(modDPPerformanceCriteria vCriteria)
        {
            // A slip is identified by tag, prefix and serial number together. One slip with three
            // lines therefore adds 3 to TOTALTRANSACTION and 1 to TOTALSLIPS. The book type falls
            // back to the raw tag when the tag has no master row.
            return GetDataTable("DPPerformance", @"SELECT COALESCE(T.CSLIPBOOK, I.CSLIPBOOKTAG) AS INSTTYPE, CAST(COUNT(DISTINCT I.CCLIENTBOID) AS INTEGER) AS NOOFACCOUNTS,
                CAST(COUNT(*) AS INTEGER) AS TOTALTRANSACTION, CAST(COUNT(DISTINCT (I.CSLIPBOOKTAG, I.CSERIALNOPFX, I.NSERIALNO)) AS INTEGER) AS TOTALSLIPS" + Executed + @"
                GROUP BY 1 ORDER BY 1", CurModUser.FirmNumber, vCriteria.DFROMDATE.Date, vCriteria.DTODATE.Date);
        }

        /// <summary>
        /// The instruction lines of one book type (CINSTTYPE as the summary gives it) executed in
        /// the period.
        /// </summary>
        public DataTable getDPPerformanceZoom(modDPPerformanceCriteria vCriteria)
        {
            // @p3 is matched against the same expression that gives the summary its INSTTYPE, so
            // passing a summary row's INSTTYPE back returns exactly that row's lines. The value is
            // trimmed first, and a blank matches only lines whose book type is blank.
            return GetDataTable("DPPerformanceZoom", @"SELECT TRIM(I.CSERIALNOPFX) || CAST(I.NSERIALNO AS TEXT) AS CSERIALNO, I.DEXECUTIONDATE AS DTRANSACTIONDATE,
                I.CCLIENTBOID, C.CCLIENTNAME, I.CISINCODE, S.CCOMPANYNAME AS CISINNAME, COALESCE(T.CSLIPBOOK, I.CSLIPBOOKTAG) AS CNSDLDESCRIPTION,
                I.NQUANTITY, B.CBRANCHNAME, F.CFAMILYNAME, C.DACCOUNTOPENINGDATE, C.DACCOUNTCLOSUREDATE" + Executed.Replace(" WHERE", @"
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN ISINMaster S ON S.CISINCODE = I.CISINCODE
                LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                LEFT JOIN FamilyMaster F ON F.CFAMILYCODE = C.CFAMILYCODE
                WHERE") + @" AND COALESCE(T.CSLIPBOOK, I.CSLIPBOOKTAG) = @p3
                ORDER BY I.DEXECUTIONDATE, I.CSLIPBOOKTAG, I.NSERIALNO, I.NTRANSACTION, I.NSUBTRANSACTION",
                CurModUser.FirmNumber, vCriteria.DFROMDATE.Date, vCriteria.DTODATE.Date, (vCriteria.CINSTTYPE ?? string.Empty).Trim());
        }
    }
}
