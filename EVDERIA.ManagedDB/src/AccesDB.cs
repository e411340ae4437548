/*
 * Implements a Noah-style patient database over a single OLE DB connection whose connection string
 * comes from configuration. Public methods build SQL text, bind values as positional OLE DB
 * parameters, and map rows into NoahDataObjects types such as Patient, Session, Action and the
 * setup records. Private Execute helpers open the shared connection on demand. Query helpers hand
 * back readers opened with CommandBehavior.CloseConnection, so closing the reader releases the
 * connection, while the non-query, scalar and insert helpers close it themselves. Most public
 * methods wrap database failures in NoahDatabaseException with an error code, and
 * HandleNoahDataObjectWrapper reports patient changes through the callback registered with
 * SetNotificationCallback.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

using NOAHErrorLib;
using NoahDataObjects;
using NoahDataInterfaces;
using Action = NoahDataObjects.Action;

namespace EVDERIA.ManagedDB
{
    /// <summary>
    /// This class denotes a managed data (access) component that implements the INoah4Database interface.
    /// </summary>
    public class AccesDB : INoah4Database, IDisposable
    {
        /// <summary>
        /// Callback that receives change notifications from HandleNoahDataObjectWrapper; it stays
        /// null until SetNotificationCallback stores one, and every use checks for null first.
        /// </summary>
        private DatabaselayerNotification dbnotificationLayerDelegate;

        /// <summary>
        /// Builds a new, unopened connection from the configured connection string; opening is left
        /// to the Execute helpers.
        /// </summary>
        private static OleDbConnection ConnectToEVDERIA()
        {
            return new OleDbConnection(EVDERIA.Common.Config.MdbConnectionString);
        }
        /// <summary>
        /// The one connection that every helper in this instance shares. Each helper opens it only
        /// when it is Closed, readers close it when they are closed, the non-query helpers close it
        /// after running, and Dispose releases it.
        /// </summary>
        private OleDbConnection conn = ConnectToEVDERIA();

        #region helper methods
        /// <summary>
        /// Reads a binary column in two passes: the first GetBytes call, with a null buffer,
        /// returns the total length, and the second copies that many bytes into a new array. A
        /// DBNull field yields null. For example, a 10-byte blob returns 10 on the first pass, gets
        /// a 10-element array, and is copied whole on the second.
        /// </summary>
        private byte[] GetBytes(int fieldIndex, IDataReader dr)
        {
            byte[] result = null;
            if (dr[fieldIndex] != System.DBNull.Value)
            {
                // A null buffer makes the reader report the field length instead of copying data;
                // Int32.MaxValue is the length limit passed for this probe.
                long dataLength = dr.GetBytes(fieldIndex, 0, null, 0, Int32.MaxValue);
                result = new Byte[dataLength];
                dataLength = dr.GetBytes(fieldIndex, 0, result, 0, (int)dataLength);
            }
            return result;
        }

        /// <summary>
        /// Assembles a fully configured OleDbParameter from its parts; AddParameter is the only
        /// caller here, and it passes non-nullable with zero precision and scale.
        /// </summary>
        private OleDbParameter CreateParameter(
            string name,
            DbType type,
            int size,
            ParameterDirection direction,
            bool nullable,
            byte precision,
            byte scale,
            string sourceColumn,
            DataRowVersion sourceVersion,
            Object value)
        {
            OleDbParameter param = new OleDbParameter();
            param.ParameterName = name;
            // HACK: The OleDbType.Date type doesn't yield a ole type date.
            // I'm not sure about this, but it's the only way i've got it working.
            if (type == DbType.DateTime)
                param.OleDbType = OleDbType.Date;
            else
                param.DbType = type;
            // Size comes from getSize through AddParameter, so it is an estimate that depends on
            // the value rather than on the column definition.
            param.Size = size;
            param.Direction = direction;
            param.IsNullable = nullable;
            param.Precision = precision;
            param.Scale = scale;
            param.SourceColumn = sourceColumn;
            param.SourceVersion = sourceVersion;
            // A null value is sent as DBNull.Value, so the provider writes SQL NULL instead of
            // failing on a missing value.
            param.Value = (value == null) ? DBNull.Value : value;
            return param;
        }

        /// <summary>
        /// Estimates a parameter size from the value and declared type. Null or DBNull gives 4, a
        /// Binary type gives the array length (the value must then be a byte[], or the cast
        /// throws), and a String type gives four times the character count plus one. Otherwise any
        /// byte[] gives its length, an int gives 4, a decimal or float gives 64, and anything else
        /// gives 32. For example, "Smith" as String gives 5 * 4 + 1 = 21, and a short passed as
        /// Int16 falls through to 32.
        /// </summary>
        private int getSize(object Value, DbType dbType)
        {
            if (Value == null || Value == DBNull.Value)
                return 4;

            if (dbType == DbType.Binary)
                return ((byte[])Value).Length;

            // The string length is taken from ToString, so the size matches the text of the value;
            // a 10-character name gives 41.
            if (dbType == DbType.String)
                return Value.ToString().Length * 4 + 1;

            if (Value is byte[])
                return ((byte[])Value).Length;

            if (Value is int)
                return 4;

            if (Value is Decimal || Value is float)
                return 64;

            return 32;
        }

        /// <summary>
        /// Builds a non-nullable parameter with a size computed by getSize; GetParameter is the
        /// shorthand that every public method uses.
        /// </summary>
        public OleDbParameter AddParameter(string name, DbType DbType, ParameterDirection direction, string sourceColumn, DataRowVersion sourceVersion, Object value)
        {
            int size = getSize(value, DbType);

            return CreateParameter(
                    name,
                    DbType,
                    size,
                    direction,
                    false,
                    0,
                    0,
                    sourceColumn,
                    sourceVersion,
                    value);
        }

        /// <summary>
        /// Creates an input parameter with no source column. OLE DB text commands bind parameters
        /// by position, not by name, so each caller must list its parameters in the same order as
        /// the ? markers in its SQL; the names given here are labels only.
        /// </summary>
        public OleDbParameter GetParameter(string name, Object value, DbType DbType)
        {
            return AddParameter(name, DbType, ParameterDirection.Input, string.Empty, DataRowVersion.Default, value);
        }

        /// <summary>
        /// Runs SQL text without parameters and returns an open reader. Because of
        /// CommandBehavior.CloseConnection, closing the returned reader also closes the shared
        /// connection, so every caller closes the reader when it is done.
        /// </summary>
        private IDataReader ExecuteQuery(string sql)
        {
            // Open connection
            if (conn.State == ConnectionState.Closed)
            {
                // The connection is opened only from the Closed state; if it is already open, the
                // command simply runs on it.
                conn.Open();
            }
            IDataReader reader;
            

            //Create command
            using (IDbCommand command = conn.CreateCommand())
            {
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;
                
                //Execute command
                reader = command.ExecuteReader(CommandBehavior.CloseConnection);
            }

            return reader;
        }        

        private IDataReader ExecuteQuery(string sql, params OleDbParameter[] parameters)
        {
            // Open connection
            if (conn.State == ConnectionState.Closed)
            {
                conn.Open();
            }

            // Create command
            IDbCommand command = conn.CreateCommand();
            command.Connection = conn;
            command.CommandType = CommandType.Text;
            command.CommandText = sql;

            // A null array is accepted and runs the command with no parameters.
            if (parameters != null)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    command.Parameters.Add(parameters[i]);
                }
            }
            // Prepare runs after every parameter is attached, because the provider prepares the
            // statement with the parameter types already set.
            command.Prepare();
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Parameterless form of ExecuteNonQuery; it passes null, which the other overload treats
        /// as no parameters.
        /// </summary>
        private int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, null);
        }

        private int ExecuteInsertGetID(string sql, params OleDbParameter[] parameters)
        {
            String identitySql = "SELECT @@identity";
            String param = "";
            // Open connection
            if (conn.State == ConnectionState.Closed)
            {
                conn.Open();
            }

            // Create command
            IDbCommand command = conn.CreateCommand();
            command.Connection = conn;
            command.CommandType = CommandType.Text;

            if (parameters != null)
            {
                // Builds the placeholder list while adding parameters: three parameters give
                // "?,?,?", one gives "?".
                for (int i = 0; i < parameters.Length; i++)
                {
                    command.Parameters.Add(parameters[i]);
                    if (i == 0)
                        param += "?";
                    else
                        param += ",?";
                }
            }
            // Replaces the literal @PARAMS token, so insert statements written as VALUES (@PARAMS)
            // receive exactly as many markers as there are bound values.
            sql = sql.Replace("@PARAMS", param);
            command.CommandText = sql;
            command.Prepare();
            // A zero row count means nothing was inserted, and reading @@identity at that point
            // would not give this row's key, so the method stops here.
            if (command.ExecuteNonQuery() == 0)
            {
                throw new Exception("Insert was not be performed.");
            }

            // A second command on the same connection is needed because @@identity reports the
            // last identity generated on that connection.
            OleDbCommand cmd = conn.CreateCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = identitySql;
            // The scalar is unboxed straight to int, so the identity value must come back as a
            // 32-bit integer.
            int id = (int)cmd.ExecuteScalar();
            // Closes the shared connection after both commands, so later helpers reopen it.
            conn.Close();


            return id;
        }

        private int ExecuteNonQuery(string sql, params OleDbParameter[] parameters)
        {
            // Open connection
            string param = "";
            if (conn.State == ConnectionState.Closed)
            {
                conn.Open();
            }

            // Create command
            IDbCommand command = conn.CreateCommand();
            command.Connection = conn;
            command.CommandType = CommandType.Text;

            if (parameters != null)
            {
                for(int i = 0 ; i < parameters.Length ; i++)
                {
                    command.Parameters.Add(parameters[i]);
                    if (i == 0)
                        param += "?";
                    else
                        param += ",?";
                }
            }
            sql = sql.Replace("@PARAMS", param);
            command.CommandText = sql;
            command.Prepare();
            
            // Several callers use this count to tell a missing row (0) from a successful change.
            int nr = command.ExecuteNonQuery();

            conn.Close();
            return nr;
        }

        private object ExecuteScalar(string sql, params OleDbParameter[] parameters)
        {
            // Open connection
            string param = "";
            if (conn.State == ConnectionState.Closed)
            {
                conn.Open();
            }

            // Create command
            IDbCommand command = conn.CreateCommand();
            command.Connection = conn;
            command.CommandType = CommandType.Text;

            if (parameters != null)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    command.Parameters.Add(parameters[i]);
                    if (i == 0)
                        param += "?";
                    else
                        param += ",?";
                }
            }
            sql = sql.Replace("@PARAMS", param);
            command.CommandText = sql;
            command.Prepare();
            object r = command.ExecuteScalar();

            conn.Close();
            return r;
        }

        /// <summary>
        /// Maps null to DBNull.Value and returns any other value unchanged; PutAction uses it on
        /// blob values before binding.
        /// </summary>
        private object GetDBValue(object parameter)
        {
             if (parameter == null)
                return System.DBNull.Value;

            return parameter;
        }

	    // note we use IDispose rather than a destructor
	    public void Dispose()
	    {
		    // if the connection is open close it
		    if (conn.State == System.Data.ConnectionState.Open) 
			    conn.Close();

		    // Dispose the connection
		    conn.Dispose();
        }
	    #endregion

        #region IDatabase methods
        /// <summary>
        /// Returns the patient associated with the given clientID.
        /// </summary>
        /// <param name="clientID">Unique id of the client.</param>
        /// <param name="callContext">identifies the original session -
        /// when this class handles multiple simultanuous calls.</param>
		public Patient GetPatient(int clientID, object callContext) 
        {
            // Prepare SQL statement
            String sql = "SELECT *, " +
                            "(SELECT COUNT(*) FROM [session] WHERE clientID={0}) as SessionCount" +
                            " from [client] " +
                            "WHERE ClientID={0}";
            // Both {0} markers receive the client id, so the session-count subquery and the outer
            // WHERE refer to the same client.
            sql = String.Format(sql, clientID.ToString());

            //Create Patient
            Patient patient = new Patient();

            //Execute query
            IDataReader reader = ExecuteQuery(sql);

            //Read result
            if (reader.Read())
            {
                // A fresh Patient is built only when a row exists; otherwise the method throws
                // rather than returning the empty one created above.
                patient = new Patient();
                patient.ID = Convert.ToInt32(reader["ClientID"]);
                patient.Address1 = Convert.ToString(reader["Address1"]);
                patient.Address2 = Convert.ToString(reader["Address2"]);
                try {
                    // Null, empty and all-zero text birth dates leave BirthDate unset. Any
                    // conversion error inside getDateTime falls back to DateTime.MinValue instead
                    // of failing the whole lookup.
                    if (reader["BirthDate"] != null && reader["BirthDate"].ToString() != "" && reader["BirthDate"].ToString() != "0000-00-00 00:00:00")
                        patient.BirthDate = getDateTime(reader["BirthDate"]);
                }
                catch {
                    patient.BirthDate = DateTime.MinValue;
                }
                patient.City = Convert.ToString(reader["City"]);
                patient.PatientNo = Convert.ToString(reader["ClientNo"]);
                patient.CreateDate = getDateTime(reader["CreateDate"]);
                // The generic Alpha columns carry patient fields: Alpha 1 and Alpha 2 are the two
                // insurances, Alpha 3 the physician, Alpha 4 the referral and Alpha 5 the creator.
                // PutClient2 and QueryClient use the same mapping.
                patient.CreatedBy = Convert.ToString(reader["Alpha 5"]);
                patient.FirstName = Convert.ToString(reader["FirstName"]);
                // A NULL Sex column becomes 0 instead of making Convert.ToInt16 throw.
                patient.Gender = Convert.ToInt16((reader["Sex"] == DBNull.Value) ? 0 : reader["Sex"]);
                patient.HomePhone = Convert.ToString(reader["PhoneHome"]);
                patient.Insurance1 = Convert.ToString(reader["Alpha 1"]);
                patient.Insurance2 = Convert.ToString(reader["Alpha 2"]);
                patient.LastName = Convert.ToString(reader["LastName"]);
                patient.MiddleName = Convert.ToString(reader["MiddleName"]);
                patient.Physician = Convert.ToString(reader["Alpha 3"]);
                patient.Zip = Convert.ToString(reader["Zip"]);
                patient.Province = Convert.ToString(reader["State"]);
                patient.Referral = Convert.ToString(reader["Alpha 4"]);
                // GetSessions sizes its result array from this count, so it must count the same
                // [session] rows that GetSessions reads.
                patient.SessionCount = Convert.ToInt16(reader["SessionCount"]);
                // Any patient found by this lookup is reported as active; no column is read for
                // this field.
                patient.ActivePatient = 1;
                patient.WorkPhone = Convert.ToString(reader["PhoneWork"]);
                // The EMail field is stored in the PhoneFax column, and PutClient2 writes it back
                // to the same column.
                patient.EMail = Convert.ToString(reader["PhoneFax"]);
             
                //close the reader
                reader.Close();
                return patient;
            }
            else
            {
                //close the reader
                reader.Close();
                // The reader is closed before throwing, so the connection is released even when
                // the client does not exist.
                throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_CLIENT_NOT_FOUND);
            }
        }

        /// <summary>
        /// Handles a generic SQL request.
        /// </summary>
        /// <param name="noahDataObjectWrapper">A wrapper that indicates the type of call.</param>
        /// <returns>The result as a DatabaseNotification.</returns>
        public DatabaseNotification HandleNoahDataObjectWrapper(
            ref Object noahDataObjectWrapper)
        {
            // The wrapper must be a IxdaviaCommand, or this cast throws.
            IxdaviaCommand cmd = (IxdaviaCommand)noahDataObjectWrapper;
            // Stays null unless one of the recognised command types builds a notification; the
            // fallback below handles any other type.
            DatabaseNotification dbno = null;

            // The id list is returned right away to the caller only, and the registered callback
            // is not invoked for this read.
            if (cmd.CommandType == IxdaviaCommandType.GetClientIDs)
            {
                // Get all patient's Ids
                int[] patientIds = GetPatientIds();

                dbno = new DatabaseNotification();
                dbno.SendTo = DatabaseNotification.SendOptions.SendToSelfOnly;
                dbno.NotificationData = patientIds;

                return dbno;
            }

            else if (cmd.CommandType == IxdaviaCommandType.PutPatient)
            {
                // Update the patient in the database
                Patient p = (Patient)cmd.Parameter;
		        // The update is matched on the patient number, not on the ID, so the Patient must
		        // carry the PatientNo of an existing row.
		        PutClient2(p);
                        

                dbno = new DatabaseNotification();
                dbno.SendTo = DatabaseNotification.SendOptions.SendToSelfOnly;
                // The same notification object is passed to the callback and returned, so both
                // receive the modified patient's ID.
                dbno.NotificationData = new Noah4DbNotification
                {
                    NotificationType = Noah4DbNotificationTypeEnum.PatientModified,
                    UserID = 0,
                    PatientID = p.ID, // Patient - used by auto load
                    SessionID = 0,
                    ActionID = 0
                };

                // The callback runs synchronously before the method returns; with no callback
                // registered, the notification is only returned.
                if (dbnotificationLayerDelegate != null)
                    dbnotificationLayerDelegate(dbno);
            }

            else if (cmd.CommandType == IxdaviaCommandType.DeleteAction)
            {
                // The command parameter must be a boxed int action id, or the cast throws.
                int actionId = (int)cmd.Parameter;
                // Marks the action as removed instead of deleting it. If no row matches, this
                // throws ACTION_NOT_FOUND and no notification is sent.
                LogicallyDeleteAction(actionId, null);

                dbno = new DatabaseNotification();
                dbno.SendTo = DatabaseNotification.SendOptions.SendToSelfOnly;
                // Action removal is reported with the PatientModified type, carrying the action id
                // and a zero patient id.
                dbno.NotificationData = new Noah4DbNotification
                {
                    NotificationType = Noah4DbNotificationTypeEnum.PatientModified,
                    UserID = 0,
                    PatientID = 0,    // Patient - used by auto load
                    SessionID = 0,
                    ActionID = actionId
                };

                if (dbnotificationLayerDelegate != null)
                    dbnotificationLayerDelegate(dbno);
            }

            // An unrecognised command type produces a notification addressed to nobody, with false
            // as its data.
            if (dbno == null)
            {
                dbno = new DatabaseNotification();
                dbno.SendTo = DatabaseNotification.SendOptions.SendToNone;
                dbno.NotificationData = false;
            }

            return dbno;
        }

		/// <summary>
		/// Returns every client id in the table; the query has no ORDER BY, so the order is
		/// whatever the database returns.
		/// </summary>
		private int[] GetPatientIds()
		{
			string sql = "SELECT ClientID from [client]";
			IDataReader reader = this.ExecuteQuery(sql);
			List<int> idList = new List<int>();
			while(reader.Read())
			{
				// GetInt32 requires the ClientID column to be stored as a 32-bit integer.
				idList.Add(reader.GetInt32(0));
			}
			reader.Close();
			return idList.ToArray();
		}
		
		/// <summary>
		/// Overwrites all editable columns of the client whose ClientNo equals PatientNo. The row
		/// count is not checked, so a number that matches no row changes nothing and raises no
		/// error.
		/// </summary>
		public void PutClient2 (Patient client) 
        {
			try
			{
				string sql = 
					"Update [Client] set FirstName=? , LastName=?,MiddleName= ?,Sex= ?,BirthDate= ?,Address1=?,Address2= ?,State= ?,Zip= ?,City= ?,PhoneHome= ?,PhoneWork= ?, PhoneFax=?,[Alpha 1]= ?,[Alpha 2]= ?,[Alpha 3]= ?,[Alpha 4]= ?,[Alpha 5]= ? where ClientNo=?";
				// The 19 parameters follow the order of the ? markers in the UPDATE, with ClientNo
				// last to match the WHERE clause; reordering either side would write values into
				// the wrong columns.
				OleDbParameter[] parameters = {
					this.GetParameter("?FirstName", client.FirstName, DbType.String),
					this.GetParameter("?LastName", client.LastName, DbType.String),
					this.GetParameter("?MiddleName", client.MiddleName, DbType.String),
					this.GetParameter("?Sex", client.Gender, DbType.Int16),
					this.GetParameter("?BirthDate", client.BirthDate, DbType.Date),
					this.GetParameter("?Address1", client.Address1, DbType.String),
					this.GetParameter("?Address2", client.Address2, DbType.String),
					this.GetParameter("?State", client.Province, DbType.String),
					this.GetParameter("?Zip", client.Zip, DbType.String),
					this.GetParameter("?City", client.City, DbType.String),
					this.GetParameter("?PhoneHome", client.HomePhone, DbType.String),
					this.GetParameter("?PhoneWork", client.WorkPhone, DbType.String),
					this.GetParameter("?PhoneFax", client.EMail, DbType.String),
					this.GetParameter("?Alpha1", client.Insurance1, DbType.String),
					this.GetParameter("?Alpha2", client.Insurance2, DbType.String),
					this.GetParameter("?Alpha3", client.Physician, DbType.String),
					this.GetParameter("?Alpha4", client.Referral, DbType.String),
					this.GetParameter("?Alpha5", client.CreatedBy ,DbType.String),
					this.GetParameter("?ClientNo", client.PatientNo, DbType.String) };
				// ExecuteNonQuery has already closed the connection, so the following Close call
				// acts on a closed connection.
				this.ExecuteNonQuery(sql, parameters);
				this.conn.Close();
			}
			catch(Exception e) 
			{
				throw e;
			}
		}

		/// <summary>
		/// Searches clients with LIKE on each non-null name or physician field, starting from WHERE
		/// 1=1 so that every added clause can begin with AND. The values are used as patterns
		/// exactly as given, with no wildcards added. Matches are written into the caller's clients
		/// array from index 0, so the array must already have room for every matching row. Any
		/// error, including an index past the end of that array, is reported as BAD_OBJECT.
		/// </summary>
		public void QueryClient(Patient queryClient, ref Patient[] clients) 
        {
			IDataReader reader = null;
			try
			{
				String sql = "SELECT * From [Client] WHERE 1=1";
				List<OleDbParameter> parameters = new List<OleDbParameter>();
				if (queryClient.FirstName != null)
				{
					sql += " AND FirstName like ?";
					parameters.Add(this.GetParameter("?FirstName", queryClient.FirstName, DbType.String));
				}
				if (queryClient.LastName != null)
				{
					sql += " AND LastName like ?";
					parameters.Add(this.GetParameter("?LastName", queryClient.LastName, DbType.String));
				}
				if (queryClient.MiddleName != null)
				{
					sql += " AND MiddleName like ?";
					parameters.Add(this.GetParameter("?MiddleName", queryClient.MiddleName, DbType.String));
				}
				if (queryClient.Physician != null)
				{
					sql += " AND [Alpha 3] like ?";
					parameters.Add(this.GetParameter("?Alpha3", queryClient.Physician, DbType.String));
				}
				// A birth date filter is added only for dates after 1 January 1900, so
				// DateTime.MinValue or any earlier date means no birth date condition.
				if (queryClient.BirthDate > new DateTime(1900, 01, 01))
				{
					sql += " AND BirthDate = ?";
					parameters.Add(this.GetParameter("?BirthDate", queryClient.BirthDate, DbType.Date));
				}
				// With no filters, the parameterless overload runs and returns every client.
				if (parameters.Count > 0)
				{
					reader = this.ExecuteQuery(sql, parameters.ToArray());
				}
				else
				{
					reader = this.ExecuteQuery(sql);
				}
		
				// Write position in the caller's array; it advances once per row read.
				int i = 0;
				while (reader.Read()) 
				{
					Patient client = new Patient();
					client.ID = Convert.ToInt32(reader["ClientID"]);
					client.FirstName = Convert.ToString(reader["FirstName"]);
					client.LastName = Convert.ToString(reader["LastName"]);
					client.MiddleName = Convert.ToString(reader["MiddleName"]);
					client.BirthDate = getDateTime(reader["BirthDate"]);
					client.PatientNo = Convert.ToString(reader["ClientNo"]);
					client.CreateDate = getDateTime(reader["CreateDate"]);
					client.Gender = Convert.ToInt16((reader["Sex"] == DBNull.Value) ? 0 : reader["Sex"]);
					client.Address1 = Convert.ToString(reader["Address1"]);
					client.Address2 = Convert.ToString(reader["Address2"]);
					client.Province = Convert.ToString(reader["State"]);
					client.Zip = Convert.ToString(reader["Zip"]);
					client.City = Convert.ToString(reader["City"]);
					client.HomePhone = Convert.ToString(reader["PhoneHome"]);
					client.WorkPhone = Convert.ToString(reader["PhoneWork"]);
					client.Insurance1 = Convert.ToString(reader["Alpha 1"]);
					client.Insurance2 = Convert.ToString(reader["Alpha 2"]);
					client.Physician = Convert.ToString(reader["Alpha 3"]);
					client.CreatedBy = Convert.ToString(reader["Alpha 5"]);
					client.Referral = Convert.ToString(reader["Alpha 4"]);
					clients[i] = client;
					i++;
				}
				reader.Close();
			}
			catch (Exception ex)
			{
				// Closes the reader if it was opened, which also releases the connection, before
				// rethrowing as BAD_OBJECT.
				if (reader != null) reader.Close();
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}

		/// <summary>
		/// Counts clients with the same kinds of filters as QueryClient, but it uses exact equality
		/// instead of LIKE and has no physician filter. Without filters it passes an empty
		/// parameter array and counts every client.
		/// </summary>
		public void QueryClientCount(Patient queryClient, out int count) 
        {
			String sql = "SELECT count(*) FROM [Client] WHERE 1=1 ";
			List<OleDbParameter> parameters = new List<OleDbParameter>();
			if (queryClient.FirstName != null)
			{
				sql = sql + " AND FirstName = ?";
				parameters.Add(this.GetParameter("?FirstName", queryClient.FirstName, DbType.String));
			}
			if (queryClient.LastName != null)
			{
				sql = sql + " AND LastName = ?";
				parameters.Add(this.GetParameter("?LastName", queryClient.LastName, DbType.String));
			}
			if (queryClient.MiddleName != null)
			{
				sql = sql + " AND MiddleName = ?";
				parameters.Add(this.GetParameter("?MiddleName", queryClient.MiddleName, DbType.String));
			}
			if (queryClient.BirthDate > new DateTime(1900, 01, 01))
			{
				sql += " AND BirthDate = ?";
				parameters.Add(this.GetParameter("?BirthDate", queryClient.BirthDate, DbType.Date));
			}
			count = Convert.ToInt32(this.ExecuteScalar(sql, parameters.ToArray()));
		}

		/// <summary>
		/// Returns the stored setup blobs for a module across all patients. A callContext equal to
		/// the string "DontFilterModule" drops the module condition and returns every patient's
		/// setup. Rows with NULL data are skipped, and null rather than an empty array is returned
		/// when nothing is found.
		/// </summary>
		public PatientSetup[] GetPatientSetupForCompanyModules(int moduleID, object callContext) 
        {
			List<PatientSetup> results = new List<PatientSetup>();

			bool filterModule = true;
			if (callContext is string)
				filterModule = (callContext as string) != "DontFilterModule";

			String sql =
				(filterModule) ? "SELECT setupData, ClientID FROM [client setup] WHERE  ModuleID = " + moduleID.ToString()
				: "SELECT setupData, ClientID FROM [client setup]";
			Byte[] data = null;
			IDataReader reader = this.ExecuteQuery(sql);
			while(reader.Read())
			{
				// Rows whose setupData column is NULL produce no entry.
				if(!(reader[0] is System.DBNull))
				{
					data = this.GetBytes(0,reader);
					PatientSetup ps = new PatientSetup();
					ps.PatientId = Convert.ToInt32(reader["ClientID"]);
					// ModuleId is copied from the argument rather than read from the row, so
					// unfiltered results carry the requested module id on every entry.
					ps.ModuleId = moduleID;
					ps.Setup = data;
					results.Add(ps); 
				}
			}
			reader.Close();
			// Callers must handle null for no results, not an empty array.
			if(results.Count == 0) return null;
			else return results.ToArray();
		}

		/// <summary>
		/// Same as the module-wide lookup, restricted to one patient and one module; it also
		/// returns null when no non-null setup exists.
		/// </summary>
		public PatientSetup[] GetPatientsSetup(int patientId, int moduleID, object callContext) 
        {
			List<PatientSetup> results = new List<PatientSetup>();

			String sql =
				"SELECT setupData, ClientID FROM [client setup] WHERE ClientID= " + patientId +
				" and  ModuleID = " + moduleID.ToString();

			Byte[] data = null;
			IDataReader reader = this.ExecuteQuery(sql);
			while(reader.Read())
			{
				if(!(reader[0] is System.DBNull))
				{
					data = this.GetBytes(0,reader);
					PatientSetup ps = new PatientSetup();
					ps.PatientId = Convert.ToInt32(reader["ClientID"]);
					ps.ModuleId = moduleID;
					ps.Setup = data;
					results.Add(ps); 
				}
			}
			reader.Close();
			if(results.Count == 0) return null;
			else return results.ToArray();

		}


		public Byte[] GetPatientSetup(int clientID, int moduleID, object callContext) 
        {
			//Retrieve the client to check if Client really exists.
			//This method will throw a CLIENT_NOT_FOUND error.
			GetPatient(clientID, callContext);
                
			// Only the first matching row is read. A NULL blob yields null, and so does a missing
			// row.
			String sql = "SELECT setupData FROM [client setup] WHERE ClientID = " +
				(clientID).ToString() + " AND ModuleID = " +
				(moduleID).ToString();
			Byte[] data = null;
			IDataReader reader = this.ExecuteQuery(sql);
			if(reader.Read())
			{
				if(!(reader[0] is System.DBNull))
				{
					data = this.GetBytes(0,reader);
				}
				reader.Close();
				return data;
			}
			reader.Close();
			return null;
		}
		
		/// <summary>
		/// Replaces a patient's setup for one module by deleting any existing row and then
		/// inserting a new one. The two statements run as separate commands. The existence check
		/// runs outside the try block, so an unknown client surfaces as CLIENT_NOT_FOUND, while a
		/// failure of either statement is wrapped as BAD_OBJECT.
		/// </summary>
		public void PutPatientSetup(int clientID, int moduleID, byte[] setupData, object callContext) 
        {
			//Retrieve the client to check if Client really exists.
			//This method will throw a CLIENT_NOT_FOUND error.
			GetPatient(clientID, callContext);

			try
			{
				//delete the old
				string delete = "DELETE FROM [client setup] WHERE ClientID={0} AND ModuleID={1}";
				delete = string.Format(delete, clientID.ToString(), moduleID.ToString());

				this.ExecuteNonQuery(delete, null);

				//and insert the new
				string insert = "INSERT INTO [client setup] (ClientID, ModuleID, SetupData) VALUES (@PARAMS)";
				// @PARAMS expands to "?,?,?" for these three values. A null setupData is bound as
				// DBNull, so the new row stores NULL data.
				OleDbParameter[] parameters = { this.GetParameter("?ClientID", clientID, DbType.Int32), 
												  this.GetParameter("?ModuleID", moduleID, DbType.Int32), 
												  this.GetParameter("?Data", setupData, DbType.Binary) };
				this.ExecuteNonQuery(insert, parameters);
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}

		/// <summary>
		/// Removes one module's setup for a patient. Any failure of the patient lookup is reported
		/// as CLIENT_NOT_FOUND, and deleting a setup that does not exist succeeds silently because
		/// the row count is ignored.
		/// </summary>
		public void DeletePatientSetup(int clientID, int moduleID,object callContext) 
        {
			try 
			{
				//Retrieve the client to check if Client really exists.
				//This method will throw a CLIENT_NOT_FOUND error.
				GetPatient(clientID, callContext);
			}
			catch (Exception ) 
			{
				throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_CLIENT_NOT_FOUND);
			}
            string delete = "DELETE FROM [client setup] WHERE ClientID = " + 
                            clientID + " AND ModuleID = " + moduleID;
			
			try 
			{
				this.ExecuteNonQuery(delete);
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}
		#endregion IDatabase

		#region IDatabaseExt

		/// <summary>
		/// Loads one user by id. Only running the query is wrapped as BAD_OBJECT; an absent row
		/// raises USER_NOT_FOUND after the reader is closed.
		/// </summary>
		public User GetUser(int userId, object callContext)
        {
			IDataReader reader = null;
			try
			{
				string sql = "SELECT * FROM [user] WHERE UserID = " + userId.ToString();
				reader = this.ExecuteQuery(sql);
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}

            if (reader.Read())
			{
				User result = new User();
				result.ID = Convert.ToInt32(reader["UserID"]);
				result.UserInitials = Convert.ToString(reader["Initials"]);
				result.CreateDate = getDateTime(reader["CreateDate"]);
				result.UserName = Convert.ToString(reader["Name"]);

				reader.Close();
				return result;
			}
			else
			{
				reader.Close();
				throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_USER_NOT_FOUND);
			}
		}

        /// <summary>
        /// Returns the user's setup blob for a module, or null when no row exists or its data is
        /// NULL. An unknown user throws USER_NOT_FOUND from GetUser before any setup query runs.
        /// </summary>
        public byte[] GetUserSetup(int userID, int moduleID, object callContext)
        {
            //Retrieve the user to check if User really exists.
            //This method will throw a USER_NOT_FOUND error.
            GetUser(userID, callContext);

            string sql = "SELECT SetupData FROM [user setup] WHERE UserID = " + userID + " AND ModuleID = " + moduleID;

            IDataReader reader;
            try
            {
                reader = this.ExecuteQuery(sql);
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }

            if (reader.Read())
            {
                // GetBytes returns null for a NULL column, so an existing row with no data also
                // yields null.
                byte[] setupData = this.GetBytes(0, reader);
                reader.Close();
                return setupData;
            }
            else
            {
                reader.Close();
                return null;
            }
        }

        /// <summary>
        /// Replaces a user's module setup by deleting and then inserting. The delete is not
        /// wrapped, so its errors propagate unchanged, while an insert failure becomes BAD_OBJECT.
        /// </summary>
        public void PutUserSetup(int userID, int moduleID, byte[] setupData, object callContext)
        {
            //Retrieve the user to check if User really exists.
            //This method will throw a USER_NOT_FOUND error.
            GetUser(userID, callContext);

            //delete the old
           string delete = "DELETE FROM [user setup]  WHERE UserID={0} AND ModuleID={1}";
           delete = string.Format(delete, userID.ToString(), moduleID.ToString());
           
            this.ExecuteNonQuery(delete, null);

            //and insert the new
            string insert = "INSERT INTO [user setup]  (UserID, ModuleID, SetupData) VALUES (@PARAMS)";
            // A zero-length array is turned into null, so an empty setup is stored as NULL rather
            // than as an empty blob.
            if (setupData != null && setupData.Length == 0)
                setupData = null;
            OleDbParameter[] parameters = {
                                              this.GetParameter("?UserID", userID, DbType.Int32), 
                                              this.GetParameter("?ModuleID", moduleID, DbType.Int32), 
                                              this.GetParameter("?Data", setupData, DbType.Binary) };

            try
            {
                this.ExecuteNonQuery(insert, parameters);
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
        }

        /// <summary>
        /// Deletes a user's module setup after checking that the user exists; a missing setup row
        /// is not reported.
        /// </summary>
        public void DeleteUserSetup(int userID, int moduleID, object callContext)
        {
            //Retrieve the user to check if User really exists.
            //This method will throw a USER_NOT_FOUND error.
            GetUser(userID, callContext);
            string sql = "DELETE FROM [user setup] WHERE UserID = " + userID +
                                    " AND ModuleID = " + moduleID;
            try
            {
                this.ExecuteNonQuery(sql);

            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
        }

        /// <summary>
        /// Turns a database value into a DateTime, with DateTime.MinValue standing for no date.
        /// Null, DBNull (whose ToString is empty), empty text, any text containing "0000", and
        /// years before 1900 all give MinValue. For example, 30 December 1899 gives MinValue, while
        /// 5 March 1975 is returned unchanged. Values that Convert.ToDateTime cannot parse throw.
        /// </summary>
        private DateTime getDateTime(object date)
        {
            if (date != null && date.ToString() != "" && date.ToString().IndexOf("0000") < 0)
            {
                DateTime d = Convert.ToDateTime(date);
                if (d.Year > 1899)
                    return d;
                else
                    return DateTime.MinValue;
            }
            else
                return DateTime.MinValue;
        }

		/// <summary>
		/// Lists a session's actions that are neither archived nor removed, ordered by CreateDate
		/// and then by ActionID, so actions with the same timestamp still come back in a fixed
		/// order.
		/// </summary>
		public Action[] GetActions(int sessionID, object callContext)
        {
			IDataReader reader = null;
			try 
			{
				string sql = "SELECT * FROM [action] WHERE isArchived=0 and Removed=0 and SessionID = " + sessionID.ToString();
				
                // alter the sql to allow sorting by createdate/actionid
                sql += " order by CreateDate asc, ActionID asc";
                reader = this.ExecuteQuery(sql);
			}
			catch(Exception ex) 
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
			
			List<Action> result = new List<NoahDataObjects.Action>();
			while (reader.Read()) 
			{
				Action action = new Action();
				action.ID = Convert.ToInt32(reader["ActionID"]);
				action.SessionID = Convert.ToInt32(reader["SessionID"]);
				action.CreateDate = getDateTime(reader["CreateDate"]);
				action.LastModifiedDate = getDateTime(reader["LastModifiedDate"]);
				action.UserID = Convert.ToInt32(reader["UserID"]);
				action.ModuleID = Convert.ToInt32(reader["ModuleID"]);
				action.DeviceType = Convert.ToInt16(reader["DevTypeCode"]);
				action.DataTypeCode = Convert.ToInt16(reader["DataTypeCode"]);
				action.DataFmtStd = Convert.ToInt16(reader["DataFmtCodeStd"]);
				action.DataFmtExt = Convert.ToInt16(reader["DataFmtCodePriv"]);
				action.Description = Convert.ToString(reader["Description"]);
				// Removed and Hidden are true only when the column's string form is exactly "1".
				action.Removed = reader["Removed"].ToString() == "1";
				action.Hidden = reader["Hidden"].ToString() == "1";
				action.ActionGroup = getDateTime(reader["ActionGroup"]);
                // UserInitials is set to a fixed literal rather than read from the row; GetAction
                // does not set this field at all.
                action.UserInitials = "scl";
				result.Add(action); 
			}
			reader.Close();
			return result.ToArray();
		}
	
		/// <summary>
		/// Saves an action. An ID of 0 inserts a new row and writes the generated key back through
		/// ref, and any other ID updates that row. Blob columns are written afterwards by separate
		/// updates: a null array leaves the column untouched, and an empty array stores NULL. Every
		/// failure is wrapped as BAD_OBJECT.
		/// </summary>
		public void PutAction(ref Action action, Byte[] publicData, Byte[] privateData, object callContext)
        {
			String sql = "INSERT INTO [action] " +
					"(SessionID, CreateDate, LastModifiedDate, UserID, ModuleID, DevTypeCode, DataTypeCode, DataFmtCodeStd, DataFmtCodePriv, Description, Removed, Hidden, ActionGroup) VALUES (@PARAMS) ";

			// Built before the branch from the current ID; it is used only when that ID is
			// non-zero.
			String updateSql = "Update [action] SET SessionID=?, CreateDate=?, LastModifiedDate=?, UserID=?, ModuleID=?, DevTypeCode=?, DataTypeCode=?, DataFmtCodeStd=?, DataFmtCodePriv=?, Description=?, Removed=?, Hidden=?, ActionGroup=? WHERE ActionID= " + action.ID;

			try
			{
				// One parameter array serves both statements, because the INSERT column list and
				// the UPDATE SET list name the same 13 columns in the same order.
				OleDbParameter[] parameters = {
				this.GetParameter("?SessionID", action.SessionID, DbType.Int32),
				this.GetParameter("?CreateDate", action.CreateDate, DbType.DateTime),
				this.GetParameter("?LastModifiedDate", action.LastModifiedDate, DbType.DateTime),
				this.GetParameter("?UserId", action.UserID, DbType.Int32),
				this.GetParameter("?ModuleID", action.ModuleID, DbType.Int32),
				this.GetParameter("?DevTypeCode", action.DeviceType, DbType.Int16),
				this.GetParameter("?DataTypeCode", action.DataTypeCode, DbType.Int16),
				this.GetParameter("?DataFmtCodeStd", action.DataFmtStd, DbType.Int16),
				this.GetParameter("?DataFmtCodePriv", action.DataFmtExt, DbType.Int16),
				this.GetParameter("?Description", action.Description, DbType.String),
				this.GetParameter("?Removed", action.Removed ? 1 : 0, DbType.Int32), 
				this.GetParameter("?Hidden", action.Hidden ? 1 : 0, DbType.Int32), 
				this.GetParameter("?ActionGroup", action.ActionGroup, DbType.DateTime) };
 				if (action.ID == 0) 
				{
					// ExecuteInsertGetID expands @PARAMS to 13 markers and returns the autonumber
					// key, so later blob updates and the caller both see the new ID.
					action.ID = this.ExecuteInsertGetID(sql, parameters);
				}
				else 
				{
                    // The affected row count is ignored, so updating an ID that no longer exists
                    // raises no error.
                    this.ExecuteNonQuery(updateSql, parameters);
				}
                // A null array means the public data is not changed; only a non-null array
                // triggers an update.
                if (publicData != null)
				{
				    sql = "Update [action] set PublicData=? where ActionID=" + action.ID;
                    // A zero-length array becomes null, and GetDBValue then turns it into DBNull,
                    // so the column is cleared.
                    if (publicData.Length == 0)
                        publicData = null;
				    OleDbParameter[] p = {this.GetParameter("?PublicData", this.GetDBValue(publicData), DbType.Binary)};
					this.ExecuteNonQuery(sql, p);
				}
				if (privateData != null)
				{
                    sql = "Update [action] set PrivateData=? where ActionID=" + action.ID;
                    if (privateData.Length == 0)
                        privateData = null;
					OleDbParameter[] p = {this.GetParameter("?PrivateData", this.GetDBValue(privateData), DbType.Binary)};
					this.ExecuteNonQuery(sql, p);
				}
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}
	
		/// <summary>
		/// Marks an action as removed without deleting it; GetActions then leaves it out. A zero
		/// row count raises ACTION_NOT_FOUND outside the try block, so that code is not rewrapped
		/// as BAD_OBJECT.
		/// </summary>
		private void LogicallyDeleteAction(int actionId, object callContext) 
		{
			string upd = "UPDATE  [action] set Removed=1 Where ActionID = " + actionId;
			int rowsAffected = 0;
			try 
			{
				rowsAffected = this.ExecuteNonQuery(upd);
			}
			catch (Exception ex) 
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}

			if (rowsAffected == 0) 
			{
				throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_ACTION_NOT_FOUND);
			}
		}

		/// <summary>
		/// Physically deletes one row from the action table and reports ACTION_NOT_FOUND when no
		/// row matched.
		/// </summary>
		public void DeleteAction(int actionId, object callContext) 
		{
			string del = "DELETE FROM [action] where ActionID = " + actionId;

			int rowsAffected = 0;
			try 
			{
				rowsAffected = this.ExecuteNonQuery(del);
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}

			if (rowsAffected == 0) 
			{
				throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_ACTION_NOT_FOUND);
			}
		}
	
		/// <summary>
		/// Archives an action by copying its row into a new row with isArchived set to 1, then
		/// marking the original archived and recording the link. Any failure, including a missing
		/// action reported by GetAction, is wrapped as BAD_OBJECT.
		/// </summary>
		public void ArchiveAction(int actionId, object callContext) 
		{
			try 
			{
				// This will throw an exception if action not found!
				GetAction(actionId, callContext);
			
				// The same field list is used for the target columns and the selected columns,
				// which keeps the INSERT ... SELECT columns paired one to one.
				string fields="SessionID, CreateDate, LastModifiedDate, UserID, ModuleID, DevTypeCode, DataTypeCode, DataFmtCodeStd, DataFmtCodePriv, Description, PublicData, PrivateData, Removed, Hidden, ActionGroup";
				string copySql = "INSERT INTO [Action]  (isArchived, " + fields + ")  SELECT  1," + fields + " FROM            [Action] Action_1  WHERE ActionID = " + actionId.ToString() + "";
				// With no parameters the @PARAMS replacement changes nothing; the new row's key is
				// read through @@identity, and an insert that copies zero rows throws.
				int newID = this.ExecuteInsertGetID(copySql);
                UpdateArchivedAction(actionId, newID);	

			}
			catch (Exception ex) 
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}

        /// <summary>
        /// Marks the original action as archived and then inserts an ArchivedActions row linking it
        /// to its copy. These are two separate commands, so a failure of the second leaves the
        /// original marked without a link.
        /// </summary>
        private void UpdateArchivedAction(int OriginalActionID, int ArchivedActionID)
        {
                    // Now set the action references for the new action
                    string insertArchActRef = "INSERT INTO ArchivedActions (OriginalActionID, ArchivedActionID) " +
                        "VALUES (@PARAMS)";
                    string updateActRef = "Update [Action] set isArchived=1 where ActionID=" + OriginalActionID.ToString();

                    // After this update, GetActions no longer lists the original, because it
                    // filters on isArchived=0.
                    this.ExecuteNonQuery(updateActRef);
                    OleDbParameter[] paramsArr = {
                        this.GetParameter("?OriginalActionID", OriginalActionID, DbType.Int32),
                        this.GetParameter("?ArchivedActionID", ArchivedActionID, DbType.Int32)
                    };
                    this.ExecuteNonQuery(insertArchActRef, paramsArr);
            
        }

        /// <summary>
        /// Deletes every archived copy of an action and then the link rows. The copies must be
        /// deleted first, because their ids are found through the link rows that the second
        /// statement removes.
        /// </summary>
        public void DeleteArchivedActions(int actionId, object callContext)
        {
            // delete action
            string deleteCopies = "Delete from [Action] where ActionID in ( select ArchivedActionID FROM [ArchivedActions] where OriginalActionID=" + actionId.ToString() + ")";
            string deleteLinks = "Delete FROM [ArchivedActions] where OriginalActionID=" + actionId.ToString();
            
            try
            {
                // delete action row
                this.ExecuteNonQuery(deleteCopies);
                // delete actionReferenece rows
                this.ExecuteNonQuery(deleteLinks);
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
        }

		/// <summary>
		/// Reads both blob columns of an action. Each out value starts as null and stays null when
		/// its column is NULL, and a missing action raises ACTION_NOT_FOUND after the reader is
		/// closed.
		/// </summary>
		public void GetActionData(int actionID, out Byte[] publicData, out Byte[] privateData, object callContext)
        {
			publicData = null;
			privateData=null;
			String sql = "SELECT PublicData,PrivateData FROM [action] WHERE ActionID = " + actionID;
			IDataReader reader = null;
			try
			{
				reader = this.ExecuteQuery(sql);
			}
			catch(Exception ex) 
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
			if (reader.Read())
			{
				if (reader["PublicData"] != System.DBNull.Value) 
				{   
					publicData = (byte[])reader["PublicData"];
				}
				if (reader["PrivateData"] != System.DBNull.Value) 
				{
					privateData = (byte[])reader["PrivateData"];
				}

				reader.Close();
			}
			else
			{
				reader.Close();
				throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_ACTION_NOT_FOUND);
			}
		}

		/// <summary>
		/// Returns an action's reference numbers in ascending order. A missing action is detected
		/// by GetAction and reported as BAD_OBJECT, and an action with no references yields an
		/// empty array.
		/// </summary>
		public int[] GetActionReferences(int actionID, object callContext)
        {
			GetAction(actionID, callContext);
			ArrayList result = new ArrayList();
            
			string sqlRefList = "SELECT Reference FROM ActionReference WHERE ActionID = " + actionID + " order by Reference asc";
			IDataReader reader = null;
			try
			{
				reader = this.ExecuteQuery(sqlRefList);
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
			while (reader.Read())
			{
				result.Add(Convert.ToInt32(reader["Reference"]));
			}
			reader.Close();
			// ToArray with typeof(Int32) builds a typed array from the boxed values collected in
			// the ArrayList.
			return (int[])result.ToArray(typeof(System.Int32));
		}

	 /// <summary>
	 /// Loads one action by id whether or not it is removed or archived. Every error is rewrapped
	 /// as BAD_OBJECT, including the not-found case thrown inside, which then becomes the inner
	 /// exception. UserInitials is left unset.
	 /// </summary>
	 public Action GetAction(int actionID, object callContext) 
     {
		 try{
			IDataReader reader = null;
			StringBuilder sql = new StringBuilder("SELECT * FROM [action] WHERE ActionID = ");
			sql.Append(actionID);
			Action action = null;
			reader=this.ExecuteQuery(sql.ToString());
			if(reader.Read()) 
			{
				action = new Action();
				action.ID=Convert.ToInt32(reader["ActionID"]);
				action.SessionID = Convert.ToInt32(reader["SessionID"]);
				action.CreateDate = getDateTime(reader["CreateDate"]);
				action.LastModifiedDate = getDateTime(reader["LastModifiedDate"]);
				action.UserID = Convert.ToInt32(reader["UserID"]);
				action.ModuleID = Convert.ToInt32(reader["ModuleID"]);
				action.DeviceType = Convert.ToInt16(reader["DevTypeCode"]);
				action.DataTypeCode = Convert.ToInt16(reader["DataTypeCode"]);
				action.DataFmtStd = Convert.ToInt16(reader["DataFmtCodeStd"]);
				action.DataFmtExt = Convert.ToInt16(reader["DataFmtCodePriv"]);
				action.Description = Convert.ToString(reader["Description"]);
                action.Removed = reader["Removed"].ToString() == "1";
				action.Hidden = reader["Hidden"].ToString() == "1";
				action.ActionGroup = getDateTime(reader["ActionGroup"]);
			}
			reader.Close();
			if (action == null) 
			{
				throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
			return action;
		 }
		 catch(Exception ex)
		  {
			  throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
		  }
	}

		/// <summary>
		/// Replaces an action's references. A null array leaves them as they are, an empty array
		/// only deletes them, and a filled array deletes the old ones and inserts one row per
		/// element; for example, [5, 7] runs two inserts. A failed existence check is reported as
		/// ACTION_NOT_FOUND.
		/// </summary>
		public void PutActionReferences(int actionID, int[] actionReferences, object callContext)
        {
		
			// Check that action exists - throws exception if not found.
			try 
			{
				GetAction(actionID, callContext);
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_ACTION_NOT_FOUND);
			}
			// Delete old action references
			if (actionReferences != null) 
			{
				// remove all actionreferences
				string sqlDelOldRefs = "DELETE FROM ActionReference where ActionID = " + actionID;

				try 
				{
					this.ExecuteNonQuery(sqlDelOldRefs);
				}
				catch (Exception ex) 
				{
					throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
				}

				// Add new action reference
				if (actionReferences.Length > 0) 
				{
					// @PARAMS expands to "?,?" for the action id and reference bound on each pass
					// of the loop.
					string sqlInsert = "INSERT INTO ActionReference (ActionID, Reference) " + "VALUES (@PARAMS)";
					foreach(int reference in actionReferences)
					{
						OleDbParameter[] parameters = {
											  this.GetParameter("?ActionID", actionID, DbType.Int32),
											  this.GetParameter("?Reference", reference, DbType.Int32) };
						try 
						{
							this.ExecuteNonQuery(sqlInsert, parameters);
						}
						catch (Exception ex) 
						{
							throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
						}
					}
				}
	
			}
		}

		/// <summary>
		/// Deletes all references of an existing action; an unknown action is reported as
		/// ACTION_NOT_FOUND.
		/// </summary>
		public void DeleteActionReferences(int actionID, object callContext) 
		{
		
			// Check that action exists - throws exception if not found.
			try 
			{
				GetAction(actionID, callContext);
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_ACTION_NOT_FOUND);
			}
			// remove all actionreferences
			string sqlDelOldRefs = "DELETE FROM ActionReference where ActionID = " + actionID;

			try 
			{
				this.ExecuteNonQuery(sqlDelOldRefs);
			}
			catch (Exception ex) 
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}

		/// <summary>
		/// Lists a client's sessions ordered by CreateDate, each with a count of its non-removed
		/// actions. The array is sized from the SessionCount that GetPatient reads in an earlier,
		/// separate query. An unknown client surfaces from GetPatient as CLIENT_NOT_FOUND, because
		/// that call is outside the try block.
		/// </summary>
		public Session[] GetSessions(int clientID, object callContext)
        {
			Patient client = GetPatient(clientID, callContext);
			try 
			{
				string sql = "SELECT S.*,(SELECT COUNT(*) FROM [action] " +
					" WHERE Removed=0 and SessionID = S.SessionID) as ActionCount" +
                    " FROM [session] S WHERE ClientID = " + clientID.ToString();
				
                // alter the sql to allow sorting by createdate/sessionid
                sql += " order by CreateDate";

				IDataReader reader = this.ExecuteQuery(sql);
				// Every row read is stored at the next index, so the array length has to match the
				// number of session rows the query returns.
				Session[] result = new Session[client.SessionCount];
				int i = 0;
				while(reader.Read())
				{
					Session session = new Session();
					session.PatientID = Convert.ToInt32(reader["ClientID"]);
					session.CreateDate = getDateTime(reader["CreateDate"]);
					session.ID = Convert.ToInt32(reader["SessionID"]);
					session.ActionCount = Convert.ToInt32(reader["ActionCount"]);
					result[i] = session;
					i++;
				}
				reader.Close();

				return result;
			}
			catch (Exception ex) 
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}

		/// <summary>
		/// Loads one session and counts all of its actions, removed ones included, unlike
		/// GetSessions. A missing session raises SESSION_NOT_FOUND outside the try block, so that
		/// code reaches the caller unchanged.
		/// </summary>
		public Session GetSession(int SessionID, object callContext)
        {
			Session session = null;
			try 
			{
				string sql = "SELECT S.*,(SELECT COUNT(*) FROM [action]" +
					" WHERE SessionID = S.SessionID) as ActionCount" +
					" FROM [session] S WHERE SessionID = " + SessionID.ToString();
                // alter the sql to allow sorting by createdate/sessionid
                sql += " order by CreateDate desc";

                IDataReader reader = this.ExecuteQuery(sql);
				if (reader.Read())
				{
					session = new Session();
					session.PatientID = Convert.ToInt32(reader["ClientID"]);
					session.CreateDate = getDateTime(reader["CreateDate"]);
					session.ID = Convert.ToInt32(reader["SessionID"]);
					session.ActionCount = Convert.ToInt32(reader["ActionCount"]);
				}
				reader.Close();
			}
			catch (Exception ex) 
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
			if (session == null)
			{
				throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_SESSION_NOT_FOUND);
			}
			return session;
		}

		/// <summary>
		/// Saves a session. An ID of 0 inserts it and writes the new key back through ref, while a
		/// non-zero ID is first checked with GetSession and then updated. A null session does
		/// nothing.
		/// </summary>
		public void PutSession(ref Session session, object callContext)
        {
			try 
			{
				if (session != null)
				{
					String strSqlInsert = "INSERT Into [session](ClientID, CreateDate)" +
						"VALUES (@PARAMS) ";
					String strSqlUpdate = "Update [Session] SET ClientID=?, " +
						"CreateDate=? " +
						" WHERE SessionID= " + session.ID; 

					// The two parameters follow the column order of both the INSERT and the
					// UPDATE's SET list, so one array serves either statement.
					OleDbParameter[] parameters = {
                                                      this.GetParameter("?ClientID", session.PatientID, DbType.Int32),
                                                      this.GetParameter("?CreateDate", session.CreateDate, DbType.Date) };
					if (session.ID == 0) 
					{
						session.ID = this.ExecuteInsertGetID(strSqlInsert, parameters);
					}
					else
					{
						GetSession(session.ID, callContext); // will throw exception if session not found
						this.ExecuteNonQuery(strSqlUpdate, parameters);
					}
				}
			}
			catch (Exception ex) 
			{
				// NoahDatabaseException, such as SESSION_NOT_FOUND from GetSession, is passed on
				// with its own code; any other failure becomes BAD_OBJECT.
				if (ex is NoahDatabaseException)
				{
					throw ex; // SESSION_NOT_FOUND
				}
				else
				{
					throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
				}
			}
		}

		/// <summary>
		/// Deletes a session's actions and then the session. The action delete is not wrapped and
		/// runs before the existence check, so the session's actions are already gone when
		/// SESSION_NOT_FOUND is raised for a missing session.
		/// </summary>
		public void DeleteSession(int sessionID, object callContext) 
		{
			string sqlS = "DELETE FROM [session] WHERE SessionID = " + sessionID;
			string sqlA = "DELETE FROM [action] WHERE SessionID = " + sessionID;
			this.ExecuteNonQuery(sqlA);

			int result;
			try 
			{
				result = this.ExecuteNonQuery(sqlS);
			}
			catch (Exception ex) 
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
			if (result == 0) 
			{
				throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_SESSION_NOT_FOUND);
			}
		}

		/// <summary>
		/// Lists every action recorded for a module, including removed and archived ones, in the
		/// order the database returns them.
		/// </summary>
		public Action[] GetActionCollection(int moduleID, object callContext)
		{
			try 
			{
				ArrayList retVal = new ArrayList();
				string sql = "SELECT * FROM [action] WHERE ModuleID = " + moduleID;
				IDataReader reader = this.ExecuteQuery(sql);
				while (reader.Read())
				{
					Action action = new Action();
					action.ID = Convert.ToInt32(reader["ActionID"]);
					action.SessionID = Convert.ToInt32(reader["SessionID"]);
					action.CreateDate = getDateTime(reader["CreateDate"]);
					action.LastModifiedDate = getDateTime(reader["LastModifiedDate"]);
					action.UserID = Convert.ToInt32(reader["UserID"]);
					action.ModuleID = Convert.ToInt32(reader["ModuleID"]);
					action.DeviceType = Convert.ToInt16(reader["DevTypeCode"]);
					action.DataTypeCode = Convert.ToInt16(reader["DataTypeCode"]);
					action.DataFmtStd = Convert.ToInt16(reader["DataFmtCodeStd"]);
					action.DataFmtExt = Convert.ToInt16(reader["DataFmtCodePriv"]);
					action.Description = Convert.ToString(reader["Description"]);
					action.Removed = reader["Removed"].ToString() == "1";
					action.Hidden = reader["Hidden"].ToString() == "1";
					action.ActionGroup = getDateTime(reader["ActionGroup"]);
					retVal.Add(action);
				}
				reader.Close();
				return (Action[])retVal.ToArray(typeof(Action));
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}

		/// <summary>
		/// Counts all actions of a module, including removed and archived ones, through
		/// ExecuteScalar with an empty parameter array.
		/// </summary>
		public int GetActionCollectionCount(int moduleID, object callContext) 
		{
			try 
			{
				string sqlSelect = "SELECT count(*) FROM [action] WHERE ModuleID = " + moduleID;
				return Convert.ToInt32(this.ExecuteScalar(sqlSelect, new OleDbParameter[]{}));
			}
			catch (Exception ex)
			{
				throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
			}
		}

        public void DeletePatientIdentification(int patientId, int manufactureID, string identification, object callContext)
        {
            //delete the old identification
            string delete = "DELETE FROM [PatientIdentification] WHERE PatientID={0} AND ManufactureID={1} and Identification=?";
            delete = string.Format(delete, patientId.ToString(), manufactureID.ToString());
            OleDbParameter[] parameters = {
                                              this.GetParameter("?Identification", identification, DbType.String) };
            this.ExecuteNonQuery(delete, parameters);
         }

        #endregion IDatabaseExt

        #region IAccessDatabase

        /// <summary>
        /// Returns the archived copies of an action by following its ArchivedActions links; an
        /// action with no copies yields an empty array.
        /// </summary>
        public Action[] GetArchivedActions(int actionId, object callContext)
        {
            IDataReader reader = null;
            try
            {
                string sql = " SELECT * FROM [Action] WHERE (ActionID IN   (SELECT        ArchivedActionID  FROM            ArchivedActions   WHERE        (OriginalActionID = {0})))";

                reader = this.ExecuteQuery(String.Format(sql,actionId));
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }

            List<Action> result = new List<NoahDataObjects.Action>();
            while (reader.Read())
            {
                Action action = new Action();
                action.ID = Convert.ToInt32(reader["ActionID"]);
                action.SessionID = Convert.ToInt32(reader["SessionID"]);
                action.CreateDate = getDateTime(reader["CreateDate"]);
                action.LastModifiedDate = getDateTime(reader["LastModifiedDate"]);
                action.UserID = Convert.ToInt32(reader["UserID"]);
                action.ModuleID = Convert.ToInt32(reader["ModuleID"]);
                action.DeviceType = Convert.ToInt16(reader["DevTypeCode"]);
                action.DataTypeCode = Convert.ToInt16(reader["DataTypeCode"]);
                action.DataFmtStd = Convert.ToInt16(reader["DataFmtCodeStd"]);
                action.DataFmtExt = Convert.ToInt16(reader["DataFmtCodePriv"]);
                action.Description = Convert.ToString(reader["Description"]);
                action.Removed = reader["Removed"].ToString() == "1";
                action.Hidden = reader["Hidden"].ToString() == "1";
                action.ActionGroup = getDateTime(reader["ActionGroup"]);
                result.Add(action);
            }
            reader.Close();
            return result.ToArray();
        }

        /// <summary>
        /// Counts the link rows of an action, which equals the number of archived copies recorded;
        /// the scalar is unboxed directly to int.
        /// </summary>
        public int GetArchivedActionsCount(int actionId, object callContext)
        {
            string countSql = "select count(*) FROM [ArchivedActions] where OriginalActionID=" + actionId.ToString();
            try
            {
                return (int)this.ExecuteScalar(countSql, new OleDbParameter[] { });
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
        }

        /// <summary>
        /// Returns every patient id that has the given identification for the manufacturer, so
        /// several ids are possible; no match yields an empty array.
        /// </summary>
        public int[] GetPatientFromIdentification(string identification, int manufactureID, object callContext)
        {
            String sql = "Select PatientID from [PatientIdentification]  where identification=? and ManufactureID={0}";
            List<int> result = new List<int>();
            try
            {
                OleDbParameter[] parameters = {
                                                  this.GetParameter("?identification", identification, DbType.String) };
                IDataReader reader = this.ExecuteQuery(String.Format(sql, manufactureID), parameters);
                while (reader.Read())
                {
                    result.Add(reader.GetInt32(0));
                }
                reader.Close();

                return result.ToArray();
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
        }

        /// <summary>
        /// Reads a preference blob by id. A missing row returns null, a row whose blob is NULL
        /// raises PREFERENCE_NOT_FOUND, and otherwise the stored bytes are returned. The initial
        /// one-byte array is replaced on every path that returns it.
        /// </summary>
        public byte[] GetPreference(int id, object callContext)
        {
            byte[] pref = new byte[1];

            String sql = "SELECT Preference FROM [Preference] WHERE ID = " + id;
            IDataReader reader = null;
            try
            {
                reader = this.ExecuteQuery(sql);
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
            if (reader.Read())
            {
                if (reader["Preference"] != System.DBNull.Value)
                {
                    // The column value is cast directly, so Preference must hold binary data.
                    pref = (byte[])reader["Preference"];
                }
                else
                {
                    reader.Close();
                    throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_PREFERENCE_NOT_FOUND);
                }
            
                reader.Close();
                return pref;
            }
            else
            {
                reader.Close();
                return null;
            }
        }

        /// <summary>
        /// Deletes any row with the same patient, manufacturer and identification before inserting
        /// one, so repeating the call does not add duplicate rows for that combination.
        /// </summary>
        public void PutPatientIdentification(int patientId, int manufactureID, string identification, object callContext)
        {
            // Delete old
            DeletePatientIdentification(patientId, manufactureID, identification, callContext);

            //and insert the new
            string insert = "INSERT INTO [PatientIdentification]  (PatientID, ManufactureID, identification) VALUES (@PARAMS)";
            OleDbParameter[] parameters = {
                                              this.GetParameter("?PatientID", patientId, DbType.Int32), 
                                              this.GetParameter("?ManufactureID", manufactureID, DbType.Int32),
            								  this.GetParameter("?identification", identification, DbType.String)};
            try
            {
                this.ExecuteNonQuery(insert, parameters);
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
        }


        /// <summary>
        /// Looks up setup blobs for a manufacturer with one query per key. Null keys are skipped,
        /// rows with NULL data are dropped, and null is returned when nothing is found. A null keys
        /// array makes the foreach throw, which is reported as BAD_OBJECT.
        /// </summary>
        public ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys, object callContext)
        {
            List<ManufacturerSetup> retVal = new List<ManufacturerSetup>();
            try
            {
                foreach (string key in keys)
                {
                    if (key != null)
                    {
                        string sql = string.Format("SELECT * FROM [ManufacturerSetup] WHERE [ManufacturerID] = {0} AND [Key]=?", manufacturerid.ToString());
                        OleDbParameter[] parameters = {
                                                          this.GetParameter("?key", key, DbType.String) };
                        IDataReader reader = this.ExecuteQuery(sql, parameters);

                        while (reader.Read())
                        {
                            ManufacturerSetup ms = new ManufacturerSetup();
                            ms.ManufacturerID = manufacturerid;
                            ms.Key = key;

                            if (reader["SetupData"] != System.DBNull.Value && reader["SetupData"] != null)
                                ms.Data = (byte[])reader["SetupData"];
                            else
                                ms.Data = null;

                            // Only entries that carry data reach the result, so the caller never
                            // receives an entry with null Data.
                            if (ms.Data != null)
                                retVal.Add(ms);
                        }
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
            if (retVal.Count > 0) return retVal.ToArray();
            else return null;
        }

        /// <summary>
        /// Lists the stored keys of a manufacturer in database order, or returns null when it has
        /// none.
        /// </summary>
        public string[] GetManufacturerSetupKeys(int manufacturerid, object callContext)
        {
            List<string> retVal = new List<string>();
            try
            {
                string sql = string.Format("SELECT [Key] FROM [ManufacturerSetup] WHERE [ManufacturerID] = {0}", manufacturerid.ToString());
                IDataReader reader = this.ExecuteQuery(sql);

                while (reader.Read())
                {
                    retVal.Add(reader["Key"].ToString());
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
            if (retVal.Count > 0) return retVal.ToArray();
            else return null;
        }

        /// <summary>
        /// Applies manufacturer setup entries one by one. Entries that are null or have null Data
        /// are skipped, a non-empty array inserts a row without removing earlier rows for that key,
        /// and an empty array deletes the rows for that manufacturer and key. Any failure is
        /// wrapped as BAD_OBJECT, and entries already applied stay in the database.
        /// </summary>
        public void PutManufacturerSetup(ManufacturerSetup[] setupdata, object callContext)
        {
            try
            {
                foreach (ManufacturerSetup data in setupdata)
                {
                    if (data != null && data.Data != null)
                    {
                        String cmd;
                        if(data.Data.Length > 0)
                        {
                            cmd = "INSERT INTO [ManufacturerSetup] ([ManufacturerID], [Key], [SetupData]) VALUES(@manufacturerid, @key, @setupdata)";
                            // Insert new row
                            OleDbParameter[] p = 
                            {
                              this.GetParameter("?manufacturerid", data.ManufacturerID, DbType.Int32),
             		          this.GetParameter("?key", data.Key, DbType.String),
                              this.GetParameter("?setupdata", data.Data, DbType.Binary)
                            };
                            this.ExecuteNonQuery(cmd,p);
                        }
                        else
                        {
                            // Only the manufacturer id is formatted into the text; the key is
                            // bound to the ? marker.
                            cmd = string.Format("DELETE FROM [ManufacturerSetup] WHERE [ManufacturerID] = {0} AND [Key] = ?", data.ManufacturerID.ToString());
                            // Delete old row
                            OleDbParameter[] p =
                            {
                              this.GetParameter("?key", data.Key, DbType.String)
                            };
                            this.ExecuteNonQuery(cmd, p);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new NoahDatabaseException(ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
        }

        /// <summary>
        /// Replaces any earlier callback; passing null stops notifications from
        /// HandleNoahDataObjectWrapper.
        /// </summary>
        public void SetNotificationCallback(DatabaselayerNotification callback)
        {
            this.dbnotificationLayerDelegate = callback;
        }

        /// <summary>
        /// Stores a preference blob under an id. With bAllowUpdate true, any existing row is
        /// deleted first, so the insert replaces it. With false, the insert runs alone, and an
        /// existing id makes it fail. The flag itself is stored in the AllowUpdate column.
        /// </summary>
        public void SetPreference(
            int id,
            byte[] preference,
            bool bAllowUpdate,
            object callContext)
        {
            try 
            {
                if (bAllowUpdate) 
                {
                    string delete = "DELETE FROM [Preference] WHERE ID={0}";
                    delete = string.Format(delete, id.ToString());
                    this.ExecuteNonQuery(delete, null);       
                }

                String insert = "INSERT INTO [Preference] (ID, Preference, AllowUpdate) VALUES (@PARAMS)";
                OleDbParameter[] parameters = {
                                              this.GetParameter("?ID", id, DbType.Int32), 
                                              this.GetParameter("?Preference", preference, DbType.Binary),
                                              this.GetParameter("?AllowUpdate", bAllowUpdate, DbType.Boolean ) };
                // @PARAMS expands to "?,?,?" for the id, the blob and the flag, in the order of
                // the column list.
                this.ExecuteNonQuery(insert, parameters);
            }
            catch (Exception ex) 
            {
                //Check for a duplicate key error.
                if(ex.Message.ToLower().Contains( "duplicate" ) )
                {
                    // A failure whose message contains "duplicate" in any letter case is reported
                    // as PREFERENCE_ALLREADY_EXISTS without the original exception; every other
                    // failure becomes BAD_OBJECT with it.
                    throw new NoahDatabaseException(NOAHErrorType.NOAH_E_DB_PREFERENCE_ALLREADY_EXISTS);        
                }
                throw new NoahDatabaseException( ex, NOAHErrorType.NOAH_E_DB_BAD_OBJECT);
            }
        }
        #endregion IAccessDatabase
    }
}
