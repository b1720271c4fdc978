using System;
using System.Linq;
using Galtarix.Licensing.Activation.Constants;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;
using Galtarix.SAL.Common;

namespace Galtarix.Licensing
{
  internal partial class LicenseSessionCache
  {
    /// <summary>
    /// Reads the activation again, for a licence that the held one lacks.
    /// </summary>
    private void LoadLicense(int licenseId, out Exception error)
    {
      error = (Exception) null;
      try
      {
        this.Database.RefreshActivation();
      }
      catch (Exception e)
      {
        error = e;
      }
    }

    private StationLicense FindStationLicense(int licenseId)
    {
      LicenseSessionCache.StationLookup lookup = new LicenseSessionCache.StationLookup();
      lookup.stations = this.Database.GetLicenses().OfType<StationLicense>().ToList();
      return lookup.FindStation(licenseId);
    }

    /// <summary>
    /// No line of the activation licenses the ID, so it is refused as not licensed.
    /// </summary>
    private LicenseType CreateLicense(int licenseId, out Exception error)
    {
      error = (Exception) new LicenseException(this, SALicErrorCodes.NotLicensed, LicenseType.GetLicenseName(licenseId));
      return (LicenseType) null;
    }

    /// <summary>
    /// Validates the licence, then answers the challenge with what remains of its volume after the
    /// cached usage; unit is the station count of a station licence, usage the amount used.
    /// </summary>
    private long ComputeRemainingVolume(int licenseId, long amount, out int unit, out long usage, ref int challenge)
    {
      Exception error;
      this.ValidateLicense(licenseId, out error);
      if (error != null)
        throw error;
      this.CheckPendingError();
      LicenseUsageDetailCollection lines = this.tracker.GetCachedLines();
      LicenseSessionCache.LicenseIdFilter filter = new LicenseSessionCache.LicenseIdFilter();
      filter.licenseId = licenseId;
      usage = lines.Where(filter.MatchesLicense).Sum(LicenseSessionCache.LicenseFilters.Instance.GetUsageCount);
      StationLicense station = this.FindStationLicense(licenseId);
      unit = station == null ? 0 : (int) LicenseSessionCache.LicenseFilters.Instance.GetUnit(station);
      long remaining = this.CalculateRemainingVolume(lines, licenseId);
      ChallengeResponse response = new ChallengeResponse(challenge);
      response.UseLicense(licenseId, amount, remaining);
      challenge = response.ServerResponse;
      return remaining;
    }
  }
}
