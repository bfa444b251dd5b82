/*
 * Lists and saves the holidays of a financial year in HolidayMaster. The save parses the date text
 * first and records the logged-in user as the operator.
 */
using System;
using System.Data;
using System.Globalization;
using Model.User;

namespace DataAccessLayer
{
    public class dalHolidayMaster : dalBase
    {
        public dalHolidayMaster(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The query has no firm condition, so the holiday list of a year is the same for every
        /// firm.
        /// </summary>
        public DataTable HolidayMaster(string FinancialYear)
        {
            return GetDataTable("HolidayMaster", @"SELECT CFINANCIALYEAR, CHOLIDAYDESCRIPTION, COPERATOR, DHOLIDAYDATE FROM HolidayMaster
                WHERE CFINANCIALYEAR = @p0 ORDER BY DHOLIDAYDATE", FinancialYear);
        }

        /// <summary>
        /// HolidayDate comes as dd/MM/yyyy text.
        /// </summary>
        public string ConfigHolidayMaster(string EntryCode, string FinancialYear, string HolidayDate, string HolidayDescription)
        {
            // ParseExact throws FormatException on text that is not exactly dd/MM/yyyy, such as
            // text with dashes or a two-digit year, before any SQL runs.
            DateTime date = DateTime.ParseExact(HolidayDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            // The update keys on the holiday date alone, so saving a date that already exists
            // moves it into FinancialYear and replaces its description.
            return SaveByEntryCode(EntryCode,
                "INSERT INTO HolidayMaster (CFINANCIALYEAR, DHOLIDAYDATE, CHOLIDAYDESCRIPTION, COPERATOR) VALUES (@p0, @p1, @p2, @p3)",
                "UPDATE HolidayMaster SET CFINANCIALYEAR = @p0, CHOLIDAYDESCRIPTION = @p2, COPERATOR = @p3 WHERE DHOLIDAYDATE = @p1", "Holiday",
                FinancialYear, date, HolidayDescription, CurModUser.LoginName);
        }
    }
}
