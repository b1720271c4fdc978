/*
 * Reads and writes license usage in SQL Server through stored procedures. Every call opens a new
 * ReliableSqlConnection that uses the same retry policy for connecting and for commands, and
 * disposes it before returning. Instance calls that act for the current session build their
 * command through CreateSessionCommand, which adds the tenant, product, application and session
 * identity from the instance state; the other calls build plain procedure commands. Record ids
 * travel as input-output parameters and are copied back to the caller after execution. Result sets
 * go through DataReaderWrapper: ReadSessions consumes a set of session rows, and ReadCounts moves
 * on to the next set to read type and amount pairs.
 */
namespace Galtarix.Licensing
{
    using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
    using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling.Data;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Security.Principal;
    using Galtarix.SAL.Common;

    internal partial class LicenseDataAccess
    {
        /// <summary>
        /// Session identity whose machine name, ids, merge flag, cluster and user go with every
        /// session command; the reference cannot change after construction.
        /// </summary>
        private readonly SALicSession session;
        private string tenantCode;
        private string connectionString;
        private string applicationName;
        private string productCode;

        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }

            private set
            {
                this.connectionString = value;
            }
        }

        public string ApplicationName
        {
            get
            {
                return this.applicationName;
            }

            private set
            {
                this.applicationName = value;
            }
        }

        /// <summary>
        /// Loaded lazily from the configuration holder whenever the field is null or empty. A value
        /// set through SetTenantCode therefore wins, while setting null or empty makes the next
        /// read fall back to configuration.
        /// </summary>
        private string TenantCode
        {
            get
            {
                if ( string.IsNullOrEmpty( this.tenantCode ) )
                {
                    this.tenantCode = ConfigurationHolder.GetConfiguration().TenantCode;
                }

                return this.tenantCode;
            }
        }

        internal void SetTenantCode( string code )
        {
            this.tenantCode = code;
        }

        public string ProductCode
        {
            get
            {
                return this.productCode;
            }

            private set
            {
                this.productCode = value;
            }
        }

        /// <summary>
        /// Writes one usage entry with the record id, type id, amount and data bytes through a
        /// plain procedure command that carries no session identity. Failures are not routed
        /// through HandleSqlError and reach the caller as the connection throws them.
        /// </summary>
        public void RecordUsage( int typeId, long amount, long recordId, byte[] data )
        {
            using ( ReliableSqlConnection connection = new ReliableSqlConnection( this.ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
            {
                connection.Open();
                using ( SqlCommand command = CreateCommand( StringDecoder.Decode( "ᓍᓋᓘᒗᓕᓒᓌᒼᓎᓝᒯᓎᓊᓝᓞᓛᓎᒾᓜᓊᓐᓎ" ), connection ) )
                {
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒲᓍ" ), recordId );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒵᓒᓌᓎᓗᓜᓎᒲᓍ" ), typeId );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒾᓜᓊᓐᓎᒬᓘᓞᓗᓝ" ), amount );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒿᓎᓛᓜᓒᓘᓗ" ), data );
                    connection.ExecuteCommand( command );
                }
            }
        }

        /// <summary>
        /// Reserves without needing the stored data or the usage totals. It starts previous usage
        /// at zero and data as an empty array, passes them to ReserveLicense, and drops every
        /// output except the returned amount and the updated record id.
        /// </summary>
        public long AcquireLicense( int typeId, long amount, ref long recordId )
        {
            long previousUsage = 0;
            long overallUsage = 0;
            byte[] data = new byte[0];
            return this.ReserveLicense( typeId, amount, ref recordId, ref data, ref previousUsage, out overallUsage );
        }

        /// <summary>
        /// Runs the reserve procedure under the session identity and returns the amount from the
        /// first row of the first result set, or 0 when that set is empty. In that empty case data
        /// and previousUsage keep the caller's values.
        /// </summary>
        public long ReserveLicense( int typeId, long amount, ref long recordId, ref byte[] data, ref long previousUsage, out long overallUsage )
        {
            long result = 0;
            overallUsage = 0;
            using ( ReliableSqlConnection connection = new ReliableSqlConnection( this.ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
            {
                connection.Open();
                using ( SqlCommand command = this.CreateSessionCommand( StringDecoder.Decode( "ᓍᓋᓘᒗᓕᓒᓌᒾᓙᓍᓊᓝᓎᒯᓎᓊᓝᓞᓛᓎᒾᓜᓊᓐᓎ" ), connection ) )
                {
                    // Input-output, so the procedure can hand back a record id; that value is
                    // copied into recordId once reading is finished.
                    SqlParameter recordParameter = command.Parameters.Add( new SqlParameter( StringDecoder.Decode( "ᒩᓙᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒲᓍ" ), recordId ) { Direction = ParameterDirection.InputOutput } );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒵᓒᓌᓎᓗᓜᓎᒲᓍ" ), typeId );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒾᓜᓊᓐᓎᒬᓘᓞᓗᓝ" ), amount );

                    IDataReader dataReader;
                    try
                    {
                        dataReader = connection.ExecuteCommand<IDataReader>( command );
                    }
                    catch ( Exception exception )
                    {
                        // The error handler receives the exception together with the record
                        // parameter, and then the original exception is rethrown with its stack
                        // intact.
                        this.HandleSqlError( exception, recordParameter );
                        throw;
                    }

                    using ( DataReaderWrapper reader = new DataReaderWrapper( dataReader ) )
                    {
                        if ( reader.Read() )
                        {
                            result = reader.GetInt64ByName( StringDecoder.Decode( "ᒯᓎᓊᓝᓞᓛᓎᒬᓘᓞᓗᓝ" ) );
                            previousUsage = reader.GetInt64ByName( StringDecoder.Decode( "ᒹᓛᓎᓟᓒᓘᓞᓜᒾᓜᓊᓐᓎ" ) );

                            // The value is cast straight to a byte array, so the procedure must
                            // return binary data in this column whenever it returns a row.
                            int ordinal = reader.GetOrdinal( StringDecoder.Decode( "ᒿᓎᓛᓜᓒᓘᓗ" ) );
                            object value = reader.GetValue( ordinal );
                            data = (byte[]) value;
                        }

                        // The overall amount comes from a second result set under the same column
                        // name as the reserved amount. If there is no second set or it has no row,
                        // overallUsage stays 0.
                        if ( reader.NextResult() && reader.Read() )
                        {
                            overallUsage = reader.GetInt64ByName( StringDecoder.Decode( "ᒯᓎᓊᓝᓞᓛᓎᒬᓘᓞᓗᓝ" ) );
                        }
                    }

                    // ADO.NET fills output parameters only after the data reader is closed, so
                    // this read must come after the reader's using block. The cast needs a
                    // non-null value.
                    recordId = (long) recordParameter.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs a session procedure whose only result is the input-output record id, which replaces
        /// the caller's value on success. On failure the error handler runs, the exception is
        /// rethrown and recordId is left untouched.
        /// </summary>
        public void ReadBalance( ref long recordId )
        {
            using ( ReliableSqlConnection connection = new ReliableSqlConnection( this.ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
            {
                connection.Open();
                using ( SqlCommand command = this.CreateSessionCommand( StringDecoder.Decode( "ᓍᓋᓘᒗᓕᓒᓌᒾᓙᓍᓊᓝᓎᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗ" ), connection ) )
                {
                    SqlParameter recordParameter = command.Parameters.Add( new SqlParameter( StringDecoder.Decode( "ᒩᓙᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒲᓍ" ), recordId ) { Direction = ParameterDirection.InputOutput } );

                    try
                    {
                        connection.ExecuteCommand( command );
                    }
                    catch ( Exception exception )
                    {
                        this.HandleSqlError( exception, recordParameter );
                        throw;
                    }

                    recordId = (long) recordParameter.Value;
                }
            }
        }

        /// <summary>
        /// Returns the type and amount pairs for one record and the instance's product code, or an
        /// empty list when there are none. Because ReadCounts first skips a result set, the
        /// procedure's first set is discarded and the pairs come from the second.
        /// </summary>
        public List<KeyValuePair<int, long>> GetUsageDetails( long recordId )
        {
            using ( ReliableSqlConnection connection = new ReliableSqlConnection( this.ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
            {
                connection.Open();
                using ( SqlCommand command = CreateCommand( StringDecoder.Decode( "ᓍᓋᓘᒗᓕᓒᓌᒭᓎᓕᓎᓝᓎᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗ" ), connection ) )
                {
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒲᓍ" ), recordId );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒭᓎᓙᓕᓘᓢᓖᓎᓗᓝᒽᓢᓙᓎ" ), this.ProductCode );
                    using ( DataReaderWrapper reader = new DataReaderWrapper( connection.ExecuteCommand<IDataReader>( command ) ) )
                    {
                        return ReadCounts( reader );
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it needs only a connection string and a product code. Each session row of the
        /// first result set becomes its ToString text; a set with no rows gives an empty list.
        /// </summary>
        public static List<string> GetSessionList( string connectionString, string productCode )
        {
            using ( ReliableSqlConnection connection = new ReliableSqlConnection( connectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
            {
                connection.Open();
                using ( SqlCommand command = CreateCommand( StringDecoder.Decode( "ᓍᓋᓘᒗᓕᓒᓌᒰᓎᓝᒱᓘᓜᓝᓜ" ), connection ) )
                {
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒭᓎᓙᓕᓘᓢᓖᓎᓗᓝᒽᓢᓙᓎ" ), productCode );
                    using ( DataReaderWrapper reader = new DataReaderWrapper( connection.ExecuteCommand<IDataReader>( command ) ) )
                    {
                        return LicenseDataAccess.ReadSessions( reader ).Select( item => item.ToString() ).ToList();
                    }
                }
            }
        }

        public static List<KeyValuePair<int, long>> ReportSessionUsage( string connectionString, TimeSpan expiry, string productCode )
        {
            using ( ReliableSqlConnection connection = new ReliableSqlConnection( connectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
            {
                connection.Open();
                using ( SqlCommand command = CreateCommand( StringDecoder.Decode( "ᓍᓋᓘᒗᓕᓒᓌᒭᓎᓕᓎᓝᓎᒮᓡᓙᓒᓛᓎᓍᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᓜ" ), connection ) )
                {
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒭᓎᓙᓕᓘᓢᓖᓎᓗᓝᒽᓢᓙᓎ" ), productCode );
                    // The expiry is sent as total seconds, including fractions, so a TimeSpan of
                    // 2.5 minutes is passed as 150.0.
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒼᓎᓌᓘᓗᓍᓜᒽᓘᒮᓡᓙᓒᓛᓎ" ), expiry.TotalSeconds );
                    using ( DataReaderWrapper reader = new DataReaderWrapper( connection.ExecuteCommand<IDataReader>( command ) ) )
                    {
                        // Joins the session rows of the first result set into one text, each
                        // followed by a newline. A null item adds only the newline, and the
                        // warning is logged only when at least one row came back.
                        var sessions = LicenseDataAccess.ReadSessions( reader ).Aggregate( string.Empty, ( text, item ) => text + item?.ToString() + Environment.NewLine );
                        if ( !string.IsNullOrEmpty( sessions ) )
                        {
                            Logger.Log( Logger.LogType.Warning, string.Format( SharedData.Properties.Resources.ResourceText04, Environment.NewLine, sessions ) );
                        }

                        // ReadSessions has consumed the first result set, so ReadCounts'
                        // NextResult moves to the second and the counts come from there.
                        return LicenseDataAccess.ReadCounts( reader );
                    }
                }
            }
        }

        /// <summary>
        /// Reads every row of the current result set into sessions. When the row has the date-time
        /// column, it builds a LicenseSession that carries server time, last update and creation
        /// time; otherwise it builds a plain SALicSession. An empty set gives an empty list.
        /// </summary>
        internal static List<SALicSession> ReadSessions( DataReaderWrapper reader )
        {
            List<SALicSession> sessions = new List<SALicSession>();
            while ( reader.Read() )
            {
                string machineName = reader.GetStringByName( StringDecoder.Decode( "ᒶᓊᓌᓑᓒᓗᓎ" ) );
                long sessionId = reader.GetInt64ByName( StringDecoder.Decode( "ᓀᓒᓗᓍᓘᓠᓜᒼᓎᓜᓜᓒᓘᓗᒲᓍ" ) );
                long instanceId = reader.GetInt64ByName( StringDecoder.Decode( "ᒲᓗᓜᓝᓊᓗᓌᓎ" ) );
                bool isMerge = reader.GetBooleanByName( StringDecoder.Decode( "ᒲᓜᒶᓎᓛᓐᓎ" ) );
                string clusterId = reader.GetStringByName( StringDecoder.Decode( "ᒼᓑᓊᓛᓎᓍᒲᓍ" ) );
                string user = reader.GetStringByName( StringDecoder.Decode( "ᒾᓜᓎᓛᒲᓍ" ) );

                if ( reader.ContainsColumn( StringDecoder.Decode( "ᒭᓋᒼᓎᓛᓟᓎᓛᒭᓊᓝᓎᒽᓒᓖᓎ" ) ) )
                {
                    DateTime serverDateTime = reader.GetDateTimeByName( StringDecoder.Decode( "ᒭᓋᒼᓎᓛᓟᓎᓛᒭᓊᓝᓎᒽᓒᓖᓎ" ) );
                    DateTime lastUpdate = reader.GetDateTimeByName( StringDecoder.Decode( "ᒵᓊᓜᓝᒾᓜᓊᓐᓎ" ) );
                    DateTime creationTime = reader.GetDateTimeByName( StringDecoder.Decode( "ᒬᓛᓎᓊᓝᓒᓘᓗᒽᓒᓖᓎ" ) );

                    sessions.Add( new LicenseSession( serverDateTime, lastUpdate, creationTime, machineName, sessionId, instanceId, isMerge, clusterId, user ) );
                }
                else
                {
                    sessions.Add( new SALicSession( machineName, sessionId, instanceId, isMerge, clusterId, user, StringDecoder.Decode( string.Empty ), StringDecoder.Decode( string.Empty ) ) );
                }
            }

            return sessions;
        }

        /// <summary>
        /// Calls NextResult before reading and ignores its result, so callers must leave the reader
        /// on the set that comes before the counts. Each row adds one pair of int type id and long
        /// amount, in row order, and duplicate type ids are kept.
        /// </summary>
        internal static List<KeyValuePair<int, long>> ReadCounts( DataReaderWrapper reader )
        {
            reader.NextResult();
            List<KeyValuePair<int, long>> counts = new List<KeyValuePair<int, long>>();
            while ( reader.Read() )
            {
                int typeId = reader.GetInt32ByName( StringDecoder.Decode( "ᒵᓒᓌᓎᓗᓜᓎᒲᓍ" ) );
                long amount = reader.GetInt64ByName( StringDecoder.Decode( "ᒯᓎᓊᓝᓞᓛᓎᒬᓘᓞᓗᓝ" ) );

                counts.Add( new KeyValuePair<int, long>( typeId, amount ) );
            }

            return counts;
        }

        /// <summary>
        /// Builds a stored-procedure command bound to the given connection; callers add all
        /// parameters themselves.
        /// </summary>
        private static SqlCommand CreateCommand( string procedureName, ReliableSqlConnection connection )
        {
            SqlCommand command = connection.CreateCommand();
            command.CommandText = procedureName;
            command.CommandType = CommandType.StoredProcedure;
            return command;
        }

        /// <summary>
        /// Adds the ten parameters shared by session procedures: tenant, product, application, the
        /// session's identity fields and a fixed value. Callers append their own parameters
        /// afterwards, including the input-output record id.
        /// </summary>
        private SqlCommand CreateSessionCommand( string procedureName, ReliableSqlConnection connection )
        {
            SqlCommand command = CreateCommand( procedureName, connection );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒽᓎᓗᓊᓗᓝᒬᓘᓍᓎ" ), this.TenantCode );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒭᓎᓙᓕᓘᓢᓖᓎᓗᓝᒽᓢᓙᓎ" ), this.ProductCode );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒭᓎᓋᓞᓐᒷᓊᓖᓎ" ), this.ApplicationName );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒶᓊᓌᓑᓒᓗᓎ" ), this.session.MachineName );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᓀᓒᓗᓍᓘᓠᓜᒼᓎᓜᓜᓒᓘᓗᒲᓍ" ), this.session.SessionID );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒲᓗᓜᓝᓊᓗᓌᓎ" ), this.session.InstanceID );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒲᓜᒶᓎᓛᓐᓎ" ), this.session.IsMerge );
            // A SqlParameter whose value is null is treated as not supplied, so a missing cluster
            // id or user is sent as DBNull.Value to reach the procedure as SQL NULL.
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒼᓑᓊᓛᓎᓍᒲᓍ" ), ( object ) this.session.ClusterID ?? DBNull.Value );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒾᓜᓎᓛᒲᓍ" ), ( object ) this.session.User ?? DBNull.Value );
            command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒼᓎᓜᓜᓒᓘᓗᒵᓒᓖᓒᓝ" ), 2 );
            return command;
        }

        /// <summary>
        /// Get the result of the given query
        /// </summary>
        private string GetQueryResult( string query, int maxRows )
        {
            // The text starts with the query on its own line. Any exception while connecting,
            // executing or reading is appended as its message instead of being thrown, so the
            // caller always gets a string.
            string result = query + Environment.NewLine;
            try
            {
                using ( ReliableSqlConnection connection = new ReliableSqlConnection( this.ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
                {
                    connection.Open();
                    using ( SqlCommand command = connection.CreateCommand() )
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;

                        using ( DataReaderWrapper reader = new DataReaderWrapper( connection.ExecuteCommand<IDataReader>( command ) ) )
                        {
                            // Stored column by column with the header name first in each list, so
                            // row 0 of the output is the header line.
                            Dictionary<int, List<object>> columns = new Dictionary<int, List<object>>();
                            for ( int fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++ )
                            {
                                List<object> column = new List<object>();
                                column.Add( reader.GetName( fieldIndex ) );
                                columns.Add( fieldIndex, column );
                            }

                            while ( reader.Read() )
                            {
                                for ( int fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++ )
                                {
                                    columns[fieldIndex].Add( reader.GetValue( fieldIndex ) );
                                }

                                // The first column's list includes the header, so reading stops
                                // once it holds more than maxRows entries. With maxRows 3 it stops
                                // after the third data row; with maxRows 0 one data row is still
                                // read.
                                if ( columns.Count > 0 && columns[0].Count > maxRows )
                                {
                                    break;
                                }
                            }

                            // The width of each column is the length of its longest text among
                            // header and cells, with null cells counted as 0. The added zero keeps
                            // Max defined for an empty sequence.
                            List<int> widths = columns.Values.Select( column => column.Select( cell => cell == null ? 0 : cell.ToString().Length ).Concat( new int[1] ).Max() ).ToList();
                            if ( columns.Count > 0 )
                            {
                                for ( int row = 0; row < columns[0].Count; row++ )
                                {
                                    for ( int col = 0; col < columns.Count; col++ )
                                    {
                                        // The width fed into the format template is the column
                                        // width plus two, for example 7 for a column whose longest
                                        // text has 5 characters.
                                        string format = string.Format( StringDecoder.Decode( "ᓤᓤᒙᒕᓤᒙᓦᓦᓦ" ), widths[col] + 2 );
                                        object cell = columns[col][row];
                                        // Null cells are written as a fixed placeholder text
                                        // rather than left empty.
                                        result += string.Format( format, cell == null ? StringDecoder.Decode( "ᒷᒾᒵᒵ" ) : cell.ToString() );
                                    }

                                    result += Environment.NewLine;
                                }
                            }
                        }
                    }
                }
            }
            catch ( Exception exception )
            {
                result += exception.Message;
            }

            return result + Environment.NewLine;
        }

        /// <summary>
        /// Looks up the stored entry for a record under the session identity. A match needs the
        /// first row's id to equal recordId and its key column to be non-null and equal to key;
        /// value, code, nextId and nextValue are then set from that row. In every other case value
        /// is null, nextId and nextValue are -1, and code keeps its incoming value.
        /// </summary>
        public void LookupLicense( ref long recordId, long key, out long? value, ref int code, out int nextId, out long nextValue )
        {
            using ( ReliableSqlConnection connection = new ReliableSqlConnection( this.ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
            {
                connection.Open();
                using ( SqlCommand command = this.CreateSessionCommand( StringDecoder.Decode( "ᓍᓋᓘᒗᓕᓒᓌᒰᓎᓝᒾᓜᓎᒿᓘᓕᓞᓖᓎᒭᓊᓝᓊ" ), connection ) )
                {
                    SqlParameter recordParameter = command.Parameters.Add( new SqlParameter( StringDecoder.Decode( "ᒩᓙᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒲᓍ" ), recordId ) { Direction = ParameterDirection.InputOutput } );
                    IDataReader dataReader;
                    try
                    {
                        dataReader = connection.ExecuteCommand<IDataReader>( command );
                    }
                    catch ( Exception exception )
                    {
                        this.HandleSqlError( exception, recordParameter );
                        throw;
                    }

                    // Unlike ReserveLicense, this method never copies back the record parameter's
                    // output value; recordId changes only from the row's id column.
                    using ( DataReaderWrapper reader = new DataReaderWrapper( dataReader ) )
                    {
                        if ( reader.Read() )
                        {
                            long storedId = reader.GetInt64ByName( StringDecoder.Decode( "ᒲᒭ" ) );
                            if ( recordId == storedId )
                            {
                                if ( !reader.IsDbNullByName( StringDecoder.Decode( "ᒾᓜᓎᒿᓘᓕᓞᓖᓎᒽᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗᒲᓍ" ) ) && reader.GetInt64ByName( StringDecoder.Decode( "ᒾᓜᓎᒿᓘᓕᓞᓖᓎᒽᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗᒲᓍ" ) ) == key )
                                {
                                    value = reader.GetInt64ByName( StringDecoder.Decode( "ᒾᓜᓎᒿᓘᓕᓞᓖᓎᒻᓎᓖᓊᓒᓗᓒᓗᓐ" ) );
                                    code = reader.GetInt32ByName( StringDecoder.Decode( "ᒾᓜᓎᒿᓘᓕᓞᓖᓎᒬᓑᓊᓕᓕᓎᓗᓐᓎ" ) );
                                    nextId = reader.GetInt32ByName( StringDecoder.Decode( "ᒾᓜᓎᒿᓘᓕᓞᓖᓎᒻᓘᓕᓕᓘᓟᓎᓛᒲᓍ" ) );
                                    nextValue = reader.GetInt64ByName( StringDecoder.Decode( "ᒾᓜᓎᒿᓘᓕᓞᓖᓎᒻᓘᓕᓕᓘᓟᓎᓛᒻᓎᓖᓊᓒᓗᓒᓗᓐ" ) );
                                    return;
                                }
                            }
                            else
                            {
                                // When the ids differ, the caller's recordId is replaced by the
                                // stored id and the not-found outputs below are still set.
                                recordId = storedId;
                            }
                        }

                        value = null;
                        nextId = -1;
                        nextValue = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Stores one entry keyed by record id and key, with its value, code and next id and value,
        /// through a plain procedure command without session identity. On failure the error handler
        /// receives the record id parameter, which is input only here, and the exception is
        /// rethrown.
        /// </summary>
        public void InsertUsageRecord( long recordId, long key, long value, int code, int nextId, long nextValue )
        {
            using ( ReliableSqlConnection connection = new ReliableSqlConnection( this.ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy ) )
            {
                connection.Open();
                using ( SqlCommand command = CreateCommand( StringDecoder.Decode( "ᓍᓋᓘᒗᓕᓒᓌᒼᓎᓝᒾᓜᓎᒿᓘᓕᓞᓖᓎᒭᓊᓝᓊ" ), connection ) )
                {
                    SqlParameter recordParameter = command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒲᓍ" ), recordId );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒽᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗᒲᓍ" ), key );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒻᓎᓖᓊᓒᓗᓒᓗᓐ" ), value );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒬᓑᓊᓕᓕᓎᓗᓐᓎ" ), code );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒻᓘᓕᓕᓘᓟᓎᓛᒲᓍ" ), nextId );
                    command.Parameters.AddWithValue( StringDecoder.Decode( "ᒩᓙᒻᓘᓕᓕᓘᓟᓎᓛᒻᓎᓖᓊᓒᓗᓒᓗᓐ" ), nextValue );
                    try
                    {
                        connection.ExecuteCommand( command );
                    }
                    catch ( Exception exception )
                    {
                        this.HandleSqlError( exception, recordParameter );
                        throw;
                    }
                }
            }
        }
    }
}
