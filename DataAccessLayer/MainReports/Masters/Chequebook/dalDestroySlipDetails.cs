/*
 * Reads the slip books of the current user's firm that are marked destroyed (CALLOTED 'D') and
 * whose modification date falls in the report's date range.
 */
using System.Data;
using Model.MainReports.Masters.Chequebook;
using Model.User;

namespace DataAccessLayer.MainReports.Masters.Chequebook
{
    public class dalDestroySlipDetails : dalBase
    {
        public dalDestroySlipDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The books destroyed from FromDate to ToDate, in the order the report numbers them.
        /// </summary>
        public DataTable getDestroySlipDetails(DestroySlipDetailsParam vParam)
        {
            // Both bounds are inclusive and cast to DATE, so any time of day in the parameters is
            // dropped. Ordering by tag before book number keeps each tag's books together in book
            // order.
            return GetDataTable("SlipBook", @"SELECT NBOOKNUMBER, NSTARTSLIPNO, NENDSLIPNO, CSLIPBOOKTAG, CSERIALNOPFX, CDISFORMAT FROM SlipBook
                WHERE NFIRMNUMBER = @p0 AND CALLOTED = 'D' AND DMODIFIEDDATE BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE)
                ORDER BY CSLIPBOOKTAG, NBOOKNUMBER", CurModUser.FirmNumber, vParam.FromDate, vParam.ToDate);
        }
    }
}
