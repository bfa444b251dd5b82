/*
 * Moves a client from one fees tariff to another and lists the tariffs found in ChargesMaster.
 * FeesClientDetails keeps one dated row per tariff period, and the open period has a null DTODATE.
 * A change closes the open row, inserts a new open row and writes a FeesCodeChangeLog row, all
 * inside one InTransaction call. Each check returns a two-digit code with a message, and 99 means
 * saved.
 */
using System;
using System.Data;
using Model.Masters.SetupAccounts;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters.SetupAcccounts
{
    public class dalChangeFeesCode : dalBase
    {
        public dalChangeFeesCode(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The tariffs that have charge lines, with the date their first line starts.
        /// </summary>
        public DataTable getChargeCodes()
        {
            return GetDataTable("ChargesMaster", @"SELECT CFEESMAINCODE, MIN(DCHARGESTARTDATE) AS DFROMDATE FROM ChargesMaster
                GROUP BY CFEESMAINCODE ORDER BY CFEESMAINCODE");
        }

        /// <summary>
        /// Ends the client's current tariff the day before the change date, gives it the new one
        /// from that date and logs the change.
        /// </summary>
        public string SaveChangeFeesCode(ChangeFeesCodeEntity _modChangeFeesCode)
        {
            string boid = (_modChangeFeesCode.CCLIENTBOID ?? string.Empty).Trim();
            string code = (_modChangeFeesCode.CFEESMAINCODE ?? string.Empty).Trim().ToUpper();
            // Only the date part counts; an unset DFROMDATE stays default(DateTime) and is refused
            // below.
            DateTime date = _modChangeFeesCode.DFROMDATE.Date;
            if (boid == string.Empty || code == string.Empty || date == default(DateTime))
                return "01Client, fees code and change date are required.";
            return InTransaction((connection, transaction) =>
            {
                if (GetDataTable(connection, transaction, "ClientMaster", "SELECT CCLIENTBOID FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1",
                    CurModUser.FirmNumber, boid).Rows.Count == 0)
                    return string.Format("02Client {0} not found.", boid);
                // MIN over no rows still returns one row holding NULL, so an unknown code shows up
                // as DBNull rather than as an empty table.
                DataTable first = GetDataTable(connection, transaction, "ChargesMaster", "SELECT MIN(DCHARGESTARTDATE) AS DFROMDATE FROM ChargesMaster WHERE CFEESMAINCODE = @p0", code);
                if (first.Rows[0]["DFROMDATE"] == DBNull.Value)
                    return string.Format("03Fees code {0} not found.", code);
                // The new tariff must already have charges on the change date: with charges from
                // 01/04, a change on 15/03 is refused.
                if ((DateTime)first.Rows[0]["DFROMDATE"] > date)
                    return string.Format("04Fees code {0} has charges only from {1:dd/MM/yyyy}.", code, first.Rows[0]["DFROMDATE"]);
                // FOR UPDATE locks the open row so a concurrent change waits; only the first open
                // row returned is used.
                DataTable current = GetDataTable(connection, transaction, "FeesClientDetails",
                    "SELECT CFEESMAINCODE, DFROMDATE FROM FeesClientDetails WHERE CCLIENTBOID = @p0 AND DTODATE IS NULL FOR UPDATE", boid);
                string oldCode = null;
                if (current.Rows.Count > 0)
                {
                    oldCode = Convert.ToString(current.Rows[0]["CFEESMAINCODE"]);
                    if (oldCode == code)
                        return string.Format("05Client already has fees code {0}.", code);
                    // The old period must keep at least one day. Opened on 10/01, a change on
                    // 11/01 closes it on 10/01, while a change on 10/01 would close it before it
                    // began.
                    if ((DateTime)current.Rows[0]["DFROMDATE"] >= date)
                        return string.Format("06Change date must be after {0:dd/MM/yyyy}, from when the client has fees code {1}.", current.Rows[0]["DFROMDATE"], oldCode);
                    // A PostgreSQL date minus an integer gives an earlier date, so a change on
                    // 15/03 sets DTODATE to 14/03.
                    using (NpgsqlCommand command = Command(connection, transaction, "UPDATE FeesClientDetails SET DTODATE = CAST(@p1 AS DATE) - 1 WHERE CCLIENTBOID = @p0 AND DTODATE IS NULL",
                        new object[] { boid, date }))
                        command.ExecuteNonQuery();
                }
                using (NpgsqlCommand command = Command(connection, transaction, "INSERT INTO FeesClientDetails (CCLIENTBOID, CFEESMAINCODE, DFROMDATE) VALUES (@p0, @p1, @p2)",
                    new object[] { boid, code, date }))
                    command.ExecuteNonQuery();
                // COLDFEESMAINCODE is null when the client had no open tariff.
                using (NpgsqlCommand command = Command(connection, transaction, @"INSERT INTO FeesCodeChangeLog (CCLIENTBOID, COLDFEESMAINCODE, CNEWFEESMAINCODE, DCHANGEDATE, COPERATOR)
                    VALUES (@p0, @p1, @p2, @p3, @p4)", new object[] { boid, oldCode, code, date, CurModUser.LoginName }))
                    command.ExecuteNonQuery();
                return "99Fees code changed successfully.";
            });
        }
    }
}
