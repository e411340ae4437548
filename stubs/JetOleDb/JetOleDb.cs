// Stand-in for the Jet/Access OLE DB provider (System.Data.OleDb), which Mono does not implement.
// Only the members that EVDERIA.Com and the database layer (EVDERIA.ManagedDB) call are here. They are
// compiled as source into those projects, take precedence over System.Data's classes (CS0436), and
// hand the work on to Mono.Data.Sqlite: an .mdb file is an SQLite file. The Jet SQL these files
// send and SQLite does not take is translated in OleDbCommand.Translate.
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDbConnection
    {
        internal SqliteConnection Inner;

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public string DataSource
        {
            get { return new OleDbConnectionStringBuilder(ConnectionString).DataSource; }
        }

        public ConnectionState State
        {
            get { return Inner == null ? ConnectionState.Closed : Inner.State; }
        }

        public void Open()
        {
            // Jet does not create a missing database file, and neither does this.
            if (Inner == null)
            {
                // Only Data Source is passed on. The Provider and every other keyword are dropped,
                // whereas the real class picks its provider from Provider.
                Inner = new SqliteConnection("Data Source=" + DataSource + ";FailIfMissing=True");
            }
            Inner.Open();
        }

        public void Close()
        {
            if (Inner != null)
            {
                Inner.Close();
            }
        }

        public void Dispose()
        {
            if (Inner != null)
            {
                Inner.Dispose();
                Inner = null;
            }
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        public OleDbTransaction BeginTransaction()
        {
            // Before Open, Inner is null, so this throws NullReferenceException. The real class
            // throws InvalidOperationException.
            return new OleDbTransaction(Inner.BeginTransaction());
        }

        /// <summary>The "Tables" collection lists TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE, ...</summary>
        public DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            return Inner.GetSchema(collectionName, restrictionValues);
        }

        IDbTransaction IDbConnection.BeginTransaction() { return BeginTransaction(); }
        /// <summary>
        /// The isolation level is ignored here; the real class passes it to the provider.
        /// </summary>
        IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il) { return BeginTransaction(); }
        IDbCommand IDbConnection.CreateCommand() { return CreateCommand(); }
        /// <summary>
        /// The real class switches databases; this stub always throws.
        /// </summary>
        void IDbConnection.ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        int IDbConnection.ConnectionTimeout { get { return 15; } }
        string IDbConnection.Database { get { return ""; } }
    }

    public sealed class OleDbTransaction : IDbTransaction
    {
        internal SqliteTransaction Inner;

        internal OleDbTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        public void Commit() { Inner.Commit(); }
        public void Rollback() { Inner.Rollback(); }
        public void Dispose() { Inner.Dispose(); }
        /// <summary>
        /// The real transaction returns its connection; this stub throws.
        /// </summary>
        IDbConnection IDbTransaction.Connection { get { throw new NotSupportedException(); } }
        IsolationLevel IDbTransaction.IsolationLevel { get { return Inner.IsolationLevel; } }
    }

    public sealed class OleDbCommand : IDbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand() { }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public string CommandText { get; set; }
        /// <summary>
        /// Build never reads CommandType, so StoredProcedure and TableDirect run as plain SQL text,
        /// unlike the real class.
        /// </summary>
        public CommandType CommandType { get; set; }
        public OleDbParameterCollection Parameters { get { return parameters; } }

        /// <summary>
        /// This does nothing, whereas the real Prepare has the provider prepare the command.
        /// </summary>
        public void Prepare() { }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = Build())
            {
                try
                {
                    // A constraint violation surfaces as InvalidOperationException here, not as
                    // the real provider's OleDbException. Only the message text matches Jet's.
                    return cmd.ExecuteNonQuery();
                }
                catch (SqliteException ex) when (ex.ErrorCode == SQLiteErrorCode.Constraint)
                {
                    // Jet reports a key violation with this text, which callers look for.
                    throw new InvalidOperationException("The changes you requested to the table were not successful because they would create duplicate values in the index, primary key, or relationship.", ex);
                }
            }
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand cmd = Build())
            {
                return OleDbDataReader.JetValue(cmd.ExecuteScalar());
            }
        }

        public OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(Build().ExecuteReader(behavior));
        }

        /// <summary>
        /// Jet's @@identity, "top n" and its parameter markers ([@name], @name, ?name) become
        /// last_insert_rowid(), "limit n" and SQLite's positional "?".
        /// </summary>
        internal static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"@@identity", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\[@[^\]]*\]|(?<![@\w])@\w+|\?\w+", "?");
            Match top = Regex.Match(sql, @"^(\s*select\s+)top\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (top.Success)
            {
                sql = top.Groups[1].Value + top.Groups[3].Value + " limit " + top.Groups[2].Value;
            }
            return sql;
        }

        private SqliteCommand Build()
        {
            SqliteCommand cmd = new SqliteCommand(Translate(CommandText), Connection.Inner);
            if (Transaction != null)
            {
                cmd.Transaction = Transaction.Inner;
            }
            // OLE DB binds by position, so the parameters go unnamed in their order.
            foreach (OleDbParameter p in parameters)
            {
                SqliteParameter sp = new SqliteParameter();
                if (p.TypeSet)
                {
                    sp.DbType = p.DbType;
                }
                sp.Value = p.Value ?? DBNull.Value;
                cmd.Parameters.Add(sp);
            }
            return cmd;
        }

        public void Dispose() { }

        IDbConnection IDbCommand.Connection
        {
            get { return Connection; }
            set { Connection = (OleDbConnection)value; }
        }
        IDbTransaction IDbCommand.Transaction
        {
            get { return Transaction; }
            set { Transaction = (OleDbTransaction)value; }
        }
        IDataParameterCollection IDbCommand.Parameters { get { return parameters; } }
        IDataReader IDbCommand.ExecuteReader() { return ExecuteReader(); }
        IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior) { return ExecuteReader(behavior); }
        IDbDataParameter IDbCommand.CreateParameter() { return new OleDbParameter(); }
        /// <summary>
        /// The real Cancel tries to stop the command; this stub throws.
        /// </summary>
        void IDbCommand.Cancel() { throw new NotSupportedException(); }
        /// <summary>
        /// The value is fixed at 30 and a set is ignored, while the real class keeps the value it
        /// is given.
        /// </summary>
        int IDbCommand.CommandTimeout { get { return 30; } set { } }
        /// <summary>
        /// This is fixed at None and a set is ignored; the real class defaults to Both.
        /// </summary>
        UpdateRowSource IDbCommand.UpdatedRowSource { get { return UpdateRowSource.None; } set { } }
    }

    public sealed class OleDbParameter : IDbDataParameter
    {
        private DbType dbType = DbType.String;
        private OleDbType oleDbType = OleDbType.VarWChar;
        internal bool TypeSet;

        public OleDbParameter() { }

        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public DbType DbType
        {
            get { return dbType; }
            set { dbType = value; TypeSet = true; }
        }

        /// <summary>OleDbType.Date is Jet's date and time.</summary>
        public OleDbType OleDbType
        {
            get { return oleDbType; }
            // Only Date changes DbType here. The real class maps every OleDbType to its DbType,
            // and its DbType setter also updates OleDbType, which this stub's setter does not.
            set
            {
                oleDbType = value;
                if (value == OleDbType.Date)
                {
                    DbType = DbType.DateTime;
                }
            }
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
        public int Size { get; set; }
        /// <summary>
        /// Stored but ignored by Build. Every parameter goes in as input, so output values never
        /// come back, unlike the real class.
        /// </summary>
        public ParameterDirection Direction { get; set; }
        public bool IsNullable { get; set; }
        public byte Precision { get; set; }
        public byte Scale { get; set; }
        public string SourceColumn { get; set; }
        public DataRowVersion SourceVersion { get; set; }
    }

    public sealed class OleDbParameterCollection : List<OleDbParameter>, IDataParameterCollection
    {
        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            OleDbParameter p = new OleDbParameter(parameterName, value);
            Add(p);
            return p;
        }

        object IDataParameterCollection.this[string parameterName]
        {
            get { return this[IndexOf(parameterName)]; }
            set { this[IndexOf(parameterName)] = (OleDbParameter)value; }
        }
        bool IDataParameterCollection.Contains(string parameterName) { return IndexOf(parameterName) >= 0; }
        int IDataParameterCollection.IndexOf(string parameterName) { return IndexOf(parameterName); }
        void IDataParameterCollection.RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }

        private int IndexOf(string parameterName)
        {
            return FindIndex(p => p.ParameterName == parameterName);
        }
    }

    /// <summary>Reads through SQLite's reader; integers come back as Jet's 32-bit Long.</summary>
    public sealed class OleDbDataReader : IDataReader
    {
        private readonly SqliteDataReader inner;

        internal OleDbDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        internal static object JetValue(object value)
        {
            // An integer outside the Int32 range throws OverflowException here.
            return value is long ? (object)checked((int)(long)value) : value;
        }

        public object this[string name] { get { return JetValue(inner[name]); } }
        public object this[int i] { get { return JetValue(inner[i]); } }
        public object GetValue(int i) { return JetValue(inner.GetValue(i)); }
        public bool Read() { return inner.Read(); }
        public void Close() { inner.Close(); }
        public void Dispose() { inner.Dispose(); }
        public DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public int GetInt32(int i) { return inner.GetInt32(i); }
        public short GetInt16(int i) { return inner.GetInt16(i); }
        public long GetInt64(int i) { return inner.GetInt64(i); }
        public bool GetBoolean(int i) { return inner.GetBoolean(i); }
        public byte GetByte(int i) { return inner.GetByte(i); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return inner.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return inner.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return inner.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public string GetString(int i) { return inner.GetString(i); }
        public DateTime GetDateTime(int i) { return inner.GetDateTime(i); }
        public decimal GetDecimal(int i) { return inner.GetDecimal(i); }
        public double GetDouble(int i) { return inner.GetDouble(i); }
        public float GetFloat(int i) { return inner.GetFloat(i); }
        public Guid GetGuid(int i) { return inner.GetGuid(i); }
        public bool IsDBNull(int i) { return inner.IsDBNull(i); }
        public string GetName(int i) { return inner.GetName(i); }
        public int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public string GetDataTypeName(int i) { return inner.GetDataTypeName(i); }
        public Type GetFieldType(int i) { return inner.GetFieldType(i); }
        public int FieldCount { get { return inner.FieldCount; } }
        public bool IsClosed { get { return inner.IsClosed; } }
        public bool NextResult() { return inner.NextResult(); }
        public int Depth { get { return inner.Depth; } }
        public int RecordsAffected { get { return inner.RecordsAffected; } }

        public int GetValues(object[] values)
        {
            int n = inner.GetValues(values);
            for (int i = 0; i < n; i++)
            {
                values[i] = JetValue(values[i]);
            }
            return n;
        }

        /// <summary>
        /// The real reader returns a nested reader for chapter columns; this stub throws.
        /// </summary>
        IDataReader IDataRecord.GetData(int i) { throw new NotSupportedException(); }
    }

    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OleDbConnectionStringBuilder() { }

        public OleDbConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string DataSource
        {
            get { return Read("Data Source"); }
            set { this["Data Source"] = value; }
        }

        public string Provider
        {
            get { return Read("Provider"); }
            set { this["Provider"] = value; }
        }

        private string Read(string keyword)
        {
            object value;
            return TryGetValue(keyword, out value) ? (string)value : "";
        }
    }
}
