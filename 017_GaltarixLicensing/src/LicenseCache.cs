/*
 * Keeps one LicenseCache per license id in a static two-level concurrent dictionary keyed by the
 * activator's instance id. Activate reuses an entry only while it still belongs to the current
 * activation record and otherwise stores a new one. Find, GetCache and RemoveEntry handle lookup,
 * lazy creation and cleanup of the inner dictionaries, and the static walkers call Refresh on the
 * entries.
 */
using System.Linq;

namespace Galtarix.Licensing
{
	internal partial class LicenseCache {
		/// <summary>
		/// The outer key is the activator's instance id and the inner key is the license id. All
		/// instances share this dictionary, so every access goes through the concurrent methods.
		/// </summary>
		protected static readonly System.Collections.Concurrent.ConcurrentDictionary<System.Guid, System.Collections.Concurrent.ConcurrentDictionary<int, LicenseCache>> activationCache =
			new System.Collections.Concurrent.ConcurrentDictionary<System.Guid, System.Collections.Concurrent.ConcurrentDictionary<int, LicenseCache>>();

		private static System.Exception lastException;
		private readonly object syncRoot;
		private long commitCount;

		private readonly LicenseActivator activator;
		internal readonly int LicenseId;
		private System.Guid activationId;
		private string connectionString;
		
		private System.DateTime lastChecked;
		private Galtarix.Licensing.SharedData.LicenseUsageDetailCollection usageDetails;
		private System.DateTime lastUpdated;

		public static System.Exception LastException {
			get { return lastException; }
			protected set { lastException = value; }
		}

		protected LicenseCache(string connectionString, LicenseActivator activation, int licenseId) {
			syncRoot = new object();
			LastUpdated = System.DateTime.MinValue;
			ConnectionString = connectionString;
			activator = activation;
			LicenseId = licenseId;
			// Captured once here; Activate compares it with the activator's current record to
			// decide whether this entry is stale.
			activationId = activation.ActivationRecord.ActivationId;
		}
		// important for all properties that these are simple, high-performance, either connected to a cache or a readonly member

		public string ConnectionString {
			get { return connectionString; }
			private set { connectionString = value; }
		}
		public System.Guid ActivationId {
			get { return activator.GetActivationId(); }
		}
		public string Deployment {
			get { return activator.GetDeploymentType(); }
		}
		private System.DateTime LastChecked {
			get { return lastChecked; }
			set { lastChecked = value; }
		}
		public Galtarix.Licensing.SharedData.LicenseUsageDetailCollection UsageDetails {
			// Returns a clone so callers cannot change the cached collection; null stays null.
			get { return usageDetails == null ? (Galtarix.Licensing.SharedData.LicenseUsageDetailCollection)null : usageDetails.Clone(); }
			private set { usageDetails = value; }
		}
		public System.DateTime LastUpdated {
			get { return lastUpdated; }
			private set { lastUpdated = value; }
		}
		public long CommitCount {
			get { return commitCount; }
		}

		public static LicenseCache Activate(string connectionString, LicenseActivator activation, int licenseId) {
			// first, try fetch from cache if it still belongs to the current activation
			// otherwise, go straight to the generation and replace it in the cache
			var oCacheItem = Find(activation, licenseId);
			// For example, after a reactivation gives the record a new ActivationId, the old entry
			// fails this test and is replaced.
			if (oCacheItem != null && oCacheItem.activationId == activation.ActivationRecord.ActivationId)
				return oCacheItem;

			var oNewCacheItem = new LicenseCache(connectionString, activation, licenseId);
			// The update delegate ignores the existing value, so a stale entry, or one another
			// thread added meanwhile, is overwritten by the new one.
			return GetCache(activation).AddOrUpdate(
				licenseId,
				oNewCacheItem,
				(oDictionaryLicenseId, oLicenseCacheItem) => oNewCacheItem);
		}

		protected static System.Collections.Concurrent.ConcurrentDictionary<int, LicenseCache> GetCache(LicenseActivator activation) {
			System.Collections.Concurrent.ConcurrentDictionary<int, LicenseCache> result;
			if (activationCache.TryGetValue(activation.GetInstanceId(), out result))
				return result;

			// The update delegate keeps the existing value, so if another thread added a
			// dictionary after the TryGetValue miss, both callers share that one.
			result = activationCache.AddOrUpdate(
				activation.GetInstanceId(),
				new System.Collections.Concurrent.ConcurrentDictionary<int, LicenseCache>(),
				(oInstance, oLicenseCache) => oLicenseCache);
			return result;
		}

		protected static LicenseCache Find(LicenseActivator activation, int licenseId) {
			System.Collections.Concurrent.ConcurrentDictionary<int, LicenseCache> oLicenseCache;
			LicenseCache oCacheItem;
			if (activationCache.TryGetValue(activation.GetInstanceId(), out oLicenseCache) && oLicenseCache.TryGetValue(licenseId, out oCacheItem))
				return oCacheItem;

			return null;
		}

		protected static void Remove(LicenseCache cacheItem) {
			RemoveEntry(cacheItem.activator.GetInstanceId(), cacheItem.LicenseId);
		}

		protected static void RemoveEntry(System.Guid instanceId, int licenseId) {
			System.Collections.Concurrent.ConcurrentDictionary<int, LicenseCache> oLicenseCache;
			if (activationCache.TryGetValue(instanceId, out oLicenseCache)) {
				LicenseCache o;
				oLicenseCache.TryRemove(licenseId, out o);
				// An empty inner dictionary is dropped so that instance ids with no licenses do
				// not linger.
				if (oLicenseCache.Count == 0) {
					activationCache.TryRemove(instanceId, out oLicenseCache);
					// another thread may have added an entry in the meantime; put the collection back in that case
					if (oLicenseCache != null && oLicenseCache.Count > 0)
						activationCache.TryAdd(instanceId, oLicenseCache);
				}
			}
		}

		public static System.Collections.Generic.IEnumerable<LicenseCache> GetAll() {
			// Flattens all inner dictionaries into a list snapshot, so callers can enumerate it
			// while other threads change the cache.
			return activationCache.SelectMany(oLicenseCache => oLicenseCache.Value, (oLicenseCache, oEntry) => oEntry.Value).ToList();
		}

		public static void Invalidate(string connectionString, LicenseActivator activation, bool force = false) {
			// GetCache creates an empty dictionary when the activation has none, and in that case
			// this loop does nothing.
			foreach (var o in GetCache(activation).Values)
				o.Refresh(force);
		}

		/// <summary>
		/// The non-short-circuit | makes Refresh(false) run on every entry, even after one returns
		/// true. The result is true if any entry returned true, and false when the cache is empty.
		/// </summary>
		public static bool HasPendingUpdates() { return GetAll().Aggregate(false, (bCould, oCacheItem) => bCould | oCacheItem.Refresh(false)); }
	}
}
