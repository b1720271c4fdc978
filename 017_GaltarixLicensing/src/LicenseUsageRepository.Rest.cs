using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;
using Galtarix.SAL.Common;
using System;
using System.Linq;

namespace Galtarix.Licensing
{
	internal partial class LicenseUsageRepository
	{
		/// <summary>
		/// Reads the usage rows of the current result set. A row is kept when its licence is among
		/// the volumes (and is the given one, unless that is -1) and the licence still offers its
		/// line; the line's maximum and period come from the licence.
		/// </summary>
		internal static LicenseUsageDetailCollection ReadUsageDetails(DataReaderWrapper reader, VolumeLicense[] volumes, DateTime dbServerDateTime, int licenseId)
		{
			LicenseUsageDetailCollection details = new LicenseUsageDetailCollection();
			while (reader.Read())
			{
				Guid systemActivationId = reader.GetGuidByName("System_activation_ID");
				int id = reader.GetInt32ByName("License_ID");
				VolumeType volumeType = reader.GetVolumeTypeByName("Volume_type");
				DateTime? expirationDate = reader.GetNullableDateTimeByName("Expiration_date");
				VolumeLicense volume = volumes.FirstOrDefault(i => i.LicenseID == id);
				if (volume == null || (licenseId != -1 && id != licenseId))
				{
					continue;
				}

				StationLicense station = volume as StationLicense;
				LicenseUsageDetailData possibleLine = (station != null ? LicenseUsageDetailData.GetStationLines(systemActivationId, station) : LicenseUsageDetailData.GetPossibleDetailLines(systemActivationId, dbServerDateTime, volume))
					.FirstOrDefault(i => i.VolumeType == volumeType && Nullable.Equals(i.ExpirationDate, expirationDate));
				if (possibleLine == null)
				{
					continue;
				}

				details.Add(new LicenseUsageDetailData(reader.GetGuidByName("Unique_ID"), systemActivationId, id, volumeType, expirationDate, reader.GetInt64ByName("Usage_count"),
					possibleLine.PeriodStart, reader.GetDateTimeByName("Updated"), reader.GetGuidByName("UsageDetailRowVersion"), possibleLine.MaxUsage, possibleLine.PeriodTime));
			}
			return details;
		}

		/// <summary>
		/// Writes the applied increment to the diagnostic log.
		/// </summary>
		private static void RecordUsageIncrement(DataReaderWrapper reader, Guid systemActivationId, VolumeLicense[] volumes, long usageIncrement)
		{
			using (SAKdbLog log = new SAKdbLog())
			{
				log.LogVariable("SystemActivationId", systemActivationId);
				log.LogVariable("Volume licenses", string.Join(",", volumes.Select(i => i.LicenseID)));
				log.LogVariable("Usage increment", usageIncrement);
			}
		}

		private static void LogUsageError(Exception e, int licenseId, LicenseActivator activation)
		{
			Logger.Log(Logger.LogType.Error, e, $"Using licence {licenseId} of activation {activation.ActivationRecord} failed: ");
		}
	}
}
