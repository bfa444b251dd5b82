/*
 * Lists the financial years of all companies with the company name. It adds a year to the
 * logged-in user's company only when the year ends after it starts and overlaps no other year of
 * that company.
 */
using System;
using System.Data;
using Model.User;
using Model.Utility;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// The financial years of the companies.
    /// </summary>
    public class dalCreateFinancialYear : dalBase
    {
        public dalCreateFinancialYear(modUsers oUser) : base(oUser) { }

        public DataTable getFinancialList()
        {
            // This lists every company's years, not only the user's.
            return GetDataTable("FinancialYear", @"SELECT C.CCOMPANYNAME, F.CFINANCIALYEAR, F.DSTARTDATE, F.DENDDATE
                FROM FinancialYear F JOIN CompanyMaster C ON C.NFIRMNUMBER = F.NFIRMNUMBER ORDER BY C.NFIRMNUMBER, F.DSTARTDATE");
        }

        /// <summary>
        /// Adds a year to the user's company; it must end after it starts and not overlap another
        /// year of the company.
        /// </summary>
        public string InsertFinancialYear(modCreateFinancialYear vmodCreateFinancialYear)
        {
            if (string.IsNullOrWhiteSpace(vmodCreateFinancialYear.FinancialYear))
                return "02Financial year is required.";
            // The dates are compared with their time part. Both this check and the missing-name
            // check answer "02".
            if (vmodCreateFinancialYear.EndDate <= vmodCreateFinancialYear.StartDate)
                return "02The end date must be after the start date.";
            // Two ranges overlap when the existing start is on or before the new end and the
            // existing end is on or after the new start. Because the test is inclusive, a year
            // starting on the day another ends counts as an overlap. A year with the same name is
            // left out of the test. With several overlaps, the name reported is any one of them.
            object overlap = ExecuteScalar(@"SELECT CFINANCIALYEAR FROM FinancialYear WHERE NFIRMNUMBER = @p0 AND DSTARTDATE <= @p2 AND DENDDATE >= @p1
                AND CFINANCIALYEAR <> @p3", CurModUser.FirmNumber, vmodCreateFinancialYear.StartDate.Date, vmodCreateFinancialYear.EndDate.Date,
                vmodCreateFinancialYear.FinancialYear.Trim());
            if (overlap != null)
                return string.Format("01The dates overlap financial year {0}.", overlap);
            // Both dates are stored without their time part.
            return SaveByEntryCode("A", @"INSERT INTO FinancialYear (NFIRMNUMBER, CFINANCIALYEAR, DSTARTDATE, DENDDATE) VALUES (@p0, @p1, @p2, @p3)", null,
                "Financial year", CurModUser.FirmNumber, vmodCreateFinancialYear.FinancialYear.Trim(), vmodCreateFinancialYear.StartDate.Date,
                vmodCreateFinancialYear.EndDate.Date);
        }
    }
}
