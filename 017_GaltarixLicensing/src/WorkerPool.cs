/*
 * Starts licence polling workers up to a configured cap and stops them all at shutdown. Each
 * StartWorker call adds at most one worker, numbered by its position and using CommandTimeout2 as
 * its period. StopWorkers stops and drains every worker, then logs a warning for each licence
 * cache that still has a nonzero MinUnknown.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Galtarix.Licensing
{
    internal class WorkerPool
    {
        private readonly ConcurrentBag<LicensePollingWorker> tasks = new ConcurrentBag<LicensePollingWorker>();
        /// <summary>
        /// Once set it is never cleared, so the cap warning is logged only once for this pool's
        /// lifetime.
        /// </summary>
        private bool fullLogAlreadyDisplayed;

        #region public

        public void StartWorker()
        {
            AddWatcher(RetryPolicySettings.CommandTimeout2);
        }

        private void AddWatcher(TimeSpan period)
        {
            // With the default cap of four, a fifth StartWorker call adds nothing and returns.
            if (tasks.Count >= RetryPolicySettings.MaxRetryCount2)
            {
                if(!fullLogAlreadyDisplayed)
                {
                    Logger.Log(Logger.LogType.Warning,
                        string.Format(SharedData.Properties.Resources.ResourceText15, tasks.Count));

                    fullLogAlreadyDisplayed = true;
                }
                return;
            }
            // The worker's number is one more than the current count, so the first is 1, and it is
            // started before it is added to the bag.
            var newTask = new LicensePollingWorker(period, tasks.Count + 1);
            newTask.OnStart();
            tasks.Add(newTask);
            Logger.Log(Logger.LogType.Info, string.Format(SharedData.Properties.Resources.ResourceText01, tasks.Count));
        }

        public void StopWorkers()
        {
            // Stops every worker in parallel, and the drain that follows only begins once all
            // OnStop calls have finished.
            Parallel.ForEach(tasks, o => o.OnStop());
            LicensePollingWorker temp;
            // Emptying the bag resets Count to zero, so later StartWorker calls can add workers
            // again.
            while (tasks.TryTake(out temp)) { }
            LicenseCache.HasPendingUpdates();
            foreach (var cache in LicenseCache.GetAll())
            {
                var cacheName = string.Format(StringDecoder.Decode("ᓤᒙᓦᒉᓤᒚᓦ"), cache.LastUpdated, cache.Deployment);
                // Caches with MinUnknown equal to zero are skipped, so only those with a nonzero
                // value produce a warning.
                if(cache.MinUnknown != 0)
                    Logger.Log(Logger.LogType.Warning, string.Format(SharedData.Properties.Resources.ResourceText14, cacheName, cache.LicenseId, cache.MinUnknown));
            }
        }
        #endregion
    }
}
