/*
 * Lists states and saves one. Within a transaction, a state code of 0 is replaced by the next free
 * code. If the state is the default, every other state loses the flag. The row is then added or
 * replaced on NSTATECODE. Some constraint and range errors from PostgreSQL come back as a "03"
 * message instead of an exception.
 */
using System;
using System.Data;
using Model.Masters;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters
{
    public class dalStateMaster : dalBase
    {
        public dalStateMaster(modUsers oUser) : base(oUser) { }

        public DataTable getStateMasterDetails()
        {
            return GetDataTable("StateMaster", @"SELECT NSTATECODE, CSTATENAME, CGSTSTATECODE, NCGSTPERCENT, NSGSTPERCENT, NIGSTPERCENT, NUGSTPERCENT,
                NUNIONTERRITORY, CGSTNUMBER, CSETASDEFAULT FROM StateMaster ORDER BY NSTATECODE");
        }

        /// <summary>
        /// Adds the state (NSTATECODE 0 takes the next code) or edits it; one state only is the
        /// default.
        /// </summary>
        public string ConfigureStateMaster(modStateMaster state)
        {
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    int code = state.NSTATECODE;
                    // The next code is the highest plus one: codes up to 28 give 29, and an empty
                    // table gives 1.
                    if (code == 0)
                        code = Convert.ToInt32(Command(connection, transaction, "SELECT COALESCE(MAX(NSTATECODE), 0) + 1 FROM StateMaster", new object[0]).ExecuteScalar());
                    // The other states are cleared before the upsert writes 'Y' here, which leaves
                    // one default.
                    if (state.Csetasdefault)
                        ExecuteNonQuery(connection, transaction, "UPDATE StateMaster SET CSETASDEFAULT = 'N' WHERE NSTATECODE <> @p0", (short)code);
                    Command(connection, transaction, @"INSERT INTO StateMaster (NSTATECODE, CSTATENAME, CGSTSTATECODE, NCGSTPERCENT, NSGSTPERCENT, NIGSTPERCENT,
                        NUGSTPERCENT, NUNIONTERRITORY, CGSTNUMBER, CSETASDEFAULT) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)
                        ON CONFLICT (NSTATECODE) DO UPDATE SET CSTATENAME = @p1, CGSTSTATECODE = @p2, NCGSTPERCENT = @p3, NSGSTPERCENT = @p4,
                        NIGSTPERCENT = @p5, NUGSTPERCENT = @p6, NUNIONTERRITORY = @p7, CGSTNUMBER = @p8, CSETASDEFAULT = @p9",
                        new object[] { (short)code, state.CSTATENAME, state.CGSTSTATECODE, state.NCGSTPERCENT, state.NSGSTPERCENT, state.NIGSTPERCENT,
                            state.NUGSTPERCENT, (short)state.NUNIONTERRITORY, state.CGSTNUMBER, state.Csetasdefault ? "Y" : "N" }).ExecuteNonQuery();
                    return "99State saved successfully.";
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23502" || ex.SqlState == "22001" || ex.SqlState == "22003")
            {
                // SQLSTATE 23502 is a null in a NOT NULL column, 22001 is a string too long for
                // its column, and 22003 is a number out of range. The database's message text is
                // passed on.
                return string.Format("03State not saved: {0}", ex.MessageText);
            }
        }
    }
}
