/*
 * Reads and saves tariff charge lines: ChargesMaster rows keyed by tariff code, fee code and start
 * date, each joined to its tariff in FeesCodeMaster. All reads share one select and one order:
 * tariff, then fee code, then start date. SaveCharges validates the line and then, in one
 * transaction, does four things in turn: it writes the tariff and its default flag, ends the
 * earlier line of the fee code that is still in force, and adds or replaces the new line. When no
 * end date is given, that end comes from the next later line.
 */
using System;
using System.Data;
using Model.Masters;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters
{
    public class dalChargesMaster : dalBase
    {
        public dalChargesMaster(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The inner join leaves out charge lines whose tariff code has no FeesCodeMaster row.
        /// </summary>
        private const string ChargesSelect = @"SELECT C.NFEESCODE, C.CFEESDESCRIPTION, C.NFIXEDAMOUNT, C.NMINIMUM, C.NMAXIMUM, C.NPERCENTAGE, C.NPERCERTIFICATE,
            C.CCERTQTY, C.NMULTIPLEOFF, C.NFREE, C.DCHARGESTARTDATE, C.DCHARGESENDDATE, C.CFEESMAINCODE, F.CFEESMAINDESCRIPTION, C.COPERATOR,
            F.NAMCCODE, F.CSETASDEFAULT, F.CHOLDINGCHECK
            FROM ChargesMaster C JOIN FeesCodeMaster F ON F.CFEESMAINCODE = C.CFEESMAINCODE";

        private const string ChargesOrder = " ORDER BY C.CFEESMAINCODE, C.NFEESCODE, C.DCHARGESTARTDATE";

        public DataTable getChargesMaster(string _FeesMainCode)
        {
            // The argument is trimmed, so a code passed with surrounding spaces still matches the
            // stored code.
            return GetDataTable("ChargesMaster", ChargesSelect + " WHERE C.CFEESMAINCODE = TRIM(@p0)" + ChargesOrder, _FeesMainCode ?? string.Empty);
        }

        /// <summary>
        /// The charge lines of the tariff set as default.
        /// </summary>
        public DataTable getDefaultChargesMaster()
        {
            return GetDataTable("ChargesMaster", ChargesSelect + " WHERE F.CSETASDEFAULT = 'Y'" + ChargesOrder);
        }

        /// <summary>
        /// The charge lines of the filter's tariff and fee code (blank code or fee code 0: all) in
        /// force on its start date (none given: all).
        /// </summary>
        public DataTable getChargesMasterRpt(modChargeMaster _modChargeMaster)
        {
            // An empty code, a fee code of 0 or a null date turns its filter off. With a date of
            // 15 March, a line starting 1 January with no end matches, and a line ending 28
            // February does not.
            return GetDataTable("ChargesMaster", ChargesSelect + @" WHERE (@p0 = '' OR C.CFEESMAINCODE = @p0) AND (@p1 = 0 OR C.NFEESCODE = @p1)
                AND (CAST(@p2 AS DATE) IS NULL OR (C.DCHARGESTARTDATE <= @p2 AND (C.DCHARGESENDDATE IS NULL OR C.DCHARGESENDDATE >= @p2)))" + ChargesOrder,
                (_modChargeMaster.CFEESMAINCODE ?? string.Empty).Trim(), _modChargeMaster.NFEESCODE, Transactions.dalPayInInstruction.Date(_modChargeMaster.DCHARGESTARTDATE));
        }

        public DataTable getFeesDescription()
        {
            return GetDataTable("FeesCodeMaster", "SELECT CFEESMAINCODE, CFEESMAINDESCRIPTION, CSETASDEFAULT, CHOLDINGCHECK, NAMCCODE FROM FeesCodeMaster ORDER BY CFEESMAINCODE");
        }

        /// <summary>
        /// Saves the tariff with its flags (a default tariff takes the default from the others) and
        /// adds or replaces the charge line of its fee code and start date; an earlier line of the
        /// fee code still in force then ends the day before, and a line without an end date ends the
        /// day before the next later line of the fee code starts.
        /// </summary>
        public string SaveCharges(modChargeMaster _ChargeMaster)
        {
            // The tariff code is stored trimmed and upper-cased, so " abc" is saved as "ABC".
            string code = (_ChargeMaster.CFEESMAINCODE ?? string.Empty).Trim().ToUpper();
            object endDate = Transactions.dalPayInInstruction.Date(_ChargeMaster.DCHARGESENDDATE);
            if (code == string.Empty || _ChargeMaster.NFEESCODE <= 0)
                return "01Fees code and charge code are required.";
            if (_ChargeMaster.DCHARGESTARTDATE == default(DateTime))
                return "02Charge start date is required.";
            // The end date is compared only when Date returned a value for it.
            if (endDate != null && _ChargeMaster.DCHARGESENDDATE < _ChargeMaster.DCHARGESTARTDATE)
                return "03Charge end date is before its start date.";
            if (_ChargeMaster.NMINIMUM.HasValue && _ChargeMaster.NMAXIMUM.HasValue && _ChargeMaster.NMINIMUM > _ChargeMaster.NMAXIMUM)
                return "04Minimum charge is more than the maximum.";
            // Any flag other than "Y" is stored as "N".
            string setAsDefault = _ChargeMaster.CSETASDEFAULT == "Y" ? "Y" : "N";
            return InTransaction((connection, transaction) =>
            {
                // Every other tariff loses its default before this one is written with 'Y', which
                // leaves this tariff the only default.
                if (setAsDefault == "Y")
                    using (NpgsqlCommand command = Command(connection, transaction, "UPDATE FeesCodeMaster SET CSETASDEFAULT = 'N' WHERE CFEESMAINCODE <> @p0", new object[] { code }))
                        command.ExecuteNonQuery();
                using (NpgsqlCommand command = Command(connection, transaction, @"INSERT INTO FeesCodeMaster (CFEESMAINCODE, CFEESMAINDESCRIPTION, CSETASDEFAULT, CHOLDINGCHECK, NAMCCODE)
                    VALUES (@p0, @p1, @p2, @p3, @p4) ON CONFLICT (CFEESMAINCODE) DO UPDATE SET CFEESMAINDESCRIPTION = @p1, CSETASDEFAULT = @p2,
                    CHOLDINGCHECK = @p3, NAMCCODE = @p4",
                    new object[] { code, _ChargeMaster.CFEESMAINDESCRIPTION, setAsDefault, _ChargeMaster.CHOLDINGCHECK == "Y" ? "Y" : "N", _ChargeMaster.NAMCCODE }))
                    command.ExecuteNonQuery();
                // Ends the earlier line that is still in force on the new start date. For example,
                // a line from 1 January with no end, followed by a new line from 1 April, now ends
                // on 31 March. A line starting on the same date is left to the upsert below. The
                // current login is stamped on the closed line.
                using (NpgsqlCommand command = Command(connection, transaction, @"UPDATE ChargesMaster SET DCHARGESENDDATE = CAST(@p2 AS DATE) - 1, COPERATOR = @p3
                    WHERE CFEESMAINCODE = @p0 AND NFEESCODE = @p1 AND DCHARGESTARTDATE < @p2 AND (DCHARGESENDDATE IS NULL OR DCHARGESENDDATE >= @p2)",
                    new object[] { code, _ChargeMaster.NFEESCODE, _ChargeMaster.DCHARGESTARTDATE.Date, CurModUser.LoginName }))
                    command.ExecuteNonQuery();
                // With no end date given, the line ends the day before the next later line of the
                // same fee code starts: a new line from 1 April and a later line from 1 July give
                // an end of 30 June. With no later line, MIN gives null and the line stays open.
                // On conflict, EXCLUDED carries the same computed end date into the update.
                using (NpgsqlCommand command = Command(connection, transaction, @"INSERT INTO ChargesMaster (CFEESMAINCODE, NFEESCODE, CFEESDESCRIPTION, NFIXEDAMOUNT, NMINIMUM, NMAXIMUM, NPERCENTAGE,
                    NPERCERTIFICATE, CCERTQTY, NMULTIPLEOFF, NFREE, DCHARGESTARTDATE, DCHARGESENDDATE, COPERATOR)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, COALESCE(CAST(@p12 AS DATE), (SELECT MIN(DCHARGESTARTDATE) - 1 FROM ChargesMaster
                        WHERE CFEESMAINCODE = @p0 AND NFEESCODE = @p1 AND DCHARGESTARTDATE > @p11)), @p13)
                    ON CONFLICT (CFEESMAINCODE, NFEESCODE, DCHARGESTARTDATE) DO UPDATE SET CFEESDESCRIPTION = @p2, NFIXEDAMOUNT = @p3, NMINIMUM = @p4,
                    NMAXIMUM = @p5, NPERCENTAGE = @p6, NPERCERTIFICATE = @p7, CCERTQTY = @p8, NMULTIPLEOFF = @p9, NFREE = @p10, DCHARGESENDDATE = EXCLUDED.DCHARGESENDDATE, COPERATOR = @p13",
                    new object[] { code, _ChargeMaster.NFEESCODE, _ChargeMaster.CFEESDESCRIPTION, _ChargeMaster.NFIXEDAMOUNT, _ChargeMaster.NMINIMUM, _ChargeMaster.NMAXIMUM,
                        _ChargeMaster.NPERCENTAGE, _ChargeMaster.NPERCERTIFICATE, _ChargeMaster.CCERTQTY, _ChargeMaster.NMULTIPLEOFF, _ChargeMaster.NFREE,
                        _ChargeMaster.DCHARGESTARTDATE.Date, endDate, CurModUser.LoginName }))
                    command.ExecuteNonQuery();
                return "99Charges saved successfully.";
            });
        }
    }
}
