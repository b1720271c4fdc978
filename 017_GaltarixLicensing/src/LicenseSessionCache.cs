/*
 * Keeps one LicenseSessionCache per tenant and deployment type in MemoryCache.Default. Each entry
 * pairs a LicenseActivator with a LicenseUsageTracker built on the same connection string.
 * GetOrAddCached finds or creates the entry and then synchronizes both parts with the given
 * maximum age on every call, so a cached entry is refreshed rather than rebuilt. License checks go
 * through the activator: UseLicense validates a license and answers a challenge, and
 * CalculateRemainingVolume sets a volume license's limits against recorded usage. The nested
 * classes hold filter state and shared delegates for the LINQ queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using Galtarix.Licensing;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;
using Galtarix.SAL.Common;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling.Configuration;

namespace Galtarix.Licensing
{
  internal partial class LicenseSessionCache
  {
    private readonly LicenseActivator database;
    private readonly LicenseUsageTracker tracker;

    /// <summary>
    /// A new entry gets a default CacheItemPolicy, which sets no expiration, so it stays until it
    /// is removed or evicted.
    /// </summary>
    internal static LicenseSessionCache GetOrAddCached(
      string connectionString,
      string tenantCode,
      string deploymentType,
      TimeSpan maxAge)
    {
      string key = LicenseSessionCache.GetCacheKey(tenantCode, deploymentType);
      CacheItem item = MemoryCache.Default.GetCacheItem(key);
      LicenseSessionCache cache = (LicenseSessionCache) null;
      if (item != null)
        cache = item.Value as LicenseSessionCache;
      if (cache == null)
      {
        cache = new LicenseSessionCache(connectionString, tenantCode, deploymentType);
        MemoryCache.Default.AddOrGetExisting(key, (object) cache, new CacheItemPolicy());
      }
      cache.Synchronize(maxAge);
      return cache;
    }

    /// <summary>
    /// Both codes are lowercased, so lookups ignore case. A null code throws NullReferenceException
    /// on ToLower.
    /// </summary>
    private static string GetCacheKey(string tenantCode, string deploymentType)
    {
      return string.Format(StringDecoder.Decode("ᒴᓘᓏᓊᓡᒗᒵᓒᓌᓎᓗᓜᓎᒗᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒗᓤᒙᓦᒗᓤᒚᓦ"), (object) tenantCode.ToLower(), (object) deploymentType.ToLower());
    }

    /// <summary>
    /// Uses RetryPolicySettings.TaskTimeout2 as the maximum age passed to Synchronize.
    /// </summary>
    internal static LicenseSessionCache GetCached(string connectionString, string tenantCode, string deploymentType)
    {
      return LicenseSessionCache.GetOrAddCached(connectionString, tenantCode, deploymentType, RetryPolicySettings.TaskTimeout2);
    }

    /// <summary>
    /// Returns the removed instance, or null when there was no entry or the entry is not a
    /// LicenseSessionCache.
    /// </summary>
    internal static LicenseSessionCache RemoveCached(string tenantCode, string deploymentType)
    {
      string key = LicenseSessionCache.GetCacheKey(tenantCode, deploymentType);
      return MemoryCache.Default.Remove(key) as LicenseSessionCache;
    }

    /// <summary>
    /// Removes every entry in MemoryCache.Default, not only session caches.
    /// </summary>
    internal static void ClearCache()
    {
      foreach (KeyValuePair<string, object> keyValuePair in (IEnumerable<KeyValuePair<string, object>>) MemoryCache.Default)
        MemoryCache.Default.Remove(keyValuePair.Key);
    }

    /// <summary>
    /// The tracker is built on the activator just created, so both serve the same tenant and
    /// deployment type.
    /// </summary>
    private LicenseSessionCache(string connectionString, string tenantCode, string deploymentType)
    {
      this.database = new LicenseActivator(connectionString, tenantCode, deploymentType);
      this.tracker = new LicenseUsageTracker(connectionString, this.Database);
    }

    /// <summary>
    /// Flushes pending usage before saving the new license text, then synchronizes the tracker with
    /// a zero maximum age.
    /// </summary>
    public void Refresh(string licenseText)
    {
      this.tracker.Flush();
      this.Database.SaveLicenseText(licenseText);
      this.tracker.Synchronize(TimeSpan.Zero);
    }

    public LicenseActivator Database
    {
      get
      {
        return this.database;
      }
    }

    public int StateVersion
    {
      get
      {
        // The sum wraps into the int range with a modulo. For example, id hash 5 plus sync time
        // ticks 2147483650 gives 2147483655 % 2147483647 = 8. A negative sum stays negative.
        return (int) ((this.database.GetActivationId().GetHashCode() + this.tracker.GetLastSyncTime.Ticks) % (long) int.MaxValue);
      }
    }

    /// <summary>
    /// The activator is synchronized before the tracker, each with the same maximum age.
    /// </summary>
    private void Synchronize(TimeSpan maxAge)
    {
      this.database.Synchronize(maxAge);
      this.tracker.Synchronize(maxAge);
    }

    /// <summary>
    /// Counts licenses that are not one of the six types IsCountable excludes. The predicate
    /// delegate is created on first use and kept in a static field.
    /// </summary>
    public int CountVisibleLicenses()
    {
      return this.Database.GetLicenses().Count<LicenseType>(LicenseSessionCache.LicenseFilters.cachedCountableFilter ?? (LicenseSessionCache.LicenseFilters.cachedCountableFilter = new Func<LicenseType, bool>(LicenseSessionCache.LicenseFilters.Instance.IsCountable)));
    }

    /// <summary>
    /// On a validation error, returns false and leaves challenge unchanged. Otherwise challenge is
    /// replaced by the ChallengeResponse server response for this license, with zero passed for
    /// both long values.
    /// </summary>
    public bool UseLicense(int licenseId, ref int challenge, out Exception error)
    {
      this.ValidateLicense(licenseId, out error);
      if (error != null)
        return false;
      ChallengeResponse response = new ChallengeResponse(challenge);
      response.UseLicense(licenseId, 0L, 0L);
      challenge = response.ServerResponse;
      return true;
    }

    /// <summary>
    /// When the activator lacks the license, it is loaded, then looked up as a station license, and
    /// created if still absent; a created license returns at once. An expiration license is checked
    /// against the server time. A failed check sets error but still returns the license.
    /// </summary>
    private LicenseType ValidateLicense(int licenseId, out Exception error)
    {
      error = (Exception) null;
      LicenseType license = this.Database.GetLicense(licenseId);
      if (license == null)
      {
        this.LoadLicense(licenseId, out error);
        if (error != null)
          return (LicenseType) null;
        license = this.FindStationLicense(licenseId);
        if (license == null)
          return this.CreateLicense(licenseId, out error);
      }
      ExpirationLicense expiration = license as ExpirationLicense;
      if (expiration != null)
        expiration.Validate(this.database.GetServerTime(), out error);
      return license;
    }

    /// <summary>
    /// Discards the unit and usage outputs of ComputeRemainingVolume and returns only the volume;
    /// challenge passes through by reference.
    /// </summary>
    public long GetRemainingVolume(int licenseId, long amount, ref int challenge)
    {
      int unit = 0;
      long usage = 0;
      return this.ComputeRemainingVolume(licenseId, amount, out unit, out usage, ref challenge);
    }

    /// <summary>
    /// Returns -1 for a negative id or a license the activator does not have; a license of another
    /// type makes the cast throw. Example: PeriodicVolumeMax 100, AbsoluteVolumeMax -1 (clamped to
    /// 0) and expirable volumes 20 and 30 give a total of 150. Usage rows summing to 40 then give
    /// 110, and usage above 150 gives 0.
    /// </summary>
    private long CalculateRemainingVolume(
      IEnumerable<LicenseUsageDetailData> usageDetails,
      int licenseId)
    {
      LicenseSessionCache.UsageLicenseFilter filter = new LicenseSessionCache.UsageLicenseFilter();
      filter.licenseId = licenseId;
      if (filter.licenseId < 0)
        return -1L;
      VolumeLicense license = (VolumeLicense) this.Database.GetLicense(filter.licenseId);
      if (license == null)
        return -1L;
      long used = usageDetails.Where<LicenseUsageDetailData>(new Func<LicenseUsageDetailData, bool>(filter.MatchesUsageLicense)).Sum<LicenseUsageDetailData>(LicenseSessionCache.LicenseFilters.cachedUsageCount ?? (LicenseSessionCache.LicenseFilters.cachedUsageCount = new Func<LicenseUsageDetailData, long>(LicenseSessionCache.LicenseFilters.Instance.GetUsageCount)));
      long total = Math.Max(0L, license.PeriodicVolumeMax) + Math.Max(0L, license.AbsoluteVolumeMax) + license.GetVisibleExpirableVolumes(this.database.GetServerTime()).Sum<KeyValuePair<DateTime, long>>(LicenseSessionCache.LicenseFilters.cachedVolumeValue ?? (LicenseSessionCache.LicenseFilters.cachedVolumeValue = new Func<KeyValuePair<DateTime, long>, long>(LicenseSessionCache.LicenseFilters.Instance.GetVolumeValue)));
      return Math.Max(0L, total - used);
    }

    /// <summary>
    /// Rethrows any error the tracker has stored.
    /// </summary>
    private void CheckPendingError()
    {
      this.tracker.ThrowPendingError();
    }

    private void ReleaseMachine()
    {
      this.Database.ReleaseMachine();
    }

    private void NoOperation()
    {
    }

    /// <summary>
    /// Stamps the activation record with the activator's current server time.
    /// </summary>
    private void UpdateActivationTime()
    {
      this.Database.ActivationRecord.SetServerTime(this.database.GetServerTime());
    }

    /// <summary>
    /// Each static delegate field is filled on first use and then reused, with Instance as its
    /// target. IsChargeable applies the same test as IsCountable.
    /// </summary>
    [Serializable]
    private sealed class LicenseFilters
    {
      public static Func<LicenseType, bool> cachedCountableFilter;
      public static Func<LicenseType, bool> cachedVisibleFilter;
      public static Func<StationLicense, bool> cachedStationFilter;
      public static Func<StationLicense, long> cachedStationUnit;
      public static Func<LicenseUsageDetailData, long> cachedUsageCount;
      public static Func<KeyValuePair<DateTime, long>, long> cachedVolumeValue;

      public static readonly LicenseSessionCache.LicenseFilters Instance = new LicenseSessionCache.LicenseFilters();

      internal bool IsCountable(LicenseType license)
      {
        return !(license is LicenseName) && !(license is LicenseHeader) && !(license is LicenseChecksum) && !(license is MachineIdLicense) && !(license is Expiration) && !(license is DateUnlock);
      }

      internal bool IsChargeable(LicenseType license)
      {
        return !(license is LicenseName) && !(license is LicenseHeader) && !(license is LicenseChecksum) && !(license is MachineIdLicense) && !(license is Expiration) && !(license is DateUnlock);
      }

      internal bool HasStation(StationLicense station)
      {
        return station != null;
      }

      internal long GetUnit(StationLicense station)
      {
        return station.Unit;
      }

      internal long GetUsageCount(LicenseUsageDetailData detail)
      {
        return detail.UsageCount;
      }

      internal long GetVolumeValue(KeyValuePair<DateTime, long> entry)
      {
        return entry.Value;
      }
    }

    /// <summary>
    /// Matches usage rows whose LicenseId equals licenseId, the same test as UsageLicenseFilter.
    /// </summary>
    private sealed class LicenseIdFilter
    {
      public int licenseId;

      internal bool MatchesLicense(LicenseUsageDetailData detail)
      {
        return detail.LicenseId == this.licenseId;
      }
    }

    /// <summary>
    /// Matches stations whose LicenseID is in equivalentIds; a null array makes Contains throw.
    /// </summary>
    private sealed class EquivalentStationFilter
    {
      public int[] equivalentIds;

      internal bool IsEquivalent(StationLicense station)
      {
        return ((IEnumerable<int>) this.equivalentIds).Contains<int>(station.LicenseID);
      }
    }

    /// <summary>
    /// Returns the first station with the given LicenseID, or null when none matches.
    /// </summary>
    private sealed class StationLookup
    {
      public IList<StationLicense> stations;

      internal StationLicense FindStation(int id)
      {
        LicenseSessionCache.StationIdFilter filter = new LicenseSessionCache.StationIdFilter();
        filter.id = id;
        return this.stations.FirstOrDefault<StationLicense>(new Func<StationLicense, bool>(filter.MatchesStationId));
      }
    }

    private sealed class StationIdFilter
    {
      public int id;

      internal bool MatchesStationId(StationLicense station)
      {
        return station.LicenseID == this.id;
      }
    }

    private sealed class UsageLicenseFilter
    {
      public int licenseId;

      internal bool MatchesUsageLicense(LicenseUsageDetailData detail)
      {
        return detail.LicenseId == this.licenseId;
      }
    }
  }
}
