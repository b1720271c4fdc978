/*
 * Controls the licence background work at startup and shutdown. CheckLicense logs, and when a
 * connection string is configured it releases this machine's held activations and starts one
 * polling worker; IsInitialized becomes true either way. Shutdown clears the flag before stopping
 * the pool's workers, then logs.
 */
using Galtarix.SAL.Common;

namespace Galtarix.Licensing
{
    internal class LicenseMonitor
    {
        #region Public methods / properties

        #region Startup

        public static void CheckLicense()
        {
            Logger.Log(Logger.LogType.Info, SharedData.Properties.Resources.ResourceText02);

            string connectionString = ConfigurationHolder.GetConfiguration().ConnectionString;
            if (!string.IsNullOrEmpty(connectionString))
            {
                // Releases connections held under this machine's MAC address before the worker
                // starts, and the count returned is logged.
                int activationsCount = ConnectionPool.ReleaseConnections(MachineId.MacAddress, connectionString);
                string logMessage = string.Format(SharedData.Properties.Resources.ResourceText08,
                                               activationsCount);
                Logger.Log(Logger.LogType.Info, logMessage);

                StartWorker();
            }

            IsInitialized = true;
        }

        internal static void StartWorker()
        {
            _configWatcherController.StartWorker();
        }

        #endregion

        #region Shutdown

        public static void Shutdown()
        {
            // Cleared before the workers stop, so IsInitialized is already false while they shut
            // down.
            IsInitialized = false;
            _configWatcherController.StopWorkers();

            Logger.Log(Logger.LogType.Info, SharedData.Properties.Resources.ResourceText03);
        }

        #endregion

        public static bool IsInitialized { get; private set; }

        #endregion

        #region Private fields

        /// <summary>
        /// A single pool shared by every caller; StartWorker and Shutdown both act on it.
        /// </summary>
        private static readonly WorkerPool _configWatcherController = new WorkerPool();

        #endregion
    }
}
