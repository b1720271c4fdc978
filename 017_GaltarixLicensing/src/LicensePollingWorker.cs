/*
 * A background worker that keeps polling the license cache while any entry reports pending
 * updates. When a single check takes longer than the polling interval and the worker is not
 * stopping, it calls LicenseMonitor.StartWorker.
 */
namespace Galtarix.Licensing
{
	internal class LicensePollingWorker : Galtarix.SAL.Common.SABackgroundWorker {
		private int instanceId;
		public LicensePollingWorker(System.TimeSpan oPollingInterval, int instanceId) : base(oPollingInterval) { this.instanceId = instanceId; }
		protected override bool DoWork() {
			bool bNeedThread;
			do {
				var oStopWatch = new System.Diagnostics.Stopwatch();
				oStopWatch.Start();
				bNeedThread = HasPendingUpdates();
				oStopWatch.Stop();

				if (bNeedThread) {
					if (GetIsStopping())
						Logger.Log(
							Logger.LogType.Debug,
							string.Format(
								Galtarix.Licensing.SharedData.Properties.Resources.ResourceText13,
								GetType().Name));
					else if (oStopWatch.Elapsed > m_oPollingInterval) {
						LicenseMonitor.StartWorker();
					}
				}
			} while (!GetIsStopping() & bNeedThread);

			return bNeedThread;
		}

		private static bool HasPendingUpdates() { return LicenseCache.HasPendingUpdates(); }

		protected override void HandleException(System.Exception exception) { Logger.Log(exception); }
		protected override string GetBackgroundThreadName() {
			return string.Format(StringDecoder.Decode("ᒵᓒᓌᓎᓗᓜᓎᒫᓊᓌᓔᓐᓛᓘᓞᓗᓍᒭᓋᒯᓕᓞᓜᓑᓎᓛᓤᒙᓦ"), instanceId);
		}
	}
}
