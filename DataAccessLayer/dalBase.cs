using System;
using System.Configuration;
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

        protected object ExecuteScalar(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlCommand command = Command(connection, null, sql, values))
                return command.ExecuteScalar();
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
    }
}
