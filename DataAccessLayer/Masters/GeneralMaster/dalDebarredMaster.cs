/*
 * Keeps the list of debarred persons: it reads them all, saves one by add or edit, and imports a
 * list in one transaction. Adding and importing share one insert, and Values gives both the insert
 * and the update the same parameter order, from @p0 for the code to @p12 for the remark.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.Masters.GeneralMaster;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalDebarredMaster : dalBase
    {
        public dalDebarredMaster(modUsers oUser) : base(oUser) { }

        private const string InsertSql = @"INSERT INTO DebarredMaster (NCODE, CACCOUNTNAME, CADDRESS1, CADDRESS2, CADDRESS3, CCITY, NPINCODE, CPANNUMBER,
            CTELEPHONE1, CTELEPHONE2, DSTARTDATE, DENDDATE, CREMARK)
            VALUES ((SELECT COALESCE(MAX(NCODE), 0) + 1 FROM DebarredMaster), @p1, @p2, @p3, @p4, @p5, @p6, UPPER(@p7), @p8, @p9, @p10, @p11, @p12)";

        public DataTable GetDebarredMaster()
        {
            return GetDataTable("DebarredMaster", @"SELECT NCODE, CACCOUNTNAME, CADDRESS1, CADDRESS2, CADDRESS3, CCITY, NPINCODE, CPANNUMBER, CTELEPHONE1,
                CTELEPHONE2, DSTARTDATE, DENDDATE, CREMARK FROM DebarredMaster ORDER BY NCODE");
        }

        /// <summary>
        /// NCODE 0 adds the person under the next code, any other code edits that person.
        /// </summary>
        public string ConfigDebarredMaster(modDebarredMaster debarred)
        {
            return SaveByEntryCode(debarred.NCODE == 0 ? "A" : "E", InsertSql,
                @"UPDATE DebarredMaster SET CACCOUNTNAME = @p1, CADDRESS1 = @p2, CADDRESS2 = @p3, CADDRESS3 = @p4, CCITY = @p5, NPINCODE = @p6,
                CPANNUMBER = UPPER(@p7), CTELEPHONE1 = @p8, CTELEPHONE2 = @p9, DSTARTDATE = @p10, DENDDATE = @p11, CREMARK = @p12 WHERE NCODE = @p0",
                "Debarred person", Values(debarred));
        }

        /// <summary>
        /// Adds the imported persons under new codes, all or none.
        /// </summary>
        public string ImportCsvFile(List<modDebarredMaster> list)
        {
            // An empty list returns a message before any transaction is opened.
            if (list.Count == 0)
                return "02No debarred persons to import.";
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    foreach (modDebarredMaster debarred in list)
                        using (NpgsqlCommand command = Command(connection, transaction, InsertSql, Values(debarred)))
                            command.ExecuteNonQuery();
                    // The count message is built only after every insert has run without throwing.
                    return string.Format("99{0} debarred persons imported.", list.Count);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23502" || ex.SqlState == "22001")
            {
                // Only not-null violations (23502) and values too long for their column (22001)
                // become this message; any other database error propagates to the caller.
                return "03Debarred persons not imported: " + ex.MessageText;
            }
        }

        private static object[] Values(modDebarredMaster d)
        {
            // The order here must match @p0 to @p12 in both InsertSql and the update statement.
            return new object[] { d.NCODE, d.CACCOUNTNAME, d.CADDRESS1, d.CADDRESS2, d.CADDRESS3, d.CCITY, d.NPINCODE, d.CPANNUMBER, d.CTELEPHONE1,
                d.CTELEPHONE2, Date(d.DSTARTDATE), Date(d.DENDDATE), d.CREMARK };
        }

        /// <summary>
        /// DateTime.MinValue stands for no date.
        /// </summary>
        private static DateTime? Date(DateTime value)
        {
            // Any other value, including its time part, is passed on unchanged.
            return value == DateTime.MinValue ? (DateTime?)null : value;
        }
    }
}
