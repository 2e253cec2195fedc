// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which is not available here: the
// connection, command, reader, transaction and engine that 004 and LINQ to SQL use, handing the work
// on to SQLite (Mono.Data.Sqlite). The database file is a SQLite file under the name it is given.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private string connectionString;

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Sqlite { get; private set; }

        /// <summary>The SQL Server Compact connection string; SQLite gets its Data Source.</summary>
        public override string ConnectionString
        {
            get => connectionString;
            set
            {
                connectionString = value;
                // Only Data Source reaches SQLite. Other keys, such as File Mode, Flush Interval
                // or a password, have no effect here, whereas SQL Server Compact applies them.
                Sqlite = new SqliteConnection("Data Source=" + new SqlCeConnectionStringBuilder { ConnectionString = value }.DataSource);
            }
        }

        public override string Database => Sqlite.Database;
        public override string DataSource => Sqlite.DataSource;
        /// <summary>
        /// Reports the SQLite library's version, not a SQL Server Compact version.
        /// </summary>
        public override string ServerVersion => Sqlite.ServerVersion;
        public override ConnectionState State => Sqlite.State;
        public override void ChangeDatabase(string databaseName) => Sqlite.ChangeDatabase(databaseName);
        public override void Open() => Sqlite.Open();
        public override void Close() => Sqlite.Close();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) =>
            new SqlCeTransaction(Sqlite.BeginTransaction(isolationLevel), this);

        protected override DbCommand CreateDbCommand() => new SqlCeCommand(Sqlite.CreateCommand(), this);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Sqlite.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource
        {
            get => TryGetValue("Data Source", out object value) ? (string)value : null;
            set => this["Data Source"] = value;
        }

        public bool PersistSecurityInfo
        {
            get => TryGetValue("Persist Security Info", out object value) && Convert.ToBoolean(value);
            set => this["Persist Security Info"] = value;
        }

        public string FileMode
        {
            get => TryGetValue("File Mode", out object value) ? (string)value : null;
            set => this["File Mode"] = value;
        }

        public int FlushInterval
        {
            get => TryGetValue("Flush Interval", out object value) ? Convert.ToInt32(value) : 0;
            set => this["Flush Interval"] = value;
        }
    }

    /// <summary>
    /// Runs SQL Server Compact's SQL on SQLite; the one form that SQLite writes otherwise, SELECT TOP (n),
    /// becomes a LIMIT.
    /// </summary>
    public sealed class SqlCeCommand : DbCommand
    {
        private static readonly Text.RegularExpressions.Regex Top =
            new Text.RegularExpressions.Regex(@"^SELECT TOP \((\d+)\) (.*)$", Text.RegularExpressions.RegexOptions.Singleline);

        private readonly SqliteCommand sqlite;
        private DbConnection connection;
        private DbTransaction transaction;

        internal SqlCeCommand(SqliteCommand sqlite, DbConnection connection)
        {
            this.sqlite = sqlite;
            this.connection = connection;
        }

        public override string CommandText
        {
            get => sqlite.CommandText;
            // Unlike SQL Server Compact, which keeps the text as set, the getter here returns the
            // rewritten text: SELECT TOP (5) * FROM T reads back as SELECT * FROM T LIMIT 5. The
            // pattern is case-sensitive, needs single spaces around TOP (n) and matches only at
            // the start of the text.
            set => sqlite.CommandText = Top.Replace(value, "SELECT $2 LIMIT $1");
        }

        public override int CommandTimeout { get => sqlite.CommandTimeout; set => sqlite.CommandTimeout = value; }
        public override CommandType CommandType { get => sqlite.CommandType; set => sqlite.CommandType = value; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get => sqlite.UpdatedRowSource; set => sqlite.UpdatedRowSource = value; }
        protected override DbConnection DbConnection { get => connection; set => connection = value; }
        protected override DbParameterCollection DbParameterCollection => sqlite.Parameters;

        protected override DbTransaction DbTransaction
        {
            get => transaction;
            set
            {
                transaction = value;
                sqlite.Transaction = ((SqlCeTransaction)value)?.Sqlite;
            }
        }

        public override void Cancel() => sqlite.Cancel();
        public override int ExecuteNonQuery() => sqlite.ExecuteNonQuery();
        public override object ExecuteScalar() => sqlite.ExecuteScalar();
        public override void Prepare() => sqlite.Prepare();
        protected override DbParameter CreateDbParameter() => sqlite.CreateParameter();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => new SqlCeDataReader(sqlite.ExecuteReader(behavior));
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly DbConnection connection;

        internal SqlCeTransaction(SqliteTransaction sqlite, DbConnection connection)
        {
            Sqlite = sqlite;
            this.connection = connection;
        }

        internal SqliteTransaction Sqlite { get; }
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Sqlite.IsolationLevel;
        public override void Commit() => Sqlite.Commit();
        public override void Rollback() => Sqlite.Rollback();
    }

    /// <summary>
    /// The reader type that LINQ to SQL reads SQL Server Compact rows with.
    /// </summary>
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly DbDataReader reader;

        internal SqlCeDataReader(DbDataReader reader)
        {
            this.reader = reader;
        }

        public override int Depth => reader.Depth;
        public override int FieldCount => reader.FieldCount;
        public override bool HasRows => reader.HasRows;
        public override bool IsClosed => reader.IsClosed;
        public override int RecordsAffected => reader.RecordsAffected;
        public override object this[int ordinal] => reader[ordinal];
        public override object this[string name] => reader[name];
        public override bool GetBoolean(int ordinal) => reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long offset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(ordinal, offset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long offset, char[] buffer, int bufferOffset, int length) => reader.GetChars(ordinal, offset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => reader.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => reader.GetDouble(ordinal);
        public override Collections.IEnumerator GetEnumerator() => reader.GetEnumerator();
        public override Type GetFieldType(int ordinal) => reader.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => reader.GetInt64(ordinal);
        public override string GetName(int ordinal) => reader.GetName(ordinal);
        public override int GetOrdinal(string name) => reader.GetOrdinal(name);
        public override string GetString(int ordinal) => reader.GetString(ordinal);
        public override object GetValue(int ordinal) => reader.GetValue(ordinal);
        public override int GetValues(object[] values) => reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);
        public override bool NextResult() => reader.NextResult();
        public override bool Read() => reader.Read();
        public override DataTable GetSchemaTable() => reader.GetSchemaTable();
        public override void Close() => reader.Close();
    }

    /// <summary>
    /// Creates the database file, which LINQ to SQL asks for before it creates the tables.
    /// </summary>
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string dataSource;

        public SqlCeEngine(string connectionString)
        {
            dataSource = new SqlCeConnectionStringBuilder { ConnectionString = connectionString }.DataSource;
        }

        /// <summary>
        /// SQLite's CreateFile writes an empty file and replaces one already there, whereas SQL
        /// Server Compact's CreateDatabase fails when the file exists.
        /// </summary>
        public void CreateDatabase() => SqliteConnection.CreateFile(dataSource);

        /// <summary>
        /// Does nothing, unlike SQL Server Compact's engine, which releases its resources here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
