using System;
using System.Data;
using Model.MainReports.Masters.Chequebook;
using Model.User;

namespace DataAccessLayer.MainReports.Masters.Chequebook
{
    public class dalDISInwardOutwardSum : dalBase
    {
        public dalDISInwardOutwardSum(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// One row per date from FromDate to ToDate and tag whose books moved: books received,
        /// issued, destroyed, and the tag's stock left that evening counted over every day before
        /// as well; by date and tag.
        /// </summary>
        public DataTable getDISInOutSumDetails(modDISInwardOutwardParam vParam)
        {
            return GetDataTable("SlipBookInward", dalInventoryMaintenance.StockMovements + @"
                SELECT * FROM (SELECT DDATE AS DINWARDDATE, CSLIPBOOKTAG, CAST(NIN AS BIGINT) AS TOTALINWARD, CAST(NOUT AS BIGINT) AS TOTALOUTWARD,
                    CAST(NDESTROY AS BIGINT) AS TOTALDESTROY, CAST(SUM(NIN - NOUT - NDESTROY) OVER (PARTITION BY CSLIPBOOKTAG ORDER BY DDATE) AS BIGINT) AS BALANCE
                    FROM D) R
                WHERE DINWARDDATE BETWEEN CAST(@p1 AS DATE) AND CAST(@p2 AS DATE) ORDER BY DINWARDDATE, CSLIPBOOKTAG",
                CurModUser.FirmNumber, vParam.FromDate, vParam.ToDate);
        }
    }
}
