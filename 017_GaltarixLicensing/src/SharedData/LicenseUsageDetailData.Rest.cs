using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galtarix.Licensing.Activation.LicenseTypes;

namespace Galtarix.Licensing.SharedData
{
    internal partial class LicenseUsageDetailData
    {
        /// <summary>
        /// Orders the lines of a licence by how soon their amount lapses, which is the order in
        /// which usage takes them: stations and their reserve, the period's line, the expiring
        /// lines by day, and the absolute line last.
        /// </summary>
        private string TypeSortValue
        {
            get
            {
                int rank = VolumeType == VolumeType.Station ? 0 : VolumeType == VolumeType.StationReserve ? 1 : VolumeType == VolumeType.Periodic ? 2 : VolumeType == VolumeType.Expiring ? 3 : 4;
                return string.Format(CultureInfo.InvariantCulture, "{0:D10}-{1}-{2:yyyyMMdd}", LicenseId, rank, ExpirationDate);
            }
        }

        internal static LicenseUsageDetailCollection GetPossibleDetailLines(LicenseActivationData activation, DateTime dbServerDateTime, VolumeLicense licenseType)
        {
            return GetPossibleDetailLines(activation.SystemActivationId, dbServerDateTime, licenseType);
        }

        /// <summary>
        /// The lines of the station licence with this ID: one for its units, and one for its
        /// reserve when it has one, each as large as the units; none for an ID of no station.
        /// </summary>
        internal static LicenseUsageDetailCollection GetPossibleDetailLines(LicenseActivationData activation, int licenseId, IList<StationLicense> stations)
        {
            LicenseUsageDetailCollection detailLines = new LicenseUsageDetailCollection();
            foreach (StationLicense station in stations.Where(i => i.LicenseID == licenseId))
            {
                detailLines.AddRange(GetStationLines(activation.SystemActivationId, station));
            }

            return detailLines;
        }

        internal static IEnumerable<LicenseUsageDetailData> GetStationLines(Guid systemActivationId, StationLicense station)
        {
            yield return new LicenseUsageDetailData(systemActivationId, station.LicenseID, VolumeType.Station, null,
                maxUsage: station.Unit, periodTime: (VolumeLicense.PeriodEnum)(-1), periodStart: null);
            if (station.HasReserve)
            {
                yield return new LicenseUsageDetailData(systemActivationId, station.LicenseID, VolumeType.StationReserve, null,
                    maxUsage: station.Unit, periodTime: (VolumeLicense.PeriodEnum)(-1), periodStart: null);
            }
        }
    }
}
