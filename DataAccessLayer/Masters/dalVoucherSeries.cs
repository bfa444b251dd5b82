/*
 * Reads and saves the voucher series of the current user's firm and financial year. Both methods
 * take the firm number and the year from CurModUser, so every read and write is limited to that
 * firm and year.
 */
using System.Data;
using Model.Masters;
using Model.User;

namespace DataAccessLayer.Masters
{
    public class dalVoucherSeries : dalBase
    {
        public dalVoucherSeries(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The series of the user's company and year, with the branch and the bank account names.
        /// </summary>
        public DataTable VoucherSeries()
        {
            // The LEFT JOINs keep a series whose branch or bank code is null or has no master row;
            // its CBRANCHNAME or CACCOUNTNAME then comes back null. Rows are ordered by series
            // code.
            return GetDataTable("VoucherSeries", @"SELECT V.CSERIESCODE, V.CSERIESDESCRIPTION, V.CSERIESTAG, V.CSERIESTYPE, V.CSERIESMONTH, V.DSERIESDATE,
                V.NLASTSERIESNO, V.CBRANCHCODE, B.CBRANCHNAME, V.CBANKCODE, A.CACCOUNTNAME, V.NCORRELATE
                FROM VoucherSeries V LEFT JOIN BranchMaster B ON B.CBRANCHCODE = V.CBRANCHCODE LEFT JOIN AccountMaster A ON A.CACCOUNTCODE = V.CBANKCODE
                WHERE V.NFIRMNUMBER = @p0 AND V.CFINANCIALYEAR = @p1 ORDER BY V.CSERIESCODE", CurModUser.FirmNumber, CurModUser.FinancialYear);
        }

        public string ConfigVoucherSeries(modVoucherSeries series)
        {
            // This is an upsert keyed on firm, year and series code. A new code is inserted; an
            // existing code has every other column overwritten, NLASTSERIESNO included. NULLIF
            // turns an empty branch or bank code into NULL, so a blank field clears the link
            // rather than storing an empty code.
            return SaveByEntryCode("E", null, @"INSERT INTO VoucherSeries (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE, CSERIESDESCRIPTION, CSERIESTAG, CSERIESTYPE,
                CSERIESMONTH, DSERIESDATE, NLASTSERIESNO, CBRANCHCODE, CBANKCODE, NCORRELATE)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, NULLIF(@p9, ''), NULLIF(@p10, ''), @p11)
                ON CONFLICT (NFIRMNUMBER, CFINANCIALYEAR, CSERIESCODE) DO UPDATE SET CSERIESDESCRIPTION = @p3, CSERIESTAG = @p4, CSERIESTYPE = @p5,
                CSERIESMONTH = @p6, DSERIESDATE = @p7, NLASTSERIESNO = @p8, CBRANCHCODE = NULLIF(@p9, ''), CBANKCODE = NULLIF(@p10, ''), NCORRELATE = @p11",
                "Voucher series", CurModUser.FirmNumber, CurModUser.FinancialYear, series.CSERIESCODE, series.CSERIESDESCRIPTION, series.CSERIESTAG,
                series.CSERIESTYPE, series.CSERIESMONTH, series.DSERIESDATE, series.NLASTSERIESNO, series.CBRANCHCODE, series.CBANKCODE, series.NCORRELATE);
        }
    }
}
