/*
 * Summarises a firm's imported instructions whose issue date falls in the period. Rows are grouped
 * by import batch, issue and execution date, status label, book type and maker, with a count per
 * group.
 */
using System;
using System.Data;
using Model.MISReports;
using Model.User;

namespace DataAccessLayer.MISReports
{
    public class dalImportedInstructionsDetails : dalBase
    {
        public dalImportedInstructionsDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The instructions of import batches issued in the period, counted per batch, dates, book
        /// type, status and maker.
        /// </summary>
        public DataTable getImportedInstructionDetails(modImportedInstructionsDetails vParam)
        {
            // Positions 5 and 6 in GROUP BY and ORDER BY refer to the status label and book type
            // expressions, so reordering the select list changes the grouping. Rows without a
            // batch number are excluded, and a tag missing from the tag master shows the raw tag.
            return GetDataTable("ClientInstruction", @"SELECT I.DDATEOFISSUE, I.DEXECUTIONDATE, CAST(COUNT(*) AS INTEGER) AS NTOTAL, I.NIMPBATCHNO,
                CASE I.CSTATUS WHEN 'V' THEN 'Verified' WHEN 'R' THEN 'Rejected' ELSE 'Entered' END AS CSTATUS,
                COALESCE(T.CSLIPBOOK, I.CSLIPBOOKTAG) AS CTYPE, I.CMAKER
                FROM ClientInstruction I LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                WHERE I.NFIRMNUMBER = @p0 AND I.NIMPBATCHNO IS NOT NULL AND I.DDATEOFISSUE BETWEEN @p1 AND @p2
                GROUP BY I.NIMPBATCHNO, I.DDATEOFISSUE, I.DEXECUTIONDATE, 5, 6, I.CMAKER
                ORDER BY I.NIMPBATCHNO, I.DDATEOFISSUE, I.DEXECUTIONDATE, 5", CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
