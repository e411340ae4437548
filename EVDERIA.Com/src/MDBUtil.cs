/*
 * Helpers for Jet/Access databases over OleDb: compacting an .mdb file in place through the JRO
 * COM engine, reading binary fields, building parameters with a size estimated from their value,
 * and running text commands. GetParameter and AddParameter feed CreateParameter, whose results are
 * passed to ExecuteQuery or ExecuteNonQuery.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

namespace EVDERIA.Com {
    public class MDBUtil {

        /// <summary>
        /// Takes the file path and password from the given connection string, so both must be in
        /// it; the same string is then used as the compaction source.
        /// </summary>
        public static void CompactAccessDB(string connectionString) {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connectionString);
            string MdbPath = builder.DataSource;
            string Password = builder["Jet OLEDB:Database Password"].ToString();
            CompactAccessDB(connectionString, MdbPath, Password);
        }

        private static void CompactAccessDB(string connectionString, string MdbPath, string Password) {

            // The compacted copy is written beside the original under a fresh GUID name, so the
            // later move stays within one folder.
            string tempName = Path.Combine(Path.GetDirectoryName(MdbPath), Guid.NewGuid().ToString() + ".mdb");

            if (File.Exists(tempName)) {
                File.Delete(tempName);
            }

            // The JRO engine is late-bound by ProgID, so CompactDatabase is reached through
            // reflection with the source and target connection strings.
            object jro = System.Activator.CreateInstance(System.Type.GetTypeFromProgID("JRO.JetEngine"));

            OleDbConnectionStringBuilder target = new OleDbConnectionStringBuilder();
            // The target is always created with the Jet 4.0 provider and the source's password.
            target.Provider = "Microsoft.Jet.OLEDB.4.0";
            target["Jet OLEDB:Database Password"] = Password;
            target.DataSource = tempName;

            object[] args = new object[] { connectionString, target.ConnectionString };

            try {
                jro.GetType().InvokeMember("CompactDatabase", BindingFlags.InvokeMethod, null, jro, args);

                // The original is replaced only after CompactDatabase returns; if it throws, the
                // original file is untouched.
                File.Delete(MdbPath);
                File.Move(tempName, MdbPath);
            } finally {
                Marshal.ReleaseComObject(jro);
                // A copy left by a failed compaction goes, unless it is all that is left.
                if (File.Exists(tempName) && File.Exists(MdbPath)) {
                    File.Delete(tempName);
                }
            }

            jro = null; 
        }

        /// <summary>
        /// Returns null for a DBNull field. The first GetBytes call with a null buffer returns the
        /// field length, which sizes the array before the second call copies the data.
        /// </summary>
        public static byte[] GetBytes(int fieldIndex, IDataReader dr) {
            byte[] dbBytes = null;
            if (dr[fieldIndex] != DBNull.Value) {
                long size = dr.GetBytes(fieldIndex, 0, null, 0, Int32.MaxValue);
                dbBytes = new byte[size];
                size = dr.GetBytes(fieldIndex, 0, dbBytes, 0, (int)size);
            }
            return dbBytes;
        }

        public static System.Data.OleDb.OleDbParameter CreateParameter(
   string name,
   System.Data.DbType type,
   int size,
   System.Data.ParameterDirection direction,
   bool nullable,
   byte precision,
   byte scale,
   string sourceColumn,
   System.Data.DataRowVersion sourceVersion,
   object value)                            {
            OleDbParameter parameter = new OleDbParameter();

            parameter.ParameterName = name;
            // DateTime values are typed as OleDbType.Date directly; every other DbType goes
            // through the provider's DbType mapping.
            if (type == DbType.DateTime) {
                parameter.OleDbType = OleDbType.Date;
            } else {
                parameter.DbType = type;
            }
            parameter.Size = size;

            parameter.Direction = direction;

            parameter.IsNullable = nullable;

            parameter.Precision = precision;

            parameter.Scale = scale;

            parameter.SourceColumn = sourceColumn;

            parameter.SourceVersion = sourceVersion;

            // A null value is stored as DBNull so the parameter sends a database null.
            parameter.Value = value == null ? DBNull.Value : value;
            return parameter;
        }

        /// <summary>
        /// Estimates a parameter size from the value: null or DBNull gives 4, a string four per
        /// character plus one ("abc" gives 13), byte arrays their length, int 4, decimal or float
        /// 64, anything else 32. DbType.Binary assumes the value is a byte array.
        /// </summary>
        public static int getSize(object Value, System.Data.DbType dbType) {
            if (Value == null || Value == System.DBNull.Value) {
                return 4;
            } else
            if (dbType == DbType.Binary) {
                return ((byte[])Value).Length;
            } else
            if (dbType == DbType.String) {
                return (Value.ToString().Length * 4) + 1;
            } else
            if (Value is byte[]) {
                return ((byte[])Value).Length;
            } else
            if (Value is int) {
                return 4;
            } else
            if (Value is decimal || Value is float) {
                return 64;
            } else
                return 32;
        }

        public static System.Data.OleDb.OleDbParameter AddParameter(
    string name,
    System.Data.DbType DbType,
    System.Data.ParameterDirection direction,
    string sourceColumn,
    System.Data.DataRowVersion sourceVersion,
    object value)    {
            // Parameters built here are never nullable and have zero precision and scale.
            int size = getSize(value, DbType);
            return CreateParameter(name, DbType, size, direction, false, 0, 0, sourceColumn, sourceVersion, value);
        }

        public static System.Data.OleDb.OleDbParameter GetParameter(
    string name,
    object value,
    System.Data.DbType DbType) {
            // Input direction with no source column and the default row version, for plain command
            // parameters.
            return AddParameter(name, DbType, System.Data.ParameterDirection.Input, string.Empty, System.Data.DataRowVersion.Default, value);
        }

        public static IDataReader ExecuteQuery(string sql, OleDbConnection conn, params OleDbParameter[] parameters) {
            IDbCommand cmd = conn.CreateCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sql;
            if (parameters != null) {
                for (int i = 0; i < parameters.Length; i++) {
                    cmd.Parameters.Add(parameters[i]);
                }
            }
            cmd.Prepare();
            // CloseConnection makes closing the returned reader also close conn, so the caller
            // owns the reader and must close it.
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public static int ExecuteNonQuery(string sql, OleDbConnection conn, params OleDbParameter[] parameters) {
            string paramString = "";

            IDbCommand cmd = conn.CreateCommand();
            // BeginTransaction needs conn already open; the statement runs inside this
            // transaction.
            IDbTransaction trans = conn.BeginTransaction();
            cmd.Connection = conn;
            cmd.Transaction = trans;
            cmd.CommandType = System.Data.CommandType.Text;
            
            if (parameters != null) {
                for (int i = 0; i < parameters.Length; i++) {
                    cmd.Parameters.Add(parameters[i]);
                    if (i == 0) {
                        paramString += "?";
                    } else {
                        paramString += ",?";
                    }
                }
            }
            // Each @PARAMS marker becomes one placeholder per parameter, e.g. three parameters
            // give "?,?,?", and with none it becomes empty. OleDb binds ? placeholders by
            // position, so the parameter order must match the SQL.
            sql = sql.Replace("@PARAMS", paramString);
            cmd.CommandText = sql;
            int result;
            try {
                cmd.Prepare();
                result = cmd.ExecuteNonQuery();
                // The commit runs only after the statement succeeds; otherwise Dispose rolls back.
                trans.Commit();
            } finally {
                trans.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Maps null to DBNull for use as a parameter value; any other object is returned
        /// unchanged.
        /// </summary>
        public static object GetDBValue(object parameter) {
            if (parameter == null) {
                return DBNull.Value;
            } else {
                return parameter;
            }
        }
    }
}
