/*
 * Lists and saves numbered start and end date ranges for an ISIN, each listed with its ISIN's
 * company name. A save checks the dates, then picks the numbered insert or the update by NTRANNO.
 */
using System;
using System.Data;
using Model.Masters.GeneralMaster;
using Model.User;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalISINRateExclude : dalBase
    {
        public dalISINRateExclude(modUsers oUser) : base(oUser) { }

        public DataTable ISINRateExcludeMaster()
        {
            // Inner join: a range whose ISIN is missing from the ISIN master is left out of the
            // list.
            return GetDataTable("ISINRateExclude", @"SELECT R.NTRANNO, R.CISINCODE, R.DSTARTDATE, R.DENDDATE, I.CCOMPANYNAME AS CISINNAME
                FROM ISINRateExclude R JOIN ISINMaster I ON I.CISINCODE = R.CISINCODE ORDER BY R.NTRANNO");
        }

        /// <summary>
        /// NTRANNO 0 adds the exclusion under the next number, any other number edits that one.
        /// </summary>
        public string ConfigISINRate(modISINRateExclude exclude)
        {
            // An unset date is DateTime.MinValue. An unset end date is below any real start date,
            // so it fails the next check.
            if (exclude.DSTARTDATE == DateTime.MinValue)
                return "04The start date is required.";
            if (exclude.DENDDATE < exclude.DSTARTDATE)
                return "04The end date must not be before the start date.";
            // The insert ignores @p0 and numbers the row MAX(NTRANNO)+1 (1 on an empty table).
            // NTRANNO still goes first so that @p1 to @p3 line up in both statements. .Date drops
            // any time part.
            return SaveByEntryCode(exclude.NTRANNO == 0 ? "A" : "E",
                @"INSERT INTO ISINRateExclude (NTRANNO, CISINCODE, DSTARTDATE, DENDDATE)
                VALUES ((SELECT COALESCE(MAX(NTRANNO), 0) + 1 FROM ISINRateExclude), UPPER(TRIM(@p1)), @p2, @p3)",
                "UPDATE ISINRateExclude SET CISINCODE = UPPER(TRIM(@p1)), DSTARTDATE = @p2, DENDDATE = @p3 WHERE NTRANNO = @p0",
                "ISIN rate exclusion", exclude.NTRANNO, exclude.CISINCODE, exclude.DSTARTDATE.Date, exclude.DENDDATE.Date);
        }
    }
}
