/*
 * Reads and writes license activation records for a tenant and deployment type through stored
 * procedures. Every read expects a result in two parts: first one row of database server details,
 * read by ReadServerInfo, then zero or more activation rows. ReadActivationRows turns those rows
 * into LicenseActivationData and stamps each with the server details. The public reads and
 * WriteLicenseNames each open a ReliableSqlConnection under the shared SQL retry policy.
 * WriteLicenseActivation and AcquireSession instead wrap a small request object in that policy, so
 * the whole operation is retried. The static IsLoading flag is shared by all instances; it is
 * cleared when an operation starts and set once results begin to be read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;
using Galtarix.SAL.Common;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Galtarix.Licensing
{
  internal partial class LicenseActivationStore
  {
    /// <summary>
    /// Used for every connection this store opens; it is set once in the constructor.
    /// </summary>
    private readonly string connectionString;

    public LicenseActivationStore(string connectionString) => (this.connectionString) = (connectionString);

    /// <summary>
    /// Static, so there is one flag for all instances and threads. Each public operation sets it
    /// false before connecting and true just before reading results. An exception while connecting
    /// or executing therefore leaves it false, while one thrown during reading leaves it true.
    /// </summary>
    public static bool IsLoading { get; protected set; }

    /// <summary>
    /// Returns every activation row for the deployment type, with no tenant filter. An empty second
    /// result set gives an empty list.
    /// </summary>
    public virtual IList<LicenseActivationData> ReadAllLicenseActivations(
      string deploymentType)
    {
      IsLoading = false;
      // The same retry policy is given for both connection retries and command retries.
      using (ReliableSqlConnection connection = new ReliableSqlConnection(this.connectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
      {
        connection.Open();
        using (SqlCommand command = connection.CreateCommand())
        {
          command.CommandText = StringDecoder.Decode("ᓕᓒᓌᒻᓎᓊᓍᒵᓒᓌᒪᓌᓝᓒᓟᓊᓝᓎᓜ");
          command.CommandType = CommandType.StoredProcedure;
          command.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᓙᒭᓎᓙᓕᓘᓢᓖᓎᓗᓝᒽᓢᓙᓎ"), (object) deploymentType));
          // The IDataReader covers both result sets; the wrapper supplies the by-name getters used
          // by the readers below.
          using (DataReaderWrapper reader = new DataReaderWrapper(connection.ExecuteCommand<IDataReader>((IDbCommand) command)))
          {
            IsLoading = true;
            return this.ReadActivations(reader, deploymentType);
          }
        }
      }
    }

    /// <summary>
    /// Never returns null: when no row matches the tenant, ReadActivation returns a placeholder
    /// record instead.
    /// </summary>
    public virtual LicenseActivationData ReadLicenseActivation(
      string tenantCode,
      string deploymentType)
    {
      IsLoading = false;
      using (ReliableSqlConnection connection = new ReliableSqlConnection(this.connectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
      {
        connection.Open();
        using (SqlCommand command = connection.CreateCommand())
        {
          command.CommandText = StringDecoder.Decode("ᓕᓒᓌᒻᓎᓊᓍᒵᓒᓌᒪᓌᓝᓒᓟᓊᓝᓎ");
          command.CommandType = CommandType.StoredProcedure;
          command.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᓙᒽᓎᓗᓊᓗᓝᒬᓘᓍᓎ"), (object) tenantCode));
          command.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᓙᒭᓎᓙᓕᓘᓢᓖᓎᓗᓝᒽᓢᓙᓎ"), (object) deploymentType));
          using (DataReaderWrapper reader = new DataReaderWrapper(connection.ExecuteCommand<IDataReader>((IDbCommand) command)))
          {
            IsLoading = true;
            return this.ReadActivation(reader, tenantCode, deploymentType);
          }
        }
      }
    }

    /// <summary>
    /// Server details must be read first, because ReadActivationRows advances to the next result
    /// set. All rows are built, and the first whose tenant and deployment type match the filter is
    /// chosen.
    /// </summary>
    private LicenseActivationData ReadActivation(DataReaderWrapper reader, string tenantCode, string deploymentType)
    {
      LicenseActivationStore.ActivationFilter filter = new LicenseActivationStore.ActivationFilter();
      filter.tenantCode = tenantCode;
      filter.deploymentType = deploymentType;
      string dbServerName;
      string dbName;
      DateTime dbServerDateTime;
      LicenseActivationData.DbEngineEditionEnum engineEdition;
      LicenseActivationData.DbProductVersionEnum productVersion;
      this.ReadServerInfo(reader, out engineEdition, out dbName, out productVersion, out dbServerDateTime, out dbServerName);
      LicenseActivationData activation = this.ReadActivationRows(reader, filter.deploymentType, dbServerName, dbName, dbServerDateTime, engineEdition, productVersion).FirstOrDefault<LicenseActivationData>(new Func<LicenseActivationData, bool>(filter.MatchesTenant));
      // The placeholder has empty Guids, a null serial number, activation code and names code,
      // DateTime.MinValue as update time and version 0. It still carries the real server details.
      if (activation == null)
        activation = new LicenseActivationData(Guid.Empty, filter.tenantCode, filter.deploymentType, dbServerName, dbName, dbServerDateTime, engineEdition, productVersion, (string) null, DateTime.MinValue, 0, (string) null, Guid.Empty, (string) null);
      return activation;
    }

    private IList<LicenseActivationData> ReadActivations(DataReaderWrapper reader, string deploymentType)
    {
      string dbServerName;
      string dbName;
      DateTime dbServerDateTime;
      LicenseActivationData.DbEngineEditionEnum engineEdition;
      LicenseActivationData.DbProductVersionEnum productVersion;
      this.ReadServerInfo(reader, out engineEdition, out dbName, out productVersion, out dbServerDateTime, out dbServerName);
      return this.ReadActivationRows(reader, deploymentType, dbServerName, dbName, dbServerDateTime, engineEdition, productVersion);
    }

    /// <summary>
    /// The result of Read is not checked, so the first result set must hold at least one row; its
    /// five columns are then read by name.
    /// </summary>
    private void ReadServerInfo(
      DataReaderWrapper reader,
      out LicenseActivationData.DbEngineEditionEnum engineEdition,
      out string dbName,
      out LicenseActivationData.DbProductVersionEnum productVersion,
      out DateTime dbServerDateTime,
      out string dbServerName)
    {
      reader.Read();
      engineEdition = reader.GetDbEngineEditionByName(StringDecoder.Decode("ᒭᓋᒮᓗᓐᓒᓗᓎᒮᓍᓒᓝᓒᓘᓗ"));
      dbName = reader.GetStringByName(StringDecoder.Decode("ᒭᓋᒷᓊᓖᓎ"));
      productVersion = reader.GetDbProductVersionByName(StringDecoder.Decode("ᒭᓋᒹᓛᓘᓍᓞᓌᓝᒿᓎᓛᓜᓒᓘᓗ"));
      dbServerDateTime = reader.GetDateTimeByName(StringDecoder.Decode("ᒭᓋᒼᓎᓛᓟᓎᓛᒭᓊᓝᓎᒽᓒᓖᓎ"));
      dbServerName = reader.GetStringByName(StringDecoder.Decode("ᒭᓋᒼᓎᓛᓟᓎᓛᒷᓊᓖᓎ"));
    }

    /// <summary>
    /// Each row's date is the server date plus the row's day offset. For example, server time T and
    /// an offset of 3 give T + 3 days, and a negative offset moves the date earlier. The deployment
    /// type and server fields come from the caller, not from the row.
    /// </summary>
    private IList<LicenseActivationData> ReadActivationRows(
      DataReaderWrapper reader,
      string deploymentType,
      string dbServerName,
      string dbName,
      DateTime dbServerDateTime,
      LicenseActivationData.DbEngineEditionEnum engineEdition,
      LicenseActivationData.DbProductVersionEnum productVersion)
    {
      // Moves past the server-details result set, so the rows are read from the second set.
      reader.NextResult();
      List<LicenseActivationData> activations = new List<LicenseActivationData>();
      while (reader.Read())
      {
        LicenseActivationData activation = new LicenseActivationData(reader.GetGuidByName(StringDecoder.Decode("ᒲᒭ")), reader.GetStringByName(StringDecoder.Decode("ᒽᓎᓗᓊᓗᓝᒬᓘᓍᓎ")), deploymentType, dbServerName, dbName, dbServerDateTime + TimeSpan.FromDays((double) reader.GetInt32ByName(StringDecoder.Decode("ᒭᓊᓢᓜᒸᓏᓏᓜᓎᓝ"))), engineEdition, productVersion, reader.GetStringByName(StringDecoder.Decode("ᒼᓎᓛᓒᓊᓕᒷᓞᓖᓋᓎᓛ")), reader.GetDateTimeByName(StringDecoder.Decode("ᒾᓙᓍᓊᓝᓎᓍ")), reader.GetInt32ByName(StringDecoder.Decode("ᒿᓎᓛᓜᓒᓘᓗ")), reader.GetStringByName(StringDecoder.Decode("ᒪᓌᓝᓒᓟᓊᓝᓒᓘᓗᒬᓘᓍᓎ")), reader.GetGuidByName(StringDecoder.Decode("ᒪᓌᓝᓒᓟᓊᓝᓒᓘᓗᒲᓍ")), reader.GetStringByName(StringDecoder.Decode("ᒷᓊᓖᓎᓜᒬᓘᓍᓎ")));
        activations.Add(activation);
      }
      return (IList<LicenseActivationData>) activations;
    }

    /// <summary>
    /// Stores the serial number, activation code, activation id and names code for the tenant. It
    /// reads the outcome back through ReadActivation, so the procedure must return the same two
    /// result sets as the reads.
    /// </summary>
    public virtual LicenseActivationData WriteLicenseNames(
      string serialNumber,
      string tenantCode,
      string deploymentType,
      string activationCode,
      Guid activationId,
      string namesCode)
    {
      IsLoading = false;
      using (ReliableSqlConnection connection = new ReliableSqlConnection(this.connectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
      {
        connection.Open();
        using (SqlCommand command = connection.CreateCommand())
        {
          command.CommandType = CommandType.StoredProcedure;
          command.CommandText = StringDecoder.Decode("ᓕᓒᓌᒾᓙᓍᓊᓝᓎᒵᓒᓌᒪᓌᓝᓒᓟᓊᓝᓎ");
          command.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᓙᒽᓎᓗᓊᓗᓝᒬᓘᓍᓎ"), (object) tenantCode));
          command.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᓙᒭᓎᓙᓕᓘᓢᓖᓎᓗᓝᒽᓢᓙᓎ"), (object) deploymentType));
          command.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᓙᒼᓎᓛᓒᓊᓕᒷᓞᓖᓋᓎᓛ"), (object) serialNumber));
          command.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᓙᒪᓌᓝᓒᓟᓊᓝᓒᓘᓗᒬᓘᓍᓎ"), (object) activationCode));
          command.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᓙᒪᓌᓝᓒᓟᓊᓝᓒᓘᓗᒲᓍ"), (object) activationId));
          // A null names code is sent as DBNull.Value, because ADO.NET does not send a parameter
          // whose Value is null.
          command.Parameters.Add(namesCode == null ? new SqlParameter(StringDecoder.Decode("ᓙᒷᓊᓖᓎᓜᒬᓘᓍᓎ"), (object) DBNull.Value) : new SqlParameter(StringDecoder.Decode("ᓙᒷᓊᓖᓎᓜᒬᓘᓍᓎ"), (object) namesCode));
          using (DataReaderWrapper reader = new DataReaderWrapper(connection.ExecuteCommand<IDataReader>((IDbCommand) command)))
          {
            IsLoading = true;
            return this.ReadActivation(reader, tenantCode, deploymentType);
          }
        }
      }
    }

    /// <summary>
    /// Captures the arguments in a WriteActivationRequest so a parameterless delegate can be run by
    /// the SQL retry policy. On a transient failure, all of WriteActivation runs again, including a
    /// new connection and transaction.
    /// </summary>
    public virtual LicenseActivationData WriteLicenseActivation(
      string serialNumber,
      DateTime dbServerDateTime,
      string tenantCode,
      string deploymentType,
      string activationCode,
      Guid activationId,
      string namesCode,
      IEnumerable<VolumeLicense> types)
    {
      LicenseActivationStore.WriteActivationRequest request = new LicenseActivationStore.WriteActivationRequest();
      request.owner = this;
      request.serialNumber = serialNumber;
      request.dbServerDateTime = dbServerDateTime;
      request.tenantCode = tenantCode;
      request.deploymentType = deploymentType;
      request.activationCode = activationCode;
      request.activationId = activationId;
      request.namesCode = namesCode;
      request.types = types;
      return RetryPolicySettings.SqlRetryPolicy.ExecuteAction<LicenseActivationData>(new Func<LicenseActivationData>(request.Invoke));
    }

    /// <summary>
    /// Runs ReadSession for the tenant and deployment type under the SQL retry policy, with
    /// SessionRequest carrying the arguments.
    /// </summary>
    internal ExtendedLicenseData AcquireSession(string tenantCode, string deploymentType)
    {
      LicenseActivationStore.SessionRequest request = new LicenseActivationStore.SessionRequest();
      request.owner = this;
      request.tenantCode = tenantCode;
      request.deploymentType = deploymentType;
      return RetryPolicySettings.SqlRetryPolicy.ExecuteAction<ExtendedLicenseData>(new Func<ExtendedLicenseData>(request.CreateSession));
    }

    /// <summary>
    /// Reached through WriteActivationRequest.Invoke, inside the retry policy.
    /// </summary>
    private LicenseActivationData WriteActivation(
      string serialNumber,
      DateTime dbServerDateTime,
      string tenantCode,
      string deploymentType,
      string activationCode,
      Guid activationId,
      string namesCode,
      IEnumerable<VolumeLicense> types)
    {
      IsLoading = false;
      // A plain SqlConnection is used here, so retries come from the outer policy rather than from
      // the connection.
      using (SqlConnection connection = new SqlConnection(this.connectionString))
      {
        connection.Open();
        SqlTransaction transaction = connection.BeginTransaction();
        // WriteLicenseNames opens its own connection, so this step is not part of the transaction
        // begun above. Its result supplies the SystemActivationId that keys the usage command.
        LicenseActivationData activation = this.WriteLicenseNames(serialNumber, tenantCode, deploymentType, activationCode, activationId, namesCode);
        using (SqlCommand command = connection.CreateCommand())
        {
          // A command on a connection with a pending local transaction must have that transaction
          // set before it runs. Setting it places whatever the command runs under the Commit
          // below.
          command.Transaction = transaction;
          ThreadContext.GetContext(this.connectionString).PrepareUsageCommand(command, activation.SystemActivationId, types, dbServerDateTime);
        }
        // If PrepareUsageCommand throws, Commit is skipped. Disposing the connection then rolls
        // back the pending volume writes and IsLoading stays false.
        transaction.Commit();
        IsLoading = true;
        return activation;
      }
    }

    /// <summary>
    /// Formats three values in this order: the activator's current activation id, the record's
    /// ActivationId and the record's Updated time.
    /// </summary>
    private static string FormatActivation(LicenseActivator activator)
    {
      return string.Format(StringDecoder.Decode("ᒬᓊᓌᓑᓎᒉᓕᓊᓜᓝᒉᓞᓙᓍᓊᓝᓎᓍᒣᒉᓤᒙᒣᒸᓦᒉᒪᓌᓝᓒᓟᓊᓝᓒᓘᓗᒲᒭᒣᒉᓤᒚᓦᒉᒾᓙᓍᓊᓝᓎᓍᒣᒉᓤᒛᒣᒸᓦᑶᑳ"), (object) activator.GetActivationId(), (object) activator.ActivationRecord.ActivationId, (object) activator.ActivationRecord.Updated);
    }

    /// <summary>
    /// Holds the tenant and deployment type for MatchesTenant. The tenant is compared ignoring case
    /// under the invariant culture; the deployment type is compared ignoring case by ordinal.
    /// </summary>
    private sealed class ActivationFilter
    {
      public string tenantCode;
      public string deploymentType;

      internal bool MatchesTenant(LicenseActivationData activation)
      {
        return string.Equals(activation.TenantCode, this.tenantCode, StringComparison.InvariantCultureIgnoreCase) && string.Equals(activation.DeploymentType, this.deploymentType, StringComparison.OrdinalIgnoreCase);
      }
    }

    /// <summary>
    /// Carries WriteLicenseActivation's arguments and the owning store, so Invoke can be passed to
    /// the retry policy as a Func.
    /// </summary>
    private sealed class WriteActivationRequest
    {
      public LicenseActivationStore owner;
      public string serialNumber;
      public DateTime dbServerDateTime;
      public string tenantCode;
      public string deploymentType;
      public string activationCode;
      public Guid activationId;
      public string namesCode;
      public IEnumerable<VolumeLicense> types;

      internal LicenseActivationData Invoke()
      {
        return this.owner.WriteActivation(this.serialNumber, this.dbServerDateTime, this.tenantCode, this.deploymentType, this.activationCode, this.activationId, this.namesCode, this.types);
      }
    }

    /// <summary>
    /// Carries the owning store, tenant and deployment type, so CreateSession can be passed to the
    /// retry policy as a Func.
    /// </summary>
    private sealed class SessionRequest
    {
      public LicenseActivationStore owner;
      public string tenantCode;
      public string deploymentType;

      internal ExtendedLicenseData CreateSession()
      {
        return this.owner.ReadSession(this.tenantCode, this.deploymentType);
      }
    }

    /// <summary>
    /// Both methods build the same text: the prefix, then the session's ToString, then a newline. A
    /// null session adds nothing between them, since concatenating a null string adds nothing.
    /// Instance is one shared object.
    /// </summary>
    [Serializable]
    private sealed class SessionKeyFormatter
    {
      public static Func<string, SALicSession, string> formatterFirst;
      public static Func<string, SALicSession, string> formatterSecond;

      public static readonly LicenseActivationStore.SessionKeyFormatter Instance = new LicenseActivationStore.SessionKeyFormatter();

      internal string FormatSessionEntry(string text, SALicSession session)
      {
        string prefix = text;
        SALicSession current = session;
        string description;
        if ((object) session == null)
        {
          description = (string) null;
        }
        else
        {
          description = current.ToString();
        }
        return prefix + description + Environment.NewLine;
      }

      internal string FormatSessionRecord(string text, SALicSession session)
      {
        string prefix = text;
        SALicSession current = session;
        string description;
        if ((object) session == null)
        {
          description = (string) null;
        }
        else
        {
          description = current.ToString();
        }
        return prefix + description + Environment.NewLine;
      }
    }
  }
}
