/*
 * Exercises the licensing library from parsing licence lines through activation, session caching,
 * usage tracking, retry detection and local logging. Static helpers turn readable line text into
 * parsed licence objects against a fixed server date, so most tests build activation text from
 * plain lines and then assert on error codes or derived values. Tests that need storage run inside
 * InMemory, which installs an in-memory activation store and usage repository as ambient context,
 * then clears them and the cached session afterwards. Small nested subclasses exist only to reach
 * protected static members of library types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Galtarix.Licensing;
using Galtarix.Licensing.Activation.Constants;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using Xunit;

namespace BackEnd.Tests
{
    public class LicensingTests
    {
        /// <summary>
        /// Fixed server date passed to parsing, so dates derived inside lines, such as periods and
        /// evaluation ends, don't depend on the clock.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2025, 5, 17);

        /// <summary>
        /// Eight-digit year-month-day in the invariant culture, the date shape licence lines
        /// accept; the dashed form is refused with BadDate.
        /// </summary>
        private static string D(DateTime date) => date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

        /// <summary>
        /// The server date is an input because some lines derive dates from it, as the evaluation
        /// test shows.
        /// </summary>
        private static LicenseType Line(string text, DateTime? dbTime = null) => LicenseType.GetLicenseType(text, dbTime ?? Day);

        /// <summary>
        /// Parses each line and writes it back with GetLine, joined without separators, so the text
        /// is in the form the library itself produces and the round trip in the parsing test can
        /// compare whole strings.
        /// </summary>
        private static string Code(params string[] lines) => string.Concat(lines.Select(i => Line(i).GetLine()));

        /// <summary>
        /// Gives for example "Station,StationReserve", so one assertion checks both the kinds of
        /// detail lines and their order.
        /// </summary>
        private static string Types(IEnumerable<LicenseUsageDetailData> lines) => string.Join(",", lines.Select(i => i.VolumeType));

        /// <summary>
        /// Returns the thrown exception so callers can check its ErrorCode.
        /// </summary>
        private static LicenseException Refusal(Action action) => Assert.Throws<LicenseException>(action);

        // Job 1: no activation code passes the signature check, so activation stops there.
        [Fact]
        public void ActivateRefusesAtTheSignature()
        {
            // One text carries a CHECKSUM line and the other has none; Activate is expected to
            // refuse both with BadSignature, so a missing checksum line is treated like one that
            // does not verify.
            string signed = Code("HEADER;TAP-100234", "SYSTEM;515", "CHECKSUM;42;" + Convert.ToBase64String(new byte[256]));
            string unsigned = Code("HEADER;TAP-100234", "SYSTEM;515");

            Assert.Equal(SALicErrorCodes.BadSignature, Refusal(() => new LicenseActivation(signed, null, Day).Activate("", Day)).ErrorCode);
            Assert.Equal(SALicErrorCodes.BadSignature, Refusal(() => new LicenseActivation(unsigned, null, Day).Activate("", Day)).ErrorCode);
        }

        [Fact]
        public void LinesParseBackToTheirTextAndBadLinesAreRefused()
        {
            // The NAME line's last field contains "; ", and the test expects it back whole as the
            // name.
            string code = Code("HEADER;TAP-100234", "NAME;120;1;Pages; scanned", "VOLUME;120;500;100;MONTH;20250630=50", "STATION;300;5;10;2", "EVALUATION;18;30");
            // The dictionary maps licence ids to display names; station 300 takes its name from
            // it.
            LicenseActivation activation = new LicenseActivation(code, new Dictionary<int, string> { { 300, "Seats" } }, Day);

            Assert.Equal(5, activation.Lines.Count());
            Assert.Equal(100234, activation.Lines.OfType<LicenseHeader>().Single().NumericSerialNumber);
            Assert.Equal("Pages; scanned", activation.Lines.OfType<LicenseName>().Single().Name);
            Assert.Equal("Seats", activation.Lines.OfType<StationLicense>().Single().Name);
            Assert.Equal(code, activation.BuildLicenseText());
            // A non-numeric count and a FEATURE line with one field both give BadLine, while a
            // well-formed line whose date has the wrong shape gives BadDate.
            Assert.Equal(SALicErrorCodes.BadLine, Refusal(() => Line("VOLUME;120;many")).ErrorCode);
            Assert.Equal(SALicErrorCodes.BadLine, Refusal(() => Line("FEATURE;1")).ErrorCode);
            Assert.Equal(SALicErrorCodes.BadDate, Refusal(() => Line("EXPIRES;7;2025-06-30")).ErrorCode);
        }

        [Fact]
        public void ExpiryRefusesAfterTheLastDayAndWarnsBeforeIt()
        {
            // Validate refuses only from the day after the stated day: 23:00 on the last day still
            // passes.
            ExpirationLicense line = (ExpirationLicense)Line("EXPIRES;7;20250630");

            line.Validate(new DateTime(2025, 6, 30, 23, 0, 0));
            Assert.Equal(SALicErrorCodes.Expired, Refusal(() => line.Validate(new DateTime(2025, 7, 1))).ErrorCode);
            // ExpiresSoon is true 29 days before the last day and false 31 days before, so the
            // warning window lies between those two distances.
            Assert.True(line.ExpiresSoon(new DateTime(2025, 6, 1)));
            Assert.False(line.ExpiresSoon(new DateTime(2025, 5, 30)));

            // With both EXPIRES and a later EXPIRATION line, the warning is empty 60 days before
            // the EXPIRES day and non-empty 20 days before it; once that day has passed,
            // GetExpirationWarning throws instead of returning text.
            LicenseActivation activation = new LicenseActivation(Code("EXPIRES;7;20250630", "EXPIRATION;20251231"), null, Day);
            Assert.Equal(string.Empty, activation.GetExpirationWarning(new DateTime(2025, 5, 1)));
            Assert.NotEqual(string.Empty, activation.GetExpirationWarning(new DateTime(2025, 6, 10)));
            Refusal(() => activation.GetExpirationWarning(new DateTime(2025, 7, 1)));
        }

        [Fact]
        public void EvaluationCountsItsDaysFromTheServerDate()
        {
            // The evaluation runs 30 days from the server date with the time of day dropped: a
            // server time of 15:00 gives a Date at midnight 30 days later, valid through that day
            // and refused the next.
            EvaluationLicense line = (EvaluationLicense)Line("EVALUATION;18;30", new DateTime(2025, 1, 10, 15, 0, 0));

            Assert.Equal(new DateTime(2025, 2, 9), line.Date);
            line.Validate(new DateTime(2025, 2, 9));
            Refusal(() => line.Validate(new DateTime(2025, 2, 10)));
        }

        [Fact]
        public void VolumePeriodsAndLinesFollowTheServerDate()
        {
            // As the expected lines show, VOLUME fields are id, absolute volume, periodic volume,
            // period and any number of date=amount grants; -1 for the absolute volume means none.
            VolumeLicense month = (VolumeLicense)Line("VOLUME;120;500;100;MONTH;20250630=50;20250501=20");
            VolumeLicense quarter = (VolumeLicense)Line("VOLUME;121;-1;100;CALENDAR_QUATER");

            // A MONTH period runs from the first to the last day of the server date's month;
            // CALENDAR_QUATER runs from the first day of the calendar quarter holding it to the
            // last day of that quarter's third month.
            Assert.Equal(new DateTime(2025, 5, 1), month.PeriodStart(Day));
            Assert.Equal(new DateTime(2025, 5, 31), month.PeriodExpiration(Day));
            Assert.Equal(new DateTime(2025, 4, 1), quarter.PeriodStart(Day));
            Assert.Equal(new DateTime(2025, 6, 30), quarter.PeriodExpiration(Day));

            // The grant that lapsed on 1 May is not offered; absent absolute volume gives no line.
            LicenseUsageDetailData[] lines = LicenseUsageDetailData.GetPossibleDetailLines(Guid.Empty, Day, month).ToArray();
            Assert.Equal("Periodic,Expiring,Absolute", Types(lines));
            Assert.Equal(new long[] { 100, 50, 500 }, lines.Select(i => i.MaxUsage));
            // The quarter line has neither an absolute volume nor grants, so only its periodic
            // line remains.
            Assert.Single(LicenseUsageDetailData.GetPossibleDetailLines(Guid.Empty, Day, quarter));
        }

        [Fact]
        public void StationReserveNeedsDaysAndOccurrences()
        {
            // The two stations differ only in their third field, 10 against 0; the test expects
            // the zero to drop the reserve line, and an id with no station line to yield nothing.
            IList<StationLicense> stations = new[] { (StationLicense)Line("STATION;300;5;10;2"), (StationLicense)Line("STATION;301;5;0;2") };
            LicenseActivationData data = new LicenseActivationData();

            Assert.Equal("Station,StationReserve", Types(LicenseUsageDetailData.GetPossibleDetailLines(data, 300, stations)));
            Assert.Equal("Station", Types(LicenseUsageDetailData.GetPossibleDetailLines(data, 301, stations)));
            Assert.Empty(LicenseUsageDetailData.GetPossibleDetailLines(data, 302, stations));
        }

        [Fact]
        public void ShortComparerIgnoresVolumesThatTheFullOneSees()
        {
            // The activations differ only in the absolute volume of licence 120, 500 against 900.
            LicenseActivation a = new LicenseActivation(Code("HEADER;TAP-1", "SYSTEM;515", "VOLUME;120;500;-1;NONE"), null, Day);
            LicenseActivation b = new LicenseActivation(Code("HEADER;TAP-1", "SYSTEM;515", "VOLUME;120;900;-1;NONE"), null, Day);

            // The full comparer sees that difference; the short comparer over the line lists
            // reports the two as equal.
            Assert.NotEqual(0, new FullLicenseComparer().Compare(a, b));
            Assert.Equal(0, new ShortLicenseListComparer().Compare(a.Lines, b.Lines));
        }

        // Jobs 2 and 3 run over an activation held in memory, through the stores' own seams.
        private sealed class MemoryStore : LicenseActivationStore
        {
            /// <summary>
            /// Returned for every read and write, whatever tenant or deployment is asked for.
            /// </summary>
            private readonly LicenseActivationData data;
            /// <summary>
            /// Counts write calls; the new text is never stored, so a test sees an attempted write
            /// only through this number.
            /// </summary>
            public int Writes;

            public MemoryStore(LicenseActivationData data) : base("memory") { this.data = data; }

            public override LicenseActivationData ReadLicenseActivation(string tenantCode, string deploymentType) => data;

            public override LicenseActivationData WriteLicenseActivation(string serialNumber, DateTime dbServerDateTime, string tenantCode, string deploymentType, string activationCode, Guid activationId, string namesCode, IEnumerable<VolumeLicense> types)
            {
                Writes++;
                return data;
            }
        }

        private sealed class MemoryUsage : LicenseUsageRepository
        {
            /// <summary>
            /// Returned for any activation id, volume list and date.
            /// </summary>
            private readonly LicenseUsageDetailCollection usage;

            public MemoryUsage(LicenseUsageDetailCollection usage) : base("memory") { this.usage = usage; }

            public override LicenseUsageDetailCollection ReadLicenseUsage(Guid systemActivationId, IEnumerable<VolumeLicense> volumes, DateTime dbServerDateTime) => usage;
        }

        /// <summary>
        /// periodicUsed sets how much of licence 120's periodic volume of 100 counts as already
        /// used.
        /// </summary>
        private static void InMemory(Action<LicenseActivationData, MemoryStore> test, long periodicUsed = 0)
        {
            // Dates are offsets from the current UTC time rather than Day: the grant of 50 stays
            // open for 40 more days, the grant of 20 lapsed two days ago, and licence 7's EXPIRES
            // day was yesterday, so 7 is expired while 120 stays valid.
            DateTime now = DateTime.UtcNow;
            string code = Code("HEADER;TAP-100234", "SYSTEM;515", "VOLUME;120;500;100;MONTH;" + D(now.AddDays(40)) + "=50;" + D(now.AddDays(-2)) + "=20",
                "VOLUME;121;1000;-1;NONE", "EXPIRES;7;" + D(now.AddDays(-1)), "STATION;300;5;10;2");
            // A fresh random tenant code keeps this test's cached session apart from any other
            // test's.
            LicenseActivationData data = new LicenseActivationData(Guid.NewGuid(), "tenant" + Guid.NewGuid(), "OnPremise", "db", "licensing", now,
                LicenseActivationData.DbEngineEditionEnum.Express, LicenseActivationData.DbProductVersionEnum.SqlServer2012, "TAP-100234", now, 1, code, Guid.NewGuid(), null);
            VolumeLicense volume = (VolumeLicense)Line("VOLUME;120;500;100;MONTH", now);
            LicenseUsageDetailCollection usage = new LicenseUsageDetailCollection();
            // One periodic usage row for licence 120 covering the current period, with
            // periodicUsed already counted against its cap of 100.
            usage.Add(new LicenseUsageDetailData(Guid.NewGuid(), data.SystemActivationId, 120, VolumeType.Periodic, volume.PeriodExpiration(now), periodicUsed,
                volume.PeriodStart(now), now, Guid.NewGuid(), 100, VolumeLicense.PeriodEnum.MONTH));
            MemoryStore store = new MemoryStore(data);
            // These set ambient state that the library reads, which is why the finally block
            // resets both and removes the session cached for this tenant.
            CurrentContext.SetCurrent(store);
            ThreadContext.SetContext(new MemoryUsage(usage));
            try
            {
                test(data, store);
            }
            finally
            {
                CurrentContext.SetCurrent(null);
                ThreadContext.SetContext(null);
                LicenseSessionCache.RemoveCached(data.TenantCode, data.DeploymentType);
            }
        }

        [Fact]
        public void SessionCacheAnswersUseOfValidLicencesOnly()
        {
            InMemory((data, store) =>
            {
                LicenseSessionCache cache = LicenseSessionCache.GetOrAddCached("memory", data.TenantCode, data.DeploymentType, TimeSpan.FromMinutes(5));
                // Lookup ignores case in tenant code and deployment type, so the upper-cased keys
                // return the same instance.
                Assert.Same(cache, LicenseSessionCache.GetOrAddCached("memory", data.TenantCode.ToUpper(), "ONPREMISE", TimeSpan.FromMinutes(5)));

                int challenge = 1234;
                Exception error;
                // A successful use returns true, leaves error null and changes the challenge
                // value.
                Assert.True(cache.UseLicense(120, ref challenge, out error));
                Assert.Null(error);
                Assert.NotEqual(1234, challenge);

                challenge = 1234;
                // Refusals return false with the reason in error, Expired for licence 7 and
                // NotLicensed for an id with no line, and leave the challenge unchanged.
                Assert.False(cache.UseLicense(7, ref challenge, out error));
                Assert.Equal(SALicErrorCodes.Expired, ((LicenseException)error).ErrorCode);
                Assert.False(cache.UseLicense(999, ref challenge, out error));
                Assert.Equal(SALicErrorCodes.NotLicensed, ((LicenseException)error).ErrorCode);
                Assert.Equal(1234, challenge);

                // Periodic 100 + absolute 500 + the grant of 50 still open, less 30 used.
                Assert.Equal(620, cache.GetRemainingVolume(120, 1, ref challenge));
                Assert.NotEqual(1234, challenge);
                Assert.Equal(5, cache.CountVisibleLicenses());
            }, periodicUsed: 30);
        }

        [Fact]
        public void NewLicenceTextIsNotStoredWithoutAValidSignature()
        {
            InMemory((data, store) =>
            {
                LicenseSessionCache cache = LicenseSessionCache.GetOrAddCached("memory", data.TenantCode, data.DeploymentType, TimeSpan.FromMinutes(5));
                // The new text adds licence 600, but its checksum does not verify, so nothing is
                // written and 600 stays unlicensed.
                cache.Refresh(Code("HEADER;TAP-100234", "SYSTEM;515", "SYSTEM;600", "CHECKSUM;1;AAAA"));
                Assert.Equal(0, store.Writes);
                Assert.False(cache.Database.HasLicense(600));

                // Lines written back go through the same check.
                Assert.False(cache.Database.WriteLicenseLines(cache.Database.GetLicenses()));
                Assert.Equal(0, store.Writes);
            });
        }

        private sealed class CacheEntries : LicenseCache
        {
            /// <summary>
            /// Never constructed; the class exists only so the test can call the protected static
            /// Remove.
            /// </summary>
            private CacheEntries() : base(null, null, 0) { }

            public static void Drop(LicenseCache entry) => Remove(entry);
        }

        // Polling: a licence's cache entry reports changed usage once, so a worker's pass ends.
        [Fact]
        public void PolledCacheReportsChangedUsageOnce()
        {
            InMemory((data, store) =>
            {
                LicenseActivator activator = new LicenseActivator("memory", data.TenantCode, data.DeploymentType);
                // Activating the same licence a second time returns the same cached entry.
                LicenseCache entry = LicenseCache.Activate("memory", activator, 120);
                try
                {
                    Assert.Same(entry, LicenseCache.Activate("memory", activator, 120));
                    // The pending flag is reported once: true before the usage details are read,
                    // false when asked again afterwards; the usage shows the 30 seeded by
                    // InMemory.
                    Assert.True(LicenseCache.HasPendingUpdates());
                    Assert.Equal(30, entry.UsageDetails.Single().UsageCount);
                    Assert.False(LicenseCache.HasPendingUpdates());
                    Assert.Equal(0, entry.MinUnknown);
                }
                finally
                {
                    // Removal keeps this entry out of the shared cache for later tests.
                    CacheEntries.Drop(entry);
                }
            }, periodicUsed: 30);
        }

        private sealed class Settings : RetryPolicySettings
        {
            /// <summary>
            /// Exposes the protected static IsEnabled2 so the test can switch it off around the
            /// tracker and restore it afterwards.
            /// </summary>
            public static void SetEnabled(bool enabled) => IsEnabled2 = enabled;
        }

        [Fact]
        public void UsageFillsLinesUpToTheirCapsInOrderAndRollsOver()
        {
            InMemory((data, store) =>
            {
                LicenseActivator activator = new LicenseActivator("memory", data.TenantCode, data.DeploymentType);
                LicenseUsageTracker tracker = new LicenseUsageTracker("memory", activator);
                VolumeLicense volume = activator.GetVolumeLicense(120);
                VolumeLicense rollover = activator.GetVolumeLicense(121);
                Settings.SetEnabled(false);
                try
                {
                    // 100 periodic, then 50 of the open grant (the lapsed one gets nothing), then absolute.
                    LicenseUsageDetailData[] lines = tracker.CalculateUsage(120, volume, null, 130).ToArray();
                    Assert.Equal("Periodic,Expiring", Types(lines));
                    Assert.Equal(new long[] { 100, 30 }, lines.Select(i => i.UsageCount));

                    // 700 fills licence 120's 100, 50 and 500, which total 650, and the last 50
                    // roll over onto licence 121 as the final line.
                    lines = tracker.CalculateUsage(120, volume, rollover, 700).ToArray();
                    Assert.Equal(new long[] { 100, 50, 500, 50 }, lines.Select(i => i.UsageCount));
                    Assert.Equal(121, lines.Last().LicenseId);
                }
                finally
                {
                    Settings.SetEnabled(true);
                }
            });
        }

        // Job 4: the exactly-once decorator stops a retry once the counter shows the commit landed.
        private sealed class Counter : ICommitCounter
        {
            /// <summary>
            /// Read back by ReadCommitCount; a value equal to ExpectedCommitCount, 5, means the
            /// commit landed.
            /// </summary>
            public long Stored;

            public long? ExpectedCommitCount => 5;

            public long ReadCommitCount() => Stored;

            public void Dispose()
            {
            }
        }

        [Fact]
        public void TransientErrorsAreRetriedUnlessTheCommitLanded()
        {
            // At 4 the count is below the expected 5, so a timeout is retried: the second attempt
            // returns 42 and IsCommitted stays false.
            Counter counter = new Counter { Stored = 4 };
            ExactlyOnceDetectionStrategy strategy = new ExactlyOnceDetectionStrategy(new SqlDatabaseTransientErrorDetectionStrategy(), counter);
            // Incremental allows up to three retries with zero initial delay and zero increment,
            // so retries happen without waiting.
            RetryPolicy policy = new RetryPolicy(strategy, new Incremental(3, TimeSpan.Zero, TimeSpan.Zero));
            int attempts = 0;

            Assert.Equal(42, policy.ExecuteAction(() => ++attempts == 1 ? throw new TimeoutException() : 42));
            Assert.Equal(2, attempts);
            Assert.False(strategy.IsCommitted);

            attempts = 0;
            // InvalidOperationException is not treated as transient, so it is thrown after a
            // single attempt.
            Assert.Throws<InvalidOperationException>(() => policy.ExecuteAction<int>(() => { attempts++; throw new InvalidOperationException(); }));
            Assert.Equal(1, attempts);

            // With the count at 5 the commit counts as landed: the timeout is not retried and
            // IsCommitted becomes true.
            counter.Stored = 5;
            attempts = 0;
            Assert.Throws<TimeoutException>(() => policy.ExecuteAction<int>(() => { attempts++; throw new TimeoutException(); }));
            Assert.Equal(1, attempts);
            Assert.True(strategy.IsCommitted);
        }

        // Job 5: outside the hosting platform there is no database to name, and logging stays local.
        [Fact]
        public void NotHostedConfigurationIsEmptyAndLoggingWritesItsFile()
        {
            // Without hosting, the flag is false, connection string and tenant code are empty, and
            // the deployment reads "None".
            IServerConfiguration configuration = ConfigurationHolder.GetConfiguration();
            Assert.False(configuration.IsTotalAgility);
            Assert.Equal(string.Empty, configuration.ConnectionString);
            Assert.Equal(string.Empty, configuration.TenantCode);
            Assert.Equal("None", configuration.Deployment);
            // The default SQL retry policy uses the plain SQL detection strategy, not the
            // exactly-once decorator.
            Assert.IsType<SqlDatabaseTransientErrorDetectionStrategy>(RetryPolicySettings.SqlRetryPolicy.ErrorDetectionStrategy);
            Logger.Log(Logger.LogType.Warning, "not hosted");

            string folder = Path.Combine(Path.GetTempPath(), "lic" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The test expects entries in LicLog.txt in this file name's folder, not in kdb.log
            // itself.
            Galtarix.SAL.Common.SAKdbLog.FileName = Path.Combine(folder, "kdb.log");
            try
            {
                // Written while logging is disabled; the later assertion shows it never reaches
                // the file.
                Logger.LogToKdb("before enabling");
                Galtarix.SAL.Common.SAKdbLog.Enabled = true;
                Logger.LogToKdb("licence checked");
                Assert.EndsWith("licence checked" + Environment.NewLine, File.ReadAllText(Path.Combine(folder, "LicLog.txt")));
                Assert.DoesNotContain("before enabling", File.ReadAllText(Path.Combine(folder, "LicLog.txt")));
            }
            finally
            {
                // Static log settings are reset so later tests don't write into the deleted
                // folder.
                Galtarix.SAL.Common.SAKdbLog.Enabled = false;
                Galtarix.SAL.Common.SAKdbLog.FileName = null;
                Directory.Delete(folder, true);
            }
        }
    }
}
