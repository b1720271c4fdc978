/*
 * Reads and updates license usage counts in a SQL Server database through stored procedures, using
 * retrying connections. The usage-changing methods follow the same path: they build the detail
 * lines the activation may consume, send them as a table-valued parameter, and turn the returned
 * result set into a LicenseUsageDetailCollection through ReadUsageDetails. A static flag is
 * cleared before each database round trip and set only when a volume update returns its reader, so
 * it is shared by every instance. UseVolume ties its retries to a pooled commit tracker, so that
 * after a failure it can still return fresh usage if the work was committed. PrepareUsageCommand
 * reuses ReadLicenseUsage to seed detail rows through a caller-supplied command.
 */
using Galtarix.Licensing.Activation;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace Galtarix.Licensing
{
	internal partial class LicenseUsageRepository
	{
		private readonly string connectionString;

		/// <summary>
		/// Static, so every repository instance and thread reads and writes the same value; only
		/// UseVolume sets it to true.
		/// </summary>
		private static bool usageUpdateActive;

		public LicenseUsageRepository(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public static bool IsUsageUpdateActive()
		{
			return usageUpdateActive;
		}

		protected static void SetUsageUpdateActive(bool i)
		{
			usageUpdateActive = i;
		}

		/// <summary>
		/// Without a serial number, no database call is made and an empty collection is returned.
		/// Otherwise only the activation's volume licenses are passed on, for the detail reader to
		/// use.
		/// </summary>
		public LicenseUsageDetailCollection ReadActivationUsage(LicenseActivator i)
		{
			if (string.IsNullOrEmpty(i.GetSerialNumber()))
			{
				return new LicenseUsageDetailCollection();
			}
			return ReadLicenseUsage(i.SystemActivationId, i.GetLicenses().OfType<VolumeLicense>(), i.DbServerDateTime);
		}

		public virtual LicenseUsageDetailCollection ReadLicenseUsage(Guid systemActivationId, IEnumerable<VolumeLicense> volumes, DateTime dbServerDateTime)
		{
			// Cleared before the read, so a caller sees false while any usage call is in flight.
			SetUsageUpdateActive(false);
			using (ReliableSqlConnection reliableSqlConnection = new ReliableSqlConnection(connectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
			{
				reliableSqlConnection.Open();
				using (SqlCommand sqlCommand = reliableSqlConnection.CreateCommand())
				{
					sqlCommand.CommandText = "p_ReadLicenseUsage";
					sqlCommand.CommandType = CommandType.StoredProcedure;
					sqlCommand.Parameters.Add(new SqlParameter("@SystemActivationId", systemActivationId));
					using (DataReaderWrapper reader = new DataReaderWrapper(reliableSqlConnection.ExecuteCommand<IDataReader>(sqlCommand)))
					{
						// -1 is the license-id argument passed when no single license is being
						// used; the volume licenses are copied to an array for the reader.
						return ReadUsageDetails(reader, volumes.ToArray(), dbServerDateTime, -1);
					}
				}
			}
		}

		public virtual LicenseUsageDetailCollection UseSharedStationOnPremise(LicenseActivator activation, int licenseId, long usageCount, string deploymentType, ref List<LicenseRecord> previousUsageDetails, out long newTotalUsageCount, ref Guid rowVersion)
		{
			IList<StationLicense> list = activation.GetLicenses().OfType<StationLicense>().ToList();
			LicenseUsageDetailCollection possibleDetailLines = LicenseUsageDetailData.GetPossibleDetailLines(activation.ActivationRecord, licenseId, list);
			SetUsageUpdateActive(false);
			using (ReliableSqlConnection reliableSqlConnection = new ReliableSqlConnection(connectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
			{
				reliableSqlConnection.Open();
				using (SqlCommand sqlCommand = reliableSqlConnection.CreateCommand())
				{
					sqlCommand.CommandText = "p_UseSharedStationLicenseOnPremise";
					sqlCommand.CommandType = CommandType.StoredProcedure;
					sqlCommand.Parameters.AddWithValue("@SystemActivationId", activation.SystemActivationId);
					sqlCommand.Parameters.AddWithValue("@ActivationId", activation.ActivationRecord.ActivationId);
					sqlCommand.Parameters.AddWithValue("@LicenseId", licenseId);
					sqlCommand.Parameters.AddWithValue("@UsageCount", usageCount);
					sqlCommand.Parameters.AddWithValue("@DeploymentType", deploymentType);
					// The output parameter is kept so that its value can be read once the reader
					// has been disposed; SqlClient fills output values only after the reader is
					// closed.
					SqlParameter sqlParameter = sqlCommand.Parameters.Add(new SqlParameter("@OutNewTotalUsageCount", SqlDbType.BigInt) { Direction = ParameterDirection.Output });
					// The possible detail lines go in under the @ActivationDataRowVersion name as
					// a structured table-valued parameter, since AddWithValue with a DataTable
					// maps to that type.
					sqlCommand.Parameters.AddWithValue("@ActivationDataRowVersion", CreateDetailLinesTable(possibleDetailLines));
					sqlCommand.Parameters.AddWithValue("@PreviousUsageDetailRows", CreatePreviousUsageTable(previousUsageDetails));
					try
					{
						LicenseUsageDetailCollection result;
						using (DataReaderWrapper reader = new DataReaderWrapper(reliableSqlConnection.ExecuteCommand<IDataReader>(sqlCommand)))
						{
							// The first result set holds usage records and the second holds usage
							// details, so NextResult must come between the two reads.
							previousUsageDetails = ReadUsageRecords(reader);
							reader.NextResult();
							VolumeLicense[] volumesToReturn = activation.GetLicenses().OfType<VolumeLicense>().ToArray();
							result = ReadUsageDetails(reader, volumesToReturn, activation.DbServerDateTime, licenseId);
						}
						// This is read after the using block has closed the reader, which is when
						// SqlClient has set the output value.
						newTotalUsageCount = (long)sqlParameter.Value;
						return result;
					}
					catch (Exception e)
					{
						// Every failure is logged with the license and activation and then
						// rethrown unchanged.
						LogUsageError(e, licenseId, activation);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// This is like the on-premise variant, but it can reserve usage on a second station
		/// license and does not return usage records or a total.
		/// </summary>
		public virtual LicenseUsageDetailCollection UseSharedStation(LicenseActivator activation, int licenseId, long usageCount, StationLicense reserveLicense, long reserveUsageCount)
		{
			IList<StationLicense> list = activation.GetLicenses().OfType<StationLicense>().ToList();
			LicenseUsageDetailCollection possibleDetailLines = LicenseUsageDetailData.GetPossibleDetailLines(activation.ActivationRecord, licenseId, list);
			SetUsageUpdateActive(false);
			using (ReliableSqlConnection reliableSqlConnection = new ReliableSqlConnection(connectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
			{
				reliableSqlConnection.Open();
				using (SqlCommand sqlCommand = reliableSqlConnection.CreateCommand())
				{
					sqlCommand.CommandText = "p_UseLocalSharedStationLicense";
					sqlCommand.CommandType = CommandType.StoredProcedure;
					sqlCommand.Parameters.AddWithValue("@SystemActivationId", activation.SystemActivationId);
					sqlCommand.Parameters.AddWithValue("@ActivationId", activation.ActivationRecord.ActivationId);
					sqlCommand.Parameters.AddWithValue("@LicenseId", licenseId);
					sqlCommand.Parameters.AddWithValue("@UsageCount", usageCount);
					// When there is no reserve license, the reserve id, days and occurrences are
					// sent as 0. The reserve usage count is passed through as given.
					sqlCommand.Parameters.AddWithValue("@reserveLicenseId", (reserveLicense != null) ? reserveLicense.LicenseID : 0);
					sqlCommand.Parameters.AddWithValue("@reserveUsageCount", reserveUsageCount);
					sqlCommand.Parameters.AddWithValue("@reserveDays", (reserveLicense != null) ? reserveLicense.ReserveDays : 0);
					sqlCommand.Parameters.AddWithValue("@reserveOccurrencesPerYear", (reserveLicense != null) ? reserveLicense.ReserveOccurrencesPerYear : 0);
					sqlCommand.Parameters.AddWithValue("@ActivationDataRowVersion", CreateDetailLinesTable(possibleDetailLines));
					try
					{
						using (DataReaderWrapper reader = new DataReaderWrapper(reliableSqlConnection.ExecuteCommand<IDataReader>(sqlCommand)))
						{
							// The first result set is skipped without being read; only the second
							// is turned into details.
							reader.NextResult();
							VolumeLicense[] volumesToReturn = activation.GetLicenses().OfType<VolumeLicense>().ToArray();
							return ReadUsageDetails(reader, volumesToReturn, activation.DbServerDateTime, licenseId);
						}
					}
					catch (Exception e)
					{
						LogUsageError(e, licenseId, activation);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Builds the candidate lines from the main license and the rollover license, main lines
		/// first. It drops lines that existing usage has already filled, and increments usage only
		/// if any line remains and the increment is positive. Otherwise it just returns the current
		/// usage.
		/// </summary>
		public virtual LicenseUsageDetailCollection UseVolume(LicenseActivator activation, LicenseUsageDetailCollection existingUse, VolumeLicense licenseType, VolumeLicense rolloverType, long usageIncrement)
		{
			VolumeLicense[] volumesToReturn = activation.GetLicenses().OfType<VolumeLicense>().ToArray();
			LicenseUsageDetailCollection licenseUsageDetailCollection = null;
			if (licenseType != null)
			{
				licenseUsageDetailCollection = LicenseUsageDetailData.GetPossibleDetailLines(activation.ActivationRecord, activation.DbServerDateTime, licenseType);
			}
			if (rolloverType != null)
			{
				LicenseUsageDetailCollection possibleDetailLines = LicenseUsageDetailData.GetPossibleDetailLines(activation.ActivationRecord, activation.DbServerDateTime, rolloverType);
				if (licenseUsageDetailCollection == null)
				{
					licenseUsageDetailCollection = possibleDetailLines;
				}
				else
				{
					licenseUsageDetailCollection.AddRange(possibleDetailLines);
				}
			}
			if (licenseUsageDetailCollection != null && existingUse != null)
			{
				// A line is kept if no existing entry has the same Key, or if that entry's
				// UsageCount is below MaxUsage. For example, with MaxUsage 100 a line is kept at
				// 99 and dropped at 100. SingleOrDefault throws if existingUse holds two entries
				// with the same Key.
				IEnumerable<LicenseUsageDetailData> availableLines = (from possibleLine in licenseUsageDetailCollection
				select new
				{
					possibleLine = possibleLine,
					existing = existingUse.SingleOrDefault((LicenseUsageDetailData x) => x.Key == possibleLine.Key)
				}).Where(i => i.existing == null || i.existing.UsageCount < i.possibleLine.MaxUsage).Select(i => i.possibleLine);
				licenseUsageDetailCollection = new LicenseUsageDetailCollection();
				licenseUsageDetailCollection.AddRange(availableLines.ToList());
			}
			// This returns without writing anything when no line is available or the increment is
			// zero or negative.
			if (licenseUsageDetailCollection == null || !licenseUsageDetailCollection.Any() || usageIncrement <= 0)
			{
				return ReadLicenseUsage(activation.SystemActivationId, volumesToReturn, activation.DbServerDateTime);
			}
			DataTable possibleDetails = CreateDetailLinesTable(licenseUsageDetailCollection);
			SetUsageUpdateActive(false);
			// The pooled CommitCounterExecution is the object whose IsCommitted flag records
			// whether the increment took effect. Its InstanceId is also sent to the procedure.
			using (CommitCounterExecution disposable = ConnectionPool.AcquireConnection())
			{
				RetryPolicy retryPolicy = RetryPolicySettings.SqlRetryPolicy;
				// The default SQL retry policy is rebuilt around a detection strategy that is
				// given the commit tracker. The connection then retries with the same back-off,
				// and the catch block can ask whether the work was committed.
				ExactlyOnceDetectionStrategy errorDetectionStrategy = new ExactlyOnceDetectionStrategy(retryPolicy.ErrorDetectionStrategy, disposable);
				RetryPolicy connectionRetryPolicy = new RetryPolicy(errorDetectionStrategy, retryPolicy.RetryStrategy);
				using (ReliableSqlConnection reliableSqlConnection = new ReliableSqlConnection(connectionString, connectionRetryPolicy, connectionRetryPolicy))
				{
					reliableSqlConnection.Open();
					try
					{
						using (SqlCommand sqlCommand = reliableSqlConnection.CreateCommand())
						{
							sqlCommand.CommandText = "p_UseLocalVolumeLicense";
							sqlCommand.CommandType = CommandType.StoredProcedure;
							sqlCommand.Parameters.Add(new SqlParameter("@SystemActivationId", activation.SystemActivationId));
							// The activation id is sent as an upper-case string, not as a Guid.
							sqlCommand.Parameters.Add(new SqlParameter("@ActivationId", activation.ActivationRecord.ActivationId.ToString().ToUpper()));
							sqlCommand.Parameters.Add(new SqlParameter("@ActivationDataRowVersion", possibleDetails));
							sqlCommand.Parameters.Add(new SqlParameter("@UsageIncrement", usageIncrement));
							sqlCommand.Parameters.Add(new SqlParameter("@ret_version_number", disposable.InstanceId));
							sqlCommand.Parameters.Add(new SqlParameter("@SystemActivationId_out", disposable.InstanceId));
							sqlCommand.Parameters.Add(new SqlParameter("@DoEmergencyRestore", false));
							using (DataReaderWrapper reader = new DataReaderWrapper(reliableSqlConnection.ExecuteCommand<IDataReader>(sqlCommand)))
							{
								// Set only once the procedure has returned a reader, before its
								// results are read.
								SetUsageUpdateActive(true);
								LicenseUsageDetailCollection result = ReadUsageDetails(reader, volumesToReturn, activation.DbServerDateTime, licenseType?.LicenseID ?? (-1));
								// The same reader is passed on after the details have been read,
								// so that RecordUsageIncrement works on whatever result the detail
								// read leaves current.
								RecordUsageIncrement(reader, activation.SystemActivationId, volumesToReturn, usageIncrement);
								reader.Close();
								// The tracker is marked committed only after the reader has been
								// read and closed without an exception.
								disposable.IsCommitted = true;
								return result;
							}
						}
					}
					catch (Exception e)
					{
						// Reaching this point means at least one of licenseType and rolloverType
						// was non-null, because with both null the method returns earlier. This
						// keeps rolloverType.LicenseID from being dereferenced on null.
						LogUsageError(e, licenseType?.LicenseID ?? rolloverType.LicenseID, activation);
						disposable.IsCommitted = errorDetectionStrategy.IsCommitted;
						// If the detection strategy reports a commit, the error is swallowed and
						// fresh usage is read from the database instead of rethrowing.
						if (!errorDetectionStrategy.IsCommitted)
						{
							throw;
						}
						return ReadLicenseUsage(activation.SystemActivationId, volumesToReturn, activation.DbServerDateTime);
					}
				}
			}
		}

		private static DataTable CreateDetailLinesTable(IEnumerable<LicenseUsageDetailData> i)
		{
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("Row_Index", typeof(int));
			dataTable.Columns.Add("License_ID", typeof(int));
			dataTable.Columns.Add("Volume_type", typeof(int));
			dataTable.Columns.Add("Expiration_date", typeof(DateTime));
			dataTable.Columns.Add("Max_usage", typeof(long));
			dataTable.Columns.Add("Periodic_time", typeof(int));
			int num = 0;
			foreach (LicenseUsageDetailData item in i)
			{
				DataRow dataRow = dataTable.NewRow();
				dataRow["Row_Index"] = num++;
				dataRow["License_ID"] = item.LicenseId;
				dataRow["Volume_type"] = item.VolumeType;
				dataRow["Expiration_date"] = (item.ExpirationDate.HasValue ? ((object)item.ExpirationDate.Value) : DBNull.Value);
				dataRow["Max_usage"] = item.MaxUsage;
				dataRow["Periodic_time"] = item.PeriodTime;
				dataTable.Rows.Add(dataRow);
			}
			return dataTable;
		}

		/// <summary>
		/// A null list gives an empty table that still has all four columns, so the procedure
		/// always receives a table.
		/// </summary>
		private static DataTable CreatePreviousUsageTable(IEnumerable<LicenseRecord> i)
		{
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("License_ID", typeof(int));
			dataTable.Columns.Add("Usage_count", typeof(long));
			dataTable.Columns.Add("Exceeding_usage_count", typeof(long));
			dataTable.Columns.Add("UsageDetailRowVersion", typeof(Guid));
			if (i != null)
			{
				foreach (LicenseRecord item in i)
				{
					DataRow dataRow = dataTable.NewRow();
					// LicenseCount goes into License_ID, UsedUnits into Usage_count, TotalUnits
					// into Exceeding_usage_count and InstanceId into the row version.
					// ReadUsageRecords uses the same mapping in reverse.
					dataRow["License_ID"] = item.LicenseCount;
					dataRow["Usage_count"] = item.UsedUnits;
					dataRow["Exceeding_usage_count"] = item.TotalUnits;
					dataRow["UsageDetailRowVersion"] = item.InstanceId;
					dataTable.Rows.Add(dataRow);
				}
				return dataTable;
			}
			return dataTable;
		}

		/// <summary>
		/// Reads only the current result set until Read returns false, and leaves the reader on it.
		/// A caller must call NextResult to go on.
		/// </summary>
		internal static List<LicenseRecord> ReadUsageRecords(DataReaderWrapper i)
		{
			List<LicenseRecord> list = new List<LicenseRecord>();
			while (i.Read())
			{
				int licenseID = i.GetInt32ByName("License_ID");
				long usageCount = i.GetInt64ByName("Usage_count");
				long exceedingUsageCount = i.GetInt64ByName("Exceeding_usage_count");
				Guid usageDetailRowVersion = i.GetGuidByName("UsageDetailRowVersion");
				LicenseRecord item = new LicenseRecord
				{
					LicenseCount = licenseID,
					TotalUnits = exceedingUsageCount,
					UsedUnits = usageCount,
					InstanceId = usageDetailRowVersion
				};
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// ReadLicenseUsage runs on its own connection. The given command is turned into a text
		/// INSERT and run once for each usage line.
		/// </summary>
		internal void PrepareUsageCommand(DbCommand command, Guid systemActivationId, IEnumerable<VolumeLicense> volumesToReturn, DateTime dbServerDateTime)
		{
			// The array avoids enumerating the input more than once; an input that is already an
			// array is used as it is.
			VolumeLicense[] volumesToReturn2 = volumesToReturn as VolumeLicense[] ?? volumesToReturn.ToArray();
			LicenseUsageDetailCollection licenseUsageDetailCollection = ReadLicenseUsage(systemActivationId, volumesToReturn2, dbServerDateTime);
			command.CommandType = CommandType.Text;
			command.CommandText = "INSERT INTO tblKSAActivationDetail (activation_id, license_id, volume_type, expiration_date, usage_count) VALUES(@SystemActivationId, @LicenseId, @VolumeType, @ExpirationDate, @Usage)";

            // Each usage line is paired with the first volume license that has the same id, or
            // with null if none matches.
            var list = from x in licenseUsageDetailCollection
                       select new
                       {
                           usageLine = x,
                           license = (from v in volumesToReturn2
                                      where v.LicenseID == x.LicenseId
                                      select v).FirstOrDefault()
                       };
			foreach (var item in list)
			{
				long num = 0L;
				DateTime? expirationDate = null;
				switch (item.usageLine.VolumeType)
				{
				case VolumeType.Absolute:
					// A missing license or a non-positive maximum gives 0. For example,
					// AbsoluteVolumeMax 500 gives 500 and -1 gives 0.
					num = ((item.license != null && item.license.AbsoluteVolumeMax > 0) ? item.license.AbsoluteVolumeMax : 0);
					break;
				case VolumeType.Periodic:
					num = ((item.license != null && item.license.PeriodicVolumeMax > 0) ? item.license.PeriodicVolumeMax : 0);
					break;
				case VolumeType.Expiring:
					// An Expiring line without a date cannot be priced, so it stops the whole run.
					// Rows inserted before it stay written.
					if (!item.usageLine.ExpirationDate.HasValue)
					{
						throw new ApplicationException($"A usage line for {item.usageLine} has the Expiring volume type, but doesn't have an ExpirationDate.");
					}
					expirationDate = item.usageLine.ExpirationDate;
					// The amount depends on both the line's expiration date and the database
					// server time. With no matching license it is 0.
					num = ((item.license != null) ? item.license.GetExpirableAmount(expirationDate.Value, dbServerDateTime) : 0);
					break;
				}
				switch (item.usageLine.VolumeType)
				{
				case VolumeType.Absolute:
				case VolumeType.Periodic:
				case VolumeType.Expiring:
					InsertUsageLine(command, systemActivationId, item.usageLine.LicenseId, item.usageLine.VolumeType, expirationDate, num);
					break;
				// Station lines get no row here; any volume type not handled by either switch
				// throws.
				case VolumeType.Station:
				case VolumeType.StationReserve:
					break;
				default:
					throw new ApplicationException($"Unsupported volume type {item.usageLine.VolumeType}.");
				}
			}
		}

		private static void InsertUsageLine(DbCommand command, Guid systemActivationId, int licenseId, VolumeType volumeType, DateTime? expirationDate, long usage)
		{
			// The parameters are cleared on each call, so one command can be reused for every row;
			// the VolumeType enum is sent as its integer value.
			command.Parameters.Clear();
			command.Parameters.Add(new SqlParameter("@SystemActivationId", systemActivationId));
			command.Parameters.Add(new SqlParameter("@LicenseId", licenseId));
			command.Parameters.Add(new SqlParameter("@VolumeType", (int)volumeType));
			command.Parameters.Add(new SqlParameter("@ExpirationDate", (!expirationDate.HasValue) ? DBNull.Value : ((object)expirationDate)));
			command.Parameters.Add(new SqlParameter("@Usage", usage));
			command.ExecuteNonQuery();
		}
	}
}
