// Stand-in for System.Data.SqlServerCe (SQL Server Compact, Windows only).
// It hands every call on to SQLite through Mono.Data.Sqlite: the .sdf files are SQLite files.
// Only the members rbBible calls are here.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection
    {
        internal SqliteConnection Inner;

        // Reads "Data Source=...; Password=..."; the password has no meaning for a plain SQLite file.
        // A missing file fails to open, as SQL CE does, and no empty .sdf is created.
        public SqlCeConnection(string connectionString)
        {
            string source = "";
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new char[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    source = pair[1].Trim();
            }
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = source, FailIfMissing = true }.ToString());
        }

        public void Open() { Inner.Open(); }

        public void Close() { Inner.Close(); }
    }

    public class SqlCeCommand : IDisposable
    {
        SqliteCommand inner;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            inner = new SqliteCommand(commandText, connection.Inner);
        }

        public CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public SqliteParameterCollection Parameters { get { return inner.Parameters; } }

        public SqlCeDataReader ExecuteReader() { return new SqlCeDataReader(inner.ExecuteReader()); }

        public void Dispose() { inner.Dispose(); }
    }

    public class SqlCeDataReader
    {
        SqliteDataReader inner;

        internal SqlCeDataReader(SqliteDataReader reader) { inner = reader; }

        public bool Read() { return inner.Read(); }

        public object this[string name] { get { return inner[name]; } }

        public void Close() { inner.Close(); }
    }
}
