using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Jalmebex.PhonoWriter.Core.Database
{
    /// <summary>
    /// The dictionary's SQLite database. Each call opens its own connection, so any thread may use it.
    /// </summary>
    public class DatabaseController
    {
        private readonly string _connectionString;

        public DefinitionsController DefinitionsController { get; private set; }

        public ImagesController ImagesController { get; private set; }

        /// <summary>
        /// Opens the database file; throws when it is missing or holds no dictionary.
        /// </summary>
        public DatabaseController(string file)
        {
            // Checked first so a missing file throws an IOException, which App catches as well as
            // SqliteException.
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("The dictionary is missing.", file);
            }

            // ReadWrite, not ReadWriteCreate, so a missing file is never created empty.
            _connectionString = new SqliteConnectionStringBuilder { DataSource = file, Mode = SqliteOpenMode.ReadWrite }.ToString();
            // Proves the file has a languages table; without one this throws SqliteException. An
            // empty table still passes.
            Query("SELECT id FROM languages LIMIT 1", r => r.GetInt32(0));

            DefinitionsController = new DefinitionsController(this);
            ImagesController = new ImagesController(this);
        }

        /// <summary>
        /// Runs a query whose parameters are $0, $1...
        /// </summary>
        internal List<T> Query<T>(string sql, Func<SqliteDataReader, T> read, params object[] parameters)
        {
            var results = new List<T>();

            // A new connection per call, so no connection is shared between threads.
            using (var connection = new SqliteConnection(_connectionString))
            {
                connection.Open();
                using (var reader = Command(connection, sql, parameters).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // All rows are read before the connection closes.
                        results.Add(read(reader));
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Runs a statement and returns the id of the last row it inserted.
        /// </summary>
        internal int Execute(string sql, params object[] parameters)
        {
            using (var connection = new SqliteConnection(_connectionString))
            {
                connection.Open();
                Command(connection, sql, parameters).ExecuteNonQuery();
                // Read on the same connection, because last_insert_rowid is kept per connection.
                // Its value only means something after an INSERT.
                return Convert.ToInt32(Command(connection, "SELECT last_insert_rowid()").ExecuteScalar());
            }
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, params object[] parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < parameters.Length; i++)
            {
                // The n-th value is named $n, and null becomes SQL NULL.
                command.Parameters.AddWithValue("$" + i, parameters[i] ?? DBNull.Value);
            }
            return command;
        }
    }
}
