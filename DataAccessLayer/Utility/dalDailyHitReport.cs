/*
 * Records menu hits in DailyHitLog and reports one day's hits for the user's firm. Each report
 * passes its select list and its grouping or ordering to GetHits. GetHits wraps them around the
 * shared filter and supplies firm, date, menu and operator as @p0–@p3. getMenu and getOperator
 * list the menus and operators of a date as filter choices.
 */
using System;
using System.Data;
using Model.User;
using Model.Utility;

namespace DataAccessLayer.Utility
{
    public class dalDailyHitReport : dalBase
    {
        public dalDailyHitReport(modUsers oUser) : base(oUser) { }

        private const string HitFilter = @" FROM DailyHitLog WHERE NFIRMNUMBER = @p0 AND DHITDATE = @p1::date
                AND (@p2 = '' OR CMENUNAME = @p2) AND (@p3 = '' OR COPERATOR = @p3)";

        /// <summary>
        /// The query is the select list, the filter, then rest. Null menu or operator becomes '',
        /// which turns that filter off.
        /// </summary>
        private DataTable GetHits(string tableName, string select, string rest, modDailyHitReportParam vParam)
        {
            return GetDataTable(tableName, select + HitFilter + rest, CurModUser.FirmNumber, vParam.DTRANSDATE.Date, vParam.CMENUNAME ?? string.Empty, vParam.COPERATOR ?? string.Empty);
        }

        public DataTable getMenu(DateTime TransDate)
        {
            return GetDataTable("DailyHitLog", "SELECT DISTINCT CMENUNAME FROM DailyHitLog WHERE NFIRMNUMBER = @p0 AND DHITDATE = @p1::date ORDER BY CMENUNAME",
                CurModUser.FirmNumber, TransDate.Date);
        }

        public DataTable getOperator(DateTime TransDate)
        {
            return GetDataTable("DailyHitLog", "SELECT DISTINCT COPERATOR FROM DailyHitLog WHERE NFIRMNUMBER = @p0 AND DHITDATE = @p1::date ORDER BY COPERATOR",
                CurModUser.FirmNumber, TransDate.Date);
        }

        /// <summary>
        /// The number of hits asked for.
        /// </summary>
        public void getcount(modDailyHitReportParam vParam, out string TotalCount)
        {
            // COUNT(*) always gives one row, so Rows[0][0] exists even when there are no hits.
            TotalCount = Convert.ToString(GetHits("DailyHitLog", "SELECT COUNT(*) AS TOTALCOUNT", string.Empty, vParam).Rows[0][0]);
        }

        public DataTable getDailyhits(modDailyHitReportParam vParam)
        {
            // NHITID orders hits that share the same access time.
            return GetHits("DailyHitLog", "SELECT CMENUNAME, CFIREDFROM, COPERATOR, CTIMEACCESSED, CACCESSEDFROM, CLOGINCOMPUTER", " ORDER BY CTIMEACCESSED, NHITID", vParam);
        }

        public DataTable getOptionAccessed(modDailyHitReportParam vParam)
        {
            // The most used option comes first, and equal counts go by name.
            return GetHits("DailyHitLog", "SELECT CMENUNAME AS COPTION, COUNT(*) AS TIMES", " GROUP BY CMENUNAME ORDER BY COUNT(*) DESC, CMENUNAME", vParam);
        }

        public DataTable getOpratorHits(modDailyHitReportParam vParam)
        {
            // The busiest operator comes first, and equal counts go by name.
            return GetHits("DailyHitLog", "SELECT COPERATOR AS OPERATOR, COUNT(*) AS HITS", " GROUP BY COPERATOR ORDER BY COUNT(*) DESC, COPERATOR", vParam);
        }

        /// <summary>
        /// Hits per hour of the day, the hour as "09:00-09:59".
        /// </summary>
        public DataTable getTotalHits(modDailyHitReportParam vParam)
        {
            // The hour is the first two characters of CTIMEACCESSED, so "09:15:02" gives
            // "09:00-09:59". ORDER BY 1 sorts this text, which follows the hour order when hours
            // are two digits.
            return GetHits("DailyHitLog", "SELECT SUBSTRING(CTIMEACCESSED, 1, 2) || ':00-' || SUBSTRING(CTIMEACCESSED, 1, 2) || ':59' AS CHOURS, COUNT(*) AS TOTALCOUNT",
                " GROUP BY SUBSTRING(CTIMEACCESSED, 1, 2) ORDER BY 1", vParam);
        }

        /// <summary>
        /// Records one hit now, with the address the session comes from and the service's computer.
        /// </summary>
        public void InsertDailyHits(string vcLevelName, string vcMenuName, string vcLoginName)
        {
            // The date and time of the hit are not supplied by this insert. INET_CLIENT_ADDR()
            // gives null on a Unix-socket connection, and the value is then 'local'.
            // Environment.MachineName names the computer running this code. vcMenuName goes to
            // CMENUNAME and vcLevelName to CFIREDFROM.
            ExecuteNonQuery(@"INSERT INTO DailyHitLog (NFIRMNUMBER, CMENUNAME, CFIREDFROM, COPERATOR, CACCESSEDFROM, CLOGINCOMPUTER)
                VALUES (@p0, @p1, @p2, @p3, COALESCE(HOST(INET_CLIENT_ADDR()), 'local'), @p4)",
                CurModUser.FirmNumber, vcMenuName, vcLevelName, vcLoginName, Environment.MachineName);
        }
    }
}
