/*
 * Central MySQL access for the agent classes: a lazily read connection string, connection opening,
 * positional parameter binding, and helpers that run a statement and return a DataTable, a row
 * count or a scalar. Query, Execute and Scalar each open and dispose their own connection, so they
 * never join a caller's transaction. Code that needs one transaction builds commands with Command
 * on a connection from Open and passes them to Fill or executes them itself. Quote and Columns
 * support SQL whose table and column names come from data.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 数据库访问：连接串取 App.config 的 connectionStrings "Torvoza"，参数按 @p0、@p1… 或按名称传入
    /// </summary>
    public static class DbHelper
    {
        /// <summary>
        /// Cached connection string; null means it has not been read yet.
        /// </summary>
        private static string _ConnectionString;

        public static string ConnectionString
        {
            get
            {
                // Read from configuration only once. A missing entry is cached as the empty
                // string, so it is not looked up again unless the setter resets the field to null.
                if (_ConnectionString == null)
                {
                    ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["Torvoza"];
                    _ConnectionString = setting == null ? "" : setting.ConnectionString;
                }
                return _ConnectionString;
            }
            set { _ConnectionString = value; }
        }

        /// <summary>
        /// Returns an already opened connection, which the caller must dispose.
        /// </summary>
        public static MySqlConnection Open()
        {
            MySqlConnection connection = new MySqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        public static MySqlCommand Command(MySqlConnection connection, MySqlTransaction transaction, string sql, params object[] values)
        {
            MySqlCommand command = new MySqlCommand(sql, connection, transaction);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] ?? System.DBNull.Value);
            }
            return command;
        }

        public static DataTable Query(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
            {
                return Fill(Command(connection, null, sql, values));
            }
        }

        public static DataTable Query(string sql, IDictionary<string, object> parameters)
        {
            using (MySqlConnection connection = Open())
            {
                MySqlCommand command = new MySqlCommand(sql, connection);
                foreach (KeyValuePair<string, object> item in parameters)
                {
                    command.Parameters.AddWithValue("@" + item.Key, item.Value ?? System.DBNull.Value);
                }
                return Fill(command);
            }
        }

        public static DataTable Fill(MySqlCommand command)
        {
            DataTable table = new DataTable();
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return table;
        }

        public static int Execute(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
            {
                return Command(connection, null, sql, values).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
            {
                return Command(connection, null, sql, values).ExecuteScalar();
            }
        }

        /// <summary>
        /// 表名、列名加反引号
        /// </summary>
        public static string Quote(string name)
        {
            // Trims the name and doubles any backtick inside it, so " a`b " becomes `a``b`.
            return "`" + name.Trim().Replace("`", "``") + "`";
        }

        /// <summary>
        /// 数据库表的列名（按表中顺序）
        /// </summary>
        public static List<string> Columns(MySqlConnection connection, MySqlTransaction transaction, string table)
        {
            // Reads the table's column names from the current database in ordinal order, on the
            // caller's connection and transaction.
            List<string> columns = new List<string>();
            DataTable dt = Fill(Command(connection, transaction,
                "SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @p0 ORDER BY ORDINAL_POSITION", table));
            foreach (DataRow row in dt.Rows)
            {
                columns.Add(row[0].ToString());
            }
            return columns;
        }
    }
}
