/*
 * Adds up the slip books the current firm received in a date range.
 */
using System;
using System.Data;
using Model.MainReports.Masters.Chequebook;
using Model.User;

namespace DataAccessLayer.MainReports.Masters.Chequebook
{
    public class dalChequeBookSummary : dalBase
    {
        public dalChequeBookSummary(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The books received from FromDate to ToDate, added up by date, book type, book size,
        /// operator, format and series.
        /// </summary>
        public DataTable getChequeBookSummary(ChequeBookSummaryParam vParam)
        {
            // The book type is the batch's own type, else the tag name, else the tag code. GROUP
            // BY 1 groups on that computed type, so two batches with the same date, size,
            // operator, format and series sum into one row. Casting the dates to DATE drops any
            // time part.
            return GetDataTable("SlipBookInward", @"SELECT COALESCE(I.BOOKTYPE, T.CSLIPBOOK, I.CSLIPBOOKTAG) AS BOOKTYPE, I.DINWARDDATE,
                SUM(I.NOOFBOOKS) AS NOOFBOOKS, I.NNOOFSLIPSPERBOOK, I.COPERATOR, I.CDISFORMAT, I.CSERIALNOPFX
                FROM SlipBookInward I LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                WHERE I.NFIRMNUMBER = @p0 AND I.DINWARDDATE BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)
                GROUP BY 1, I.DINWARDDATE, I.NNOOFSLIPSPERBOOK, I.COPERATOR, I.CDISFORMAT, I.CSERIALNOPFX
                ORDER BY I.DINWARDDATE, 1",
                CurModUser.FirmNumber, vParam.FromDate, vParam.ToDate);
        }
    }
}
