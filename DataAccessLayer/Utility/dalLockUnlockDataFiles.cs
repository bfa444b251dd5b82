/*
 * Reads and saves one firm's lock dates for seven kinds of entries, kept as a single DataLockDates
 * row per firm keyed by NFIRMNUMBER.
 */
using System.Data;
using Model.User;
using Model.Utility;

namespace DataAccessLayer.Utility
{
    public class dalLockUnlockDataFiles : dalBase
    {
        public dalLockUnlockDataFiles(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The lock dates of the user's company; a kind never locked comes as 01/01/1900.
        /// </summary>
        public DataTable getLockUnlockDates()
        {
            // COALESCE turns an unset date into 1900-01-01, so callers never see nulls; a firm
            // with no row gets an empty table.
            return GetDataTable("DataLockDates", @"SELECT COALESCE(DTRANDATE, DATE '1900-01-01') AS DTRANDATE, COALESCE(DHOLDDATE, DATE '1900-01-01') AS DHOLDDATE,
                COALESCE(DCBRECDATE, DATE '1900-01-01') AS DCBRECDATE, COALESCE(DCBPAYDATE, DATE '1900-01-01') AS DCBPAYDATE,
                COALESCE(DJVDATE, DATE '1900-01-01') AS DJVDATE, COALESCE(DBILLDATE, DATE '1900-01-01') AS DBILLDATE,
                COALESCE(DINSTDATE, DATE '1900-01-01') AS DINSTDATE
                FROM DataLockDates WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber);
        }

        public string SaveLockUnlockData(modLockUnlockDataFiles vLockDates)
        {
            // An upsert on NFIRMNUMBER writes all seven dates together. The ::date casts convert
            // each value, and a null stored here reads back as 1900-01-01.
            ExecuteNonQuery(@"INSERT INTO DataLockDates (NFIRMNUMBER, DTRANDATE, DHOLDDATE, DCBRECDATE, DCBPAYDATE, DJVDATE, DBILLDATE, DINSTDATE)
                VALUES (@p0, @p1::date, @p2::date, @p3::date, @p4::date, @p5::date, @p6::date, @p7::date)
                ON CONFLICT (NFIRMNUMBER) DO UPDATE SET DTRANDATE = @p1::date, DHOLDDATE = @p2::date, DCBRECDATE = @p3::date, DCBPAYDATE = @p4::date,
                DJVDATE = @p5::date, DBILLDATE = @p6::date, DINSTDATE = @p7::date",
                CurModUser.FirmNumber, vLockDates.IDTRANDATE, vLockDates.IDHOLDDATE, vLockDates.IDCBRECDATE, vLockDates.IDCBPAYDATE,
                vLockDates.IDJVDATE, vLockDates.IDBILLDATE, vLockDates.IDINSTDATE);
            // The method returns "99" whenever the statement runs; database errors propagate as
            // exceptions.
            return "99Lock dates saved successfully.";
        }
    }
}
