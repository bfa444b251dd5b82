using System.Configuration;
using System;
using System.Data;
using Model.User;
using Npgsql;

namespace DataAccessLayer
{
    /// <summary>
    /// Connection and query helpers shared by the dal classes. Values go in as parameters @p0,
    /// @p1... in the order given.
    /// </summary>
    public class dalBase
    {
        public modUsers CurModUser { get; set; }

        public dalBase(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public static string ConnectionString
        {
            get { return ConfigurationManager.AppSettings["ConnectionString"]; }
        }

        protected NpgsqlConnection OpenConnection()
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        protected static NpgsqlCommand Command(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, object[] values)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection, transaction);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
            return command;
        }

        /// <summary>
        /// The rows of a query in a DataTable of the given name.
        /// </summary>
        protected DataTable GetDataTable(string tableName, string sql, params object[] values)
        {
            using (NpgsqlConnection connection = OpenConnection())
                return GetDataTable(connection, null, tableName, sql, values);
        }

        protected static DataTable GetDataTable(NpgsqlConnection connection, NpgsqlTransaction transaction, string tableName, string sql, params object[] values)
        {
            DataTable table = new DataTable(tableName);
            using (NpgsqlCommand command = Command(connection, transaction, sql, values))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                adapter.Fill(table);
            return table;
        }

        protected int ExecuteNonQuery(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlCommand command = Command(connection, null, sql, values))
                return command.ExecuteNonQuery();
        }

        protected static int ExecuteNonQuery(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, params object[] values)
        {
            using (NpgsqlCommand command = Command(connection, transaction, sql, values))
                return command.ExecuteNonQuery();
        }

        protected object ExecuteScalar(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlCommand command = Command(connection, null, sql, values))
                return command.ExecuteScalar();
        }

        /// <summary>
        /// A refusal thrown from InTransaction work: the transaction is rolled back and the status
        /// (code and text) is the answer.
        /// </summary>
        internal class Refused : Exception
        {
            public Refused(string vStatus) : base(vStatus) { }
        }

        /// <summary>
        /// Runs the work in one transaction, committed when it returns and rolled back when it
        /// throws.
        /// </summary>
        protected T InTransaction<T>(Func<NpgsqlConnection, NpgsqlTransaction, T> work)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlTransaction transaction = connection.BeginTransaction())
            {
                T result = work(connection, transaction);
                transaction.Commit();
                return result;
            }
        }

        /// <summary>
        /// InTransaction for a save that answers a status: a refusal (a status other than "99") is
        /// thrown as Refused, so what the work wrote before it is rolled back, and answered.
        /// </summary>
        protected string SaveInTransaction(Func<NpgsqlConnection, NpgsqlTransaction, string> work)
        {
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    string status = work(connection, transaction);
                    if (Model.ExceptionFormating.HasError(status))
                        throw new Refused(status);
                    return status;
                });
            }
            catch (Refused ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// One page (rows after CurrentRowNo) of a master list with its NROWNO and TOTALCOUNT,
        /// filtered on one of the listed fields with one of the listed operators.
        /// </summary>
        protected DataTable GetPage(string tableName, string selectSql, string orderBy, string[] fields, int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue)
        {
            string filter = string.Empty;
            if (!string.IsNullOrWhiteSpace(ConditionField) && !string.IsNullOrWhiteSpace(ConditionString))
            {
                string field = Array.Find(fields, f => f == ConditionField.Trim().ToUpper());
                string op = Array.Find(new[] { "=", "<>", "LIKE", "NOT LIKE", ">", "<", ">=", "<=" }, o => o == ConditionString.Trim().ToUpper());
                if (field == null || op == null)
                    return new DataTable(tableName);
                filter = string.Format(" WHERE UPPER(CAST({0} AS TEXT)) {1} UPPER(@p1)", field, op);
            }
            return GetDataTable(tableName, string.Format(
                "SELECT * FROM (SELECT Q.*, ROW_NUMBER() OVER (ORDER BY {0}) AS NROWNO, COUNT(*) OVER () AS TOTALCOUNT FROM ({1}) Q{2}) P WHERE NROWNO > @p0 ORDER BY NROWNO LIMIT {3}",
                orderBy, selectSql, filter, PageSize), CurrentRowNo, CondotionValue);
        }

        public const int PageSize = 100;

        /// <summary>
        /// EntryCode "A" adds the row, any other code edits it; "99" and the message on success.
        /// </summary>
        protected string SaveByEntryCode(string EntryCode, string insertSql, string updateSql, string what, params object[] values)
        {
            try
            {
                if (EntryCode == "A")
                    ExecuteNonQuery(insertSql, values);
                else if (ExecuteNonQuery(updateSql, values) == 0)
                    return string.Format("02{0} not found.", what);
                return string.Format("99{0} saved successfully.", what);
            }
            catch (PostgresException ex) when (ex.SqlState == "23505")
            {
                return string.Format("01{0} already exists.", what);
            }
            catch (PostgresException ex) when (ex.SqlState == "23503" || ex.SqlState == "23502")
            {
                return string.Format("03{0} not saved: {1}", what, ex.MessageText);
            }
        }
    }
}
