using System;
using System.Data;
using Model.Settings;
using Model.User;

namespace DataAccessLayer.MainReports.Masters.Chequebook
{
    public class dalInventoryControl : dalBase
    {
        public dalInventoryControl(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The pending summary: the books in stock still to be issued (neither issued nor
        /// destroyed); any other form: every book received. By tag and book.
        /// </summary>
        public DataTable getInventoryControlDetails(FormType vFormType)
        {
            string pending = vFormType == FormType.CPS_CHQ_BOOK_PENDING_SUMMARY ? @" AND B.CALLOTED NOT IN ('Y', 'D')
                AND NOT EXISTS (SELECT 1 FROM SlipBookIssue S WHERE S.CSLIPBOOKTAG = B.CSLIPBOOKTAG AND S.NBOOKNUMBER = B.NBOOKNUMBER)" : string.Empty;
            return GetDataTable("SlipBook", @"SELECT COALESCE(B.BOOKTYPE, T.CSLIPBOOK, B.CSLIPBOOKTAG) AS BOOKTYPE, B.NBOOKNUMBER, B.NSTARTSLIPNO, B.NENDSLIPNO,
                B.NOOFSLIPS, B.CDISFORMAT, B.CSERIALNOPFX
                FROM SlipBook B LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = B.CSLIPBOOKTAG
                WHERE B.NFIRMNUMBER = @p0" + pending + " ORDER BY B.CSLIPBOOKTAG, B.NBOOKNUMBER", CurModUser.FirmNumber);
        }
    }
}
